/*
 * Contract giving a transform, host Actor, GameObject, hurt handling and death check.
 */
using UnityEngine;

public interface IActor
{
    Transform myTr { get; }
    Actor host { get; }
    GameObject obj { get; }
    bool OnHurt(DamageParam p);
    bool IsDead();
}
