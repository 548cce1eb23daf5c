using System;

namespace IxnoTec.Lib.Model
{
    /// <summary>
    /// Receipt of a store purchase, read from the product's receipt JSON
    /// </summary>
    [Serializable]
    public class PurchaseReceipt
    {
        public string Store;
        public string TransactionID;
    }
}
