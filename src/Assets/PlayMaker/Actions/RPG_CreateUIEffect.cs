/*
 * Instantiates an effect prefab at the world origin, under a UI anchor chosen by the effect type,
 * and stores the result. eType has a single value, the full-screen scene effect.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
	[Tooltip("创建UI特效.")]
	public class RPG_CreateUIEffect : FsmStateAction
	{
		public enum eType
		{
			全屏场景特效,
		}
		
		[Tooltip("特效类型.")]
		public eType effType;
		
        /// <summary>
        /// The GameObject to create
        /// </summary>
        [RequiredField]
        [Tooltip("GameObject to create. Usually a Prefab.")]
        public FsmGameObject gameObject;

        /// <summary>
        /// Optionally store the created object in a variable.
        /// </summary>
        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

		public override void OnEnter()
		{
			Transform parent = null;
			switch(effType)
			{
			case eType.全屏场景特效:
				// Transform.Find with a plain name looks only among UIRoot's direct children.
				parent = ResMgr.UIRoot.Find("FullScrEffectBP");
				break;
			}
			
            GameObject go = GameObject.Instantiate(gameObject.Value, Vector3.zero, Quaternion.identity, parent);
            storeObject.Value = go;
			Finish();
		}
	}
}
