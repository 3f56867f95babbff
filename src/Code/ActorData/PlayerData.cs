/*
 * Holds a playable character's skills, portraits, biography and movement settings. At startup it
 * writes only the automatic target search range into its PlayMakerFSM, after the base setup.
 */
using UnityEngine;

public class PlayerData : ActorData
{
		[Header("Player属性")]
		public ItemData.iStatus RoleID;

		[Space(8)]
		[Tooltip("普攻")]
		public SkillNode skillPuGong;

		[Tooltip("普攻演示动画")]
		public GameObject uiPuGong;

		[Space(8)]
		[Tooltip("翻滚")]
		public SkillNode skillRoll;

		[Space(8)]
		[Tooltip("技能1")]
		public SkillNode skill1;
		[Tooltip("演示动画")]
		public GameObject uiSkill1;

		[Space(8)]
		[Tooltip("技能2")]
		public SkillNode skill2;
		[Tooltip("演示动画")]
		public GameObject uiSkill2;
		[Tooltip("演示动画")]
		public GameObject uiSkillExt;

		[Space(8)]
		[Tooltip("小头像")]
		public Sprite smallHead;
		[Tooltip("半身像")]
		public Sprite halfBody;
		[Tooltip("全身像")]
		public Sprite allBody;
		[Tooltip("宣传图")]
		public Sprite advert;
		[Tooltip("人物传记")]
		[TextArea(5, 20)]
		public string biography;

		[Tooltip("玩家移动速度")]
		public float Speed = 5.0f;
		[Tooltip("智能找怪范围")]
		public float smartFindDis = 6;
		[Tooltip("脱战时间")]
		public float OutOfFighting = 8.0f;

		public override void Init(PlayMakerFSM fsm, object overData)
		{
				base.Init(fsm, overData);
				// smartFindDis is written to v_AlertRadius, the same variable that monster data
				// fills with its alert radius.
				BaseFun.SetLocalFloat(fsm, "v_AlertRadius", smartFindDis, m_FsmVarIgnoreError);
		}
}
