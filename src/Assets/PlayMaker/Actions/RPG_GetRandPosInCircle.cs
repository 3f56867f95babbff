/*
 * Picks a random point around the owner on the horizontal plane, at a distance between minRadius
 * and maxRadius. With a target set, the point lies in a sector turned away from the
 * owner-to-target direction by an angle between minAngle and maxAngle, on a randomly chosen side.
 * Without a target, any direction around the owner can be used.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("在扇形区域内获取一个随机点")]
	public class RPG_GetRandPosInCircle : FsmStateAction
	{
		[RequiredField, Tooltip("参考对象(圆心)")]
		public FsmOwnerDefault gameObject;

		[Tooltip("参考对象(目标)")]
		public FsmGameObject target = new(){UseVariable = true};

		[Tooltip("内圈半径")]
		public FsmFloat minRadius = new(){UseVariable = true};

		[Tooltip("外圈半径")]
		public FsmFloat maxRadius = new(){UseVariable = true};

		[Tooltip("最小角"), HasFloatSlider(0, 180)]
		public FsmFloat minAngle = new(){UseVariable = true};

		[Tooltip("最大角"), HasFloatSlider(0, 180)]
		public FsmFloat maxAngle = new(){UseVariable = true};

		[Tooltip("结果"), UIHint(UIHint.Variable)]
		public FsmVector3 result = new(){UseVariable = true};

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go)
			{
				if (!target.IsNone)
				{
					// Any height difference stays in the direction, because the later rotation
					// about the y axis does not change it.
					Vector3 v = target.Value.transform.position - go.transform.position;
					v.Normalize();
					v *= Random.Range(minRadius.Value, maxRadius.Value);
					// About half the time the angle range is mirrored. For example, min 30 and max
					// 60 give a turn of 30 to 60 degrees or of -60 to -30 degrees.
					bool plus = (Random.Range(0, 100) < 50);
					float val1 = plus ? minAngle.Value : -minAngle.Value;
					float val2 = plus ? maxAngle.Value : -maxAngle.Value;
					Quaternion rot = Quaternion.AngleAxis(Random.Range(val1, val2), Vector3.up);
					result.Value = (rot * v) + go.transform.position;
				}
				else
				{
					Vector3 v = Vector3.forward * Random.Range(minRadius.Value, maxRadius.Value);
					// The integer overload of Random.Range returns 0 to 359, so the angle is
					// always a whole number of degrees.
					Quaternion rot = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);
					result.Value = (rot * v) + go.transform.position;
				}
			}
			Finish();
		}
	}
}
