/*
 * Ties the friend-invitation entity, its collection and its table together through the generic
 * abstract bases, with no members added.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class FriendInvitationCollection : AbstractCollection<FriendInvitationEntity>
	{
	}
	
	public class FriendInvitationEntity : AbstractEntity
	{
	}
	
	public class FriendInvitationTable : AbstractTable<FriendInvitationEntity, FriendInvitationCollection>
	{
	}
}
