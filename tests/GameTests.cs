/*
 * Drives the shop's in-app purchases through the loaded scene and checks what each path leaves in
 * player data, the save file, screen objects, the captured log and the Adbrix report list.
 * GameScene is built once for the class: it moves the save folder to a temporary directory, starts
 * a receipt server on a free loopback port, captures console output and loads the scene. The
 * scene, player data and the report list persist from test to test, so the GameTests constructor
 * resets the shared switches before each test. Tests start a purchase with Tap, which runs the
 * engine loop until idle so store and server callbacks finish before anything is asserted.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Adbrix = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix;

// The example's scene, built once for the run, with the receipt-server stand-in on a free loopback port
// and the game's saves in a temporary folder. The log is what the game, its screen and its sound print.
public class GameScene : IDisposable
{
    /// <summary>
    /// Console.SetOut points at this one writer for the whole run, so tests clear its builder
    /// instead of replacing it.
    /// </summary>
    public readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Worked out once; each test's constructor maps the receipt host back to this address.
    /// </summary>
    public readonly string server = FreeAddress();
    readonly ReceiptServer receiptServer;

    public GameScene()
    {
        // Set before the server and scene start, so SavePath lands in a fresh folder that Dispose
        // deletes.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        receiptServer = new ReceiptServer(server + "/");
        // Redirected before Scene.Load so output printed while the scene loads is captured as
        // well.
        Console.SetOut(log);
        Scene.Load();
    }

    // A loopback address where nothing listens, until a server is started there.
    public static string FreeAddress()
    {
        // Port 0 makes the system pick any free port; stopping at once frees it again, so the
        // returned address has nothing listening unless a server is started there.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        receiptServer.Dispose();
        // true deletes recursively, including the save file the last test wrote.
        Directory.Delete(Application.persistentDataPath, true);
    }
}

/// <summary>
/// xUnit builds one GameScene for every test in this class and passes it to a new GameTests
/// instance for each test.
/// </summary>
public class GameTests : IClassFixture<GameScene>
{
    readonly GameScene scene;

    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "PlayerData.json"); }
    }

    /// <summary>
    /// Read through the singleton each time, so after PlayerInfo is replaced this returns the new
    /// instance's data.
    /// </summary>
    static PlayerData Data
    {
        get { return PlayerInfo.Instance.myData; }
    }

    static UIManager Screen
    {
        get { return UIManager.Instance; }
    }

    // Each test starts on Android with the store paid, the receipt server reachable, no save file,
    // the unverified-order popup closed and an empty log.
    public GameTests(GameScene scene)
    {
        this.scene = scene;
        // UnpaidStoreFailsThePurchase sets this to false, so each test turns it back on.
        GooglePlayStore.Paid = true;
        // Undoes tests that point the receipt host at an unused port.
        PointReceiptServerAt(scene.server);
        // null clears the variable, and the platform then reads as Android; only the iPhone
        // restore test sets it.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        // File.Delete does nothing for a missing file, and UnpaidStoreFailsThePurchase relies on
        // the file being absent at the start.
        File.Delete(SavePath);
        Screen.unverifiedOrderPopup.SetActive(false);
        // Without this, Assert.Contains on the log could match text from earlier tests.
        scene.log.GetStringBuilder().Clear();
    }

    static void PointReceiptServerAt(string address)
    {
        // Maps the receipt host to the given address; passing FreeAddress() makes the receipt
        // server unreachable.
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", "https://receipts.example=" + address);
    }

    // A tap on a shop button, then the frames until nothing waits.
    static void Tap(Action button)
    {
        // The shop method only starts the purchase; RunUntilIdle then runs the frames that deliver
        // store callbacks, receipt requests and screen updates.
        button();
        EngineLoop.RunUntilIdle();
    }

    static PlayerData Saved()
    {
        // Parses the file on disk, not the in-memory data, so a passing check proves the grant was
        // saved.
        return JsonUtility.FromJson<PlayerData>(File.ReadAllText(SavePath));
    }

    // The purchase was verified: the sound played, Adbrix got it, and the loading block, shown
    // for the purchase, is hidden again.
    void AssertSold(string productId, int reportsBefore)
    {
        Assert.Contains("[screen] LoadingBlock shown", scene.log.ToString());
        Assert.Contains("[sound] ui_inapp_buy", scene.log.ToString());
        // Exactly one new report per sale; callers read the count before the tap because the
        // static list grows across tests.
        Assert.Equal(reportsBefore + 1, Adbrix.reported.Count);
        // Each report begins with the product id and a space, for example get_drill followed by a
        // space for the drill turret.
        Assert.StartsWith(productId + " ", Adbrix.reported.Last());
        Assert.False(Screen.loadingBlock.activeSelf);
    }

    [Fact]
    public void BuyCoinx2DoublesCoinsForGood()
    {
        Data.isCoin2Multi = false;
        Screen.coinx2Offer.SetActive(true);
        int reports = Adbrix.reported.Count;

        Tap(IapManager.Instance.BuyCoinx2);

        Assert.True(Data.isCoin2Multi);
        Assert.True(Saved().isCoin2Multi);
        Assert.False(Screen.coinx2Offer.activeSelf);
        AssertSold("coinx2", reports);
    }

    [Fact]
    public void BuyNoADSRemovesAds()
    {
        Data.isRemoveAds = false;
        Screen.noAdsOffer.SetActive(true);
        int reports = Adbrix.reported.Count;

        Tap(IapManager.Instance.BuyNoADS);

        Assert.True(Data.isRemoveAds);
        Assert.True(Saved().isRemoveAds);
        Assert.False(Screen.noAdsOffer.activeSelf);
        AssertSold("no_ads", reports);
    }

    [Fact]
    public void BuyGetTurretGivesTheTurret()
    {
        Data.drill_IsHave = false;
        int reports = Adbrix.reported.Count;

        Tap(() => IapManager.Instance.BuyGetTurret(ETURRET.DRILL));

        Assert.True(Data.drill_IsHave);
        Assert.True(Saved().drill_IsHave);
        Assert.False(Screen.turretBuyButtons[(int)ETURRET.DRILL].activeSelf);
        Assert.True(Screen.turretUpgradeButtons[(int)ETURRET.DRILL].activeSelf);
        AssertSold("get_drill", reports);
    }

    [Fact]
    public void BuyUpgradeTurretRaisesFiveLevels()
    {
        // If smite_Level starts at 3, the upgrade must leave it at 8 and the label at Lv 8.
        int level = Data.smite_Level + 5;
        int reports = Adbrix.reported.Count;

        Tap(() => IapManager.Instance.BuyUpgradeTurret(ETURRET.SMITE));

        Assert.Equal(level, Data.smite_Level);
        Assert.Equal(level, Saved().smite_Level);
        Assert.Equal("Lv " + level, Screen.turretLevelTexts[(int)ETURRET.SMITE].text);
        AssertSold("upgrade_smite", reports);
    }

    [Fact]
    public void PackageLevel2LevelsHadTurretsAndGivesTheOthers()
    {
        Data.drill_IsHave = true;
        // The drill is owned, so the package must raise it by five; the fly trap is not owned, so
        // it is given with its level unchanged.
        int drillLevel = Data.drill_Level + 5;
        Data.flyTrap_IsHave = false;
        int flyTrapLevel = Data.flyTrap_Level;
        int reports = Adbrix.reported.Count;

        Tap(IapManager.Instance.BuyPackageLevel2);

        Assert.Equal(drillLevel, Data.drill_Level);
        Assert.True(Data.flyTrap_IsHave);
        Assert.Equal(flyTrapLevel, Data.flyTrap_Level);
        Assert.Equal(drillLevel, Saved().drill_Level);
        Assert.Equal("Lv " + drillLevel, Screen.turretLevelTexts[(int)ETURRET.DRILL].text);
        AssertSold("package_level2", reports);
    }

    [Fact]
    public void PackageLevel3LevelsHadTurretsAndGivesTheOthers()
    {
        Data.pass_IsHave = true;
        int passLevel = Data.pass_Level + 5;
        Data.airbomb_IsHave = false;
        int reports = Adbrix.reported.Count;

        Tap(IapManager.Instance.BuyPackageLevel3);

        Assert.Equal(passLevel, Data.pass_Level);
        Assert.True(Data.airbomb_IsHave);
        Assert.True(Saved().airbomb_IsHave);
        Assert.Equal("Lv " + passLevel, Screen.turretLevelTexts[(int)ETURRET.PASS].text);
        AssertSold("package_level3", reports);
    }

    [Fact]
    public void RestoreCheckGrantsAProductWithAReceiptAgain()
    {
        Tap(() => IapManager.Instance.BuyGetTurret(ETURRET.AIRDOT));
        // Clearing the flag and saving leaves a receipt for the turret but no grant on the device,
        // which RestoreCheck must repair.
        Data.airDot_IsHave = false; // lost on this device
        PlayerInfo.Instance.SaveData();
        bool checkedStore = false;

        // The lambda keeps RestoreCheck's return value, which must be true.
        Tap(() => checkedStore = IapManager.Instance.RestoreCheck());

        Assert.True(checkedStore);
        Assert.True(Data.airDot_IsHave);
        Assert.True(Saved().airDot_IsHave);
        Assert.False(Screen.turretBuyButtons[(int)ETURRET.AIRDOT].activeSelf);
        Assert.False(Screen.loadingBlock.activeSelf);
    }

    // The store delivers the upgrade again; its receipt was accepted before, so the receipt server
    // refuses it and nothing is granted twice.
    [Fact]
    public void RestorePurchasesOnIPhoneDeliversNonConsumablesAgain()
    {
        Tap(() => IapManager.Instance.BuyUpgradeTurret(ETURRET.GRAVITY));
        int level = Data.gravity_Level;
        int reports = Adbrix.reported.Count;
        // Set only after the first purchase, so the buy runs as Android and just the restore runs
        // as iPhone.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
        // The sound line asserted below must then come from the restore, not from the earlier
        // purchase.
        scene.log.GetStringBuilder().Clear();

        Tap(IapManager.Instance.RestorePurchases);

        Assert.Contains("Restore Successsss", scene.log.ToString());
        Assert.Contains("[sound] ui_inapp_buy", scene.log.ToString());
        Assert.True(Screen.unverifiedOrderPopup.activeSelf);
        Assert.Equal(level, Data.gravity_Level);
        // The refused receipt adds no report and leaves the level as it was.
        Assert.Equal(reports, Adbrix.reported.Count);
        Assert.False(Screen.loadingBlock.activeSelf);
    }

    [Fact]
    public void RestorePurchasesIsNotSupportedOnAndroid()
    {
        Tap(IapManager.Instance.RestorePurchases);

        Assert.Contains("Not supported on this platform. Current = Android", scene.log.ToString());
        Assert.False(Screen.loadingBlock.activeSelf);
    }

    [Fact]
    public void UnpaidStoreFailsThePurchase()
    {
        GooglePlayStore.Paid = false;
        Data.isRemoveAds = false;
        int reports = Adbrix.reported.Count;

        Tap(IapManager.Instance.BuyNoADS);

        Assert.Contains("OnPurchaseFailed", scene.log.ToString());
        Assert.False(Data.isRemoveAds);
        // The constructor deleted the save file, so its absence shows nothing was saved for the
        // failed purchase.
        Assert.False(File.Exists(SavePath));
        Assert.Equal(reports, Adbrix.reported.Count);
        Assert.False(Screen.loadingBlock.activeSelf);
    }

    // The payload fetch fails, so the receipt holds none of the receipt server's payloads.
    [Fact]
    public void ReceiptServerAnsweringFalseShowsTheUnverifiedOrderPopup()
    {
        Data.crowdControl_IsHave = false;
        int reports = Adbrix.reported.Count;
        // Only work done during the BuyGetTurret call itself sees this dead address.
        PointReceiptServerAt(GameScene.FreeAddress());

        IapManager.Instance.BuyGetTurret(ETURRET.CROWDCONTROL);
        // The host is switched back before any frame runs, so later requests reach the real
        // receipt server.
        PointReceiptServerAt(scene.server);
        EngineLoop.RunUntilIdle();

        Assert.True(Screen.unverifiedOrderPopup.activeSelf);
        Assert.False(Data.crowdControl_IsHave);
        Assert.Equal(reports, Adbrix.reported.Count);
        Assert.False(Screen.loadingBlock.activeSelf);
    }

    [Fact]
    public void UnreachableReceiptServerGrantsWithoutAdbrix()
    {
        Data.guideMultiple_IsHave = false;
        int reports = Adbrix.reported.Count;
        // Every request in this purchase goes to the dead address.
        PointReceiptServerAt(GameScene.FreeAddress());

        Tap(() => IapManager.Instance.BuyGetTurret(ETURRET.GUIDED_MULTIPLE));

        Assert.True(Data.guideMultiple_IsHave);
        Assert.True(Saved().guideMultiple_IsHave);
        // The turret is still granted and saved, but no report is added.
        Assert.Equal(reports, Adbrix.reported.Count);
        Assert.False(Screen.loadingBlock.activeSelf);
    }

    [Fact]
    public void PlayerInfoReadsBackWhatSaveDataWrote()
    {
        PlayerInfo saved = PlayerInfo.Instance;
        saved.myData.iceSlow_Level = 42;
        saved.myData.isRemoveAds = true;
        saved.SaveData();

        // Destroying the component and adding one on a new GameObject gives Instance a fresh
        // PlayerInfo whose data can only come from the saved file.
        UnityEngine.Object.Destroy(saved.gameObject);
        new GameObject("PlayerInfo").AddComponent<PlayerInfo>();

        Assert.NotSame(saved, PlayerInfo.Instance);
        // 42 is the level written just before the swap, so matching it shows the file was read
        // back.
        Assert.Equal(42, Data.iceSlow_Level);
        Assert.True(Data.isRemoveAds);
    }
}
