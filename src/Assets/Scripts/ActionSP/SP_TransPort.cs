/*
 * Inspector data for a transport: the destination scene, the path of the spawn-pose object there,
 * and two camera axis values.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_TransPort : MonoBehaviour
    {
        [Tooltip("目标场景")]
        public string scnName;
        [Tooltip("目标场景中玩家位置和朝向的对象路径")]
        public string roleObjPath;
        [Tooltip("摄像机位置")]
        public float xAxis;
        public float yAxis;
    }
}
