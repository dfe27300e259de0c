// Stand-in for UnityEngine.Purchasing (Unity's in-app purchase module) over no store: it answers unpaid.
// Initialize hands the configured products to the listener on the next frame (no store prices: 0 in the
// "XXX" no-currency code). Every purchase fails (PaymentDeclined) unless a test's own call to
// UnityPurchasing.MarkPaid (the stand-in's own) marked that product paid; such a purchase (one per mark) gets
// a receipt and goes to ProcessPurchase, and stays pending until ConfirmPendingPurchase when that answers
// Pending. Marks and pending purchases are dropped at PlayerLoopHost.Reset.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }

	public enum InitializationFailureReason { PurchasingUnavailable = 0, NoProductsAvailable = 1, AppNotKnown = 2 }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable = 0, ExistingPurchasePending = 1, ProductUnavailable = 2, SignatureInvalid = 3,
		UserCancelled = 4, PaymentDeclined = 5, DuplicateTransaction = 6, Unknown = 7,
	}

	public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }

	public partial class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; private set; }
		public ProductType type { get; private set; }
	}

	public partial class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public partial class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// The title is the product id and the description is empty, where Unity fills both
			// from the store.
			metadata = new ProductMetadata { localizedPriceString = "0", localizedTitle = definition.id, localizedDescription = "", isoCurrencyCode = "XXX", localizedPrice = 0m };
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here, where Unity gives false for a product the store does not offer.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public partial class ProductCollection
	{
		readonly Product[] m_Products;

		internal ProductCollection(Product[] products) { m_Products = products; }

		public Product[] all { get { return (Product[])m_Products.Clone(); } }

		public Product WithID(string id) { return Array.Find(m_Products, p => p.definition.id == id); }
	}

	public partial class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public interface IPurchasingModule
	{
	}

	/// <summary>
	/// Declares no members here, unlike Unity's, whose GetExtension&lt;T&gt; hands out
	/// store-specific extensions.
	/// </summary>
	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public partial class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() { return s_Instance; }
	}

	public partial class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		/// <summary>
		/// The modules are ignored here, where Unity's builder takes its store from them.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.RemoveAll(p => p.id == id);
			m_Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static partial class UnityPurchasing
	{
		static readonly Dictionary<string, int> s_Paid = new Dictionary<string, int>();
		static readonly HashSet<string> s_Pending = new HashSet<string>();

		static UnityPurchasing()
		{
			PlayerLoopHost.OnReset += () =>
			{
				s_Paid.Clear();
				s_Pending.Clear();
			};
		}

		// The stand-in's own, for tests only: the next purchase of that product is paid.
		public static void MarkPaid(string productId)
		{
			int count;
			s_Paid.TryGetValue(productId, out count);
			s_Paid[productId] = count + 1;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Product[] products = builder.m_Products.ConvertAll(d => new Product(d)).ToArray();
			StoreController controller = new StoreController(listener, new ProductCollection(products));
			Post(() =>
			{
				if (products.Length == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(controller, new Extensions());
			});
		}

		static void Post(Action action) { PlayerLoopHost.MainThreadContext.Post(_ => action(), null); }

		sealed class Extensions : IExtensionProvider
		{
		}

		sealed class StoreController : IStoreController
		{
			readonly IStoreListener m_Listener;

			internal StoreController(IStoreListener listener, ProductCollection products)
			{
				m_Listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				if (product == null)
					Post(() => m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable));
				else
					InitiatePurchase(product);
			}

			public void InitiatePurchase(Product product)
			{
				string id = product.definition.id;
				int paid;
				if (s_Pending.Contains(id))
				{
					Post(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
					return;
				}
				if (!s_Paid.TryGetValue(id, out paid) || paid == 0)
				{
					Post(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
					return;
				}
				s_Paid[id] = paid - 1;
				product.transactionID = Guid.NewGuid().ToString("N");
				// The receipt's Payload is empty here, where Unity puts the store's own receipt in
				// it.
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
				s_Pending.Add(id);
				Post(() =>
				{
					if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
						s_Pending.Remove(id);
				});
			}

			public void ConfirmPendingPurchase(Product product) { s_Pending.Remove(product.definition.id); }
		}
	}
}
