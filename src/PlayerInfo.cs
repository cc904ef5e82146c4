/*
 * Keeps the player's purchases (ad removal, doubled coins, and each turret's ownership and level)
 * in one PlayerData record. The record is loaded from PlayerData.json under the persistent data
 * path when the first PlayerInfo wakes, and each buying method rewrites it; later copies destroy
 * themselves. Turret state is reached by reflection: TurretField turns an ETURRET into a
 * field-name stem plus "_IsHave" or "_Level", and BuyTurret, LevelUp, IsHave and GetLevel all go
 * through it.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public bool isRemoveAds;
    public bool isCoin2Multi;

    /// <summary>
    /// Turret fields come in pairs named stem_IsHave and stem_Level. TurretField builds these exact
    /// names and the saved JSON uses them as keys, so renaming one breaks its lookup and drops its
    /// saved value.
    /// </summary>
    public bool guideSingle_IsHave;
    public int guideSingle_Level;
    public bool guideMultiple_IsHave;
    public int guideMultiple_Level;
    public bool iceSlow_IsHave;
    public int iceSlow_Level;
    public bool drill_IsHave;
    public int drill_Level;
    public bool flyTrap_IsHave;
    public int flyTrap_Level;
    public bool airExplo_IsHave;
    public int airExplo_Level;
    public bool airDot_IsHave;
    public int airDot_Level;
    public bool crowdControl_IsHave;
    public int crowdControl_Level;
    public bool gravity_IsHave;
    public int gravity_Level;
    public bool pass_IsHave;
    public int pass_Level;
    public bool smite_IsHave;
    public int smite_Level;
    public bool airbomb_IsHave;
    public int airbomb_Level;
}

public class PlayerInfo : MonoBehaviour
{
    private static PlayerInfo sInstance;
    public static PlayerInfo Instance
    {
        get
        {
            return sInstance;
        }
    }

    public PlayerData myData = new PlayerData();

    private static string SavePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "PlayerData.json");
        }
    }

    private void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(gameObject);
            if (File.Exists(SavePath))
            {
                // Replaces the whole record with the saved one; a key missing from the file leaves
                // that field at its default.
                myData = JsonUtility.FromJson<PlayerData>(File.ReadAllText(SavePath));
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveData()
    {
        // Rewrites the whole file from the current record, so a change made directly on myData is
        // stored only at the next SaveData.
        File.WriteAllText(SavePath, JsonUtility.ToJson(myData));
    }

    // 코인 영구 2배
    public void BuyCoin2Multi()
    {
        myData.isCoin2Multi = true;
        SaveData();
    }

    public void BuyTurret(ETURRET turretType)
    {
        TurretField(turretType, "_IsHave").SetValue(myData, true);
        SaveData();
    }

    public void LevelUp(ETURRET turretType)
    {
        // Reads the current level through GetLevel and stores one more, so a turret at level 2
        // becomes 3, then saves.
        TurretField(turretType, "_Level").SetValue(myData, GetLevel(turretType) + 1);
        SaveData();
    }

    public bool IsHave(ETURRET turretType)
    {
        // The cast unboxes the field's value, so each _IsHave field must stay a bool and each
        // _Level field an int.
        return (bool)TurretField(turretType, "_IsHave").GetValue(myData);
    }

    public int GetLevel(ETURRET turretType)
    {
        return (int)TurretField(turretType, "_Level").GetValue(myData);
    }

    // 터렛별 myData 필드: 이름 + "_IsHave" 또는 "_Level"
    private static FieldInfo TurretField(ETURRET turretType, string suffix)
    {
        // Every ETURRET value needs a case below. Without one, turretName stays null and the
        // lookup is for the bare suffix, so GetField returns null and the caller's GetValue or
        // SetValue throws a NullReferenceException.
        string turretName = null;
        switch (turretType)
        {
            case ETURRET.GUIDED_SINGLE:
                turretName = "guideSingle";
                break;
            case ETURRET.GUIDED_MULTIPLE:
                turretName = "guideMultiple";
                break;
            case ETURRET.ICEROAD:
                turretName = "iceSlow";
                break;
            case ETURRET.DRILL:
                turretName = "drill";
                break;
            case ETURRET.FLYTRAP:
                turretName = "flyTrap";
                break;
            case ETURRET.AIREXPLOSION:
                turretName = "airExplo";
                break;
            case ETURRET.AIRDOT:
                turretName = "airDot";
                break;
            case ETURRET.CROWDCONTROL:
                turretName = "crowdControl";
                break;
            case ETURRET.GRAVITY:
                turretName = "gravity";
                break;
            case ETURRET.PASS:
                turretName = "pass";
                break;
            case ETURRET.SMITE:
                turretName = "smite";
                break;
            case ETURRET.AIRBOMB:
                turretName = "airbomb";
                break;
        }
        // For example, ICEROAD with "_Level" looks up the public field iceSlow_Level; the name
        // must match exactly, case included.
        return typeof(PlayerData).GetField(turretName + suffix);
    }
}
