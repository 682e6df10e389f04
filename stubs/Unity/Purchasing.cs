// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that can't be had here. Its store
// answers unpaid: a purchase fails and grants nothing. Only a test's own call may set
// Store.current.acceptsPayment, and then a purchase is handed to ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
	}

	public class Product
	{
		public ProductDefinition definition;
		public bool availableToPurchase;
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) => all.Find(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	// Store-specific identifiers, by store name.
	public class IDs : Dictionary<string, string>
	{
		public void Add(string id, params string[] stores) { foreach (var s in stores) this[s] = id; }
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public void AddProduct(string id, ProductType type, IDs storeIDs = null)
		{
			// The store-specific id is always the Google Play entry, or the id itself, whatever
			// the platform; Unity IAP uses the entry of the active store.
			string specific = storeIDs != null && storeIDs.TryGetValue(GooglePlay.Name, out var s) ? s : id;
			products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = specific }, availableToPurchase = true });
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store.current = new Store { listener = listener, products = builder.products };
			// OnInitialized runs before Initialize returns; in Unity IAP, initialization finishes
			// later, asynchronously.
			listener.OnInitialized(Store.current, Store.current);
		}
	}

	public class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public static Store current;
		public bool acceptsPayment;
		internal IStoreListener listener;
		public ProductCollection products { get; internal set; }

		public void InitiatePurchase(Product product)
		{
			Console.WriteLine("Store: " + product.definition.id + (acceptsPayment ? " paid" : " not paid"));
			// The purchase result is delivered at once, inside InitiatePurchase, rather than later
			// as in Unity IAP.
			if (acceptsPayment) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T>() => (T)(object)this;

		public void RestoreTransactions(Action<bool> callback)
		{
			Console.WriteLine("Store: nothing to restore");
			callback(true);
		}
	}
}
