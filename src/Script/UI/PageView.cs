/*
 * Base for a panel page: subclasses build from a transform, show a Role, and handle forwarded
 * page, selection and line moves. IsActive reports whether the page is active in the hierarchy.
 */
using UnityEngine;

/// <summary>
/// 面板中的一页视图，面板把翻页、选择的按键转给当前页
/// </summary>
public abstract class PageView : MonoBehaviour, IView
{
    public abstract void Init(Transform tr);
    public abstract void SetData(Role r);

    public abstract void OnPageUp();
    public abstract void OnPageDown();
    public abstract void OnSelectPre();
    public abstract void OnSelectNext();
    public abstract void OnLineUp();
    public abstract void OnLineDown();

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }
}
