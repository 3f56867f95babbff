/// <summary>
/// Integer codes from 0, meaning 无, up to 4 without gaps.
/// </summary>
public enum ExpType
{
    无 = 0,
    炁 = 1, //法术
    采药经验 = 2,
    战斗经验 = 3,
    武经 = 4,
}
