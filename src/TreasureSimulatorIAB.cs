/*
 * Connects the game to in-app billing through OpenIAB. Start registers each money-pack SKU for the
 * Google store and then initializes the library, and each public Purchase method starts buying one
 * pack. OnEnable subscribes handlers to OpenIABEventManager events. Billing and consume results
 * are only logged, while a successful purchase credits the player through Player.instance. Results
 * arrive later through these events, not as return values of the Purchase methods.
 */
using UnityEngine;using System.Collections;
using OnePF;

public class TreasureSimulatorIAB : MonoBehaviour{
    public const string NO_ADS_SKU = "no_ads";

    public const string DOLLARS_150_SKU = "150_dollars";

    public const string DOLLARS_450_SKU = "450_dollars";

    public const string DOLLARS_1000_SKU = "1000_dollars";
    
    public const string DOLLARS_2500_SKU = "2500_dollars";

    public const string DOLLARS_15000_SKU = "15000_dollars";

    public const string DOLLARS_50000_SKU = "50000_dollars";

    public const string GAME_LICENSE_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    private void Start()
    {



        // Each pack's internal SKU is registered under the identical string for the Google store.
        OpenIAB.mapSku(DOLLARS_150_SKU, OpenIAB_Android.STORE_GOOGLE, DOLLARS_150_SKU);

        OpenIAB.mapSku(DOLLARS_450_SKU, OpenIAB_Android.STORE_GOOGLE, DOLLARS_450_SKU);

        OpenIAB.mapSku(DOLLARS_1000_SKU, OpenIAB_Android.STORE_GOOGLE, DOLLARS_1000_SKU);

        OpenIAB.mapSku(DOLLARS_2500_SKU, OpenIAB_Android.STORE_GOOGLE, DOLLARS_2500_SKU);

        OpenIAB.mapSku(DOLLARS_15000_SKU, OpenIAB_Android.STORE_GOOGLE, DOLLARS_15000_SKU);

        OpenIAB.mapSku(DOLLARS_50000_SKU, OpenIAB_Android.STORE_GOOGLE, DOLLARS_50000_SKU);

        // The Google key and store search strategy are set on Options before init, which runs only
        // after all SKU mappings are registered.
        Options o = new Options();
        o.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, GAME_LICENSE_KEY);
        o.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        OpenIAB.init(o);
    }

    /// <summary>
    /// Starts buying the 150 pack with an empty second argument; the outcome arrives later through
    /// the purchase events.
    /// </summary>
    public void Purchase150Dollars()
    {
        OpenIAB.purchaseProduct(DOLLARS_150_SKU, string.Empty);
    }

    public void Purchase450Dollars()
    {
        OpenIAB.purchaseProduct(DOLLARS_450_SKU, string.Empty);
    }

    public void Purchase1000Dollars()
    {
        OpenIAB.purchaseProduct(DOLLARS_1000_SKU, string.Empty);
    }

    public void Purchase2500Dollars()
    {
        OpenIAB.purchaseProduct(DOLLARS_2500_SKU, string.Empty);
    }

    public void Purchase15000Dollars()
    {
        OpenIAB.purchaseProduct(DOLLARS_15000_SKU, string.Empty);
    }

    public void Purchase50000Dollars()
    {
        OpenIAB.purchaseProduct(DOLLARS_50000_SKU, string.Empty);
    }

    /// <summary>
    /// Subscriptions are added on every enable; a purchase credits the player only if
    /// OnPurchaseSucceededEvent is subscribed when the event fires.
    /// </summary>
    private void OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
    }

    private void OnBillingSupportedEvent()
    {
        Debug.Log("Billing supported");
    }

    private void OnBillingNotSupportedEvent(string error)
    {
        Debug.Log("Billing not supported reason: " + error);
    }

    private void OnQueryInventorySucceededEvent()
    {
        Debug.Log("Billing supported");
    }

    private void OnQueryInventoryFailedEvent()
    {
        Debug.Log("Billing supported");
    }

    /// <summary>
    /// Credits money matched by SKU, e.g. 2500_dollars adds 2500; an SKU outside these cases adds
    /// nothing. Player.instance must be set when a purchase completes.
    /// </summary>
    private void OnPurchaseSucceededEvent(Purchase purchase)
    {
        switch (purchase.Sku)
        {
            case DOLLARS_150_SKU:
                Player.instance.AddMoney(150);
                break;
            case DOLLARS_450_SKU:
                Player.instance.AddMoney(450);
                break;
            case DOLLARS_1000_SKU:
                Player.instance.AddMoney(1000);
                break;
            case DOLLARS_2500_SKU:
                Player.instance.AddMoney(2500);
                break;
            case DOLLARS_15000_SKU:
                Player.instance.AddMoney(15000);
                break;
            case DOLLARS_50000_SKU:
                Player.instance.AddMoney(50000);
                break;
        }
        // Runs after the switch, so every successful purchase sets noAds, whatever its SKU.
        Player.instance.noAds = true;
        Debug.Log("Purchase succeded " + purchase.Sku);
    }

    /// <summary>
    /// Only logs the error code and description; no game state changes.
    /// </summary>
    private void OnPurchaseFailedEvent(int errorCode, string error)
    {
        Debug.Log("Purchase failed " + errorCode + " error description: " + error);
    }

    private void OnConsumeSucceededEvent(Purchase purchase)
    {
        Debug.Log("Purchase succeded " + purchase.Sku);
    }

    private void OnConsumeFailedEvent(string error)
    {
        Debug.Log("Purchase failed error description: " + error);
    }
}
