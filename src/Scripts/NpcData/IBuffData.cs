/*
 * Base for buff definitions, which are ScriptableObject assets through IData. OnEntry and OnLeave
 * receive runtime data. Entry adopts rtd.effs as the tracked effect list, registers m_State and
 * m_SharedID with rtd.mgr, and spawns m_effNodes. Leave unregisters both, destroys the tracked
 * effects, and spawns m_effLeaveNodes untracked. The subclasses here override the virtual hooks
 * and call base first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Buffs
{
    public class IBuffData : IData
    {
        [Tooltip("图标")]
        public Sprite m_Icon;
        [Tooltip("在面板中显示")]
        public bool m_ShowInPanel;

        [Header("Buff属性")]
        [HeaderAttribute("替代规则")]
        [Tooltip("不进行替换")]
        public bool m_NoReplace;
        [Tooltip("共享ID-相同时相互替换")]
        public int m_SharedID;

        [Space(10)]
        [Tooltip("特效节点(挂buff时播放)")]
        public BPNode[] m_effNodes;
        [Tooltip("特效节点(销毁buff时播放)")]
        public BPNode[] m_effLeaveNodes;
        /// <summary>
        /// Re-pointed at rtd.effs on every entry and leave, so BindEffect and DestroyEffects act on
        /// the list of whichever runtime buff was last entered or left.
        /// </summary>
        private List<GameObject> _effs; 

        [Tooltip("造成的状态")]
        public DBuffState m_State = DBuffState.无;
        [Tooltip("共享状态-相同时相互替换")]
        public DBuffState m_SharedState = DBuffState.无;

        [Serializable]
        public class VNode
        {
            public VType type;
            public float value;
        }

        public enum VType
        {
            绝对值,
            当前百分比,
            最大百分比,
        }

        public virtual void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            _effs = rtd.effs;
            // Emptied so the list holds only effects spawned from this entry.
            _effs.Clear();

            rtd.mgr.AddSState(m_State);
            rtd.mgr.AddSharedID(m_SharedID);

            BindEffect(a, m_effNodes);
        }

        public virtual void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            _effs = rtd.effs;

            rtd.mgr.RemoveSState(m_State);
            rtd.mgr.RemoveSharedID(m_SharedID);

            DestroyEffects();
            BindEffect(a, m_effLeaveNodes, false);
        }

        public virtual void SetRunTimeParam(BufferBase.BuffRTData rtp, object value)
        {
            // Empty hooks let subclasses override only what they need.
            ;
        }

        public virtual void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            ;
        }

        public virtual void OnFixedData(Actor a)
        {
            ;
        }

        public virtual bool isShowIcon { get { return m_ShowInPanel; } }

        //特效 BEGIN
        protected List<GameObject> BindEffect(Actor a, BPNode[] epns, bool bManaged = true, bool bRetObjs = false)
        {
            // Allocated only when the caller asks for the objects; otherwise the method returns
            // null.
            List<GameObject> go = bRetObjs? new List<GameObject>() :null;
            foreach (BPNode effNode in epns)
            {
                // Nodes with no prefab are skipped.
                if (effNode.effPrefab)
                {
                    GameObject obj = GameObject.Instantiate(effNode.effPrefab);
                    Transform me = obj.transform;
                    // BP_AITarget effects are not parented. Instead, the actor is written into
                    // v_target of the first PlayMakerFSM found in their children.
                    if (effNode.bindPt == BindPoint.BP_AITarget)            //绑定目标，但不生效
                    {
                        var fsm = obj.GetComponentInChildren<PlayMakerFSM>();
                        BaseFun.SetLocalGameObject(fsm, "v_target", a.gameObject);
                    }
                    else
                    {
                        me.SetParent(BaseFun.GetBP(a.myTr, effNode.bindPt));
                        me.localPosition = Vector3.zero;
                        me.localRotation = Quaternion.identity;
                    }

                    if (effNode.bindPt == BindPoint.BP_Pos)
                    {
                        me.gameObject.AddComponent<ActionSP.SP_BindPos>();
                    }

                    // Unparenting after positioning leaves the effect at its spawn point in world
                    // space, no longer following the actor.
                    if (effNode.detachAtEnd)
                    {
                        me.SetParent(null);
                    }

                    // Managed effects go into _effs and are destroyed by DestroyEffects on leave.
                    if (bManaged)
                    {
                        _effs.Add(me.gameObject);
                    }
                    if (bRetObjs)
                    {
                        go.Add(me.gameObject);
                    }
                }
            }
            return go;
        }

        protected void DestroyEffects()
        {
            // Empties the list afterwards so a later call does not destroy the same objects again.
            _effs.ForEach(n => { GameObject.Destroy(n); });
            _effs.Clear();
        }
        //特效 END
    }
}
