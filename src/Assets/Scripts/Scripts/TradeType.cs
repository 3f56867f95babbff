/// <summary>
/// 出售 aliases 当铺 at 0; the remaining entries run 1 to 5.
/// </summary>
public enum TradeType
{
    当铺 = 0,
    出售 = 当铺,
    武器铺 = 1,
    防具铺 = 2,
    杂货铺 = 3,
    药铺 = 4,
    酒肆 = 5
}
