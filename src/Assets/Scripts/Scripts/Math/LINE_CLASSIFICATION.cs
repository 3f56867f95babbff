/*
 * Names the possible relationships between two lines or segments.
 */
using UnityEngine;

namespace Base
{
    public enum LINE_CLASSIFICATION
    {
        COLLINEAR,
        LINES_INTERSECT,
        SEGMENTS_INTERSECT,
        A_BISECTS_B,
        B_BISECTS_A,
        PARALELL
    }
}
