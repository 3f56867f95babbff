/*
 * Shows a tip with an optional icon and a "content x num" label, waits 0.4 seconds, then fades it
 * out over 0.5 seconds and destroys it.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class UIF_RollTip : MonoBehaviour
{
	public UIF_RollTip(){}
	
	public void ShowText( Sprite s, string content, int num )
	{

        // A null sprite keeps the icon the prefab already has.
        if (s)
        {
            transform.Find("Icon").GetComponent<Image>().sprite = s;
        }
        transform.Find("Name").GetComponent<Text>().text = content + "x" + num;
		StartCoroutine(FadeOut());
	}
	
   IEnumerator FadeOut()
	{
		yield return new WaitForSeconds(0.4f);
		
		gameObject.AddComponent<UIF_Fade>().FadeOut(Color.white, 0.5f, () => { Destroy(gameObject); });
	}
}
