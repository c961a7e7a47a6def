// Stand-in for UnityEngine.Purchasing (Unity IAP): the builder, the store listener the game's Purchaser implements, the
// controller with its products, and the Apple restore extension. Initialize answers OnInitialized with the added products
// and a price text; a restore finds nothing to restore; every purchase is declined: OnPurchaseFailed a second of game time
// later. Nothing here can make a purchase pay.
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

namespace UnityEngine.Purchasing {
	/// <summary>
	/// Initialize calls OnInitialized before it returns, unlike Unity IAP, which answers later once
	/// the store replies; every product gets the same fixed price text and is marked purchasable,
	/// and AddProduct ignores the product type.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public class ProductDefinition {
		public string id;
		public string storeSpecificId;
	}

	public class ProductMetadata {
		public string localizedPriceString;
	}

	public class Product {
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
	}

	public class ProductCollection {
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) {
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct;
	}

	public interface IAppleExtensions {
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider {
		T GetExtension<T>();
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() {
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.Add(new ProductDefinition { id = id, storeSpecificId = id });
			return this;
		}
	}

	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			var store = new Store { listener = listener };
			foreach (var d in builder.products)
				store.products.all.Add(new Product { definition = d, metadata = new ProductMetadata { localizedPriceString = "$0.99" }, availableToPurchase = true });
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions {
			public ProductCollection products { get; } = new ProductCollection();
			public IStoreListener listener;

			public void InitiatePurchase(Product product) {
				ServiceClock.After(1f, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}

			public T GetExtension<T>() {
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback) {
				// The callback runs at once, inside RestoreTransactions, rather than after the
				// store answers.
				callback(true);
			}
		}
	}
}
