/*
 * A marker interface with no members; implementing it adds no behaviour.
 */
namespace IxnoTec.Server.Database.Tables
{
	public interface IRequest
	{
	}
}
