/*
 * PlayMaker state actions that tie FSM states to game actors: they wait on an actor's life, item
 * use, state value, current skill or a key press, read or set actor and player flags and buff
 * states, and show a thought bubble. Each resolves its target GameObject from its owner-default or
 * object field and fetches the Actor or Player component. It then either acts once and calls
 * Finish in OnEnter, or polls in OnUpdate or a coroutine until a condition holds and then sends an
 * event. Several actions that register handlers, set JoyHelper.onlyKey or start coroutines undo
 * that in OnExit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Finishes as soon as the target has an active, enabled Actor that is not dead, checking on
    /// entry and then every frame.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("等待指定对象复活.")]
    public class RPG_WaitRelive: FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// Cached target, resolved again while it is null or destroyed, since Unity's bool
        /// conversion treats a destroyed object as false.
        /// </summary>
        private GameObject _go;

        public override void OnEnter()
        {
            if (IsLive()) { Finish(); }
        }

        public override void OnUpdate()
        {
            if (IsLive()) { Finish(); }
        }

        private bool IsLive()
        {
            if (!_go) { _go = Fsm.GetOwnerDefaultTarget(gameObject); }
            if (_go)
            {
                Actor a = _go.GetComponent<Actor>();
                // A missing, disabled or dead Actor all count as not alive, so the action keeps
                // waiting.
                if (a && a.isActiveAndEnabled && !a.IsDead()) { return true; }
            }
            return false;
        }
    }
    
    /// <summary>
    /// Subscribes to the target Actor's item-use callback and sends finishEvent when the configured
    /// item is used; any other item shows a center tip and the wait goes on.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("等待指定对象死亡.")]
    public class RPG_WaitForUseItem : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("目标对象")]
        public FsmGameObject targetObject;
        [ObjectType(typeof(ItemData))]
        [RequiredField]
        [Tooltip("使用的物品")]
        public FsmObject item;
        [Tooltip("完成事件")]
        public FsmEvent finishEvent;
        [Tooltip("是否自动关闭背包")]
        public FsmBool autoCloseBag = true;

        private Actor _a;

        public override void OnEnter()
        {
            _a = targetObject.Value.GetComponent<Actor>();
            // The handler is added on each entry and removed on a match or in OnExit, so repeated
            // entries do not stack subscriptions.
            _a.funOnUseItem += ItemUse;
        }

        /// <summary>
        /// The bool result tells the caller whether the item was accepted: true on a match, false
        /// otherwise.
        /// </summary>
        private bool ItemUse(ItemData itemParam)
        {
            if (itemParam == item.Value)
            {
                if (autoCloseBag.Value) { ResMgr.CloseBagPanel(); }
                // Unsubscribing here as well as in OnExit means a further use of the item after a
                // match no longer reaches this action.
                if (_a) { _a.funOnUseItem -= ItemUse; }
                Fsm.Event(finishEvent);
                return true;
            }
            else
            {
                // A wrong item shows a center tip, passing 5 to ShowCenterTip, and returns false
                // without finishing.
                ResMgr.ShowCenterTip("没有任何反应", 5);
                return false;
            }
        }

        public override void OnExit()
        {
            if (_a) { _a.funOnUseItem -= ItemUse; }
        }
    }

    /// <summary>
    /// Sends finishEvent when the configured key is pressed, keeping JoyHelper.onlyKey set to that
    /// key while it waits.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("等待一个指定的按键.")]
    public class RPG_WaitKey : FsmStateAction
    {
        [RequiredField]
        [Tooltip("等待的按键.")]
        public JoyHelper.Key key;
        public FsmEvent finishEvent;

        public override void OnUpdate()
        {
            // Set every frame so onlyKey holds this key throughout the wait; it is reset to None
            // on a press and in OnExit.
            JoyHelper.onlyKey = key;
            bool b = false;
            // The four 物品 keys are read as axis presses, 物品1 and 物品3 in the positive direction and
            // 物品2 and 物品4 in the negative; every other key is read as a button.
            switch (key)
            {
                case JoyHelper.Key.物品1:
                    b = JoyHelper.GetAxisDown(key, 1);
                    break;
                case JoyHelper.Key.物品2:
                    b = JoyHelper.GetAxisDown(key, -1);
                    break;
                case JoyHelper.Key.物品3:
                    b = JoyHelper.GetAxisDown(key, 1);
                    break;
                case JoyHelper.Key.物品4:
                    b = JoyHelper.GetAxisDown(key, -1);
                    break;
                default:
                    b = JoyHelper.GetButtonDown(key);
                    break;
            }
            if (b)
            {
                JoyHelper.onlyKey = JoyHelper.Key.None;
                Fsm.Event(finishEvent);
            }
        }

        public override void OnExit()
        {
            JoyHelper.onlyKey = JoyHelper.Key.None;
        }
    }

    /// <summary>
    /// After an optional delay, sends sendEvent on any key press; JoyHelper.anyKey is set true on
    /// entry and, if afterLock is positive, set back to false that many seconds after the press.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("按任意键.")]
    public class RPG_AnyKey : FsmStateAction
    {
        public FsmFloat preDelay = new FsmFloat() { UseVariable = true};
        public FsmFloat afterLock = new FsmFloat() { UseVariable = true};
        public FsmEvent sendEvent;
        private float _counter;
        static Action lk;

        public override void OnEnter()
        {
            // preDelay left as None means no delay; the counter must fall below zero before input
            // counts, so with preDelay 0.5 at 60 fps about 30 frames pass first.
            _counter = preDelay.IsNone ? 0 : preDelay.Value;
            JoyHelper.anyKey = true;
        }

        public override void OnUpdate()
        {
            _counter -= Time.deltaTime;
            // Input.anyKeyDown is read directly from Unity rather than through JoyHelper.
            if(_counter < 0 && Input.anyKeyDown)
            {
                Fsm.Event(sendEvent);
                if (afterLock.Value > 0f)
                {
                    // The reset is scheduled on the CoroutineMgr singleton rather than on this
                    // action.
                    Singleton<CoroutineMgr>.Get.Invoke(() => { JoyHelper.anyKey = false; }, afterLock.Value);
                }
            }
        }
    }

    /// <summary>
    /// Waits until the Actor's astate equals m_IsState or, if that is Empty, until it differs from
    /// m_NotState, then sends finishEvent or calls Finish if no event is set; m_IsState takes
    /// precedence.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("等待状态.")]
    public class RPG_WaitRState : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("是这个状态")]
        public AState m_IsState = AState.Empty;
        [Tooltip("不是这个状态")]
        public AState m_NotState = AState.Empty;
        public FsmEvent finishEvent;

        private Actor myActor;
        private int myCount;
        private Coroutine _c = null;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // A missing target or Actor finishes at once. With both state fields Empty no
            // coroutine starts and the action stays running until the state exits.
            if (null == go) { Finish(); return; }
            myActor = go.GetComponent<Actor>();
            if (null == myActor) { Finish(); return; }

            if (m_IsState != AState.Empty) { _c = StartCoroutine(WaitForState(m_IsState)); }
            else if (m_NotState != AState.Empty) { _c = StartCoroutine(WaitNotState(m_NotState)); }
        }

        public override void OnExit() {
            // Stops the polling coroutine so it cannot fire an event after the state has been
            // left.
            if (_c != null) { StopCoroutine(_c); }
            _c = null;
        }

        IEnumerator WaitForState(AState state)
        {
            // Polling starts after 0.05 s of unscaled time, so a paused or slowed time scale does
            // not stretch this delay.
            yield return new WaitForSecondsRealtime(0.05f);
            yield return new WaitUntil(() =>
            {
                return myActor.astate == state;
            });

            if (FsmEvent.IsNullOrEmpty(finishEvent)) { Finish(); }
            else { Fsm.Event(finishEvent); }
        }

        IEnumerator WaitNotState(AState state)
        {
            yield return new WaitForSecondsRealtime(0.05f);
            yield return new WaitUntil(() =>
            {
                // LockFrame and Stun also count as still waiting, so leaving m_NotState into
                // either of them does not finish the action.
                return myActor.astate != state && myActor.astate != AState.LockFrame && myActor.astate != AState.Stun;
            });
            if (FsmEvent.IsNullOrEmpty(finishEvent)) { Finish(); }
            else { Fsm.Event(finishEvent); }
        }
    }

    /// <summary>
    /// Writes m_State into the target Actor's astate and finishes; a missing object or Actor is
    /// skipped.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("设置状态.")]
    public class RPG_SetRState : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("是这个状态")]
        public AState m_State = AState.Empty;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go != null)
            {
                Actor a = go.GetComponent<Actor>();
                if (a) { a.astate = m_State; }
            }
            Finish();
        }
    }

    /// <summary>
    /// Sends trueEvent when the Actor's astate equals m_State and falseEvent otherwise; with no
    /// target object neither event is sent.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("检测状态.")]
    public class RPG_CheckRState : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("是这个状态")]
        public AState m_State = AState.Empty;
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go != null)
            {
                Actor a = go.GetComponent<Actor>();

                if(a.astate == m_State){ Fsm.Event(trueEvent); }
                else { Fsm.Event(falseEvent);  }
            }
            Finish();
        }
    }

    /// <summary>
    /// Compares the Actor's astate with m_State by enum order and sends greaterEvent, equilEvent or
    /// lessEvent, once or every frame.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("比较状态.")]
    public class RPG_CompareRState : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("状态")]
        public AState m_State = AState.Empty;
        [Tooltip("每帧处理")]
        public FsmBool everyframe = new FsmBool { UseVariable = true };
        public FsmEvent greaterEvent;
        public FsmEvent equilEvent;
        public FsmEvent lessEvent;

        private Actor _a;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null) { Finish(); return; }
            _a = go.GetComponent<Actor>();

            Compare();

            // everyframe is None by default, whose Value is false, so without a variable the
            // comparison runs only once.
            if (!everyframe.Value) { Finish(); }
        }

        public override void OnUpdate()
        {
            Compare();
        }

        private void Compare()
        {
            // Uses the enum's underlying values: if astate's value is 3 and m_State's is 1,
            // greaterEvent is sent.
            if (_a.astate > m_State) { Fsm.Event(greaterEvent); }
            else if (_a.astate < m_State) { Fsm.Event(lessEvent); }
            else { Fsm.Event(equilEvent); }
        }
    }

    /// <summary>
    /// Sets either the player's IsNaDao or IsNianLi flag to m_Set, chosen by m_FSType, then
    /// finishes.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("设置纳刀状态.")]
    public class RPG_SetFightState : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Player))]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        public FSType m_FSType;
        [Tooltip("状态")]
        public FsmBool m_Set = true;

        public enum FSType
        {
            /// <summary>
            /// 纳刀
            /// </summary>
            纳刀,
            /// <summary>
            /// 念力模式
            /// </summary>
            念力
        }

        public override void OnEnter()
        {
            Player player = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Player>();
            switch (m_FSType)
            {
                case FSType.纳刀:
                    player.IsNaDao = m_Set.Value;
                    break;
                case FSType.念力:
                    player.IsNianLi = m_Set.Value;
                    break;
                default:
                    break;
            }
            Finish();
        }
    }

    /// <summary>
    /// Sends trueEvent as soon as any listed state is found in the Actor's buffer, else falseEvent;
    /// an empty list or a missing Actor gives falseEvent.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("检测Buff状态.")]
    public class RPG_CheckBuffState : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Player))]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("状态")]
        public DBuffState[] states;
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public override void OnEnter()
        {
            base.OnEnter();
            Actor a = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Actor>();
            if (a)
            {
                foreach(var s in states)
                {
                    // Returns right after the first match so falseEvent below is not also sent.
                    if (a.m_Buffer.ContainSState(s)) { Fsm.Event(trueEvent); Finish(); return; }
                }
            }
            Fsm.Event(falseEvent);
            Finish();
        }
    }

    /// <summary>
    /// Removes buffs of each listed state from the target Actor's buffer, then finishes.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("清空Buff状态.")]
    public class RPG_ClearBuffByState : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Player))]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("状态")]
        public DBuffState[] states;

        public override void OnEnter()
        {
            base.OnEnter();
            Actor a = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Actor>();
            if (a)
            {
                foreach (var s in states)
                {
                    a.m_Buffer.RemoveBufferByState(s);
                }
            }
            Finish();
        }
    }

    /// <summary>
    /// Runs a coroutine that waits while the Actor has a current skill and a skill FSM, then sends
    /// finishEvent and finishes; isFinishImm finishes the action at once while the coroutine keeps
    /// watching until OnExit stops it.
    /// </summary>
    [ActionCategory("2RPG_AI")]
    [Tooltip("等待技能完成.")]
    public class RPG_WaitSkillFinish : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("是否立即完成")]
        public FsmBool isFinishImm = new FsmBool() { UseVariable = true };
        [Tooltip("施法失败")]
        public FsmEvent finishEvent;

        private GameObject _go;
        /// <summary>
        /// Key under which the coroutine is registered with CoroutineMgr, used again to stop it in
        /// OnExit.
        /// </summary>
        private string _coroutineStr;

        public override void OnEnter()
        {
            _go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (_go)
            {
                Actor a = _go.GetComponent<Actor>();
                if (a)
                {
                    // The state name plus a fresh counter value gives each entry its own key, so
                    // stopping one run does not stop another on the same GameObject.
                    _coroutineStr = State.Name + BaseFun.IncCounter();
                    Singleton<CoroutineMgr>.Get.FunStart(_go, _coroutineStr, WaitFinish(a));
                }
            }

            if (isFinishImm.Value) { Finish(); }
        }

        public override void OnExit()
        {
            if (_go) { Singleton<CoroutineMgr>.Get.FunStop(_go, _coroutineStr); }
        }

        IEnumerator WaitFinish(Actor a)
        {
            while (true)
            {
                // Ends when the Actor is gone or has no current skill; if curSkill is still set
                // but the skill FSM is gone, it logs a warning and ends instead of waiting
                // forever.
                if (null == a || null == a.curSkill) { break; }
                else if (null == a.skillFsm)
                {
                    Debug.LogWarning($"{a.data.Name} {a.curSkill.Name}技能未Finish，但FSM已被销毁.", a.curSkill);
                    break;
                }
                yield return null;
            }

            // Reached on every way out of the loop, including the warning case.
            Fsm.Event(finishEvent);
            Finish();
        }
    }

    /// <summary>
    /// Shows a thought bubble with content above the actor, now or after a random delay, reusing
    /// the bubble in storeObject if there is one and storing the bubble used back into it.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("心想气泡框")]
    public class RPG_XXPopo : FsmStateAction
    {
        public FsmOwnerDefault actorObject;
        [Tooltip("对话内容")]
        [UIHint(UIHint.TextArea)]
        public FsmString content;
        [Tooltip("持续时间")]
        public FsmFloat duration = 2;
        [Tooltip("随机推迟显示")]
        public FsmFloat randWait;
        [UIHint(UIHint.Variable)]
        public FsmGameObject storeObject;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(actorObject);
            // A missing actor gives a null transform, which is still passed to GetBP.
            Transform tran = go ? go.transform : null;

            UIF_Bubble fb = null;
            if (storeObject.Value) { fb = storeObject.Value.GetComponent<UIF_Bubble>(); }
            else { fb = ResMgr.InitScenePanel<UIF_Bubble>(ResPath.UI_PanelPath_XXPopo); }
            // Hidden and bound to the actor's BP_Top point before showing, so a delayed bubble
            // does not appear early.
            fb.gameObject.SetActive(false);
            fb.Bind(BaseFun.GetBP(tran, "BP_Top"));

            // randWait below 0.001 shows the bubble now; otherwise the delay is random between 0
            // and randWait, e.g. up to 1.5 s with randWait 1.5.
            if(randWait.Value < 0.001f) {
                fb.gameObject.SetActive(true);
                fb.Show(content.Value, duration.Value); }
            else { Singleton<CoroutineMgr>.Get.StartCoroutine(Wait(fb)); }

            // Skipped when storeObject is None, leaving the bubble untracked so the next entry
            // creates another.
            if (!storeObject.IsNone) { storeObject.Value = fb.gameObject; }

            // Finishes without waiting for a delayed show, which runs on the CoroutineMgr
            // singleton.
            Finish();
        }

        IEnumerator Wait(UIF_Bubble fb)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, randWait.Value));

            // The bubble may have been destroyed during the delay, so it is checked before use.
            if (fb)
            {
                fb.gameObject.SetActive(true);
                fb.Show(content.Value, duration.Value);
            }
        }
    }
}
