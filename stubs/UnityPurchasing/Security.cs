// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and its generated GooglePlayTangle/AppleTangle: no key data is made and nothing is validated, so Validate finds no receipts.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception { }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) => new IPurchaseReceipt[0];
    }

    public class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
