/*
 * Skill and attack slots numbered implicitly from zero in declaration order.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    public enum InteSkillType
    {
        //普攻
        pugong = 0,
        pugong2,
        pugong3,
        pugong4,
        skill1,
        skill2,
        skill3,
        skill4,
        skill5,

        /// <summary>
        /// With implicit numbering skillxp is 9 and Roll 17, so an insertion shifts every later
        /// member.
        /// </summary>
        skillxp,

        pugongL,
        pugongR,
        pugong2L,
        pugong2R,
        pugong3L,
        pugong3R,
        协战技,

        Roll,
    }
}
