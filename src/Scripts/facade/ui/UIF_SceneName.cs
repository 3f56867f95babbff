/*
 * Shows a scene title as a name plus a location, or as a name alone, and stores the full title in
 * ResMgr.scnName. It fades in over a sixth of duration, holds for two thirds, then fades out over
 * the last sixth, leaving the object alive.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class UIF_SceneName : MonoBehaviour
{
	UIF_Fade _fade;
	Text _name, _loc, _nameOnly;
	
	void Awake()
	{
		_fade = gameObject.AddComponent<UIF_Fade>();
		
		_name = transform.Find("Name").GetComponent<Text>();
		_loc = transform.Find("Local").GetComponent<Text>();
		_nameOnly = transform.Find("NameOnly").GetComponent<Text>();
	}
	
	public void Close() { gameObject.SetActive(false); }
	
	public void Show( string name, float duration )
	{
		// For example, "A·B·C" splits into three parts: "C" becomes the name, and removing "·C"
		// leaves "A·B" as the location.
		string[] sp = name.Split('·');
		if ( sp.Length > 1 )
		{
			string loc = name.Replace("·"+sp[sp.Length-1], string.Empty);
			Show(sp[sp.Length-1], loc, duration);
		}
		else Show(name, string.Empty, duration);
	}

	public void Show( string name, string loc, float duration )
	{
		_name.gameObject.SetActive(loc.Length>0);
		_loc.gameObject.SetActive(loc.Length>0);
		_nameOnly.gameObject.SetActive(loc.Length==0);
		if ( loc.Length > 0 )
		{
			ResMgr.scnName = loc + "·" + name;
			_name.text = name;
			_loc.text = loc;
		}
		else
		{
			ResMgr.scnName = name;
			_nameOnly.text = name;
		}

		// Cancelling the running fade and any pending fade-out lets a repeated Show restart the
		// timing.
		_fade.Stop();
		StopAllCoroutines();
		_fade.FadeIn(Const.WhiteHya, duration/6f, () => 
		{ StartCoroutine(FadeOut(duration)); } );
	}
	
	IEnumerator FadeOut( float duration )
	{
		yield return new WaitForSeconds(duration * 2f/3f);
		_fade.FadeOut(Color.white, duration/6f, null);
    }
}
