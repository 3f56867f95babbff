/*
 * Extends monster data with three pairs of left- and right-hand basic attack skills for a boss.
 */
using UnityEngine;

public class BossData : MonsterData
{
		[Header("Boss属性")]
		[Tooltip("左手普攻")]
		public SkillNode pugongL;
		[Tooltip("右手普攻")]
		public SkillNode pugongR;
		[Tooltip("左手普攻2")]
		public SkillNode pugong2L;
		[Tooltip("右手普攻2")]
		public SkillNode pugong2R;
		[Tooltip("左手普攻3")]
		public SkillNode pugong3L;
		[Tooltip("右手普攻3")]
		public SkillNode pugong3R;
}
