/*
 * Links empty avatar entity, collection and table classes through the generic abstract bases.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class AvatarCollection : AbstractCollection<AvatarEntity>
	{
	}
	
	public class AvatarEntity : AbstractEntity
	{

	}

	public class AvatarTable : AbstractTable<AvatarEntity, AvatarCollection>
	{
	}
}
