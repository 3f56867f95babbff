/// <summary>
/// Abstract combat style that a Player forwards input, skill lifecycle, hit events and damage math
/// to. Init stores the owning player for subclasses, and subclasses supply the attack, roll and two
/// skill nodes plus a strength bonus.
/// </summary>
public abstract class Talent
{
    protected Player _owner;

    public SkillNode m_PuGongTemp;

    public virtual void Init(Player p) { _owner = p; }

    public abstract void OnPuGongDown();
    public abstract void OnSkill1Down();
    public abstract void OnSkill2Down();

    public abstract SkillNode pugong { get; }
    public abstract SkillNode roll { get; }
    public abstract SkillNode skill1 { get; }
    public abstract SkillNode skill2 { get; }
    public abstract int str { get; }

    public abstract void OnSkillBreak();
    public abstract void OnSkillFinish();
    public abstract void OnFirstHit(IActor a, SkillNode sk);    //这是一个事件，位于Player
    public abstract SkillNodeBase SkillGet(SkillNode sk);
    public abstract float BaseDamage(float str, float def);
    public abstract float FixedDamage(float damage);
}
