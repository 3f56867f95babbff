/*
 * Draws a 300×30 button at the screen's top-right that resets Steam stats through SteamEmbed.
 */
using UnityEngine;
using Steamworks;

public class GMDbg : MonoBehaviour {
    void OnGUI() {
        if(GUI.Button(new Rect(Camera.main.pixelWidth-300, 0, 300, 30), "清空成就")) {
            Singleton<SteamEmbed>.Get.ResetStats();
        }
    }
}
