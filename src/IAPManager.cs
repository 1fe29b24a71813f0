/*
 * Wraps Unity IAP for three consumable gem packs and one non-consumable product. Awake registers
 * the products and starts initialisation, OnInitialized stores the controller and fills the price
 * labels, and the purchase methods hand product IDs to the store. The store later calls back into
 * ProcessPurchase or OnPurchaseFailed, which turn the outcome into static events so other scripts
 * can react without holding a reference. The gem packs are identified by index 0, 1 and 2, both in
 * PurchaseGems and in e_GemsPurchased. Purchases are refused with a log line until initialised
 * becomes true.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using SmartLocalization;

public class IAPManager : MonoBehaviour, IStoreListener
{
    // define listener events
    public delegate void ConsumableEvent(int i); public static event ConsumableEvent e_GemsPurchased;
    public delegate void NonConsumableEvent(); public static event NonConsumableEvent e_removeAdsPurchased;
    public static event NonConsumableEvent e_initialised;
    public static event NonConsumableEvent e_restoredPurchases;
    public delegate void PurchaseSucceededEvent(PurchaseEventArgs e); public static event PurchaseSucceededEvent e_purchaseSucceeded;
    public delegate void PurchaseFailedEvent(Product item, PurchaseFailureReason r); public static event PurchaseFailedEvent e_purchaseFailed;


    private const string smallGemsID = "com.syravo.150gems";
    private const string mediumGemsID = "com.syravo.350gems";
    private const string largeGemsID = "com.syravo.1000gems";
    private const string noAdsID = "come.syravo.gemdoubler";
    

    /// <summary>
    /// Set in Awake to the most recently awoken instance; the static events work without it.
    /// </summary>
    public static IAPManager instance;
    /// <summary>
    /// Becomes true only in OnInitialized. PurchaseGems and PurchaseRemoveAds check it because
    /// controller stays null until then.
    /// </summary>
    public bool initialised { get; private set; }
    /// <summary>
    /// Must hold at least four labels, because entry i shows the price of
    /// controller.products.all[i].
    /// </summary>
    public Text[] priceDisplays;


    private IStoreController controller; // the Unity Purchasing system
    private IExtensionProvider extension;



    void Awake()
    {
        instance = this;
        // Create a builder for  Service configuration.
        // By passing in Standard Purchasing Module will use the Google Play Store or iOS App store configuration
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Identify in-app purchase products
        builder.AddProduct(smallGemsID, ProductType.Consumable);
        builder.AddProduct(mediumGemsID, ProductType.Consumable);
        builder.AddProduct(largeGemsID, ProductType.Consumable);
        builder.AddProduct(noAdsID, ProductType.NonConsumable);
        // Initialisation is asynchronous: the result arrives later through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }



    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extension)
    {
        this.controller = controller;
        this.extension = extension;
        initialised = true;
        // The fixed count of four relies on both priceDisplays and controller.products.all having
        // at least four entries, one for each product added in Awake.
        for (int i = 0; i < 4; i++)
        {
            priceDisplays[i].text = controller.products.all[i].metadata.localizedPriceString;
        }
        if (e_initialised != null) e_initialised();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Only logs the reason; initialised stays false, so later purchase calls are refused.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string priceString = string.Empty;
        double priceDouble = 0;
        // Determine which produce was purchased by checking its unique string
        switch (e.purchasedProduct.definition.id)
        {
            case smallGemsID:
                priceString = "5zmqfo";
                priceDouble = 0.89;
                if (e_GemsPurchased != null) e_GemsPurchased(0);
                break;

            case mediumGemsID:
                priceString = "h2pequ";
                priceDouble = 1.79;
                if (e_GemsPurchased != null) e_GemsPurchased(1);
                break;

            case largeGemsID:
                priceString = "i5mfu3";
                priceDouble = 3.59;
                if (e_GemsPurchased != null) e_GemsPurchased(2);
                break;

            case noAdsID:
                priceString = "i5mfu3";
                priceDouble = 3.59;
                // Hides the button directly through the UI singleton, in addition to raising the
                // event for other listeners.
                UI.instance.doubleGemsButton.SetActive(false);
                if (e_removeAdsPurchased != null) e_removeAdsPurchased();
                break;
        }
        if (e_purchaseSucceeded != null) e_purchaseSucceeded(e);
        // Complete tells Unity IAP that the purchase has been handled, so it is not left pending.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        if (e_purchaseFailed != null) e_purchaseFailed(item, r);
    }
    #endregion

    public void PurchaseGems(int i)
    {
        if (initialised)
        {
            // An index outside 0 to 2 falls through the switch, so nothing is bought and nothing
            // is logged.
            switch(i)
            {
                case 0:
                    controller.InitiatePurchase(smallGemsID);
                    break;

                case 1:
                    controller.InitiatePurchase(mediumGemsID);
                    break;

                case 2:
                    controller.InitiatePurchase(largeGemsID);
                    break;
            }
        }
        else
        {
            Debug.Log("Error: IAP not initialised");
        }
    }

    public void PurchaseRemoveAds()
    {
        if (initialised)
        {
            controller.InitiatePurchase(noAdsID);
        }
        else
        {
            Debug.Log("Error: IAP not initialised");
        }
    }

    public void RestorePurchases()
    {
        // Uses the Apple store extension. The callback raises e_restoredPurchases whether the
        // restore succeeded or failed, so listeners cannot tell which one happened from the event
        // alone.
        var extensions = extension.GetExtension<IAppleExtensions>();
        extensions.RestoreTransactions(success =>
        {
            Debug.Log(success ? "Restore purchases successful" : "Restore purchases failed");
            if (e_restoredPurchases != null) e_restoredPurchases();
        });
    }

    /// <summary>
    /// Maps a product ID to a fixed English label, with a fallback text for any other ID.
    /// </summary>
    public string GetDescriptionFromID (string id)
    {
        switch(id)
        {
            case smallGemsID:
                return "Gems - small";
            case mediumGemsID:
                return "Gems - medium";
            case largeGemsID:
                return "Gems - large";
            case noAdsID:
                return "Remove ads";
            default:
                return "unidentified ID";
        }
    }
}
