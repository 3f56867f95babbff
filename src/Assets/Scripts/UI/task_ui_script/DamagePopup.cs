/*
 * Shows a number in the child "FlyFont/Text" under a given parent, and destroys the popup one
 * second after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamagePopup : MonoBehaviour
{
    void Start()
    {
        GameObject.Destroy(this.gameObject,1f);
    }

    public void CreateDamagePopup(int fDamage, Transform parent, float scale = 1f)
    {
        this.BindParent(parent, scale);
        this.transform.Find("FlyFont/Text").GetComponent<Text>().text = fDamage.ToString();
    }

    public void CreateResumePopup(int fDamage, Transform parent, float scale = 1f)
    {
        this.BindParent(parent, scale);
        this.transform.Find("FlyFont/Text").GetComponent<Text>().text = fDamage.ToString();
    }

    public void BindParent(Transform parent, float scale = 1f)
    {
        this.transform.SetParent(parent);
        // Dividing by the parent's x scale keeps the requested size under a uniformly scaled
        // parent.
        this.transform.localScale = Vector3.one * scale / parent.localScale.x;
    }
}
