/*
 * Count (4) tallies the preceding valid entries; InValid sits at -1.
 */
using UnityEngine;

public enum DC
{
    InValid = -1,
    Easy,
    Normal,
    Hard,
    Inferno,
    Count,
}
