// Stand-in for Unity IAP (UnityEngine.Purchasing), the game's billing.
// No store is reached and nothing is ever paid. Initialize hands the listener, at once, a store controller holding the
// products the builder added (each priced "$0.99") and the Apple extensions, which record the ask-to-buy switch and the
// deferred listener and restore nothing (answering true). InitiatePurchase answers OnPurchaseFailed with PaymentDeclined.
// Only a test may set UnityPurchasing.payForTests, and then InitiatePurchase calls ProcessPurchase with the product.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public enum ProductType
	{
		NonConsumable
	}

	public class IDs : IEnumerable
	{
		readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) storeIds[store] = id;
		}

		public IEnumerator GetEnumerator() { return storeIds.GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The product type and store IDs are ignored, and every price is a fixed "$0.99",
			// whereas Unity IAP reads prices from the product metadata the store returns.
			products.Add(new Product { definition = new ProductDefinition { id = id }, metadata = new ProductMetadata { localizedPriceString = "$0.99" } });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		/// <summary>
		/// This is always true here, while in Unity IAP it is false for a product the store did not
		/// return as purchasable.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
	}

	public class ProductCollection
	{
		internal List<Product> all;

		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		bool simulateAskToBuy { get; set; }
		void RegisterPurchaseDeferredListener(Action<Product> callback);
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		// Set only by a test: purchases are then paid.
		public static bool payForTests;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Debug.Log("[purchase] store ready with " + builder.products.Count + " products (nothing can be paid here)");
			var store = new Store { listener = listener, products = new ProductCollection { all = builder.products } };
			// Here OnInitialized runs at once, inside Initialize, whereas Unity IAP calls it
			// later, once the store has answered.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			bool askToBuy;
			Action<Product> deferredListener;

			public ProductCollection products { get; internal set; }

			public void InitiatePurchase(Product product)
			{
				if (payForTests)
				{
					Debug.Log("[purchase] " + product.definition.id + " paid (test)");
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
					return;
				}
				Debug.Log("[purchase] " + product.definition.id + " declined: no billing here");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

			public bool simulateAskToBuy
			{
				get { return askToBuy; }
				set { askToBuy = value; Debug.Log("[purchase] Apple ask-to-buy simulation: " + value); }
			}

			public void RegisterPurchaseDeferredListener(Action<Product> callback)
			{
				deferredListener = callback;
				Debug.Log("[purchase] Apple deferred-purchase listener registered");
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				Debug.Log("[purchase] restore transactions: nothing to restore");
				callback(true);
			}
		}
	}
}
