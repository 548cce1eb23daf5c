/*
 * Declares Request, an empty class that implements IRequest and adds no members.
 */
using UnityEngine;
using IxnoTec.Server.Database.Tables;

namespace IxnoTec.Server.Database
{
	public class Request : IRequest
	{
	}
}
