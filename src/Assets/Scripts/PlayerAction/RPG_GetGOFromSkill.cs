/*
 * On state entry, reads one effect entry from a skill, chosen by goType, and writes its bind
 * point, prefab and detach flag into three FSM variables before finishing. Cast effects come from
 * an array picked by index, while hurt and bullet effects are single entries. When no entry
 * qualifies, the outputs keep their prior values.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("6技能")]
	[Tooltip("从技能中获取GameObject.")]
	public class RPG_GetGOFromSkill : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("目标对象")]
		public FsmObject targetObject;

		[Tooltip("预制类型")]
		public GOType goType;

		public FsmInt index = new FsmInt { UseVariable = true };

		[Tooltip("绑定对象")]
		[UIHint(UIHint.Variable)]
		public FsmEnum bpPoint;

		[Tooltip("预制对象")]
		public FsmGameObject go = new FsmGameObject { UseVariable = true };

		[Tooltip("创建结束后脱离父对象")]
		[UIHint(UIHint.Variable)]
		public FsmBool detachAtEnd = new FsmBool { UseVariable = true };

		public override void OnEnter()
		{
			var skill = targetObject.Value as SkillNode;
			if (skill)
			{
				switch (goType)
				{
					case GOType.施法特效:
						// With three cast effects, indices 0 to 2 are read, and index 3 leaves the
						// outputs untouched.
						if (skill.m_CastFX.Length > index.Value)
						{
							bpPoint.Value = skill.m_CastFX[index.Value].bindPt;
							go.Value = skill.m_CastFX[index.Value].effPrefab;
							detachAtEnd.Value = skill.m_CastFX[index.Value].detachAtEnd;
						}
						break;
					case GOType.受击特效:
						// An entry without a prefab counts as absent.
						if (skill.m_HurtSE.effPrefab)
						{
							bpPoint.Value = skill.m_HurtSE.bindPt;
							go.Value = skill.m_HurtSE.effPrefab;
							detachAtEnd.Value = skill.m_HurtSE.detachAtEnd;
						}
						break;
					case GOType.子弹特效:
						if (skill.m_BulletFX.effPrefab)
						{
							bpPoint.Value = skill.m_BulletFX.bindPt;
							go.Value = skill.m_BulletFX.effPrefab;
							detachAtEnd.Value = skill.m_BulletFX.detachAtEnd;
						}
						break;
				}
			}
			Finish();
		}

		public enum GOType
		{
			施法特效,
			受击特效,
			子弹特效
		}
	}
}
