/*
 * Unlocks Steam achievements by enum name. Awake initializes the Steam API and requests the user's
 * stats. Unlock and reset do nothing if that initialization failed, and they store stats only
 * after Steamworks accepts the change.
 */
using UnityEngine;
using Steamworks;

//Steam成就
public class SteamEmbed : Singleton<SteamEmbed> {
    //成就ID, 名字即Steam后台的成就API名
    public enum Achievement {
        ACH_01,
        ACH_02,
        ACH_03,
        ACH_04,
        ACH_05,
    }

    bool _inited;

    protected override void Awake() {
        base.Awake();
        _inited = SteamAPI.Init();
        if(_inited) {
            SteamUserStats.RequestCurrentStats();
        }
    }

    public void UnlockAchievement(Achievement ach) {
        if(_inited && SteamUserStats.SetAchievement(ach.ToString())) {
            SteamUserStats.StoreStats();
        }
    }

    public void ResetStats() {
        if(_inited && SteamUserStats.ResetAllStats(true)) {
            SteamUserStats.StoreStats();
        }
    }
}
