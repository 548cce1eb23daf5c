/*
 * Ties the proposed-answer entity, its collection and its table together through the generic
 * abstract bases, with no members added.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class ProposedAnswerCollection : AbstractCollection<ProposedAnswerEntity>
	{
	}
	
	public class ProposedAnswerEntity : AbstractEntity
	{
	}
	
	public class ProposedAnswerTable : AbstractTable<ProposedAnswerEntity, ProposedAnswerCollection>
	{
	}
}
