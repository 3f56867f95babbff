/*
 * Copies oldVar into newVar unless newVar already holds something. A null value, or one whose
 * string form is "null", counts as empty; forceCover copies regardless of what is there.
 */
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 变量转储.
	/// </summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("变量转存.")]
	public class RPG_RollOver : FsmStateAction
	{
		[RequiredField]
		[Tooltip("原变量")]
		public FsmVar oldVar;
		[RequiredField]
		[Tooltip("目标目标")]
		public FsmVar newVar;
		[Tooltip("强制覆盖")]
		public FsmBool forceCover;
		
		public override void OnEnter()
		{
			var val = newVar.GetValue();
			if(forceCover.Value || val == null || "null"==val.ToString())
			{
				newVar.SetValue(oldVar.GetValue());
			}
			Finish();
		}
	}
}
