/*
 * Codes with gaps: None is 0, and the other two are 50 and 60.
 */
using UnityEngine;

public enum FState
{
    None = 0,
    霸体 = 50,
    无敌 = 60,
}
