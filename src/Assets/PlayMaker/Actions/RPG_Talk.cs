/*
 * Shows one dialogue line in one of two shared talk panels, with an optional shake and voice clip.
 * Completion combines two conditions: OnClick marks the panel closed and sends finishEvent, while
 * the WaitFor coroutine keeps the action open for waitFor seconds. Finish runs from whichever of
 * the two ends last, provided there was a click or isFinishImm is set. When there is no delay,
 * isFinishImm finishes the action immediately, and otherwise the action waits for the click.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("对话框")]
	public class RPG_Talk : FsmStateAction
	{
		public enum Type
		{
			RightBottom = 1,

			LeftBottom = 2
		}

		public enum HeadFace
		{
			自适应=0,
			正向,
			反向
		}
		public Type panelType = Type.LeftBottom;

		[Tooltip("对话在对话表中的ID")]
		public FsmInt id;

		[Tooltip("角色名字")]
		public FsmString actorName = new FsmString { UseVariable = true };

		[Tooltip("对话内容")]
		[UIHint(UIHint.TextArea)]
		public FsmString context = new FsmString { UseVariable = true };

		[Tooltip("头像")]
		public Sprite headImage;

		[Tooltip("头像是否翻转")]
		public HeadFace headDir;

		[Tooltip("是否自动关闭")]
		public FsmBool autoClose = true;

		[Tooltip("是否立即完成")]
		public FsmBool isFinishImm = new FsmBool { UseVariable = true };

		[Tooltip("指定滚动时间")]
		public FsmFloat limitRollTime = new FsmFloat { UseVariable = true };

		[Tooltip("延时完成")]
		public FsmFloat waitFor = new FsmFloat { UseVariable = true };

		[Tooltip("是否震动")]
		public FsmBool shake = new FsmBool { UseVariable = true };

		[Tooltip("完成事件")]
		public FsmEvent finishEvent;

		/// <summary>
		/// _waiting is true while the delay runs and stops OnClick from finishing. _panelClosed
		/// records the click so that WaitFor can finish afterwards.
		/// </summary>
		private UIF_Talk _panel;
		private bool _waiting;
		private bool _panelClosed;
		private AudioSource _audio;

		public override void OnEnter()
		{
			var name = string.Empty;
			var cont = string.Empty;

			// The inline text is used only when both the name and the content are set. Otherwise
			// both come from the talk table by id, and an unknown id leaves them empty.
			if (!actorName.IsNone && !context.IsNone)
			{
				name = actorName.Value;
				cont = context.Value;
			}
			else if (CsvMgr.talks.ContainsKey(id.Value))
			{
				name = CsvMgr.talks[id.Value].name;
				cont = CsvMgr.talks[id.Value].content;
			}

			// 反向 forces a flipped head and 正向 forces an unflipped head. 自适应 chooses by panel:
			// flipped on the left-bottom panel, unflipped on the right-bottom panel.
			var reverse = (headDir == HeadFace.反向);

			switch (panelType)
			{
				case Type.LeftBottom:
					if (headDir == HeadFace.自适应)
					{
						reverse = true;
					}
					_panel = ResMgr.UI_TalkLeftBottom;
					break;
				case Type.RightBottom:
					if (headDir == HeadFace.自适应)
					{
						reverse = false;
					}
					_panel = ResMgr.UI_TalkRightBottom;
					break;
			}

			_waiting = false;
			_panelClosed = false;
			// -1 is passed to the panel when no roll time is given.
			var lrt = limitRollTime.IsNone ? -1 : limitRollTime.Value;
			// The panel is told to close itself only when autoClose is on and the action is not
			// finishing immediately.
			_panel.Show(name, cont, headImage, reverse, OnClick, lrt, (autoClose.Value && !isFinishImm.Value));

			if (shake.Value)
			{
				iTween.ShakePosition(_panel.gameObject, new Vector3(0.1f, 0.1f, 0f), 0.36f);
			}

			var clip = ResMgr.talkMgr.QueryTalkClip(id.Value);
			if (clip)
			{
				_audio = clip.PlayClipAtPoint(Camera.main.transform.position, ResMgr.soundMgr.talkMixer);
			}

			// A delay below 0.001 seconds counts as no delay.
			if (waitFor.Value >= 0.001f)
			{
				CoroutineMgr.Get.StartCoroutine(WaitFor()); 
			}
			else
			{
				if (isFinishImm.Value)
				{
					Finish();
				}
			}

		}

		/// <summary>
		/// Callback that the panel invokes when the player clicks. It stops the voice clip by
		/// destroying the object that plays it.
		/// </summary>
		private void OnClick()
		{
			_panelClosed = true;
			if (_audio)
			{
				Object.Destroy(_audio.gameObject);
			}
			if (autoClose.Value)
			{
				_panel.gameObject.SetActive(false);
			}
			Fsm.Event(finishEvent);
			if (!_waiting)
			{
				Finish();
			}
		}

		private IEnumerator WaitFor()
		{
			_waiting = true;
			yield return  new WaitForSeconds(waitFor.Value);
			_waiting = false;
			if (_panelClosed || isFinishImm.Value)
			{
				Finish();
			}
		}
	}

}
