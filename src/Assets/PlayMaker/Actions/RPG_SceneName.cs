/*
 * Shows, hides, or fills the scene-title and scene-poem panels owned by ResMgr, finishing each
 * action in the same frame. RPG_SceneName uses the typed name and location when either one is
 * non-empty. Otherwise it falls back to the SP_SceneName component on the owner object.
 */
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("场景名字面板.")]
	public class RPG_SceneName : FsmStateAction
	{
		[RequiredField]
		[Tooltip("挂SP_SceneName的对象")]
		public FsmOwnerDefault gameObject;
		
		public FsmString name;
		public FsmString location;
		public FsmFloat duration = 5;
		public override void OnEnter()
		{
			// Example: an empty name with location "A" still takes this path, showing an empty
			// name with "A".
			if(name.Value.Length>0 || location.Value.Length > 0)
			{
				ResMgr.UI_SceneName.Show(name.Value,location.Value,duration.Value);
			}
			else
			{
				// In the fallback path, nothing is shown if the object or its SP_SceneName is
				// missing; the typed duration is used either way.
				GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
				if(null != go)
				{
					ActionSP.SP_SceneName sp = go.GetComponent<ActionSP.SP_SceneName>();
					if(sp)
					{
						ResMgr.UI_SceneName.Show(sp.m_SceneName,sp.m_Location,duration.Value);
					}
				}
			}
			Finish();
		}
	}
	
	/// <summary>
	/// 关闭场景名字面板.
	/// </summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("场景名字面板.")]
	public class RPG_SceneNameHide : FsmStateAction
	{
		public override void OnEnter()
		{
			ResMgr.UI_SceneName.Close();
			Finish();
		}
	}
	
	
	/// <summary>
	/// 场景诗.
	/// </summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("场景诗面板.")]
	public class RPG_ScenePoem : FsmStateAction
	{
		[RequiredField]
		public FsmString name;
		
		[RequiredField]
		[UIHint(UIHint.TextArea)]
		public FsmString poem;
		
		[RequiredField]
		public FsmFloat duration = 10;
		
		public override void OnEnter()
		{
			// Name, poem text and duration (default 10) are passed straight to ResMgr.ScenePoem.
			ResMgr.ScenePoem(name.Value,poem.Value,duration.Value);
			Finish();
		}
	}
}
