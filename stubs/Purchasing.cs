// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing SDK: the catalogue that a
// ConfigurationBuilder collects and the store that UnityPurchasing.Initialize starts over it. Nothing is
// bought or priced unless a test's own call to StandIns.Store.Buy or SetPrice says so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product item, PurchaseFailureReason reason);
	}

	public interface IStoreController { ProductCollection products { get; } }
	public interface IExtensionProvider { T GetExtension<T>(); }
	public interface IAppleExtensions { void RegisterPurchaseDeferredListener(Action<Product> callback); }
	public interface IGooglePlayConfiguration { void SetPublicKey(string key); }
	public interface IAmazonConfiguration { void WriteSandboxJSON(HashSet<ProductDefinition> products); }

	public class ProductCollection { public Product[] all; }
	public class ProductDefinition { public string id; public ProductType type; }
	public class ProductMetadata { public decimal localizedPrice; }
	public class PurchaseEventArgs { public Product purchasedProduct; }

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public string receipt;
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	/// <summary>The store ids of one product, by store name.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (string store in stores) byStore[store] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		public readonly HashSet<ProductDefinition> products = new HashSet<ProductDefinition>();
		readonly StandIns.StoreConfiguration configuration = new StoreConfiguration();

		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public T Configure<T>() { return (T)(object)configuration; }
		/// <summary>
		/// The storeIds argument is dropped here, so no product has a store-specific id. Unity IAP
		/// keeps these ids for each store.
		/// </summary>
		public void AddProduct(string id, ProductType type, IDs storeIds) { products.Add(new ProductDefinition { id = id, type = type }); }
	}

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AmazonApps { public const string Name = "AmazonApps"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public static class UnityPurchasing
	{
		/// <summary>The store starts over the builder's products, none bought, and tells the listener on a later frame.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store.listener = listener;
			Store.controller = new Store.StoreController { products = new ProductCollection { all = builder.products.Select(d => Store.Product(d)).ToArray() } };
			// The listener only ever gets OnInitialized here; OnInitializeFailed is never called,
			// as it can be in Unity IAP.
			Engine.Later(() => listener.OnInitialized(Store.controller, new Store.Extensions()));
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class CrossPlatformValidator
	{
		/// <summary>
		/// All three arguments are ignored and no receipt is ever checked. Unity IAP's validator
		/// uses them to check receipts.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
	}

	/// <summary>Holds no key.</summary>
	public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }

	/// <summary>Holds no certificate.</summary>
	public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}

namespace StandIns
{
	/// <summary>The store behind Unity IAP, which only a test's own calls make sell or price anything.</summary>
	public static class Store
	{
		internal static IStoreListener listener;
		internal static StoreController controller;

		/// <summary>The products the store was started with.</summary>
		public static IStoreController Controller { get { return controller; } }

		static readonly Dictionary<string, Product> catalogue = new Dictionary<string, Product>();

		/// <summary>The store's one product for the id, whichever controller shows it.</summary>
		internal static Product Product(ProductDefinition definition)
		{
			if (!catalogue.ContainsKey(definition.id))
				catalogue[definition.id] = new Product { definition = definition };
			return catalogue[definition.id];
		}

		public static Product Find(string productId) { return catalogue[productId]; }

		/// <summary>A test's own purchase: the product gets a receipt and the store asks the listener to process it.</summary>
		public static void Buy(string productId)
		{
			Product product = Find(productId);
			product.receipt = "receipt-" + Guid.NewGuid().ToString("N");
			// The listener's result is ignored, so a Pending purchase is dropped. Unity IAP would
			// deliver it again until it is confirmed.
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}

		public static void SetPrice(string productId, decimal price) { Find(productId).metadata.localizedPrice = price; }

		internal class StoreController : IStoreController { public ProductCollection products { get; set; } }

		internal class Extensions : IExtensionProvider, IAppleExtensions
		{
			public T GetExtension<T>() { return (T)(object)this; }
			/// <summary>
			/// The callback is never called, so a deferred purchase never shows up here, unlike on
			/// the App Store.
			/// </summary>
			public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
		}
	}

	internal class StoreConfiguration : IGooglePlayConfiguration, IAmazonConfiguration
	{
		public string publicKey;
		public HashSet<ProductDefinition> sandboxProducts;
		public void SetPublicKey(string key) { publicKey = key; }
		public void WriteSandboxJSON(HashSet<ProductDefinition> products) { sandboxProducts = products; }
	}
}
