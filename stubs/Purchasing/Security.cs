// Stand-in for Unity IAP (billing, answers unpaid): receipt validation (accepts only receipts of test-approved purchases) and the key tangles (no key).
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt { string productID { get; } DateTime purchaseDate { get; } string transactionID { get; } }

	public class IAPSecurityException : Exception { public IAPSecurityException(string message) : base(message) { } }

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
		public IPurchaseReceipt[] Validate(string unityIAPReceipt) =>
			new[] { UnityPurchasing.Approved(unityIAPReceipt) ?? throw new IAPSecurityException("Invalid receipt") };
	}

	public class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
	public class AppleTangle { public static byte[] Data() => new byte[0]; }
}
