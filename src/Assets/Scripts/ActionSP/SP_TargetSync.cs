/*
 * Hands one target to each listed companion monster through SetAITarget; null and dead entries are
 * skipped.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_TargetSync : MonoBehaviour
    {
        [Tooltip("同步目标的同伴")]
        public Monster[] m_Others;

        public void TargetSync(GameObject target)
        {
            foreach (var m in m_Others)
            {
                if (m && !m.IsDead())
                {
                    m.SetAITarget(target);
                }
            }
        }
    }
}
