/*
 * PlayMaker state actions for equipment, darts, bag items, gamepad input and vibration, and player
 * control. Each action reads its inspector-bound Fsm variables, calls into the game's shared
 * singletons (Team, ResMgr, BaseFun, CoroutineMgr), then writes results back into Fsm variables or
 * sends Fsm events. The dart actions share an ItemDartData passed in as an FsmObject: the getters
 * copy its fields out, RPG_ApplyBuffFromDart and RPG_DartDamage apply its buffs or damage, and
 * RPG_DartSetFsm stores a chosen PlayMakerFSM on the team's player. Most actions call Finish
 * inside OnEnter. RPG_DartDamage and RPG_JoyBtnUp (when everyFrame is true) stay active across
 * frames, and RPG_ItemRemove can finish late.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    //添加装备养成度.
    [ActionCategory("5物品")]
    [Tooltip("添加装备养成度.")]
    public class RPG_AddItemDevelop : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(ItemEquipData))]
        [Tooltip("目标对象")]
        public FsmObject itemObj;

        [RequiredField]
        [Tooltip("物品使用者")]
        public FsmGameObject user;
        
        [Tooltip("增加的熟练度")]
        public FsmFloat addValue;

        public RPG_AddItemDevelop()
        {
            // The user defaults to a variable-bound slot, so the designer must point it at an FSM
            // variable holding the game object that uses the item.
            user = new FsmGameObject() { UseVariable = true };
            addValue = 10000f;
        }

        public override void OnEnter()
        {
            // equipData is only tested for non-null here; the amount goes to the user's
            // Role.m_Equip, not to the equip data object itself.
            ItemEquipData equipData = itemObj.Value as ItemEquipData;
            Role role = user.Value.GetComponent<Role>();
            if (equipData && role)
            {
                role.m_Equip.AddDevelop(addValue.Value);
            }
            Finish();
        }
    }

    //获取暗器动作
    [ActionCategory("5物品")]
    [Tooltip("从暗器中获取动作名字.")]
    public class RPG_GetAniFromDart : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("目标对象")]
        public FsmObject targetObject;

        [Tooltip("动作名字")]
        public FsmString aniName;

        public RPG_GetAniFromDart()
        {
            aniName = new FsmString() { UseVariable = true };
        }

        public override void OnEnter()
        {
            ItemDartData dartData = targetObject.Value as ItemDartData;
            if (dartData)
            {
                aniName.Value = dartData.aniName;
            }

            Finish();
        }
    }

    //从暗器中获取GameObject.
    [ActionCategory("5物品")]
    [Tooltip("从暗器中获取GameObject.")]
    public class RPG_GetGOFromDart : FsmStateAction
    {
        /// <summary>
        /// Each entry selects one prefab field of ItemDartData in OnEnter: hand maps to handPrefab,
        /// bullet to bulletPrefab and hit to hitPrefab.
        /// </summary>
        public enum GOType
        {
            手上预制, //手上的GameObject
            子弹预制,       //子弹
            伤害预制,       //伤害特效
        }
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("目标对象")]
        public FsmObject targetObject;

        [Tooltip("预制类型")]
        public GOType goType;

        [Tooltip("预制对象")]
        public FsmGameObject go;

        public RPG_GetGOFromDart()
        {
            go = new FsmGameObject() { UseVariable = true };
        }

        public override void OnEnter()
        {
            // If the object is not an ItemDartData, go keeps whatever value it already had, and
            // the action still finishes.
            ItemDartData dartData = targetObject.Value as ItemDartData;
            if (dartData)
            {
                switch (goType)
                {
                    case GOType.手上预制: go.Value = dartData.handPrefab; break;
                    case GOType.子弹预制: go.Value = dartData.bulletPrefab; break;
                    case GOType.伤害预制: go.Value = dartData.hitPrefab; break;
                }
            }

            Finish();
        }
    }

    //从暗器中获取攻击距离.
    [ActionCategory("5物品")]
    [Tooltip("从暗器中获取攻击距离.")]
    public class RPG_GetDistanceFromDart : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("目标对象")]
        public FsmObject targetObject;

        [Tooltip("动作名字")]
        public FsmFloat distance;

        public RPG_GetDistanceFromDart()
        {
            distance = new FsmFloat() { UseVariable = true };
        }

        public override void OnEnter()
        {
            // If the cast fails, distance is left unchanged rather than reset to zero.
            ItemDartData dartData = targetObject.Value as ItemDartData;
            if (dartData)
            {
                distance.Value = dartData.distance;
            }

            Finish();
        }
    }

    //应用暗器的Buff.
    [ActionCategory("5物品")]
    [Tooltip("应用暗器的Buff.")]
    public class RPG_ApplyBuffFromDart : FsmStateAction
    {
        /// <summary>
        /// Selects whether every buff in dartData.buffs is passed at once, or the buffs are tried
        /// one at a time until one takes.
        /// </summary>
        public enum AMethod
        {
            全部应用,   //应用暗器中的全部Buff
            多选一,     //只应用一个Buff
        }

        [RequiredField]
        [Tooltip("目标对象")]
        public FsmGameObject targetObject;

        [Tooltip("应用方式")]
        public AMethod applyMethod;

        [UIHint(UIHint.Variable)]
        [Tooltip("暗器")]
        public FsmObject dart;

        public RPG_ApplyBuffFromDart()
        {
        }

        public override void OnEnter()
        {
            Actor actor = targetObject.Value.GetComponent<Actor>();
            ItemDartData dartData = dart.Value as ItemDartData;
            if (actor && dartData)
            {
                switch (applyMethod)
                {
                    case AMethod.全部应用:
                        // The caster is always the team's player and the source object is the raw
                        // dart value, whatever object targetObject points at.
                        BaseFun.BufferApply(Singleton<Team>.Get.player, actor, dart.Value, dartData.buffs);
                        break;
                    case AMethod.多选一:
                        // Buffs are tried in list order, each wrapped in a one-element array. If
                        // BufferApply returns false for every node, no buff is applied and the
                        // action still finishes.
                        foreach (Buffs.CfgNode node in dartData.buffs)
                        {
                            if (BaseFun.BufferApply(Singleton<Team>.Get.player, actor, dart.Value, new Buffs.CfgNode[] { node }))
                            {
                                //应用成功就退出，确保只应用一个。
                                break;
                            }
                        }
                        break;
                }
            }

            Finish();
        }
    }

    //检测暗器动作伤害.
    [ActionCategory("5物品")]
    [Tooltip("对触发的对象使用暗器伤害。")]
    public class RPG_DartDamage : FsmStateAction
    {
        /// <summary>
        /// The first three values wait for PlayMaker trigger callbacks. The area value instead
        /// polls by distance every frame in OnUpdate.
        /// </summary>
        public enum DType
        {
            OnTriggerEnter, //触发器的进入事件
            OnTriggerStay,  //触发器的停留事件
            OnTriggerExit,  //触发器的退出事件
            区域内所有对象,  //区域内所有对象。
        }

        [Tooltip("The type of trigger event to detect.")]
        public DType trigger;

        [UIHint(UIHint.Tag)]
        [Tooltip("Filter by Tag.")]
        public FsmString collideTag;

        [UIHint(UIHint.Variable)]
        [Tooltip("暗器")]
        public FsmObject dart;

        [Tooltip("覆盖的受击状态")]
        public ItemDartData.HitState overHitState;

        [Tooltip("受到伤害的对象")]
        public FsmGameObject hitObject;

        [UIHint(UIHint.Variable)]
        [Tooltip("排除的对象.")]
        public FsmArray excludeObjs;

        [ActionSection("伤害事件")]
        public FsmEvent hitEvent;

        [ActionSection("没有伤害对象")]
        public FsmEvent failEvent;

        /// <summary>
        /// Cached in OnEnter so the trigger and update callbacks can reuse the dart without casting
        /// it again.
        /// </summary>
        private ItemDartData _dart;

        public RPG_DartDamage()
        {
            overHitState = ItemDartData.HitState.None;
            hitObject = new FsmGameObject() { UseVariable = true };
        }

        public override void OnEnter()
        {
            _dart = dart.Value as ItemDartData;
        }

        /// <summary>
        /// PlayMaker only forwards trigger callbacks to an FSM whose matching Handle flag is set,
        /// so the chosen trigger kind is enabled here. The area mode needs none because it polls.
        /// </summary>
        public override void OnPreprocess()
        {
            switch (trigger)
            {
                case DType.OnTriggerEnter:
                    Fsm.HandleTriggerEnter = true;
                    break;
                case DType.OnTriggerStay:
                    Fsm.HandleTriggerStay = true;
                    break;
                case DType.OnTriggerExit:
                    Fsm.HandleTriggerExit = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each trigger handler checks the mode, the tag filter and the exclude list, in that
        /// order. On the first acceptable collider it stores the object, applies damage, sends
        /// hitEvent and finishes, so one entry deals damage once.
        /// </summary>
        public override void DoTriggerEnter(Collider other)
        {
            if (trigger == DType.OnTriggerEnter)
            {
                if (BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
                {
                    if (!HasHit(other.gameObject))
                    {
                        hitObject.Value = other.gameObject;
                        // The trigger handlers do not add the hit object to excludeObjs; only the
                        // area mode extends that list.
                        _dart.DamageApply(other.GetComponent<Actor>(), overHitState);
                        Fsm.Event(hitEvent);
                        Finish();
                    }
                }
            }
        }

        public override void DoTriggerStay(Collider other)
        {
            if (trigger == DType.OnTriggerStay)
            {
                if (BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
                {
                    if (!HasHit(other.gameObject))
                    {
                        hitObject.Value = other.gameObject;
                        _dart.DamageApply(other.GetComponent<Actor>(), overHitState);
                        Fsm.Event(hitEvent);
                        Finish();
                    }
                }
            }
        }

        public override void DoTriggerExit(Collider other)
        {
            if (trigger == DType.OnTriggerExit)
            {
                if (BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
                {
                    if (!HasHit(other.gameObject))
                    {
                        hitObject.Value = other.gameObject;
                        _dart.DamageApply(other.GetComponent<Actor>(), overHitState);
                        Fsm.Event(hitEvent);
                        Finish();
                    }
                }
            }
        }

        /// <summary>
        /// Runs every frame in area mode and never calls Finish, so the state stays active until
        /// hitEvent or failEvent moves it on.
        /// </summary>
        public override void OnUpdate()
        {
            if (trigger == DType.区域内所有对象)
            {
                bool bResult = DealWithTag(collideTag.Value);
                // For the Monster tag, Ghost-tagged objects are tried as a fallback only when
                // nothing was hit and the team's zhentong flag is set.
                if (!bResult && collideTag.Value == TagDef.Monster)
                {
                    if (Singleton<Team>.Get.zhentong)
                    {
                        bResult = DealWithTag(TagDef.Ghost);
                    }
                }

                // failEvent is sent on each frame in which neither the requested tag nor the
                // fallback produced a hit.
                if (!bResult)
                {
                    Fsm.Event(failEvent);
                }

            }
        }

        /// <summary>
        /// Damages at most one object per call: the first tagged object inside the owner's collider
        /// radius that is not already excluded.
        /// </summary>
        private bool DealWithTag(string tag)
        {
            //计算碰撞体半径.
            float rad2 = BaseFun.GetColliderRadius(Owner);
            // Squared distances are compared to avoid a square root. For example, radius 2 gives
            // rad2 4, so an object 1.5 units away (2.25) is hit and one 2.5 units away (6.25) is
            // not.
            rad2 *= rad2;

            GameObject[] monsters = BaseFun.FindGameObjectsWithTag(tag);
            foreach (GameObject obj in monsters)
            {
                if (HasHit(obj))
                {
                    continue;
                }

                float dis = (obj.transform.position - Owner.transform.position).sqrMagnitude;
                if (dis < rad2)
                {
                    // The array grows by one each hit, and the object goes into the new last slot.
                    // HasHit then skips this object on later frames, so each object takes area
                    // damage only once while the list persists.
                    excludeObjs.Resize(excludeObjs.Length + 1);
                    excludeObjs.Set(excludeObjs.Length - 1, obj);

                    hitObject.Value = obj;
                    _dart.DamageApply(obj.GetComponent<Actor>(), overHitState);
                    Fsm.Event(hitEvent);

                    // Returning right after the first hit keeps it to one damage application and
                    // one hitEvent per frame.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Casting to IList gives Contains, which compares each stored object by Equals; an empty
        /// exclude list means nothing has been hit yet.
        /// </summary>
        private bool HasHit(GameObject go)
        {
            object[] array = excludeObjs.Values;
            return ((IList)array).Contains(go);
        }
    }

    //暗器激活陷阱
    [ActionCategory("5物品")]
    [Tooltip("暗器激活陷阱。")]
    public class RPG_DartActiveTrap : FsmStateAction
    {
        [UIHint(UIHint.Tag)]
        [Tooltip("Filter by Tag.")]
        public FsmString collideTag;

        [Tooltip("激活的类型")]
        public ActionSP.Trap.ActiveType activeType;

        public RPG_DartActiveTrap()
        {
        }

        /// <summary>
        /// Every tagged object within the owner's collider radius whose Trap component matches
        /// activeType is activated. Unlike the damage action, this does not stop at the first
        /// match.
        /// </summary>
        public override void OnEnter()
        {
            GameObject[] objs = BaseFun.FindGameObjectsWithTag(collideTag.Value);

            //计算碰撞体半径.
            float rad2 = BaseFun.GetColliderRadius(Owner);
            rad2 *= rad2;

            Transform tr = Owner.transform;
            foreach (GameObject obj in objs)
            {
                //遍历所有的陷阱
                ActionSP.Trap trap = obj.GetComponent<ActionSP.Trap>();
                if (trap && trap.m_ActiveType == activeType)
                {
                    // The same squared-radius test as the damage action, measured from the owner
                    // to the trap's myTr position.
                    float dis = (tr.position - trap.myTr.position).sqrMagnitude;
                    if (dis < rad2)
                    {
                        trap.TrapActive();
                    }
                }
            }

            Finish();
        }
    }

    //使用指定dart的Fsm.
    [ActionCategory("5物品")]
    [Tooltip("设置当前使用中的DartFsm。")]
    public class RPG_DartSetFsm : FsmStateAction
    {
        [RequiredField]
        [Tooltip("目标对象")]
        public FsmGameObject dartObject;

        [Tooltip("fsm的名字")]
        public FsmString fsmName;

        public RPG_DartSetFsm()
        {
            fsmName = new FsmString() { UseVariable = true };
        }

        public override void OnEnter()
        {
            // GetComponentsInChildren also includes FSMs on dartObject itself. When none are
            // found, the player's dartFsm stays as it was.
            PlayMakerFSM[] fsms = dartObject.Value.GetComponentsInChildren<PlayMakerFSM>();
            if (fsms.Length > 0)
            {
                // An unset or empty name picks the first FSM returned. A name that matches no FSM
                // leaves dartFsm unchanged.
                if (fsmName.IsNone || fsmName.Value.Length == 0)
                {
                    //直接使用第一个.
                    Singleton<Team>.Get.player.dartFsm = fsms[0];
                }
                else
                {
                    foreach (PlayMakerFSM fsm in fsms)
                    {
                        if (fsm.FsmName == fsmName.Value)
                        {
                            Singleton<Team>.Get.player.dartFsm = fsm;
                            break;
                        }
                    }
                }
            }

            Finish();
        }
    }


    //检测物品.
    [ActionCategory("0RPG_New")]
    [Tooltip("在背包中检测对应物品.")]
    public class RPG_ItemCheck : FsmStateAction
    {
        /// <summary>
        /// Comparison applied as count versus Value: equal, greater, less, greater-or-equal,
        /// less-or-equal.
        /// </summary>
        public enum VType
        {
            等于,
            大于,
            小于,
            大于等于,
            小于等于,
        }

        [ObjectType(typeof(ItemData))]
        [RequiredField]
        [Tooltip("物品")]
        public FsmObject item;

        [Tooltip("值")]
        public FsmInt Value;

        /// <summary>
        /// 值类型
        /// </summary>
        [Tooltip("值类型")]
        public RPG_ItemCheck.VType valueType = RPG_ItemCheck.VType.大于等于;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        [UIHint(UIHint.Variable)]
        [Tooltip("存储对象.")]
        public FsmObject storeObject;

        [UIHint(UIHint.Variable)]
        [Tooltip("存储数量.")]
        public FsmInt storeNumber;

        public RPG_ItemCheck()
        {

        }

        public override void OnEnter()
        {
            ItemData itemData = item.Value as ItemData;
            //存储对象
            storeObject.Value = item.Value;

            //背包
            int n = Singleton<Team>.Get.bag.ItemCount(itemData.ID, Bag.BagType.全部);

            //存储数量
            storeNumber.Value = n;

            // && binds tighter than ||, so each line pairs one comparison mode with its test. For
            // example, 大于 with Value 3 and n 3 fails and sends falseEvent.
            if ((valueType == RPG_ItemCheck.VType.等于) && (n == Value.Value) ||
                (valueType == RPG_ItemCheck.VType.大于) && (n > Value.Value) ||
                (valueType == RPG_ItemCheck.VType.小于) && (n < Value.Value) ||
                (valueType == RPG_ItemCheck.VType.大于等于) && (n >= Value.Value) ||
                (valueType == RPG_ItemCheck.VType.小于等于) && (n <= Value.Value))
            {
                Fsm.Event(trueEvent);
            }
            else
            {
                Fsm.Event(falseEvent);
            }

            Finish();
        }
    }

    /// <summary>
    /// 物品名称
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("在背包中检测对应物品.")]
    public class RPG_ItemName : FsmStateAction
    {
        [RequiredField]
        [Tooltip("物品")]
        public FsmObject item;

        [UIHint(UIHint.Variable)]
        [Tooltip("存储对象.")]
        public FsmString storeObject;

        public RPG_ItemName()
        {

        }

        public override void OnEnter()
        {
            // The object is cast to ItemData, and its Name is copied into the string variable.
            var itemData = item.Value as ItemData;
            //存储对象
            storeObject.Value = itemData.Name;

            Finish();
        }
    }

    //删除物品
    [ActionCategory("0RPG_New")]
    [Tooltip("玩家获得物品.")]
    [ActionTarget(typeof(Player), "gameObject", true)]
    public class RPG_ItemRemove : FsmStateAction
    {
        [RequiredField]
        [Tooltip("删除的物品")]
        [ObjectType(typeof(ItemData))]
        public FsmObject item;

        [RequiredField]
        [Tooltip("删除物品的数量")]
        public FsmInt num;

        [Tooltip("音效")]
        public AudioClip clip;

        [RequiredField]
        [Tooltip("提示")]
        public FsmBool bCenterTip = true;

        [Tooltip("提示时间")]
        public FsmFloat tipDuration = 3f;

        public FsmFloat finishDelay = 0f;
        [Tooltip("提示")]
        public FsmString tipPre = "失去 ";


        public RPG_ItemRemove()
        {

        }

        public override void OnEnter()
        {
            if (clip)
            {
                // The sound plays at the world origin through the sound manager's effects mixer,
                // so its position does not depend on the player.
                BaseFun.PlayClipAtPoint(clip, Vector3.zero, ResMgr.soundMgr.seMixer);
            }

            ItemData itemData = item.Value as ItemData;
            // The bag removes num of the item, looked up by its ID.
            Singleton<Team>.Get.bag.Remove(itemData.ID, num.Value);
            //显示
            if (bCenterTip.Value)
            {
                // The tip text is tipPre followed by the item text from BaseFun.GetCenterTip for
                // this count, shown for tipDuration seconds.
                ResMgr.ShowCenterTip(tipPre.Value + BaseFun.GetCenterTip(itemData, num.Value), tipDuration.Value, true);

                //延迟完成手柄
                if (finishDelay.Value > 0f)
                {
                    // Finish runs later from the coroutine manager, so the state stays active for
                    // finishDelay seconds after the tip appears.
                    Singleton<CoroutineMgr>.Get.Invoke(delegate ()
                    {
                        Finish();
                    }, finishDelay.Value);
                }
                else
                {
                    Finish();
                }
            }
            else
            {
                Finish();
            }
        }
    }

    //按键抬起事件.
    [ActionCategory("0RPG_New")]
    [Tooltip("检测摇杆抬起.")]
    public class RPG_JoyBtnUp : FsmStateAction
    {
        [RequiredField]
        [Tooltip("检测的键.")]
        public JoyHelper.Key key;

        [Tooltip("完成事件.")]
        public FsmEvent sendEvent;

        [Tooltip("完成事件.")]
        public FsmBool everyFrame = true;

        public RPG_JoyBtnUp()
        {

        }

        /// <summary>
        /// The button is checked on the entry frame too. With everyFrame false that single check is
        /// all, and the action finishes at once.
        /// </summary>
        public override void OnEnter()
        {
            Detect();
            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        /// <summary>
        /// While everyFrame is true the action never finishes itself and sends sendEvent on every
        /// frame the key is released.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            Detect();
        }

        private void Detect()
        {
            if (JoyHelper.GetButtonUp(key))
            {
                Fsm.Event(sendEvent);
            }
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("设置手柄震动.")]
    public class RPG_JoyVibration : FsmStateAction
    {
        [Tooltip("震动持续时间.")]
        public FsmFloat duration = 0.618f;

        [HasFloatSlider(0, 1)]
        [Tooltip("左马达振幅.")]
        public FsmFloat leftMotorRange = 1f;

        [HasFloatSlider(0, 1)]
        [Tooltip("右马达振幅.")]
        public FsmFloat rightMotorRange = 1f;

        public RPG_JoyVibration()
        {

        }

        /// <summary>
        /// The coroutine runs on the CoroutineMgr singleton rather than on this action, so it goes
        /// on after Finish and can still switch the motors off after the state exits.
        /// </summary>
        public override void OnEnter()
        {
            Singleton<CoroutineMgr>.Get.StartCoroutine(SetVibration());
            Finish();
        }

        private IEnumerator SetVibration()
        {
            // Nothing happens when vibration is turned off in ResMgr. Only gamepad player one is
            // driven.
            if (ResMgr.joyVibration)
            {
                XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, leftMotorRange.Value, rightMotorRange.Value);

                // WaitForSeconds counts scaled game time, so a changed time scale changes how long
                // the motors run.
                yield return new WaitForSeconds(duration.Value);

                // Both motors are set to zero after the wait, so each call gives one timed pulse.
                XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0f, 0f);
            }
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("杀死指定角色")]
    public class RPG_KillActor : FsmStateAction
    {
        [Tooltip("指定对象")]
        [CheckForComponent(typeof(Actor))]
        public FsmGameObject targetObject;

        [Tooltip("是否播放死亡动作")]
        public FsmBool playDeath;

        public RPG_KillActor()
        {
            targetObject = new FsmGameObject() { UseVariable = true };
            playDeath = false;
        }

        public override void OnEnter()
        {
            // Does nothing when the variable is unbound or holds no object; otherwise it needs an
            // Actor component on the target.
            if (!targetObject.IsNone)
            {
                if (targetObject.Value)
                {
                    targetObject.Value.GetComponent<Actor>().KillMySelf(playDeath.Value);
                }
            }

            Finish();
        }
    }


    [ActionCategory("0RPG_New")]
    [Tooltip("隐藏摇杆、技能、角色状态面板，并释放对角色的人为控制。")]
    public class RPG_LeaveControl : FsmStateAction
    {
        [Tooltip("释放摄像机")]
        public FsmBool camLeave;

        [Tooltip("释放输入控制")]
        public FsmBool joyLeave;

        [Tooltip("消隐的持续时间")]
        public FsmFloat duration;

        [Tooltip("是否隐藏掉玩家")]
        public FsmBool hidePlayer;

        [Tooltip("是否隐藏掉出战的队友")]
        public FsmBool hideFriend;

        [UIHint(UIHint.Variable)]
        public FsmVector3 camOffset;

        public RPG_LeaveControl()
        {
            camLeave = new FsmBool() { UseVariable = true };
            joyLeave = true;
            duration = 0.6f;
            hidePlayer = new FsmBool() { UseVariable = true };
            hideFriend = new FsmBool() { UseVariable = true };
        }

        public override void OnEnter()
        {
            // The team singleton takes the camera and input release flags together with the fade
            // duration.
            Singleton<Team>.Get.OnLeaveCtrl(camLeave.Value, joyLeave.Value, duration.Value);

            // Hiding is opt-in: the bool must be bound and true.
            if (!hidePlayer.IsNone && hidePlayer.Value)
            {
                Singleton<Team>.Get.player.OnHide(true);
            }
            if (!hideFriend.IsNone && hideFriend.Value)
            {
                // The friend exists only when a teammate is out. After hiding, UpdateLeaveCtrl is
                // called on it as well.
                if (Singleton<Team>.Get.friend)
                {
                    Singleton<Team>.Get.friend.OnHide(true);
                    Singleton<Team>.Get.friend.UpdateLeaveCtrl();
                }
            }

            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("不接受输入控制")]
    public class SetContrl : FsmStateAction
    {
        public FsmBool joyContrl;
        public FsmBool camContrl;
        public FsmBool showPannel;
        public FsmFloat duration;
        public SetContrl()
        {
            joyContrl = new FsmBool() { UseVariable = true };
            camContrl = new FsmBool() { UseVariable = true };
            showPannel = new FsmBool() { UseVariable = true };
            duration = new FsmFloat() { UseVariable = true };
        }

        /// <summary>
        /// Each setting is applied only when its variable is bound, so an unbound field leaves that
        /// global state as it was.
        /// </summary>
        public override void OnEnter()
        {
            //AI流程中控制是否需要玩家手动操作
            if (!joyContrl.IsNone)
            {
                ResMgr.manulCtrl = joyContrl.Value;
            }

            //AI流程中控制是否需要玩家手动操作镜头
            if (!camContrl.IsNone)
            {
                ResMgr.camCtrl = camContrl.Value;
                // The backup copy is overwritten together with the live camera flag, so both hold
                // the same value afterwards.
                ResMgr.camCtrlBak = camContrl.Value;
            }

            //AI流程中控制是否显示角色面板和摇杆
            if (!showPannel.IsNone)
            {
                // The role panel and the joystick UI are shown or hidden together with the same
                // duration. The duration is read even when it is unbound.
                ResMgr.UI_Role.Show(showPannel.Value, duration.Value);
                ResMgr.UI_JoyStick.Show(showPannel.Value, duration.Value);
            }

            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("离开安全区。")]
    public class RPG_LeaveSafeArea : FsmStateAction
    {
        public RPG_LeaveSafeArea()
        {

        }

        public override void OnEnter()
        {
            // Clears the team's safe-area flag and finishes at once. Nothing here sets it back to
            // true.
            Singleton<Team>.Get.insafearea = false;
            Finish();
        }
    }
}
