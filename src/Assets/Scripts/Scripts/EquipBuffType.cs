/// <summary>
/// Two integer codes: 普攻 is 0 and 技能 is 1.
/// </summary>
public enum EquipBuffType
{
	普攻 = 0,
	技能 = 1,
}
