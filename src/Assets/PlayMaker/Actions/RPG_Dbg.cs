/*
 * Groups small PlayMaker actions: switching Cinemachine virtual cameras and setting the brain's
 * default blend, debug helpers that fill the bag or log a variable, checks against
 * ResMgr.difficulty, and AI checks that test distance and facing to fire events or apply skill
 * damage. Most of them finish inside OnEnter, while RPG_Detect, RPG_DetectDamage and
 * RPG_DirRandEvent can keep checking in OnUpdate. The facing checks share one pattern. The angle
 * is turned into a cosine once, and a target passes when the dot of the facing direction with the
 * normalized offset exceeds it; RPG_DirRandEvent inverts this for negative angles.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 切换摄像机
	/// </summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("切换摄像机.")]
	public class RPG_CutToVCamera : FsmStateAction
	{
        
		/// <summary>
		/// 目标摄像机
		/// </summary>
		[RequiredField]
        [CheckForComponent(typeof(Cinemachine.ICinemachineCamera))]
        [Tooltip("目标摄像机.")]
		public FsmGameObject cameraObj;
		
		public override void OnEnter()
		{
			// Switching relies on Cinemachine picking up the newly active virtual camera; the
			// blend it uses is the brain's default, which RPG_BrainParam changes.
			cameraObj.Value.SetActive(true);
			Finish();
		}
	}

	[ActionCategory("0RPG_New")]
    public class RPG_DisableVCamera : FsmStateAction
	{
        
		[RequiredField]
        [CheckForComponent(typeof(Cinemachine.ICinemachineCamera))]
        [Tooltip("目标摄像机.")]
		public FsmGameObject cameraObj;
		
		public override void OnEnter()
		{
			cameraObj.Value.SetActive(false);
			Finish();
		}
	}

	/// <summary>
	/// 调整切换参数
	/// </summary>
	[ActionCategory("0RPG_New")]
    public class RPG_BrainParam : FsmStateAction
	{
        
		public Cinemachine.CinemachineBlendDefinition.Style m_Style = Cinemachine.CinemachineBlendDefinition.Style.EaseInOut;
    	public FsmFloat  m_Duration = new FsmFloat {UseVariable = true};
        public FsmAnimationCurve m_curve;
		
		public override void OnEnter()
		{
			// Writes the brain's shared default blend on the camera brain held by CamBinder, so
			// the settings stay in effect for later camera switches, not just the next one.
			Cinemachine.CinemachineBrain cb = Singleton<CamBinder>.Get.camBrain;
			cb.m_DefaultBlend.m_Style = m_Style;
			// An unset duration keeps the brain's current blend time.
			if(!m_Duration.IsNone)
			{
				cb.m_DefaultBlend.m_Time = m_Duration.Value;
			}
            // A curve with no keys keeps the existing custom curve; Cinemachine reads that curve
            // only when the style is Custom.
            if(m_curve.curve.length > 0)
            {
                cb.m_DefaultBlend.m_CustomCurve = m_curve.curve;
            }
			Finish();
		}
	}

    /// <summary>
    /// 调试性相关
    /// </summary>
    [ActionCategory("0RPG_New")]
	[Tooltip("获取全部物品.")]
	public class RPG_DbgGetAllItem : FsmStateAction
	{
		
		public FsmBool bRand;

		[Tooltip("获取的数量")]
		public FsmInt num = 99;
		
		public override void OnEnter()
		{
			foreach (var n in ResMgr.itemMgr.m_Items)
			{
				// The int form of Random.Range excludes its upper bound, so with num 99 each item
				// gets 1 to 98; with bRand off every item gets exactly num.
				Team.Get.bag.Insert(n.id, bRand.Value ? UnityEngine.Random.Range(1, num.Value) : num.Value, Bag.Resean.剧情获得);
			}
			Finish();
		}
	}

    [ActionCategory("0RPG_New")]
	[Tooltip("检测难度等级.")]
	public class RPG_DCLevel : FsmStateAction
	{
		[Tooltip("匹配的值")]
		public DC checkValue;
		
		[Tooltip("Event sent if Int 1 equals Int 2")]
		public FsmEvent equal;

		[Tooltip("Event sent if Int 1 is less than Int 2")]
		public FsmEvent lessThan;

		[Tooltip("Event sent if Int 1 is greater than Int 2")]
		public FsmEvent greaterThan;
		
		public override void OnEnter()
		{
			// Relies on the ordering of DC values, so lessThan means the current difficulty sorts
			// before checkValue.
			if(ResMgr.difficulty == checkValue)
			{
				Fsm.Event(equal);
			}
			else if(ResMgr.difficulty < checkValue)
			{
				Fsm.Event(lessThan);
			}
			else
			{
				Fsm.Event(greaterThan);
			}
			Finish();
		}	
	}

    [ActionCategory("0RPG_New")]
	[Tooltip("根据难度等级返回一个数.")]
	public class RPG_DCValue : FsmStateAction
	{
        public FsmFloat Easy = 1;
        public FsmFloat Normal = 2;
        public FsmFloat Hard = 3;
        public FsmFloat Inferno = 4;

        public FsmFloat restore;
		
		public override void OnEnter()
		{
			// A difficulty outside these four cases leaves restore unchanged.
			switch(ResMgr.difficulty)
			{
				case DC.Easy:
					restore.Value = Easy.Value;
					break;
				case DC.Normal:
					restore.Value = Normal.Value;
					break;
				case DC.Hard:
					restore.Value = Hard.Value;
					break;
				case DC.Inferno:
					restore.Value = Inferno.Value;
					break;
			}
			Finish();
		}
	}

    [ActionCategory("0RPG_New")]
	[Tooltip("Sends a log message to the PlayMaker Log Window.")]
	public class RPG_DebugLog : BaseLogAction
	{
		[Tooltip("Info, Warning, or Error.")]
		public LogLevel logLevel;
		
		[Tooltip("Text to send to the log.")]
		public FsmVar outVar;
		
		public override void OnEnter()
		{
			// A variable left as None logs nothing, but the action still finishes.
			if(!outVar.IsNone)
			{
				ActionHelpers.DebugLog(Fsm, logLevel, outVar.ToString(), sendToUnityLog);
			}
			Finish();
		}
	}

	[ActionCategory("2RPG_AI")]
	[Tooltip("距离玩家检查.")]
	public class RPG_Detect : FsmStateAction
	{
        public enum Type
        {
            Inner,
            Outer,
        }
        
		[RequiredField]
		[Tooltip("检查发起对象")]
		public FsmOwnerDefault gameObject;
		
        [Tooltip("目标对象")]
		public FsmGameObject targetObject;

        [Tooltip("检测类型")]
        public Type detectType;

		[Tooltip("检测距离")]
		public FsmFloat detectDis;
		
		[Tooltip("面前范围[0~180°]")]
		public float angle = 180;
		
        [Tooltip("检测成功激活事件")]
		public FsmEvent getEvent;
		
		
        [UIHint(UIHint.Variable)]
        [Tooltip("存储目标对象")]
        public FsmGameObject storeObject;
		
		[Tooltip("每帧检查")]
		public FsmBool everyframe = true;

        public FsmInt delay = new FsmInt() { UseVariable = true };

		/// <summary>
		/// Cosine of the allowed angle off forward. For example, 180° gives -1, so every direction
		/// except straight behind passes, and 30° gives about 0.866.
		/// </summary>
		private float _angleCos;
		private Transform myTr, targetTr;
        /// <summary>
        /// Counts OnUpdate frames while waiting out delay.
        /// </summary>
        private int _count;
		
		
		public override void OnEnter()
		{
			myTr = base.Fsm.GetOwnerDefaultTarget(gameObject).transform;
			_angleCos = Mathf.Cos(Mathf.Deg2Rad*angle);
            _count = 0;
            // With delay 0 the first check runs at once, and without everyframe the action
            // finishes here. Otherwise checks start in OnUpdate: with delay 3, the first two
            // updates return and the third runs Detect.
            if(delay.Value == 0)
            {
                Detect();
            }
			if(!everyframe.Value && delay.Value == 0) Finish();
		}
		
		public override void OnUpdate()
		{
            ++_count;
            if (_count < delay.Value)
            {
                return;
            }
			Detect();
			// After the delay, a single check is made when everyframe is off, and the action
			// finishes even if nothing was detected.
			if(!everyframe.Value) Finish();
		}
		
		private void Detect()
		{
			if (null!=targetObject)
			{
				targetTr = targetObject.Value ? targetObject.Value.transform:null;
				if (targetTr)
				{
					Vector3 toSelf = myTr.position-targetTr.position;
					// Height gaps under one unit are dropped from the distance, so targets on
					// slightly uneven ground are measured flat; the angle test still uses the full
					// offset.
					if(toSelf.y>-1 && toSelf.y<1) toSelf.y = 0;
                    Vector3 toTarget = targetTr.position-myTr.position;
					float cosTheta = Vector3.Dot(myTr.forward, toTarget.normalized);
					
					if(cosTheta > _angleCos)
					{
                        // Inner fires when the target is within detectDis and Outer when it is
                        // beyond it. Both need the facing test, and a pass stores the target,
                        // sends getEvent and finishes.
                        if(detectType == Type.Inner)
                        {
                            if (toSelf.sqrMagnitude < detectDis.Value * detectDis.Value)
                            {
                                storeObject.Value = targetObject.Value;
                                this.Fsm.Event(getEvent);
                                Finish();
                            }
                        }
                        else if(toSelf.sqrMagnitude > detectDis.Value * detectDis.Value)
                        {
                            storeObject.Value = targetObject.Value;
                            this.Fsm.Event(getEvent);
                            Finish();
                        }
					}
				}
			}
		}
	}

	[ActionCategory("1RPG_Action")]
	[Tooltip("对指定范围内的对象使用技能伤害。")]
	public class RPG_DetectDamage : FsmStateAction
	{
        public enum ActiveSkill
        {
            self,
            next,
        }

        [UIHint(UIHint.Variable)]
        public FsmGameObject caster;

        [Tooltip("使用自身的位置进行检测")]
        public bool useSelfTransform;

        /// <summary>
        /// When true the cone opens behind the checking transform instead of in front of it.
        /// </summary>
        public FsmBool back = new FsmBool { UseVariable = true };

        [Tooltip("半径")]
        public FsmFloat radius = 2;
        [Tooltip("面前范围[0~180°]")]
		[HasFloatSlider(0, 180)]
		public FsmFloat angle = 30;
        [Tooltip("忽略施法者状态，直接造成伤害")]
        public bool ignoreAState;
        /// <summary>
        /// Targets more than this far above or below the checking transform are skipped before
        /// distance and angle are tested.
        /// </summary>
        public float ignoreDeltaY = 1.6f;

        [UIHint(UIHint.Tag)]
        [Tooltip("Filter by Tag.")]
        public FsmString collideTag;

        [CheckForComponent(typeof(SkillNode))]
        [UIHint(UIHint.Variable)]
        public FsmObject skill;

        [Tooltip("激活的技能类型.")]
        public ActiveSkill activeSkill;
        [Tooltip("每帧检测.")]
        public bool everyFrame = true;
        [Tooltip("击中事件.")]
        public FsmEvent hitEvent;

        Actor _caster;
        Transform _bulletTr;
        float _angleCos;
		
		public override void Reset()
        {
            collideTag = "Untagged";
            _caster = null;
        }
		
		public override void OnEnter()
		{
            _angleCos = Mathf.Cos(Mathf.Deg2Rad * angle.Value);

            if (caster.Value)
            {
                _caster = caster.Value.GetComponent<Actor>();
            }
            else
            {
                // Without a caster variable, the Actor is looked up on the owner or its parents.
                _caster = Owner.GetComponentInParent<Actor>();
            }
            
            // The owner supplies the detection origin and facing when useSelfTransform is set;
            // otherwise they come from the caster's transform.
            if(useSelfTransform)
            {
                _bulletTr = Owner.transform;
            }
            else
            {
                _bulletTr = _caster.myTr;
            }

            Detect();
            if (!everyFrame) Finish();
        }

        public override void OnUpdate()
        {
            Detect();
        }
		
		private void Detect()
		{
            if (_bulletTr)
            {
                bool hit = false;

                // Candidates are the objects found with collideTag, gathered again on every call.
                var others = BaseFun.FindGameObjectsWithTag(collideTag.Value);
                SkillNode curSN = skill.Value as SkillNode;

                foreach (GameObject other in others)
                {
                    if(null == other.transform)
                    {
                        continue;
                    }

                    Vector3 selfPos = other.transform.position - _bulletTr.position;
                    if (selfPos.y > ignoreDeltaY || selfPos.y < -ignoreDeltaY)
                        continue;

                    selfPos.y = 0;
                    Vector3 bulletB = _bulletTr.rotation * Vector3.back;
                    float cosTheta = Vector3.Dot(back.Value ? bulletB : _bulletTr.forward, selfPos.normalized);

                    // Example with radius 2 and angle 30: a target 1.5 units away and 20° off the
                    // facing passes, since 2.25 < 4 and cos 20° ≈ 0.94 > 0.866.
                    if (selfPos.sqrMagnitude < radius.Value * radius.Value && cosTheta > _angleCos)
                    {
                        // For self, an assigned skill node hits directly. Otherwise the caster's
                        // current skill is used, through HitOther when ignoreAState is on or
                        // through the Actor's OnHitSomeOne when it is off. For next, m_Next is
                        // used instead, and the caster's skill only with ignoreAState.
                        if(activeSkill == ActiveSkill.self)
                        {
                            if (null != curSN)
                            {
                                curSN.HitOther(_caster.gameObject, other, 1, ref hit);
                            }
                            else if (_caster.curSkill)
                            {
                                if(ignoreAState)
                                {
                                    _caster.curSkill.HitOther(_caster.gameObject, other, 1, ref hit);
                                }
                                else
                                {
                                    hit = _caster.OnHitSomeOne(other, 1);
                                }
                                
                            }
                        }
                        else
                        {
                            if (null != curSN)
                            {
                                if (curSN.m_Next)
                                {
                                    curSN.m_Next.HitOther(_caster.gameObject, other, 1, ref hit);
                                }
                            }
                            else if (_caster.curSkill && ignoreAState)
                            {
                                if (_caster.curSkill.m_Next)
                                {
                                    _caster.curSkill.m_Next.HitOther(_caster.gameObject, other, 1, ref hit);
                                }
                            }
                        }

                        // hitEvent is sent from inside the loop, so one pass can send it more than
                        // once; a hit does not finish the action.
                        if (hit) Fsm.Event(hitEvent);
                    }
                }
            }
		}
	}

    [ActionCategory("2RPG_AI")]
	[Tooltip("远离目标.")]
	public class RPG_DirRandEvent : FsmStateAction
	{
		[RequiredField]
		[Tooltip("执行者")]
		public FsmOwnerDefault gameObject;
			
		[RequiredField]
		[Tooltip("目标")]
		public FsmGameObject targetObject;
			
		[Tooltip("半径")]
		public FsmFloat radius = 2;
			
		[Tooltip("面前范围[-90~90°]")]
		[HasFloatSlider(-90, 90)]
		public FsmFloat angle = 30;

		[Tooltip("完成事件")]
		[HasFloatSlider(0, 100)]
		public FsmFloat rate = 0;
		public FsmEvent randEvent;
			
		[Tooltip("每帧检查")]
		public FsmBool everyFrame = new FsmBool { UseVariable = true };
		
		private Transform _myTr, _targetTr;
		private float _angleCos;
		private float _sqr;
			
		public override void OnEnter()
		{
			_myTr = base.Fsm.GetOwnerDefaultTarget(gameObject).transform;
			_targetTr = targetObject.Value.transform;

			_angleCos = Mathf.Cos(Mathf.Deg2Rad*angle.Value);
			// Kept squared so each check compares against sqrMagnitude without a square root.
			_sqr = radius.Value * radius.Value;
			DoCheck();

			if(!everyFrame.Value) Finish();
		}
			
		public override void OnUpdate()
		{
			DoCheck();
		}
	
		private void DoCheck()
		{
			Vector3 selfPos = _targetTr.position - _myTr.position;

			// Distance uses the full 3D offset, followed by a roll: rate 25 passes about a quarter
			// of checks and rate 0 never passes. Height is removed only afterwards, for the angle.
			if (selfPos.sqrMagnitude < _sqr && UnityEngine.Random.Range(0f, 100f) < rate.Value)
			{
				selfPos.y = 0f;
				float cosTheta = Vector3.Dot(_myTr.forward, selfPos.normalized);
				// A non-negative angle fires inside the front cone. A negative angle reverses the
				// test: -30 gives cos 0.866 and fires only when the target is more than 30° off
				// forward.
				if(angle.Value >= 0)
				{
					if(cosTheta > _angleCos)
					{
						this.Fsm.Event(randEvent);
						Finish();
					}
				}
				else
				{
					if(cosTheta < _angleCos)
					{
						this.Fsm.Event(randEvent);
						Finish();
					}
				}
			}
		}
	}

    [ActionCategory("0RPG_New")]
	[Tooltip("朝向目标-瞬间执行一次")]
	public class RPG_DirTo : FsmStateAction
	{
		
		[RequiredField]
		[Tooltip("The GameObject to rotate.")]
		public FsmOwnerDefault gameObject;
			
			
		[RequiredField]
		[Tooltip("The GameObject to Look At.")]
		public FsmOwnerDefault targetObject;
			
		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			GameObject target = base.Fsm.GetOwnerDefaultTarget(targetObject);
			// LookAt turns the whole transform, so it also tilts up or down when the heights
			// differ.
			go.transform.LookAt(target.transform);
			Finish();
		}
	}
}
