/*
 * Holds one named constant, DrugShortCutCount, set to 4; cast it to int to use it.
 */
using UnityEngine;

public enum Def
{
    DrugShortCutCount = 4,
}
