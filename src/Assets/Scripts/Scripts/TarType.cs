/// <summary>
/// Implicit codes: none 0, attacking 1, smart 2, resume 3.
/// </summary>
public enum TarType
{
    none = 0,
    attacking,
    smart,

    resume,
}
