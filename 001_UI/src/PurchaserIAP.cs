using System;
using UnityEngine.Purchasing;

/// <summary>
/// Buys the ruby packs through Unity's purchasing module. A purchase the store reports stays pending while its
/// receipt goes to the app server's check (AppServerManager.ReceiptCheck); only once the server accepts it is
/// the purchase confirmed here and handed to the buyer.
/// </summary>
public class PurchaserIAP : IStoreListener
{
	public enum BuyFailureReason { Success, NotInitialized, ProductUnavailable }

	/// <summary> The ruby packs of the shop (1, 4 and 9 rubies), in the order of its toggles. </summary>
	static readonly string[] ProductIDs = { "jp.co.priridex.mmgg.ruby.001", "jp.co.priridex.mmgg.ruby.004", "jp.co.priridex.mmgg.ruby.009" };

	IStoreController controller;
	Action<Product[]> onReady;
	Action<InitializationFailureReason> onInitializeError;
	Action<Product> onBought;
	Action<PurchaseFailureReason> onBuyError;

	/// <summary> Hands over the products once the store knows them (at once after the first time), or the store's error. </summary>
	public void Initialize(Action<Product[]> onReady, Action<InitializationFailureReason> onError)
	{
		if (controller != null)
		{
			onReady.Call(controller.products.all);
			return;
		}
		this.onReady = onReady;
		onInitializeError = onError;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string id in ProductIDs)
		{
			builder.AddProduct(id, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary> Starts the purchase; onBought follows once the server accepted the receipt, onError when the store refuses. </summary>
	public BuyFailureReason BuyProductID(string productId, Action<Product> onBought, Action<PurchaseFailureReason> onError)
	{
		if (controller == null)
		{
			return BuyFailureReason.NotInitialized;
		}
		Product product = controller.products.WithID(productId);
		if (product == null || !product.availableToPurchase)
		{
			return BuyFailureReason.ProductUnavailable;
		}
		this.onBought = onBought;
		onBuyError = onError;
		controller.InitiatePurchase(product);
		return BuyFailureReason.Success;
	}

	/// <summary> Completes the pending purchase in the store and hands it to the buyer. </summary>
	public void ConfirmPendingPurchase(Product product)
	{
		controller.ConfirmPendingPurchase(product);
		Action<Product> done = onBought;
		onBought = null;
		onBuyError = null;
		done.Call(product);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		Action<Product[]> done = onReady;
		onReady = null;
		onInitializeError = null;
		done.Call(controller.products.all);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Action<InitializationFailureReason> done = onInitializeError;
		onReady = null;
		onInitializeError = null;
		done.Call(error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		AppServerManager.instance.ReceiptCheck(e.purchasedProduct.receipt, e.purchasedProduct, this);
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Action<PurchaseFailureReason> done = onBuyError;
		onBought = null;
		onBuyError = null;
		done.Call(reason);
	}
}
