// Stand-in for the store key classes that the billing set-up generates (GooglePlayTangle, AppleTangle, read by
// src/IxnoTec/Client/Purchase/Purchuser.cs). They hold no key: an empty byte array, so no receipt passes.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
