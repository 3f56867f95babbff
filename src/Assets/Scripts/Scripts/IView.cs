/*
 * Contract taking a Transform through Init and a Role through SetData.
 */
using UnityEngine;

public interface IView
{
    void Init(Transform tr);
    void SetData(Role p);
}
