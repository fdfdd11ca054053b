// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: the store initializes with
// the products it is given, and a purchase goes to the device's store, which answers unpaid
// (PaymentDeclined). Only a test may make the device pay (DevicePays); a paid purchase hands the
// product with a store receipt to the listener's ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IExtensionProvider { }
	public interface IPurchasingModule { }

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Whether the device's store takes the payment; false (unpaid) unless a test sets it.</summary>
		public static bool DevicePays;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new Controller { listener = listener, products = builder.products };
			if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			else listener.OnInitialized(controller, controller);
		}

		class Controller : IStoreController, IExtensionProvider
		{
			internal IStoreListener listener;
			internal List<ProductDefinition> products;

			public void InitiatePurchase(string productId)
			{
				ProductDefinition def = products.Find(p => p.id == productId);
				var product = new Product { definition = def ?? new ProductDefinition { id = productId } };
				if (def == null) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				else if (!DevicePays) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				else
				{
					product.transactionID = Guid.NewGuid().ToString("N");
					product.receipt = "{\"Store\":\"device\",\"TransactionID\":\"" + product.transactionID + "\"}";
					// The result of ProcessPurchase is ignored here, so a Pending purchase is
					// never held and delivered again, as Unity IAP does.
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				}
			}
		}
	}
}
