/*
 * Asset holding an array of audio-clip nodes sized to ID.Count and looked up by ID.
 */
using UnityEngine;

public class BGMData : ScriptableObject
{
    public enum ID
    {
        无 = -1,
        青隐镇狗叫 = 0,
        青隐镇诡异 = 1,
        金丹门死寂 = 2,
        危机浮现 = 3,
        妖氛浓烈 = 4,
        推理探索 = 5,
        沉寂的夜晚 = 6,
        紧张循环 = 7,
        BGS_BuXuDao = 8,
        Count
    }

    public Node[] audios = new Node[(int)ID.Count];

    public AudioClip GetClip(ID idx)
    {
        // Indexes by the enum's integer value and ignores Node.id, so the array order must follow
        // ID; 无 (-1) falls outside the array.
        return audios[(int)idx].clip;
    }

    [System.Serializable]
    public class Node
    {
        public ID id;
        public AudioClip clip;
    }
}
