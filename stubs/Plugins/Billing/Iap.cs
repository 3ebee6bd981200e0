// In-app billing stand-in: Iap answers unpaid. A purchase fails and nothing is charged, unless a test's own call sets testPaymentsAllowed;
// then the purchase makes a receipt that goes through verifier (the game's server check) and the check decides the result. Callbacks run at once.
using System;
using System.Collections.Generic;

public static class Iap
{
	// Set only by tests: lets a purchase make a receipt. Nothing in the game, the example or the settings sets it.
	public static bool testPaymentsAllowed { get; set; }

	// Checks a receipt: (receipt fields, mute, result).
	public static Action<Dictionary<string, string>, bool, Action<ReceiptVerifyResult>> verifier;

	static int orders;

	// The store knows every product asked for.
	public static void getProductList(string[] productIds, Action<List<IapProduct>> callback)
	{
		var products = new List<IapProduct>();
		foreach (var id in productIds) products.Add(new IapProduct { id = id });
		callback(products);
	}

	public static void purchaseProduct(string productId, Action<PurchaseResult> callback)
	{
		if (!testPaymentsAllowed)
		{
			callback(PurchaseResult.Failed);
			return;
		}
		if (verifier == null)
		{
			callback(PurchaseResult.Error);
			return;
		}
		var receipt = new Dictionary<string, string>
		{
			{ "productId", productId },
			{ "orderId", "test-order-" + (++orders) },
			{ "purchaseToken", "test-token-" + orders },
		};
		verifier(receipt, false, verification =>
		{
			switch (verification)
			{
				case ReceiptVerifyResult.Valid: callback(PurchaseResult.Success); break;
				case ReceiptVerifyResult.Invalid: callback(PurchaseResult.Invalid); break;
				case ReceiptVerifyResult.Paid: callback(PurchaseResult.Paid); break;
				default: callback(PurchaseResult.Error); break;
			}
		});
	}

	// Ends the billing session: the verifier is set again when the store page opens.
	public static void release()
	{
		verifier = null;
	}
}
