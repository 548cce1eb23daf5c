/*
 * Binds the GoogleAuth entity, collection and table types to one another through the generic
 * abstract bases, adding no members.
 */
namespace IxnoTec.Server.Database.Tables
{
	public class GoogleAuthCollection : AbstractCollection<GoogleAuthEntity>
	{
	}
	
	public class GoogleAuthEntity : AbstractEntity
	{
		
	}

	public class GoogleAuthTable : AbstractTable<GoogleAuthEntity, GoogleAuthCollection>
	{
	}
}
