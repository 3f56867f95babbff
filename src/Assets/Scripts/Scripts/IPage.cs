/*
 * Contract for anything that can be shown or hidden on request.
 */
using UnityEngine;

public interface IPage
{
    void Hide();
    void Show();
}
