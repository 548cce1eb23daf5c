/*
 * Declares news-board entity, collection and table types that add nothing to their generic
 * abstract bases.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class NewsBoardCollection : AbstractCollection<NewsBoardEntity>
	{
	}

	public class NewsBoardEntity : AbstractEntity
	{
	}

	public class NewsBoardTable : AbstractTable<NewsBoardEntity, NewsBoardCollection>
	{
	}
}
