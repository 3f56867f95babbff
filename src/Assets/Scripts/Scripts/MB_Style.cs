/// <summary>
/// Message box.
/// </summary>
public enum MB_Style
{
    MB_None,
    MB_OKCancel,
}
