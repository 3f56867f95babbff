/*
 * On Start, loads the login panel prefab through ResMgr.InitPanel.
 */
using UnityEngine;

public class LoginScene : MonoBehaviour {
	public GameObject m_SteamEntry;

	void Start() {
		UIF_Login ui = null;
		ResMgr.InitPanel("Resources/Panels/LoginPanel.prefab", ref ui);
    }
}
