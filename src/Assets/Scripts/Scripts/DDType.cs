/// <summary>
/// 伤害类型，要与ActionFactory枚举常量一一对应
/// </summary>
public enum DDType
{
	无 = -1,
    肉体伤害 = 0,
    /// <summary>
    /// Normal and 肉体伤害 share value 0, so either name compares equal.
    /// </summary>
    Normal = 肉体伤害,
    灵体伤害 = 1,
    光系伤害 = 2,
    雷电伤害 = 3,
    风系伤害 = 4,
    冰冻伤害 = 5,
    火焰伤害 = 6,
    暗系伤害 = 7,
    鞭炮伤害 = 8,
}
