using UnityEngine;

/// <summary>
/// APC
/// </summary>
public class Apc : Monster
{
}
