// Stand-in for Unity IAP (billing, answers unpaid): every purchase is declined unless a test approved the next one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.MiniJSON;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		class Receipt : IPurchaseReceipt { public string productID { get; set; } public DateTime purchaseDate { get; set; } public string transactionID { get; set; } }

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }
			public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
			/// <summary>
			/// Always reports success on the next frame without restoring anything, unlike Unity
			/// IAP, which replays past purchases from the store.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) => EngineHost.Later(() => callback?.Invoke(true));
			public void InitiatePurchase(Product product)
			{
				var approved = approveNext;
				approveNext = false;
				EngineHost.Later(() => {
					if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					else if (!approved) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					else {
						var r = new Receipt { productID = product.definition.id, purchaseDate = DateTime.UtcNow, transactionID = Guid.NewGuid().ToString("N") };
						product.receipt = Json.Serialize(new Dictionary<string, object> { { "Store", "StandIn" }, { "TransactionID", r.transactionID }, { "Payload", r.productID } });
						receipts[product.receipt] = r;
						listener.ProcessPurchase(new PurchaseEventArgs(product));
					}
				});
			}
		}

		static bool approveNext;
		static readonly Dictionary<string, IPurchaseReceipt> receipts = new Dictionary<string, IPurchaseReceipt>();
		static UnityPurchasing() { EngineHost.OnReset += () => { approveNext = false; receipts.Clear(); }; }

		// Test-only (not Unity's API): the next InitiatePurchase succeeds, with a receipt that CrossPlatformValidator accepts.
		public static void ApproveNextPurchaseForTest() => approveNext = true;

		internal static IPurchaseReceipt Approved(string receipt) => receipt != null && receipts.TryGetValue(receipt, out var r) ? r : null;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection(builder.products.Select(d => new Product(d)).ToList()) };
			EngineHost.Later(() => {
				// Fails only when no products were added; Unity IAP also fails when the store
				// cannot be reached or offers none of them.
				if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else listener.OnInitialized(store, store);
			});
		}
	}
}
