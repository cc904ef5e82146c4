/*
 * Registers a fixed catalog of Google Play product IDs with Unity IAP, starts purchases, and
 * applies each completed purchase to the player's saved data and UI. A purchase starts in a Buy
 * method and goes to BuyProductID. That asks a receipt server for a payload before calling
 * InitiatePurchase. The store then calls ProcessPurchase, which hands the receipt to PostReceipt
 * for server verification, and inappResult grants the item. The static store controller and
 * extension provider are filled by OnInitialized and gate every purchase and restore; the
 * loadingBlockOn and loadingBlockOff callbacks bracket each operation so callers can block input
 * while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using IgaworksUnityAOS;

/// <summary>
/// Single persistent instance that is both the public purchase API and the IStoreListener that
/// Unity IAP calls back after initialization and for each purchase result.
/// </summary>
public class IapManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Each ID string serves as both the Unity IAP product ID and the Google Play store ID, so it
    /// must match the store entry exactly; later matching in inappResult is ordinal, so case
    /// matters.
    /// </summary>
    [Header("etc")]
    public string inapp_coinx2;
    public string inapp_no_ads;

    /// <summary>
    /// Registered as Consumable, and mapped one-to-one to ETURRET values in BuyGetTurret,
    /// RestoreCheck and inappResult; note that the slow ID maps to ICEROAD and the ghost ID to
    /// PASS.
    /// </summary>
    [Header("get turret")]
    public string inapp_get_guided_single;
    public string inapp_get_guided_multi;
    public string inapp_get_slow;
    public string inapp_get_drill;
    public string inapp_get_flytrap;
    public string inapp_get_airexplosion;
    public string inapp_get_airdot;
    public string inapp_get_crowdcontrol;
    public string inapp_get_gravity;
    public string inapp_get_ghost;
    public string inapp_get_smite;
    public string inapp_get_airbomb;

    /// <summary>
    /// Registered as NonConsumable; inappResult answers each one with repeated LevelUp calls for
    /// the matching turret rather than a one-time unlock.
    /// </summary>
    [Header("upgrade turret")]
    public string inapp_upgrade_guided_single;
    public string inapp_upgrade_guided_multi;
    public string inapp_upgrade_slow;
    public string inapp_upgrade_drill;
    public string inapp_upgrade_flytrap;
    public string inapp_upgrade_airexplosion;
    public string inapp_upgrade_airdot;
    public string inapp_upgrade_crowdcontrol;
    public string inapp_upgrade_gravity;
    public string inapp_upgrade_ghost;
    public string inapp_upgrade_smite;
    public string inapp_upgrade_airbomb;

    /// <summary>
    /// Bundle products; inappResult grants each of them across several turrets at once by writing
    /// PlayerInfo data directly.
    /// </summary>
    [Header("package")]
    public string inapp_package_level2;
    public string inapp_package_level3;



    /// <summary>
    /// Static, so it outlives any single component; Start skips initialization while it is set, and
    /// OnApplicationQuit clears it.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Assigned only in Awake; stays null until the first IapManager wakes.
    /// </summary>
    private static IapManager sInstance;
    /// <summary>
    /// The private setter has an empty body, so assigning through it does nothing and sInstance is
    /// left unchanged.
    /// </summary>
    public static IapManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }
    /// <summary>
    /// The first instance keeps itself across scene loads; any later copy destroys its whole
    /// GameObject, so other components placed on that object go with it.
    /// </summary>
    private void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Skips setup when the static controller is already set, so a surviving instance does not
    /// rebuild the catalog.
    /// </summary>
    private void Start()
    {
        if(m_StoreController == null)
        {
            InitializePurchasing();
        }
            
    }

    /// <summary>
    /// Optional UI hooks; every call site null-checks them first, so leaving them unassigned just
    /// means no blocking overlay.
    /// </summary>
    public Action loadingBlockOn;
    public Action loadingBlockOff;
    // 초기화
    public void InitializePurchasing()
    {
        // Guards repeat calls: once both store objects are set, the catalog is not rebuilt or
        // reinitialized.
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        } 



        // StandardPurchasingModule picks the store for the running platform; every product below
        // gets its ID only under the Google Play store name.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // The two general products are registered as Consumable; RestoreCheck relies on their
        // hasReceipt flag to reapply them.
        builder.AddProduct(inapp_coinx2, ProductType.Consumable, new IDs { { inapp_coinx2, GooglePlay.Name } });
        builder.AddProduct(inapp_no_ads, ProductType.Consumable, new IDs { { inapp_no_ads, GooglePlay.Name } });

        // One Consumable entry per turret; an empty Inspector field here would register an empty
        // ID.
        builder.AddProduct(inapp_get_guided_single, ProductType.Consumable, new IDs { { inapp_get_guided_single, GooglePlay.Name } });
        builder.AddProduct(inapp_get_guided_multi, ProductType.Consumable, new IDs { { inapp_get_guided_multi, GooglePlay.Name } });
        builder.AddProduct(inapp_get_slow, ProductType.Consumable, new IDs { { inapp_get_slow, GooglePlay.Name } });
        builder.AddProduct(inapp_get_drill, ProductType.Consumable, new IDs { { inapp_get_drill, GooglePlay.Name } });
        builder.AddProduct(inapp_get_flytrap, ProductType.Consumable, new IDs { { inapp_get_flytrap, GooglePlay.Name } });
        builder.AddProduct(inapp_get_airexplosion, ProductType.Consumable, new IDs { { inapp_get_airexplosion, GooglePlay.Name } });
        builder.AddProduct(inapp_get_airdot, ProductType.Consumable, new IDs { { inapp_get_airdot, GooglePlay.Name } });
        builder.AddProduct(inapp_get_crowdcontrol, ProductType.Consumable, new IDs { { inapp_get_crowdcontrol, GooglePlay.Name } });
        builder.AddProduct(inapp_get_gravity, ProductType.Consumable, new IDs { { inapp_get_gravity, GooglePlay.Name } });
        builder.AddProduct(inapp_get_ghost, ProductType.Consumable, new IDs { { inapp_get_ghost, GooglePlay.Name } });
        builder.AddProduct(inapp_get_smite, ProductType.Consumable, new IDs { { inapp_get_smite, GooglePlay.Name } });
        builder.AddProduct(inapp_get_airbomb, ProductType.Consumable, new IDs { { inapp_get_airbomb, GooglePlay.Name } });

        // Upgrades are registered as NonConsumable, unlike the turret unlocks above.
        builder.AddProduct(inapp_upgrade_guided_single, ProductType.NonConsumable, new IDs { { inapp_upgrade_guided_single, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_guided_multi, ProductType.NonConsumable, new IDs { { inapp_upgrade_guided_multi, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_slow, ProductType.NonConsumable, new IDs { { inapp_upgrade_slow, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_drill, ProductType.NonConsumable, new IDs { { inapp_upgrade_drill, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_flytrap, ProductType.NonConsumable, new IDs { { inapp_upgrade_flytrap, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_airexplosion, ProductType.NonConsumable, new IDs { { inapp_upgrade_airexplosion, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_airdot, ProductType.NonConsumable, new IDs { { inapp_upgrade_airdot, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_crowdcontrol, ProductType.NonConsumable, new IDs { { inapp_upgrade_crowdcontrol, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_gravity, ProductType.NonConsumable, new IDs { { inapp_upgrade_gravity, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_ghost, ProductType.NonConsumable, new IDs { { inapp_upgrade_ghost, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_smite, ProductType.NonConsumable, new IDs { { inapp_upgrade_smite, GooglePlay.Name } });
        builder.AddProduct(inapp_upgrade_airbomb, ProductType.NonConsumable, new IDs { { inapp_upgrade_airbomb, GooglePlay.Name } });

        // Both package products are also NonConsumable.
        builder.AddProduct(inapp_package_level2, ProductType.NonConsumable, new IDs { { inapp_package_level2, GooglePlay.Name } });
        builder.AddProduct(inapp_package_level3, ProductType.NonConsumable, new IDs { { inapp_package_level3, GooglePlay.Name } });

        // Supplies the Google Play public key to the Google Play configuration before
        // initialization.
        builder.Configure<IGooglePlayConfiguration>()
        .SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");
        

        // Initialization is asynchronous: the result arrives in OnInitialized or
        // OnInitializeFailed, and until then IsInitialized returns false, so buy and restore calls
        // fail at once.
        UnityPurchasing.Initialize(this, builder);
    }


    // 초기화 확인
    private bool IsInitialized()
    {
        // Logs both flags on every check, so each buy or restore attempt writes two log lines.
        Debug.Log("m_StoreController : " + (m_StoreController != null));
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null));
        // Both objects are needed: the controller for products and purchases, the provider for the
        // Apple restore extension.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Thin UI-facing wrappers; each one passes its Inspector ID to BuyProductID, which handles
    /// blocking, lookup and failure.
    /// </summary>
    public void BuyCoinx2()
    {
        BuyProductID(inapp_coinx2);
    }

    public void BuyNoADS()
    {
        BuyProductID(inapp_no_ads);
    }

    public void BuyPackageLevel2()
    {
        BuyProductID(inapp_package_level2);
    }

    public void BuyPackageLevel3()
    {
        BuyProductID(inapp_package_level3);
    }

    /// <summary>
    /// Maps a turret type to its unlock product; a type with no case is ignored without raising the
    /// loading block, because the block is only raised inside BuyProductID.
    /// </summary>
    public void BuyGetTurret(ETURRET turretType)
    {
        switch (turretType)
        {
            case ETURRET.GUIDED_SINGLE:
                BuyProductID(inapp_get_guided_single);
                break;
            case ETURRET.GUIDED_MULTIPLE:
                BuyProductID(inapp_get_guided_multi);
                break;
            case ETURRET.ICEROAD:
                BuyProductID(inapp_get_slow);
                break;
            case ETURRET.DRILL:
                BuyProductID(inapp_get_drill);
                break;
            case ETURRET.FLYTRAP:
                BuyProductID(inapp_get_flytrap);
                break;
            case ETURRET.AIREXPLOSION:
                BuyProductID(inapp_get_airexplosion);
                break;
            case ETURRET.AIRDOT:
                BuyProductID(inapp_get_airdot);
                break;
            case ETURRET.CROWDCONTROL:
                BuyProductID(inapp_get_crowdcontrol);
                break;
            case ETURRET.GRAVITY:
                BuyProductID(inapp_get_gravity);
                break;
            case ETURRET.PASS:
                BuyProductID(inapp_get_ghost);
                break;
            case ETURRET.SMITE:
                BuyProductID(inapp_get_smite);
                break;
            case ETURRET.AIRBOMB:
                BuyProductID(inapp_get_airbomb);
                break;
        }

    }

    /// <summary>
    /// Same mapping as BuyGetTurret but to the upgrade products; unlisted types do nothing.
    /// </summary>
    public void BuyUpgradeTurret(ETURRET turretType)
    {
        switch (turretType)
        {
            case ETURRET.GUIDED_SINGLE:
                BuyProductID(inapp_upgrade_guided_single);
                break;
            case ETURRET.GUIDED_MULTIPLE:
                BuyProductID(inapp_upgrade_guided_multi);
                break;
            case ETURRET.ICEROAD:
                BuyProductID(inapp_upgrade_slow);
                break;
            case ETURRET.DRILL:
                BuyProductID(inapp_upgrade_drill);
                break;
            case ETURRET.FLYTRAP:
                BuyProductID(inapp_upgrade_flytrap);
                break;
            case ETURRET.AIREXPLOSION:
                BuyProductID(inapp_upgrade_airexplosion);
                break;
            case ETURRET.AIRDOT:
                BuyProductID(inapp_upgrade_airdot);
                break;
            case ETURRET.CROWDCONTROL:
                BuyProductID(inapp_upgrade_crowdcontrol);
                break;
            case ETURRET.GRAVITY:
                BuyProductID(inapp_upgrade_gravity);
                break;
            case ETURRET.PASS:
                BuyProductID(inapp_upgrade_ghost);
                break;
            case ETURRET.SMITE:
                BuyProductID(inapp_upgrade_smite);
                break;
            case ETURRET.AIRBOMB:
                BuyProductID(inapp_upgrade_airbomb);
                break;
        }

    }

    /// <summary>
    /// Records whether the last GetPayload request got a server response (true) or fell back to a
    /// plain purchase (false).
    /// </summary>
    private bool isPayload;
    /// <summary>
    /// Raises the block first, then either starts the payload request or lowers the block again
    /// when the store is not ready or the product cannot be bought.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // Raised before any check so the UI stays blocked through the network payload request,
        // which can take several frames.
        if(loadingBlockOn != null)
        {
            loadingBlockOn();
        }
     

        if (IsInitialized())
        {
            // WithID returns null for an ID that was never registered, which leads to the failure
            // branch below.
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The purchase is not started here; the GetPayload coroutine calls
                // InitiatePurchase once the payload request finishes.
                StartCoroutine(GetPayload(product));
            }
            else
            {
                // Lowered here because no store callback will come to lower it for a product that
                // was never submitted.
                if (loadingBlockOff != null)
                {
                    loadingBlockOff();
                }

                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // Reached when called before OnInitialized, for example right after launch.
            Debug.Log("BuyProductID FAIL. Not initialized.");
            if (loadingBlockOff != null)
            {
                loadingBlockOff();
            }
        }
    }

    /// <summary>
    /// Explicit restore exists only on Apple platforms; elsewhere it lowers the block and logs.
    /// </summary>
    public void RestorePurchases()
    {
        if (loadingBlockOn != null)
        {
            loadingBlockOn();
        }

        // Without an initialized store the Apple extension cannot be fetched, so it exits after
        // lowering the block.
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            if (loadingBlockOff != null)
            {
                loadingBlockOff();
            }
            return;
        }

        // Only iPhone and macOS players restore through the App Store; Android restoring is left
        // to RestoreCheck.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {

            Debug.Log("RestorePurchases started ...");

            // The extension comes from the provider saved in OnInitialized.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Under Unity IAP, each restored transaction is delivered through ProcessPurchase, so
            // grants come from PostReceipt and inappResult; this callback only reports overall
            // completion.
            apple.RestoreTransactions((bool result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                // On success it plays the purchase sound and refreshes the in-app helper UI; both
                // branches lower the block.
                if (result == true)
                {
                    AudioManager.Instance.PlaySFX("ui_inapp_buy");
                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                    UIManager.Instance.InAppHelperRefresh();
                    if (loadingBlockOff != null)
                    {
                        loadingBlockOff();
                    }

                }
                else
                {
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");
                    if (loadingBlockOff != null)
                    {
                        loadingBlockOff();
                    }
                }
            });
        }

        else
        {
            if (loadingBlockOff != null)
            {
                loadingBlockOff();
            }
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Re-grants unlock-type products from the local receipts the store already holds, with no
    /// server call; it returns true once the store was ready and the checks ran.
    /// </summary>
    public bool RestoreCheck()
    {
        if (loadingBlockOn != null)
        {
            loadingBlockOn();
        }


        // Started before the checks, which run in this same frame, so the block lifts about one
        // second later whatever the result, even when the store is not initialized.
        StartCoroutine(RestoreCheckDirection());




        bool isChecked = false;

        Product product;

        if (IsInitialized())
        {
            // hasReceipt is true when the store reports a receipt for that product; each product
            // found is granted again on every call.
            product = m_StoreController.products.WithID(inapp_coinx2);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyCoin2Multi();
                UIManager.Instance.InAppBuyCoinSuccess();
                product = null;
            }

            // Sets the ad-removal flag, saves at once, and updates the UI.
            product = m_StoreController.products.WithID(inapp_no_ads);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.myData.isRemoveAds = true;
                PlayerInfo.Instance.SaveData();
                UIManager.Instance.NoADSActive();
                product = null;
            }

            // Each turret check grants the unlock through BuyTurret and then rechecks the buy and
            // upgrade UI; upgrade and package products are not checked here.
            product = m_StoreController.products.WithID(inapp_get_guided_single);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.GUIDED_SINGLE);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_guided_multi);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.GUIDED_MULTIPLE);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_slow);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.ICEROAD);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_drill);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.DRILL);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_flytrap);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.FLYTRAP);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_airexplosion);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.AIREXPLOSION);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_airdot);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.AIRDOT);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_crowdcontrol);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.CROWDCONTROL);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_gravity);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.GRAVITY);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_ghost);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.PASS);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_smite);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.SMITE);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            product = m_StoreController.products.WithID(inapp_get_airbomb);
            if (product != null && product.hasReceipt)
            {
                PlayerInfo.Instance.BuyTurret(ETURRET.AIRBOMB);
                UIManager.Instance.TurretBuyUpgradeCheck();
            }

            // One helper refresh after all checks instead of one per product.
            UIManager.Instance.InAppHelperRefresh();
            isChecked = true;
        }




        // False only when the store was not initialized; the loading block still lifts via the
        // coroutine.
        return isChecked;
    }

    /// <summary>
    /// Lifts the loading block for RestoreCheck after a fixed delay; WaitForSeconds uses scaled
    /// time, so with Time.timeScale at 0 the block stays on.
    /// </summary>
    IEnumerator RestoreCheckDirection()
    {
        yield return new WaitForSeconds(1);
        if (loadingBlockOff != null)
        {
            loadingBlockOff();
        }
    }

    /// <summary>
    /// Store is ready; storing both objects makes IsInitialized true, and no UI callback is fired
    /// here.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

    }

    /// <summary>
    /// Lowers the block in case a caller raised it while waiting, then logs the reason.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        if (loadingBlockOff != null)
        {
            loadingBlockOff();
        }
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // 결제 처리
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Pending tells Unity IAP the purchase is not finished; granting happens later in the
        // PostReceipt coroutine, and Unity IAP may deliver unconfirmed purchases to
        // ProcessPurchase again.
        StartCoroutine(PostReceipt(args));
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Only lowers the block; neither the product nor the failure reason is used or shown.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed");
        if(loadingBlockOff != null)
        {
            loadingBlockOff();
        }


    }

    /// <summary>
    /// Clearing the statics means that any later Start in the same process sees a null controller
    /// and initializes again.
    /// </summary>
    private void OnApplicationQuit()
    {
        m_StoreController = null;
        m_StoreExtensionProvider = null;
    }


    /// <summary>
    /// Reports a sale through the plugin only when PostReceipt got an exact "true" from the server;
    /// timeouts and other replies skip reporting even though the item is still granted.
    /// </summary>
    void SendToAdbrix (string orderID, string productID, string productName, double price, string category)
    {
        if (isPercentValid == true)
        {
            // Quantity is always 1 and the currency is fixed to won; price is the constant each
            // call site passes, such as 3300 for the coin doubler.
            IgaworksUnityPluginAOS.Adbrix.purchase(
                orderID,
                productID,
                productName,
                price,
                1,
                IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW,
                category);
        }
    }

    /// <summary>
    /// Asks the receipt server for a developer payload and then starts the real purchase, with the
    /// payload if the request worked and without it if not.
    /// </summary>
    IEnumerator GetPayload(Product product)
    {
        Debug.Log("영수증 서버 연결 중");
        // Plain GET to a fixed endpoint; this request has no timeout, unlike the one in
        // PostReceipt.
        WWW www = new WWW("https://receipts.example/v2/receipt/percent/android/payload");

        // Suspends the coroutine until the request finishes or fails.
        yield return www;
        // A null error means success, and the whole response body becomes the payload string
        // passed to InitiatePurchase.
        if(www.error == null)
        {
            isPayload = true;
            m_StoreController.InitiatePurchase(product, www.text);
            Debug.Log("영수증 서버 연결 완료");
        }
        else
        {
            // On any network error the purchase still goes ahead, just without a payload.
            isPayload = false;
            m_StoreController.InitiatePurchase(product);
            Debug.Log("영수증 서버 연결 안됨 / 일반 결제 진행");
        }
        www.Dispose() ;


    }

    /// <summary>
    /// Set only when verification answers exactly "true"; reset at the start of every PostReceipt
    /// and read by SendToAdbrix.
    /// </summary>
    bool isPercentValid;

    /// <summary>
    /// Posts the store receipt for server verification, then decides the outcome: "false" refuses
    /// the grant, "true" grants and reports, and any other body or a timeout grants without
    /// reporting.
    /// </summary>
    IEnumerator PostReceipt(PurchaseEventArgs args)
    {
        isPercentValid = false;


        // The receipt is the JSON string Unity IAP attaches to the purchased product, sent as-is.
        string jsonData = args.purchasedProduct.receipt;

        string url = "https://receipts.example/v2/receipt/percent/android/v/unityIAP";

        WWWForm data = new WWWForm();

        data.AddField("RECEIPT", jsonData);

        WWW www = new WWW(url, data);

        // Sums Time.deltaTime, which is scaled time, so a paused timescale stops the timeout.
        float timer = 0;

        while(www.isDone == false)
        {
            // Timeout is just over 10 seconds of accumulated frame time; at 60 frames per second
            // that is about 601 frames, after which the item is granted without server
            // confirmation.
            if(timer > 10)
            {
                inappResult(args);
                www.Dispose();
                yield break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        
        // Already finished here, so this yield only adds a frame before the response is read.
        yield return www;
        
        
        // Exact, case-sensitive match: a body of "False" or "false\n" does not match, so it falls
        // through to the grant path.
        if(www.text.Equals("false"))
        {
            Debug.Log("영수증 비일치");
            
            www.Dispose();
            if (loadingBlockOff != null)
            {
                loadingBlockOff();
            }

            // Shows the unverified-order UI and returns without calling inappResult, so nothing is
            // granted.
            UIManager.Instance.InAppUnverifiedOrderOn();
            yield break;
        }

        if (www.text.Equals("true"))
        {
            Debug.Log("영수증 일치");
            isPercentValid = true;
        }

        // Reached for "true" and for every other body, including an empty one from a failed
        // request.
        inappResult(args);

        www.Dispose();
    }

    /// <summary>
    /// Matches the purchased ID against each Inspector ID in turn with an ordinal comparison; only
    /// the first match runs, and the block is lowered at the end whichever branch ran.
    /// </summary>
    void inappResult(PurchaseEventArgs args)

    {
        // Both are 5: gradeFirst covers the first nine turrets and the level2 package, gradeSecond
        // covers ghost, smite, airbomb and the level3 package.
        int gradeFirst = 5;
        int gradeSecond = 5;

        // Grants the coin doubler, updates the UI, plays the sound, and reports it at 3300.
        if (string.Equals(args.purchasedProduct.definition.id, inapp_coinx2, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyCoin2Multi();
            UIManager.Instance.InAppBuyCoinSuccess();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_coinx2, "Double Coin Forever", 3300, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_no_ads, StringComparison.Ordinal))
        {
            // Sets and saves the ad-removal flag right away, then reports it at 1100.
            PlayerInfo.Instance.myData.isRemoveAds = true;
            PlayerInfo.Instance.SaveData();
            UIManager.Instance.NoADSActive();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_no_ads, "No ADS", 1100, "UnConsume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_guided_single, StringComparison.Ordinal))
        {
            // Turret unlock branches all follow this shape: BuyTurret, recheck buy and upgrade UI,
            // refresh the helper, play the sound, report.
            PlayerInfo.Instance.BuyTurret(ETURRET.GUIDED_SINGLE);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_guided_single, "Buy Missile", 1100, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_guided_multi, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.GUIDED_MULTIPLE);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_guided_multi, "Buy Multi Missile", 1100, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_slow, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.ICEROAD);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");

            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_slow, "Buy Slow", 1100, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_drill, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.DRILL);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_drill, "Buy Drill", 1100, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_flytrap, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.FLYTRAP);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_flytrap, "Buy Venus", 1100, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_airexplosion, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.AIREXPLOSION);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_airexplosion, "Buy Explosion", 1100, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_airdot, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.AIRDOT);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_airdot, "Buy Damaging", 1100, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_crowdcontrol, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.CROWDCONTROL);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            // The crowd-control unlock reports 3300, while the other first-group unlocks report
            // 1100.
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_crowdcontrol, "Buy EMP", 3300, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_gravity, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.GRAVITY);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_gravity, "Buy Gravity", 1100, "UnConsume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_ghost, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.PASS);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            // Ghost, smite and airbomb unlocks report 2200.
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_ghost, "Buy Ghostwave", 2200, "UnConsume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_smite, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.SMITE);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_smite, "Buy Energy Laser", 2200, "UnConsume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_get_airbomb, StringComparison.Ordinal))
        {
            PlayerInfo.Instance.BuyTurret(ETURRET.AIRBOMB);
            UIManager.Instance.TurretBuyUpgradeCheck();
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_get_airbomb, "Buy Shockwave", 2200, "UnConsume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_guided_single, StringComparison.Ordinal))
        {
            // Calls LevelUp once per loop pass, so one purchase makes five LevelUp calls for this
            // turret; the level reached depends on LevelUp.
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.GUIDED_SINGLE);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_guided_single, "Upgrade Missile", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_guided_multi, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.GUIDED_MULTIPLE);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_guided_multi, "Upgrade Multi Missile", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_slow, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.ICEROAD);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_slow, "Upgrade Slow", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_drill, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.DRILL);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_drill, "Upgrade Drill", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_flytrap, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.FLYTRAP);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_flytrap, "Upgrade Venus", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_airexplosion, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.AIREXPLOSION);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_airexplosion, "Upgrade Explosion", 1100, "Consume");
        }

        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_airdot, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.AIRDOT);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_airdot, "Upgrade Damaging", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_crowdcontrol, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.CROWDCONTROL);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_crowdcontrol, "Upgrade EMP", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_gravity, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeFirst; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.GRAVITY);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_gravity, "Upgrade Gravity", 1100, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_ghost, StringComparison.Ordinal))
        {
            // The second-group upgrades loop gradeSecond times and report 2200 instead of 1100.
            for (int i = 0; i < gradeSecond; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.PASS);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_ghost, "Upgrade Ghostwave", 2200, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_smite, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeSecond; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.SMITE);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_smite, "Upgrade Energy Laser", 2200, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_airbomb, StringComparison.Ordinal))
        {
            for (int i = 0; i < gradeSecond; i++)
                PlayerInfo.Instance.LevelUp(ETURRET.AIRBOMB);
            UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_upgrade_airbomb, "Upgrade Shockwave", 2200, "Consume");
        }


        else if (string.Equals(args.purchasedProduct.definition.id, inapp_package_level2, StringComparison.Ordinal))
        {
            // For each of nine turrets: if owned, its stored level rises by gradeFirst directly
            // (level 2 becomes 7); if not owned, it only becomes owned and its stored level is
            // left as it was.
            if (PlayerInfo.Instance.myData.guideMultiple_IsHave == true)
            {
                // Writes the level field directly rather than calling LevelUp, so anything LevelUp
                // does per step does not happen here.
                PlayerInfo.Instance.myData.guideMultiple_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.guideMultiple_IsHave = true;
            }

            if (PlayerInfo.Instance.myData.guideSingle_IsHave == true)
            {
                PlayerInfo.Instance.myData.guideSingle_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.guideSingle_IsHave = true;
            }
            if (PlayerInfo.Instance.myData.iceSlow_IsHave == true)
            {
                PlayerInfo.Instance.myData.iceSlow_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.iceSlow_IsHave = true;
            }

            if (PlayerInfo.Instance.myData.drill_IsHave == true)
            {
                PlayerInfo.Instance.myData.drill_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.drill_IsHave = true;
            }

            if (PlayerInfo.Instance.myData.flyTrap_IsHave == true)
            {
                PlayerInfo.Instance.myData.flyTrap_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.flyTrap_IsHave = true;
            }
            if (PlayerInfo.Instance.myData.airExplo_IsHave == true)
            {
                PlayerInfo.Instance.myData.airExplo_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.airExplo_IsHave = true;
            }
            if (PlayerInfo.Instance.myData.airDot_IsHave == true)
            {
                PlayerInfo.Instance.myData.airDot_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.airDot_IsHave = true;
            }
            if (PlayerInfo.Instance.myData.crowdControl_IsHave == true)
            {
                PlayerInfo.Instance.myData.crowdControl_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.crowdControl_IsHave = true;
            }
            if (PlayerInfo.Instance.myData.gravity_IsHave == true)
            {
                PlayerInfo.Instance.myData.gravity_Level += gradeFirst;
            }
            else
            {
                PlayerInfo.Instance.myData.gravity_IsHave = true;
            }
            // One save after all nine turret updates, so all of the package's changes are written
            // together.
            PlayerInfo.Instance.SaveData();


            UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_package_level2, "Blue Pack", 7700, "Consume");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, inapp_package_level3, StringComparison.Ordinal))
        {
            // Same own-or-raise rule as the level2 package, but only for pass, smite and airbomb,
            // using gradeSecond.
            if (PlayerInfo.Instance.myData.pass_IsHave == true)
            {
                PlayerInfo.Instance.myData.pass_Level += gradeSecond;
            }
            else
            {
                PlayerInfo.Instance.myData.pass_IsHave = true;
            }

            if (PlayerInfo.Instance.myData.smite_IsHave == true)
            {
                PlayerInfo.Instance.myData.smite_Level += gradeSecond;
            }
            else
            {
                PlayerInfo.Instance.myData.smite_IsHave = true;
            }

            if (PlayerInfo.Instance.myData.airbomb_IsHave == true)
            {
                PlayerInfo.Instance.myData.airbomb_Level += gradeSecond;
            }
            else
            {
                PlayerInfo.Instance.myData.airbomb_IsHave = true;
            }

            // Saved once after the three updates, then the helper is refreshed and a price of 5500
            // is reported.
            PlayerInfo.Instance.SaveData();


            UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            SendToAdbrix(args.purchasedProduct.definition.id, inapp_package_level3, "Purple Pack", 5500, "Consume");
        }
        else
        {
            // An ID that matches no product grants nothing and only logs, but the block is still
            // lowered below.
            Debug.Log("PURCHASE FAILED");
        }

        // Lowers the block on every path through inappResult, including the timeout path from
        // PostReceipt.
        if (loadingBlockOff != null)
        {
            loadingBlockOff();
        }
    }
}
