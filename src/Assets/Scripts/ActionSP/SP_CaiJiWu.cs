/*
 * Links a collection bar to this object's Box, seeded with the first item's data; the bar's score
 * decides whether pickup fails or the box opens.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_CaiJiWu : MonoBehaviour
    {
        public bool m_HideOnFinish = true;
        private Box _box;

        private void LinkObject(GameObject go)
        {
            _box = GetComponent<Box>();

            UIF_CaiJiBar bar = go.GetComponent<UIF_CaiJiBar>();
            bar.Init(_box.m_Items[0].idata);
            bar.CallBack(PickUp);
        }

        private void PickUp(float score)
        {
            if (score < 85) {
                _box.PickUpFail();
                ResMgr.ShowCenterTip("<color=red>草药被挖坏了</color>", 2.4f);
            }
            else
            {
                // Maps scores 85–100 onto 0–1, then squares it; e.g. score 92.5 gives 0.25.
                float pre = (score - 85) / 15;
                _box.OnOpen(1, pre*pre, m_HideOnFinish);
            }
        }
    }
}
