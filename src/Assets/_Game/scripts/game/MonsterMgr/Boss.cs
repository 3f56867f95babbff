/*
 * Extends Monster with a set of body parts: Init, SetLevel and OnRelive rebuild each part's HP
 * from the monster's maxHP, and incoming hits are passed only to the part they name.
 */
using UnityEngine;

/// <summary>
/// 大头
/// </summary>
public class Boss : Monster
{
    // 部位
    public BodyPart[] m_Parts;

    public override void Init()
    {
        base.Init();
        // 为部位设置自身
        foreach (var p in m_Parts)
        {
            p.Init(this);
        }
    }

    public override void SetLevel(int level)
    {
        base.SetLevel(level);

        // 为部位设置自身
        foreach (var p in m_Parts)
        {
            p.Init(this);
        }
    }

    public override bool OnHurt(DamageParam p)
    {
        if (IsDead())
        {
            return false;
        }

        // 部位受伤
        foreach (var part in m_Parts)
        {
            // Only the part whose GameObject matches p.hurtPart takes the hit; base OnHurt is
            // never called, and the result is true even when no part matched.
            if (p.hurtPart == part.gameObject)
            {
                part.OnHurt(p);
            }
        }

        return true;
    }

    public override void OnRelive(bool bEffect)
    {
        // 部位复活
        foreach (var part in m_Parts)
        {
            part.OnRelive(this);
        }
        base.OnRelive(bEffect);
    }
    
}
