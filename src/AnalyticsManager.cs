using System.Collections.Generic;
using UnityEngine;
using SpilGames.Unity;
using UnityEngine.Purchasing;

/// <summary>
/// Reports game starts, purchases, restores and non-cancelled failures. It subscribes to static
/// events in Awake and leaves them when destroyed, and the last Awake sets instance.
/// </summary>
public class AnalyticsManager : MonoBehaviour {

	public static AnalyticsManager instance;

	private Dictionary<string, string> spilParams;
	private GoogleAnalyticsV4 googleAnalytics;

	// Use this for initialization
	void Awake () {
		instance = this;
	
		spilParams = new Dictionary<string, string>();
		googleAnalytics = GoogleAnalyticsV4.getInstance();

		GameController.e_GameStarted += HandleGameStart;
		IAPManager.e_purchaseSucceeded += HandleProductPurchased;
		IAPManager.e_purchaseFailed += HandlePurchaseFailed;
	}

	void OnDestroy () {
		GameController.e_GameStarted -= HandleGameStart;
		IAPManager.e_purchaseSucceeded -= HandleProductPurchased;
		IAPManager.e_purchaseFailed -= HandlePurchaseFailed;
	}

	void HandleGameStart()
	{
		googleAnalytics = GoogleAnalyticsV4.getInstance();
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventLabel("game_started");
		googleAnalytics.LogEvent(builder);
	}

	void HandleProductPurchased (PurchaseEventArgs e)
	{
		// The receipt's Payload holds inner JSON whose "json" field is escaped. Backslashes are
		// stripped before it is parsed as the store order.
		Dictionary<string, object> receipt = MiniJsonExtensions.HashtableFromJson(e.purchasedProduct.receipt);
		string payload = receipt["Payload"].ToString();
		JSONObject node = new JSONObject(payload);
		string jsonString = node.GetField("json").str;
		jsonString = jsonString.Replace("\\", string.Empty);
		JSONObject android = new JSONObject(jsonString);

		// Check if this is a restored transaction
		bool isRestored = false;
		// Note that we could possibly miss the restored event if it exceeds this timeframe (android can be slow in Billing V2
		if(Time.time < 5.0f)
		{
			isRestored = true;
		}

		// spilParams is shared between calls, so it is cleared first; Add throws on a key that is
		// already present.
		spilParams.Clear();
		spilParams.Add("skuId", android.GetField("productId").str);
		spilParams.Add("transactionId", android.GetField("orderId").str);
		spilParams.Add("purchaseDate", android.GetField("purchaseTime").n.ToString());

		if(isRestored)
		{
			//We are restoring a purchase so let's make it clear in the GTM events
			Debug.Log("RESTORE PURCHASE EVENT");
			Debug.Log("SKU id: " + spilParams["skuId"]);
			Dictionary<string, string> restorePurchaseParams = new Dictionary<string, string>()
			{
				//Param keys are case sensitive
				{ "skuId", android.GetField("productId").str },
				{ "originalTransactionId", android.GetField("orderId").str },
				{ "originalPurchaseDate", android.GetField("purchaseTime").n.ToString() },
			};
			
			Spil.Instance.SendCustomEvent("iapRestored", restorePurchaseParams);	
		}
		else
		{
			//Regular IAP
			Debug.Log ("REGULAR IAP EVENT");
			Spil.Instance.SendiapPurchasedEvent(android.GetField("productId").str, android.GetField("orderId").str, android.GetField("purchaseTime").n.ToString());
		}
	}

	void HandlePurchaseFailed (Product item, PurchaseFailureReason r)
	{
		// Player cancellations are not reported.
		if(r != PurchaseFailureReason.UserCancelled)
		{
			// A failed product has no receipt as a rule; its id alone is reported then.
			if(string.IsNullOrEmpty(item.receipt))
			{
				Spil.Instance.SendiapFailedEvent(r.ToString(), item.definition.id);
				return;
			}
			Dictionary<string, object> receipt = MiniJsonExtensions.HashtableFromJson(item.receipt);
			string payload = receipt["Payload"].ToString();

			JSONObject node = new JSONObject(payload);
			string jsonString = node.GetField("json").str;
			jsonString = jsonString.Replace("\\", string.Empty);
			JSONObject android = new JSONObject(jsonString);

			spilParams.Clear();
			spilParams.Add("error", r.ToString());
			spilParams.Add("skuId", android.GetField("productId").str);
			spilParams.Add("transactionId", android.GetField("orderId").str);
			spilParams.Add("purchaseDate", android.GetField("purchaseTime").n.ToString());

			Spil.Instance.SendiapFailedEvent(r.ToString(), android.GetField("productId").str);
		}
	}
}
