/*
 * Named integer codes: BP_AITarget is -1, None is 0, and the rest run from 1 to 16 without gaps.
 */
using UnityEngine;

public enum BindPoint
{
    BP_AITarget = -1,
    None = 0,
    BP_Buff = 1,
    BP_Step = 2,
    BP_Head = 3,
    BP_Spine = 4,
    BP_L_Hand = 5,
    BP_R_Hand = 6,
    BP_R_Weapon = 7,
    BP_L_Foot = 8,
    BP_R_Foot = 9,
    BP_Fire = 10,
    BP_Top = 11,
    BP_Focal = 12,
    BP_Hurt = 13,
    BP_Pos = 14,
    BP_R_Weapon2 = 15,
    BP_Spine2 = 16,
}
