// The start: Unity can't be had here and no scene is written, so this does the engine's part and no more.
// It creates the scene's objects, runs the frames, and takes each command-line word as one tap on a shop button.
using System;
using UnityEngine;

Scene.Load();
foreach (string word in args)
{
    Debug.Log("> tap " + word);
    if (!Tap(word))
    {
        Debug.Log("unknown tap '" + word + "'; the taps are: coinx2 noads package2 package3 get:<ETURRET> upgrade:<ETURRET> restore restorecheck");
        Application.Quit();
        return 1;
    }
    EngineLoop.RunUntilIdle();
}
Application.Quit();
return 0;

// What each shop button calls.
static bool Tap(string word)
{
    ETURRET turretType;
    switch (word)
    {
        case "coinx2":
            IapManager.Instance.BuyCoinx2();
            return true;
        case "noads":
            IapManager.Instance.BuyNoADS();
            return true;
        case "package2":
            IapManager.Instance.BuyPackageLevel2();
            return true;
        case "package3":
            IapManager.Instance.BuyPackageLevel3();
            return true;
        case "restore":
            IapManager.Instance.RestorePurchases();
            return true;
        case "restorecheck":
            IapManager.Instance.RestoreCheck();
            return true;
    }
    if (word.StartsWith("get:") && Enum.TryParse(word.Substring(4), out turretType))
    {
        IapManager.Instance.BuyGetTurret(turretType);
        return true;
    }
    if (word.StartsWith("upgrade:") && Enum.TryParse(word.Substring(8), out turretType))
    {
        IapManager.Instance.BuyUpgradeTurret(turretType);
        return true;
    }
    return false;
}

public static class Scene
{
    // The scene's objects, a GameObject each with its component, as Unity loads them; then the frames
    // run until nothing waits.
    public static void Load()
    {
        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
        new GameObject("UIManager").AddComponent<UIManager>();
        new GameObject("IapManager").AddComponent<IapManager>();
        EngineLoop.RunUntilIdle();
    }
}
