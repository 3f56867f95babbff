/*
 * Loads the scene named "Login", which by default replaces every loaded scene, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("返回到登录界面")]
	public class RPG_ReturnToLogin : FsmStateAction
	{	
		public override void OnEnter()
		{
			SceneManager.LoadScene("Login");
			Finish();
		}
	}
}
