/*
 * Declares booster entity, collection and table types that add nothing to their generic abstract
 * bases.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class BoosterCollection : AbstractCollection<BoosterEntity>
	{
	}

	public class BoosterEntity : AbstractEntity
	{
	}

	public class BoosterTable : AbstractTable<BoosterEntity, BoosterCollection>
	{
	}
}
