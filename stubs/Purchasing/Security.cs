// Stand-in for the purchase receipt checks (namespace UnityEngine.Purchasing.Security).
// GooglePlayTangle and AppleTangle are the project's own generated key holders that Purchaser.cs:151
// names; they are not in this repository, so they stand in here. No key ships and none is made: both hold
// no key (an empty array), so CrossPlatformValidator.Validate always throws IAPSecurityException
// and no receipt passes.
using System;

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

    public interface IPurchaseReceipt
    {
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>Always throws: there is no key to check a receipt against.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("No key to check the receipt against.");
        }
    }
}
