/*
 * 无 is -1; the other three run from 0 to 2.
 */
using UnityEngine;

public enum SpeState
{
    无 = -1,
    碎冰 = 0,
    漂浮 = 1,
    背击 = 2,
}
