/*
 * Moves the GameObject's Actor along a NavMesh path one corner at a time. SetDestination
 * calculates the path and starts the _RotateTo coroutine toward the first useful corner. Update
 * then translates the actor toward steeringTarget each frame and, when a corner is reached, either
 * aims at the next one or ends the walk. While the Actor is in an interrupting state, m_BreakMode
 * chooses between dropping the path, pausing until the state clears, or waiting to replay the run
 * animation. When not walking in navmesh mode, LateUpdate pins the actor to the nearest NavMesh
 * point.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 自动走路
/// </summary>
/* Ps：经历多次让人蛋碎的测试对比，
 * 发现使用Unity自带的 盒网格 碰撞器对象，
 * 会导致角色移动会产生各种奇怪的抖动，
 * 使用其他网格碰撞器，如模型，会是正常的。
 */
public class Walker : MonoBehaviour
{
	/// <summary>当被中断时的处理模式</summary>
	public enum BMode
	{
		/// <summary>重置路径停止，无干扰</summary>
		重置路径,
		/// <summary>什么都不做，接着走</summary>
		无视,
		/// <summary>暂停走路，走路中断期间不播放走路动画</summary>
		暂停走路
	}
	/// <summary>行走的方式</summary>
	public enum Mode
	{
		/// <summary>使用导航网格</summary>
		导航网格,
		/// <summary>没有导航网格，美术地图跑场景</summary>
		美术跑场景,
		/// <summary>凌空飞行中</summary>
		凌空飞行,
	}
	/// <summary>当行为被中断时的处理方式</summary>
	public BMode m_BreakMode;
	public Mode m_Mode;

	/// <summary>角色移动速度</summary>
	public float m_Speed = 3.5f;

	/// <summary>角色旋转速度</summary>
	public float m_AngularSpeed = 360f;

	/// <summary>使用导航网格时的可行走的区域</summary>
	public int m_WalkableMask = 1;

	/// <summary>
	/// Read in Awake, so every other member assumes the same GameObject has an Actor component.
	/// </summary>
	Actor _a;
	/// <summary>
	/// Last NavMesh point found by LateUpdate, restored when sampling fails.
	/// </summary>
	Vector3 _bakPos;
	NavMeshPath _path;
	/// <summary>是否已经开始书走</summary>
	bool _bWalking;
	/// <summary>
	/// Index into _path.corners of the corner currently being steered toward.
	/// </summary>
	int _curCorner;
	Coroutine _cRotate;
	Coroutine _cWait;

	public float speed
	{
		get { return m_Speed; }
		set { m_Speed = value; }
	}

	public bool rotateInStep { get; set; }

	public int areaMask
	{
		get { return m_WalkableMask; }
		set { m_WalkableMask = value; }
	}

	public Vector3 destination { get; set; }

	public Vector3 steeringTarget { get; private set; }

	/// <summary>
	/// True once the last corner is passed, and also while paused, after ResetPath, or while a
	/// rotate-in-place turn is running.
	/// </summary>
	public bool isFinish { get { return !_bWalking; } }



	void Awake()
	{
		_a = GetComponent<Actor>();
		_bWalking = false;
		rotateInStep = true;
		_path = new NavMeshPath();
	}


	void Update()
	{
		// 状态中断
		if (_a.astate > AState.Run && _a.astate != AState.Charm) {
			switch (m_BreakMode) {
				case BMode.重置路径:
					ResetPath();
					break;
				case BMode.暂停走路:
					if (!_bWalking) break;   // 没在走路则无须暂停恢复
					// Stop clears _bWalking, so later frames of the same interruption take the
					// early break and start no second _WaitResume.
					Stop();
					StartCoroutine(_WaitResume());
					break;
				case BMode.无视:
				// 默认是等待状态解除之后再跑
				default:
					if (_cWait != null) StopCoroutine(_cWait);
					_cWait = StartCoroutine(_WaitToRun());
					break;
			}
		}
		// 走路中
		else if (_bWalking)
		{
			// Step length for this frame, e.g. 3.5 speed × 1 spdfactor × 0.02 s = 0.07 units.
			float ds = m_Speed * _a.spdfactor * Time.deltaTime;
			Vector3 dist = steeringTarget - _a.myTr.position;
			float dis = dist.magnitude;
			// 如果距离当前角落不足移动值的距离,或者可以说是已经到达这个角落
			// 设置下一个角落为目标，如果下一个角落是最后一个则表示到达目的地了
			float disXZ = new Vector3(dist.x, 0, dist.z).magnitude;
			// The horizontal test lets a corner count as reached even when a height difference
			// keeps the full distance above the step.
			if (dis < ds || disXZ < 0.05f)
			{
				_curCorner++;
				if (_curCorner < _path.corners.Length)
				{
					steeringTarget = _path.corners[_curCorner];
					// Also ends any running _WaitResume or _WaitToRun coroutine.
					StopAllCoroutines();
					_cRotate = StartCoroutine(_RotateTo(steeringTarget));
				}
				else
				{
					StopAllCoroutines();
					_cRotate = null;
					_bWalking = false;
				}
			}
			else 
			{
				_a.myTr.Translate(dist.normalized * ds, Space.World);
			}
		}
	}


	/// <summary>等待状态解除，用于中断暂停</summary>
	IEnumerator _WaitResume()
	{
		// 等待状态解除
		yield return new WaitWhile(() => _a.astate > AState.Run && _a.astate != AState.Charm);

		// 设置恢复静态走路动画，暂停恢复走路
		_a.ani.CrossFade("run", 0.24f);
		Resume();
	}


	/// <summary>等待状态解除之后再跑，用于继续移动</summary>
	IEnumerator _WaitToRun()
	{
		// 等待状态解除
		yield return new WaitWhile(() => _a.astate > AState.Run && _a.astate != AState.Charm);

		// 继续走
		_a.ani.CrossFade("run", 0.24f);
	}


	IEnumerator _RotateTo(Vector3 target)
	{
		// 如果不逐步旋转则中断走路
		if (rotateInStep == false) {
			// With rotateInStep off, walking is held until the turn finishes, so the actor turns
			// in place.
			_bWalking = false;
		}

		// 旋转到目标方向
		Vector3 dir = steeringTarget - _a.myTr.position;
		dir.y = 0;
		if (dir != Vector3.zero)
		{
			Quaternion q = new Quaternion();
			q.SetLookRotation(dir, Vector3.up);

			while (!Equals(_a.myTr.rotation, q))
			{
				// With rotateInStep on and the walker stopped, the loop keeps waiting without
				// turning.
				if (_bWalking || rotateInStep == false) {
					_a.myTr.rotation = Quaternion.RotateTowards(_a.myTr.rotation, q, m_AngularSpeed * Time.deltaTime);
				}
				yield return null;
			}
		}
		// 旋转结束允许 continue
		if (rotateInStep == false) {
			_bWalking = true;
		}
	}


	void LateUpdate()
	{
		// 导航网格模式的时候让角色“踩”在网格上，防止模型高度误差脫离网格导致走路掉落问题
		if (m_Mode == Mode.导航网格 && _a.cc && _a.cc.enabled && !_bWalking) {
			NavMeshHit hit;
			// 最大距离：泥鳅的单次下落距离1.788，应该是写了 1.79 之类的数值，但是对比魔兽で
			// 之后发现魔兽中角色走到距离地不远距离处会有意向不到的吸附现象，就像那个范围一般
			// 所以这里取个稍微小一点的范围 1.7
			if (NavMesh.SamplePosition(_a.myTr.position + _a.cc.stepOffset * Vector3.up, out hit, 1.7f, 1))
			{
				Vector3 pos = hit.position;
				_a.cc.Move(pos - _a.myTr.position);
				_bakPos = pos;
			}
			else
			{
				// 没有找到最近的点，则返回之前备份的点
				_a.myTr.position = _bakPos;
			}
		}
	}



	/// <summary>设置目的地</summary>
	public bool SetDestination(Vector3 target)
	{
		if (isActiveAndEnabled)
		{
			_path.ClearCorners();
			_bWalking = NavMesh.CalculatePath(
				_a.myTr.position,
				target,
				m_WalkableMask,
				_path);
			if (_bWalking)
			{
				destination = target;
				_curCorner = 0;
				// The first corner is the path's start point, near the actor's own position.
				steeringTarget = _path.corners[_curCorner];
				// 如果第一转折点和当前点很近则跳过第一转折点
				if (Vector3.Distance(steeringTarget, _a.myTr.position) < 0.25f)
				{
					_curCorner = 1;
					// With a single corner the target stays on corner 0, and Update ends the walk
					// once it is reached.
					if (_curCorner < _path.corners.Length)
					{
						steeringTarget = _path.corners[_curCorner];
					}
				}
				StopAllCoroutines();
				_cRotate = StartCoroutine(_RotateTo(steeringTarget));
			}
			return _bWalking;
		}
		Debug.LogWarning("Walker.SetDestination 对象未激活.", gameObject);
		// An inactive walker never calculates a path and always reports failure.
		return false;
	}


	/// <summary>暂停移动</summary>
	public void Stop()
	{
		_bWalking = false;
	}


	/// <summary>恢复移动，使用暂停时停止的点继续移动</summary>
	public void Resume()
	{
		_bWalking = true;
	}


	/// <summary>直接重置移动路径，移动会立即停止</summary>
	public void ResetPath()
	{
		_bWalking = false;
		// Clearing the corners, plus the cleared flag, keeps Resume from continuing the old route
		// through Update.
		_path.ClearCorners();
		if (_cRotate != null)
		{
			StopCoroutine(_cRotate);
			_cRotate = null;
		}
	}
}
