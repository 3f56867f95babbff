/*
 * Provides PlayMaker state actions for an RPG: moving the player within a scene or into another
 * scene, loading scenes, trap damage, tag-filtered trigger events, achievement unlocks, frame
 * unlocking, vector rotation and death checks. The cross-scene actions share one sequence. They
 * start a Single-mode load and subscribe once to SceneManager.sceneLoaded, then unsubscribe in the
 * handler. Next they run a coroutine on the CoroutineMgr singleton that waits a frame, places the
 * player at a named object, retargets the Cinemachine FreeLook camera and calls Finish. The
 * trigger actions turn on only the chosen physics callback and filter hits by tag and by whether
 * the collider is the Team's current player. RPG_WaitForDeath and RPG_ClsWaitForDeath work in
 * pairs through each Actor's funDeathAction.
 */
using ActionSP;
using Cinemachine;
using HutongGames.PlayMaker;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{

    /// <summary>
    /// Moves the player to a point. In the same scene it copies the rolePoint transform at once.
    /// Otherwise it loads the scene named by the SP_TransPort component and places the player at
    /// that component's roleObjPath once loading is done. The action stays unfinished until the
    /// post-load coroutine calls Finish.
    /// </summary>
    [ActionCategory("1RPG_Action")]
    [Tooltip("传送点.")]
    public class RPG_TransPort : FsmStateAction
    {
        [CheckForComponent(typeof(SP_TransPort)), Tooltip("转换点参数配置")]
        public FsmOwnerDefault spObject;
        [Tooltip("是否本场景")]
        public FsmBool bSameScene = false;
        [Tooltip("玩家位置和朝向")]
        public FsmGameObject rolePoint;
        [Tooltip("摄像机位置")]
        public FsmFloat m_vcmXAxis;
        public FsmFloat m_vcmYAxis;

        /// <summary>
        /// These values are copied from SP_TransPort before the load. A Single-mode load unloads
        /// the current scene, so the component may be gone when Wait runs.
        /// </summary>
        private string _roleObjPath;
        private float _xAxis;
        private float _yAxis;

        public override void OnEnter()
        {
            // Same-scene case: the player takes the position and rotation of rolePoint's
            // transform, and the action finishes in the same frame without touching the camera.
            if (bSameScene.Value)
            {
                Transform pointTr = rolePoint.Value.transform;
                Singleton<Team>.Get.player.myTr.position = pointTr.position;
                Singleton<Team>.Get.player.myTr.rotation = pointTr.rotation;

                Finish();
                return;
            }
            SP_TransPort ttp = GetSP();
            string scnName = ttp ? ttp.scnName : string.Empty;
            _roleObjPath = ttp ? ttp.roleObjPath : string.Empty;
            _xAxis = ttp.xAxis;
            _yAxis = ttp.yAxis;
            Singleton<Team>.Get.player.MoveStop();
            // The player is stopped and the Team is notified before the load starts, so both
            // happen while the old scene is still present.
            Singleton<Team>.Get.OnSceneCutOut();
            // LoadScene completes in the next frame. The handler added on the following line is
            // therefore registered before sceneLoaded fires.
            SceneManager.LoadScene(scnName);
            SceneManager.sceneLoaded += OnLoaded;
        }

        /// <summary>
        /// Returns the SP_TransPort on the resolved owner-default target. It returns null when that
        /// target is missing.
        /// </summary>
        SP_TransPort GetSP()
        {
            GameObject self = Fsm.GetOwnerDefaultTarget(spObject);
            if (self)
            {
                return self.GetComponent<SP_TransPort>();
            }
            return null;
        }

        /// <summary>
        /// Unsubscribing first makes the handler run for one load only. Without it, a later scene
        /// load would run Wait again for this action.
        /// </summary>
        void OnLoaded(Scene s, LoadSceneMode lsm)
        {
            SceneManager.sceneLoaded -= OnLoaded;
            // The coroutine runs on the CoroutineMgr singleton rather than on the action.
            Singleton<CoroutineMgr>.Get.StartCoroutine(Wait());
        }

        IEnumerator Wait()
        {
            // Waits one frame after sceneLoaded, so the lookups below run after the new scene's
            // objects have had a frame to set up.
            yield return null;
            // Shows the scene-name UI for 3 seconds, using ResMgr.scnName.
            ResMgr.UI_SceneName.Show(ResMgr.scnName, 3f);

            // Republishes the player's GameObject in the global FSM variable g_CurPlayer for FSMs
            // in the new scene.
            BaseFun.SetGlobalGameObject("g_CurPlayer", Singleton<Team>.Get.player.gameObject);

            // GameObject.Find accepts a name or a slash-separated hierarchy path and finds only
            // active objects. The spawn point must therefore be active in the loaded scene.
            Transform tp = GameObject.Find(_roleObjPath).transform;
            Singleton<Team>.Get.player.myTr.position = tp.position;
            Singleton<Team>.Get.player.myTr.rotation = tp.rotation;

            // Points the FreeLook camera at the player: Follow uses the player's transform and
            // LookAt uses bpFocal. The two axis values restore the orbit saved from SP_TransPort.
            CinemachineFreeLook vm = Singleton<CamBinder>.Get.vircam;
            vm.Follow = Singleton<Team>.Get.player.myTr;
            vm.LookAt = Singleton<Team>.Get.player.bpFocal;
            vm.m_XAxis.Value = _xAxis;
            vm.m_YAxis.Value = _yAxis;

            Finish();
        }
    }

    /// <summary>
    /// Starts a new game with DC.Normal through ResMgr, then loads the named scene. It finishes
    /// immediately, without waiting for the load.
    /// </summary>
    [ActionCategory("1RPG_Action")]
    [Tooltip("传送点.")]
    public class RPG_LoadScene : FsmStateAction
    {
        public FsmString sceneName;

        public override void OnEnter()
        {
            ResMgr.OnNewGame(DC.Normal);
            SceneManager.LoadScene(sceneName.Value);
            Finish();
        }
    }


    /// <summary>
    /// Variant of the cross-scene transfer in which the scene name, the spawn object and the camera
    /// axes all come straight from FSM fields instead of an SP_TransPort component.
    /// </summary>
    [ActionCategory("1RPG_Action")]
    [Tooltip("传送点.")]
    public class RPG_LoadSceneEx : FsmStateAction
    {
        public FsmString sceneName;
        [Tooltip("玩家位置和朝向")]
        public FsmString rolePoint;
        [Tooltip("摄像机位置")]
        public FsmFloat m_vcmXAxis;
        public FsmFloat m_vcmYAxis;

        /// <summary>
        /// Finish is not called here. The action stays active until Wait completes after the scene
        /// has loaded.
        /// </summary>
        public override void OnEnter()
        {
            SceneManager.LoadScene(sceneName.Value);
            SceneManager.sceneLoaded += OnLoaded;
        }

        void OnLoaded(Scene s, LoadSceneMode lsm)
        {
            SceneManager.sceneLoaded -= OnLoaded;
            Singleton<CoroutineMgr>.Get.StartCoroutine(Wait());
        }

        IEnumerator Wait()
        {
            yield return null;

            BaseFun.SetGlobalGameObject("g_CurPlayer", Singleton<Team>.Get.player.gameObject);

            // rolePoint is looked up with GameObject.Find only after the load, so it names an
            // object in the new scene.
            Transform tp = GameObject.Find(rolePoint.Value).transform;
            Singleton<Team>.Get.player.myTr.position = tp.position;
            Singleton<Team>.Get.player.myTr.rotation = tp.rotation;

            CinemachineFreeLook vm = Singleton<CamBinder>.Get.vircam;
            vm.Follow = Singleton<Team>.Get.player.myTr;
            vm.LookAt = Singleton<Team>.Get.player.bpFocal;
            // The FSM float values are read at the time Wait runs, which is one frame after the
            // load.
            vm.m_XAxis.Value = m_vcmXAxis.Value;
            vm.m_YAxis.Value = m_vcmYAxis.Value;

            Finish();
        }
    }

    /// <summary>
    /// Trigger filter that damages the Actor it hits. For the selected trigger phase, a hit passes
    /// when the tag matches and, if required, the collider is the current player. It then stores
    /// the collider, applies damage and sends sendEvent. With OnTriggerStay this repeats on every
    /// physics callback while the object stays inside.
    /// </summary>
    [ActionCategory("1RPG_Action")]
    [Tooltip("Detect collisions with objects that have RigidBody components. \nNOTE: The system events, TRIGGER ENTER, TRIGGER STAY, and TRIGGER EXIT are sent when any object collides with the trigger. Use this action to filter collisions by Tag.")]
    public class RPG_TrapDamage : FsmStateAction
    {
        [Tooltip("The type of trigger event to detect.")]
        public TriggerType trigger;

        [UIHint(UIHint.Tag), Tooltip("Filter by Tag.")]
        public FsmString collideTag;

        /// <summary>
        /// Defaults to an unset variable whose Value is false, so the current-player check is
        /// skipped unless it is set.
        /// </summary>
        [Tooltip("限定必须为当前控制角色.")]
        public FsmBool isMustCurPlayer = new FsmBool { UseVariable = true };

        [Tooltip("伤害类型.")]
        public Type hurtType;
        /// <summary>
        /// Selects the Actor state and knockback sent in TrapDamageParam. Damage leaves the state
        /// empty with no push, Hit sets AState.Hit with no push, and HitBack and HitFly also push
        /// the target away from the owner.
        /// </summary>
        public enum Type
        {
            Damage,             // 不受击(音效)
            Hit,            // 翻滚受击
            HitBack,            // 后退受击
            HitFly,        // 击飞
        }
        public DDType damageType = DDType.Normal;
        [UIHint(UIHint.Variable)]
        public FsmGameObject caster = new FsmGameObject { UseVariable = true };
        public FsmBool faceKiller = new FsmBool { UseVariable = true };

        [Tooltip("击退距离.")]
        public FsmFloat hitDistance = new FsmFloat { UseVariable = true };
        [Tooltip("飘字类型.")]
        public FFType flyfontType = FFType.Physical;
        [Tooltip("伤害绝对值.")]
        public FsmFloat damageHp = new FsmFloat { UseVariable = true };
        [HasFloatSlider(0f, 10f), Tooltip("伤害系数(百分比).")]
        public FsmFloat damagePercent = new FsmFloat { UseVariable = true };

        public Buffs.IBuffData buff;
        public FsmFloat buffDuration = new FsmFloat { UseVariable = true };

        [Tooltip("Event to send if the trigger event is detected.")]
        public FsmEvent sendEvent;

        [UIHint(UIHint.Variable)]
        [Tooltip("Store the GameObject that collided with the Owner of this FSM.")]
        public FsmGameObject storeCollider;

        /// <summary>
        /// After Reset, collideTag is "Untagged" rather than None, so only untagged objects match
        /// until the tag is changed.
        /// </summary>
        public override void Reset()
        {
            trigger = TriggerType.OnTriggerEnter;
            collideTag = "Untagged";
            sendEvent = null;
            storeCollider = null;
        }

        /// <summary>
        /// Turns on only the FSM trigger forwarding that matches the chosen phase. The other
        /// DoTrigger overrides also check trigger, so they do nothing when called.
        /// </summary>
        public override void OnPreprocess()
        {
            switch (trigger)
            {
                case TriggerType.OnTriggerEnter:
                    Fsm.HandleTriggerEnter = true;
                    break;
                case TriggerType.OnTriggerStay:
                    Fsm.HandleTriggerStay = true;
                    break;
                case TriggerType.OnTriggerExit:
                    Fsm.HandleTriggerExit = true;
                    break;
            }
        }

        private void StoreCollisionInfo(Collider collisionInfo)
        {
            storeCollider.Value = collisionInfo.gameObject;
        }

        public override void DoTriggerEnter(Collider other)
        {
            if (trigger == TriggerType.OnTriggerEnter)
            {
                if (collideTag.IsNone || other.gameObject.tag == collideTag.Value)
                {
                    // With isMustCurPlayer true, the hit passes only when the Team has a player
                    // and the collider's GameObject is that player.
                    bool allowed = !isMustCurPlayer.Value || (Singleton<Team>.Get.player && other.gameObject == Singleton<Team>.Get.player.gameObject);
                    if (allowed)
                    {
                        StoreCollisionInfo(other);
                        ApplyDamage(other);
                        Fsm.Event(sendEvent);
                    }
                }
            }
        }

        public override void DoTriggerStay(Collider other)
        {
            if (trigger == TriggerType.OnTriggerStay)
            {
                if (collideTag.IsNone || other.gameObject.tag == collideTag.Value)
                {
                    // The && binds tighter than ||, so this works the same as the bracketed
                    // condition in DoTriggerEnter.
                    bool allowed = !isMustCurPlayer.Value || Singleton<Team>.Get.player && other.gameObject == Singleton<Team>.Get.player.gameObject;
                    if (allowed)
                    {
                        StoreCollisionInfo(other);
                        ApplyDamage(other);
                        Fsm.Event(sendEvent);
                    }
                }
            }
        }

        public override void DoTriggerExit(Collider other)
        {
            if (trigger == TriggerType.OnTriggerExit)
            {
                if (collideTag.IsNone || other.gameObject.tag == collideTag.Value)
                {
                    bool allowed = !isMustCurPlayer.Value || Singleton<Team>.Get.player && other.gameObject == Singleton<Team>.Get.player.gameObject;
                    if (allowed)
                    {
                        StoreCollisionInfo(other);
                        ApplyDamage(other);
                        Fsm.Event(sendEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Reports in the editor when the owner lacks the physics setup needed to get trigger
        /// callbacks.
        /// </summary>
        public override string ErrorCheck()
        {
            return ActionHelpers.CheckOwnerPhysicsSetup(Owner);
        }

        /// <summary>
        /// Does nothing if the collider has no Actor. Otherwise it builds the push vector, chooses
        /// the damage amount, can turn the target toward the caster, then sends the damage and adds
        /// the optional buff.
        /// </summary>
        void ApplyDamage(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();
            if (actor)
            {
                AState state = AState.Empty;
                Vector3 v3 = Vector3.zero;
                // The push speed comes from hitDistance and Const.FRICTION_ACC. It is computed for
                // every hurtType but used only by HitBack and HitFly.
                float speed = BaseFun.GetInitialVelocityByDistance(hitDistance.Value, Const.FRICTION_ACC);
                switch (hurtType)
                {
                    case Type.Damage:
                        break;
                    case Type.Hit:
                        state = AState.Hit;
                        break;
                    case Type.HitBack:
                        state = AState.Hit;
                        // The direction runs from the trap owner to the hit object, normalized and
                        // then scaled by speed, so the target is pushed away from the trap.
                        v3 = (other.transform.position - Owner.transform.position).normalized * speed;
                        break;
                    case Type.HitFly:
                        state = AState.HitFly;
                        v3 = (other.transform.position - Owner.transform.position).normalized * speed;
                        break;
                }

                // Damage source by priority: a set damageHp first, then the caster's current skill
                // with damagePercent, then a share of the target's maximum HP.
                int damage = 0;

                if (!damageHp.IsNone)
                {
                    damage = (int)damageHp.Value;
                }
                else if(!caster.IsNone)
                {
                    Actor ca = caster.Value.GetComponent<Actor>();
                    damage = ca.curSkill.GetDamage(ca, actor, damagePercent.Value, null);
                }
                else
                {
                    // Example: damagePercent 0.25 with maxHP 333 gives 83.25, which the int cast
                    // truncates to 83.
                    damage = (int)(damagePercent.Value * actor.maxHP);
                }

                // Facing the caster needs both faceKiller true and a caster set. The target's
                // agent is also stopped.
                if (faceKiller.Value && !caster.IsNone)
                {
                    actor.FaceTo(caster.Value.transform.position);
                    actor.agent.Stop();
                }

                actor.OnTrapDamage(new TrapDamageParam(damageType, state, v3, damage, flyfontType));

                // The buff is added only when one is assigned. buffDuration is passed with no
                // source arguments.
                if(buff)
                {
                    actor.m_Buffer.AddBuffer(buff, buffDuration.Value, null, null);
                }
            }
        }
    }

    /// <summary>
    /// Sends one TrapDamageParam to the Actor on the chosen object, with no push vector and a fixed
    /// damageHp. The action finishes at once, even when there is no object or no Actor.
    /// </summary>
    [ActionCategory("1RPG_Action")]
    [Tooltip("应用一个机关伤害.")]
    public class RPG_ApplyTrapDamage : FsmStateAction
    {
        [Tooltip("应用目标.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("伤害类型.")]
        public Type hurtType = Type.Empty;
        /// <summary>
        /// The numeric values are cast straight to AState, so each number here decides which AState
        /// is requested.
        /// </summary>
        public enum Type
        {
            Empty = -1,
            Hit = 50,            // 翻滚受击
            HitDown = 85,       // 倒地
            HitFly = 90,        // 击飞
        }
        public DDType damageType = DDType.Normal;

        [Tooltip("飘字类型.")]
        public FFType flyfontType = FFType.Physical;
        [Tooltip("伤害绝对值.")]
        public FsmInt damageHp = new FsmInt { UseVariable = true };

        public override void OnEnter()
        {
            GameObject self = Fsm.GetOwnerDefaultTarget(gameObject);
            if (self)
            {
                Actor actor = self.GetComponent<Actor>();
                if (actor)
                {
                    actor.OnTrapDamage(new TrapDamageParam(damageType, (AState)hurtType, Vector3.zero, damageHp.Value, flyfontType));
                }
            }
            Finish();
        }
    }

    /// <summary>
    /// Trigger filter that only stores the collider and sends sendEvent. Tags are matched through
    /// BaseFun.IsTag rather than plain equality, and autoFinished can end the action after the
    /// first accepted hit.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("Detect collisions with objects that have RigidBody components. \nNOTE: The system events, TRIGGER ENTER, TRIGGER STAY, and TRIGGER EXIT are sent when any object collides with the trigger. Use this action to filter collisions by Tag.")]
    public class RPG_TriggerEvent : FsmStateAction
    {
        [Tooltip("The type of trigger event to detect.")]
        public TriggerType trigger;

        [UIHint(UIHint.Tag), Tooltip("Filter by Tag.")]
        public FsmString collideTag;

        [Tooltip("限定必须为当前控制角色.")]
        public FsmBool isMustCurPlayer = new FsmBool { UseVariable = true };

        /// <summary>
        /// An unset variable reads false, so the action keeps listening after a hit by default.
        /// </summary>
        [Tooltip("自动发送完成事件.")]
        public FsmBool autoFinished = new FsmBool { UseVariable = true };

        [Tooltip("Event to send if the trigger event is detected.")]
        public FsmEvent sendEvent;

        [UIHint(UIHint.Variable)]
        [Tooltip("Store the GameObject that collided with the Owner of this FSM.")]
        public FsmGameObject storeCollider;

        public override void Reset()
        {
            trigger = TriggerType.OnTriggerEnter;
            collideTag = "Untagged";
            sendEvent = null;
            storeCollider = null;
        }

        public override void OnPreprocess()
        {
            switch (trigger)
            {
                case TriggerType.OnTriggerEnter:
                    Fsm.HandleTriggerEnter = true;
                    break;
                case TriggerType.OnTriggerStay:
                    Fsm.HandleTriggerStay = true;
                    break;
                case TriggerType.OnTriggerExit:
                    Fsm.HandleTriggerExit = true;
                    break;
            }
        }

        private void StoreCollisionInfo(Collider collisionInfo)
        {
            storeCollider.Value = collisionInfo.gameObject;
        }

        public override void DoTriggerEnter(Collider other)
        {
            if (trigger == TriggerType.OnTriggerEnter)
            {
                if (collideTag.IsNone || BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
                {
                    bool allowed = !isMustCurPlayer.Value || (Singleton<Team>.Get.player && other.gameObject == Singleton<Team>.Get.player.gameObject);
                    // Only on enter, an object listed in ResMgr.triggerTransportObj is accepted
                    // even when it fails the current-player check. It must still pass the tag
                    // test.
                    if (allowed || ResMgr.triggerTransportObj.Contains(other.gameObject))
                    {
                        StoreCollisionInfo(other);
                        Fsm.Event(sendEvent);
                        if (autoFinished.Value)
                        {
                            Finish();
                        }
                    }
                }
            }
        }

        public override void DoTriggerStay(Collider other)
        {
            if (trigger == TriggerType.OnTriggerStay)
            {
                if (collideTag.IsNone || BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
                {
                    bool allowed = !isMustCurPlayer.Value || Singleton<Team>.Get.player && other.gameObject == Singleton<Team>.Get.player.gameObject;
                    if (allowed)
                    {
                        StoreCollisionInfo(other);
                        Fsm.Event(sendEvent);
                        if (autoFinished.Value)
                        {
                            Finish();
                        }
                    }
                }
            }
        }

        public override void DoTriggerExit(Collider other)
        {
            if (trigger == TriggerType.OnTriggerExit)
            {
                if (collideTag.IsNone || BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
                {
                    bool allowed = !isMustCurPlayer.Value || Singleton<Team>.Get.player && other.gameObject == Singleton<Team>.Get.player.gameObject;
                    if (allowed)
                    {
                        StoreCollisionInfo(other);
                        Fsm.Event(sendEvent);
                        if (autoFinished.Value)
                        {
                            Finish();
                        }
                    }
                }
            }
        }

        public override string ErrorCheck()
        {
            return ActionHelpers.CheckOwnerPhysicsSetup(Owner);
        }
    }

    /// <summary>
    /// Unlocks the chosen achievement through the SteamEmbed singleton, then finishes immediately.
    /// </summary>
    [ActionCategory("4RPG_Achievement")]
    [Tooltip("解锁成就.")]
    public class RPG_UnlockAchievement : FsmStateAction
    {
        [Tooltip("成就ID")]
        public SteamEmbed.Achievement achievementID;

        public override void OnEnter()
        {
            Singleton<SteamEmbed>.Get.UnlockAchievement(achievementID);
            Finish();
        }
    }

    /// <summary>
    /// Calls LockFrame(false) on the Actor of a chosen object and on the Actors of every active
    /// object with the given tag. Either or both sources can be used.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("定帧")]
    public class RPG_UnLockFrame : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmGameObject targetObject = new FsmGameObject { UseVariable = true };

        [Tooltip("指定Tag"), UIHint(UIHint.Tag)]
        public FsmString tag;

        public override void OnEnter()
        {
            if (!targetObject.IsNone)
            {
                UnLockFrame(targetObject.Value);
            }
            // FindGameObjectsWithTag returns only active objects. An empty or null tag skips this
            // search.
            if(!string.IsNullOrEmpty(tag.Value))
            {
                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag.Value);
                foreach (GameObject go in gos)
                {
                    UnLockFrame(go);
                }
            }
            Finish();
        }

        /// <summary>
        /// Objects without an Actor component are skipped.
        /// </summary>
        void UnLockFrame(GameObject go)
        {
            Actor actor = go.GetComponent<Actor>();
            if (actor)
            {
                actor.LockFrame(false);
            }
        }
    }
    /// <summary>
    /// Rotates the stored vector by the quaternion and writes the result back into the same
    /// variable.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("Multiplies a Vector3 variable by a Float.")]
    public class RPG_V3Rotate : FsmStateAction
    {
        [RequiredField, UIHint(UIHint.Variable)]
        public FsmVector3 vector3Variable;

        [RequiredField]
        public FsmQuaternion quat;

        public override void OnEnter()
        {
            // The quaternion must be on the left. Unity defines only Quaternion * Vector3, which
            // returns the vector rotated.
            vector3Variable.Value = quat.Value * vector3Variable.Value;
            Finish();
        }
    }

    /// <summary>
    /// Sends trueEvent unless some listed object has an Actor that is not dead. Empty entries and
    /// objects without an Actor count as dead, so an empty array sends trueEvent.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("判断指定对象死亡.")]
    public class RPG_IsDead : FsmStateAction
    {
        [Tooltip("目标对象")]
        public FsmGameObject[] targetObject;
        [Tooltip("完成事件")]
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public override void OnEnter()
        {
            // The first living Actor found sends falseEvent and stops the check.
            foreach (FsmGameObject fgo in targetObject)
            {
                if (null != fgo.Value)
                {
                    Actor actor = fgo.Value.GetComponent<Actor>();
                    if (actor && !actor.IsDead())
                    {
                        Fsm.Event(falseEvent);
                        Finish();
                        return;
                    }
                }
            }
            Fsm.Event(trueEvent);
            Finish();
        }
    }

    /// <summary>
    /// Collects the Actors of the listed objects that are active in the hierarchy, then checks each
    /// frame until all are dead. At that point it stores the first listed object, sends finishEvent
    /// and finishes.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("等待指定对象死亡.")]
    public class RPG_WaitForDeath : FsmStateAction
    {
        [Tooltip("目标对象")]
        public FsmGameObject[] targetObject;
        [Tooltip("处理死亡后续行为(死亡动作、音效、特效、关闭AI、重生等)")]
        public bool followDeath = true;
        [Tooltip("是否立即完成")]
        public bool isFinishImm;
        [Tooltip("完成事件")]
        public FsmEvent finishEvent;
        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        /// <summary>
        /// Built again on every OnEnter, so Actors from an earlier entry are not carried over.
        /// </summary>
        List<Actor> _Actors;

        public override void OnEnter()
        {
            _Actors = new List<Actor>();
            foreach (FsmGameObject fgo in targetObject)
            {
                // Inactive objects and objects without an Actor are left out, so they never hold
                // up the wait.
                Actor actor = fgo.Value ? fgo.Value.GetComponent<Actor>() : null;
                if (actor && actor.gameObject.activeInHierarchy)
                {
                    _Actors.Add(actor);
                    // Each collected Actor is given a callback that returns followDeath. This
                    // replaces any callback already set, until RPG_ClsWaitForDeath clears it.
                    actor.funDeathAction = OnDeath;
                }
            }
            // With isFinishImm, the action finishes right after registering the callbacks, so the
            // per-frame death check does not run.
            if (isFinishImm)
            {
                Finish();
            }
        }

        /// <summary>
        /// An empty _Actors list counts as all dead, so the action finishes on its first update.
        /// </summary>
        public override void OnUpdate()
        {
            bool dead = true;
            foreach (Actor actor in _Actors)
            {
                if (!actor.IsDead())
                {
                    dead = false;
                    break;
                }
            }
            if (dead)
            {
                // Stores the first entry of targetObject, whether or not it was among the
                // collected Actors.
                storeObject.Value = targetObject[0].Value;
                Fsm.Event(finishEvent);
                Finish();
            }
        }

        bool OnDeath()
        {
            return followDeath;
        }
    }

    /// <summary>
    /// Undoes RPG_WaitForDeath by setting funDeathAction to null on the Actor of each listed
    /// object.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("清空等待死亡.")]
    public class RPG_ClsWaitForDeath : FsmStateAction
    {
        [Tooltip("目标对象")]
        public FsmGameObject[] targetObject;

        public override void OnEnter()
        {
            foreach (FsmGameObject fgo in targetObject)
            {
                // Here fgo.Value is read with no null check, so every entry must hold an object.
                Actor actor = fgo.Value.GetComponent<Actor>();
                if (actor)
                {
                    actor.funDeathAction = null;
                }
            }
            Finish();
        }
    }
}
