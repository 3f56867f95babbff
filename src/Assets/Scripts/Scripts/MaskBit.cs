/// <summary>
/// Sequential integer codes from 0 to 3, not powers of two.
/// </summary>
public enum MaskBit
{
    Destroy = 0,
    Sail = 1,
    RollTip = 2,
    CenterTip = 3,
}
