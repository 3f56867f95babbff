/*
 * Starts the shared ResMgr.UI_ScrollText panel with the text, rate and hgt, and stores the panel's
 * GameObject. Finish is handed to Show as its completion callback. isFinishImm also finishes at
 * once, without waiting for that callback.
 */
using UnityEngine;
using HutongGames.PlayMaker;
/// <summary>
/// 滚动字幕
/// </summary>
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
	[Tooltip("滚动字幕")]
	public class RPG_ScrollText : FsmStateAction
	{
		[RequiredField]
		[HasFloatSlider(10.0f, 100.0f)]
        [Tooltip("滚动频率")]
		public FsmFloat rate;
		
		[RequiredField]
		public FsmFloat hgt;
		

		[RequiredField]
		[UIHint(UIHint.TextArea)]
		[Tooltip("对话内容")]
		public FsmString content;
		
		[Tooltip("是否立即完成")]
		public FsmBool isFinishImm;
		
		[Tooltip("Optionally store the created object.")]
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeObject;
		
		public override void OnEnter ()
		{			
            var go = ResMgr.UI_ScrollText;
            // The panel object is stored before Show runs, so it is available even when the state
            // finishes immediately.
            storeObject.Value = go.gameObject;
            go.Show(content.Value, rate.Value, hgt.Value, () => Finish());
            if (isFinishImm.Value)
                Finish();
		}
	}
}
