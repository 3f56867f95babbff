/*
 * Three-way result of classifying a point against a line: on, left, right.
 */
using UnityEngine;

namespace Base
{
    public enum POINT_CLASSIFICATION
    {
        ON_LINE,
        LEFT_SIDE,
        RIGHT_SIDE
    }
}
