/*
 * Shows and hides a panel while pushing it onto and popping it off ResMgr's shared escape stack,
 * so calls must stay paired.
 */
using UnityEngine;

public class UIF_InfoPanel : MonoBehaviour
{
	public void Show()
    {
        gameObject.SetActive(true);
        ResMgr.escStack.Push(gameObject);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
        ResMgr.escStack.Pop();
    }
}
