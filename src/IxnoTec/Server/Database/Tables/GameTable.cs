/*
 * Links empty game entity, collection and table classes through the generic abstract bases.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class GameCollection : AbstractCollection<GameEntity>
	{
	}

	public class GameEntity : AbstractEntity
	{
	}

	public class GameTable : AbstractTable<GameEntity, GameCollection>
	{
	}
}
