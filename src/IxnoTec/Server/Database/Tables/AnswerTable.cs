/*
 * Links empty answer entity, collection and table classes through the generic abstract bases.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class AnswerCollection : AbstractCollection<AnswerEntity>
	{
	}

	public class AnswerEntity : AbstractEntity
	{
	}

	public class AnswerTable : AbstractTable<AnswerEntity, AnswerCollection>
	{
	}
}
