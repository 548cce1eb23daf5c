/*
 * Defines an empty collection type for ProposedQuestionEntity over AbstractCollection.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class ProposedQuestionCollection : AbstractCollection<ProposedQuestionEntity>
	{
	}
}
