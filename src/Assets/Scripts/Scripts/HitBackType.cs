/*
 * Four named codes, numbered 0 through 3 in declaration order.
 */
using UnityEngine;

public enum HitBackType
{
	冲击方向 = 0,
	目标向量 = 1,
	冲击切向 = 2,
	反目标向量 = 3
}
