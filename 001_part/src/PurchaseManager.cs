using System;

/// <summary>
/// In-app purchases through the platform's billing store; the store's answer comes later, through
/// purchaseEventHandler.
/// </summary>
public class PurchaseManager {
	
	public enum PurchaseResult {
		SUCCESSFUL,
		CANCELLED
	}
	
	public static readonly PurchaseManager Instance = new PurchaseManager();
	
	public event Action<string, PurchaseResult> purchaseEventHandler;
	
	/// <summary>
	/// False when the store cannot start the purchase (an unknown product); then no answer comes.
	/// </summary>
	public bool Purchase(string productId) {
		return BillingStore.Purchase(productId, delegate(string id, BillingStore.Result result) {
			if (purchaseEventHandler != null) {
				purchaseEventHandler(id, (PurchaseResult)result);
			}
		});
	}
	
	public string GetProductPrice(string productId) {
		return BillingStore.GetPrice(productId);
	}
	
	public string GetCurrencySymbol(string productId) {
		return BillingStore.GetCurrencySymbol(productId);
	}
}
