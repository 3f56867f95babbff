/*
 * Instantiates a UI panel prefab under ResMgr.UIRoot and links it both ways with the object the
 * action belongs to. It then either finishes at once or hands the panel a delegate that finishes
 * the action later. LinkObject and HideCallBack go through SendMessage with DontRequireReceiver,
 * so objects without those methods are passed over without an error.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("创建面板.")]
	[ActionTarget(typeof(GameObject), "gameObject", true)]
    public class RPG_CreatePanel : FsmStateAction
	{
		[RequiredField]
		[Tooltip("关联的对象")]
		public FsmOwnerDefault linkObject;

		[RequiredField]
        [Tooltip("GameObject to create. Usually a Prefab.")]
        public FsmGameObject prefab;

        [Tooltip("是否激活")]
        public bool initActive = true;

		[Tooltip("面板开始隐藏时完成")]
		public FsmBool finishImm = new FsmBool() { UseVariable = true };

        [Tooltip("置顶")]
        public FsmBool toLast = new FsmBool() { UseVariable = true };

		public Sprite bgImage;

		[UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        private GameObject _panelGO;
		public override void OnEnter ()
		{
			GameObject rootGO = base.Fsm.GetOwnerDefaultTarget(linkObject);
            _panelGO = ResMgr.CreateObject(ResMgr.UIRoot, prefab.Value);
            _panelGO.SetActive(initActive);
			rootGO.SendMessage("LinkObject", _panelGO, SendMessageOptions.DontRequireReceiver);
            _panelGO.SendMessage("LinkObject", rootGO, SendMessageOptions.DontRequireReceiver);
            storeObject.Value = _panelGO;
			if(null != bgImage)
			{
				// When bgImage is set, the panel root must carry an Image component.
				Image img = _panelGO.GetComponent<Image>();
				img.sprite = bgImage;
			}

            if (toLast.Value)
            {
                _panelGO.transform.SetAsLastSibling();
            }

            if (finishImm.Value)
			{
				Finish();
			}
			else
			{
				// The state stays in this action until something invokes this delegate; if no
				// HideCallBack receiver takes it, nothing calls Finish.
				Action cb = () => { Finish(); };
				_panelGO.SendMessage("HideCallBack", cb, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
