/*
 * Builds the shop's screen objects in code and keeps them in step with the saved purchases. The
 * first UIManager to wake becomes the shared Instance and creates the offers, the popup, the
 * loading block and, for each turret, a buy button, an upgrade button and a level text; later
 * copies destroy themselves. Start hands IapManager the loading-block callbacks and shows the
 * saved state. The public methods let purchase code redo each of these steps.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    private static UIManager sInstance;
    public static UIManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    public GameObject loadingBlock;
    public GameObject coinx2Offer;
    public GameObject noAdsOffer;
    public GameObject unverifiedOrderPopup;
    public GameObject[] turretBuyButtons;
    public GameObject[] turretUpgradeButtons;
    public Text[] turretLevelTexts;

    private void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(gameObject);
            BuildLayout();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // 씬이 없으므로 상점 UI를 여기서 만든다
    private void BuildLayout()
    {
        loadingBlock = new GameObject("LoadingBlock");
        loadingBlock.SetActive(false);
        coinx2Offer = new GameObject("Coinx2Offer");
        noAdsOffer = new GameObject("NoAdsOffer");
        unverifiedOrderPopup = new GameObject("UnverifiedOrderPopup");
        unverifiedOrderPopup.SetActive(false);

        // The arrays are indexed by (int)turretType, so ETURRET's values must run from 0 to
        // count-1 with no gaps. Any value at or past the count throws IndexOutOfRangeException
        // here and in both refresh loops.
        int turretCount = Enum.GetValues(typeof(ETURRET)).Length;
        turretBuyButtons = new GameObject[turretCount];
        turretUpgradeButtons = new GameObject[turretCount];
        turretLevelTexts = new Text[turretCount];
        foreach (ETURRET turretType in Enum.GetValues(typeof(ETURRET)))
        {
            turretBuyButtons[(int)turretType] = new GameObject("Buy " + turretType);
            turretUpgradeButtons[(int)turretType] = new GameObject("Upgrade " + turretType);
            turretLevelTexts[(int)turretType] = new GameObject("Level " + turretType).AddComponent<Text>();
        }
    }

    private void Start()
    {
        // This is done in Start, not Awake, because IapManager.Instance is set by IapManager's own
        // Awake, which in the example's scene runs after this one.
        IapManager.Instance.loadingBlockOn = () => loadingBlock.SetActive(true);
        IapManager.Instance.loadingBlockOff = () => loadingBlock.SetActive(false);

        // The offers start shown, and only a saved purchase hides them here.
        if (PlayerInfo.Instance.myData.isCoin2Multi)
        {
            InAppBuyCoinSuccess();
        }
        if (PlayerInfo.Instance.myData.isRemoveAds)
        {
            NoADSActive();
        }
        TurretBuyUpgradeCheck();
        InAppHelperRefresh();
    }

    public void InAppBuyCoinSuccess()
    {
        coinx2Offer.SetActive(false);
    }

    public void NoADSActive()
    {
        noAdsOffer.SetActive(false);
    }

    public void InAppUnverifiedOrderOn()
    {
        unverifiedOrderPopup.SetActive(true);
    }

    public void TurretBuyUpgradeCheck()
    {
        foreach (ETURRET turretType in Enum.GetValues(typeof(ETURRET)))
        {
            bool isHave = PlayerInfo.Instance.IsHave(turretType);
            // Exactly one of each turret's two buttons is shown: Buy while the turret is unowned,
            // Upgrade once it is owned.
            turretBuyButtons[(int)turretType].SetActive(!isHave);
            turretUpgradeButtons[(int)turretType].SetActive(isHave);
        }
    }

    public void InAppHelperRefresh()
    {
        foreach (ETURRET turretType in Enum.GetValues(typeof(ETURRET)))
        {
            turretLevelTexts[(int)turretType].text = "Lv " + PlayerInfo.Instance.GetLevel(turretType);
        }
    }
}
