/*
 * Writes the given name into the first Text found among its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_YaoCai : UIBase_Scene {
	public void Init(string proName) {
		GetComponentInChildren<Text>().text = proName;
	}
}
