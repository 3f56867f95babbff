/*
 * Numbered event codes; 100 to 102 group environment states, with gaps between groups.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public enum InteEvent
    {
        无 = 0,
        /// <summary>
        /// None aliases 无, so both names share value 0.
        /// </summary>
        None = 无,

        禁止存档 = 1,

        罗盘 = 2,

        禁止土遁 = 3,

        /// <summary>
        /// 一切可进入的游戏结束后淡出(包括recover过来的状态)
        /// </summary>
        游戏已开局 = 99,

        环境_室内 = 100,

        环境_夜晚 = 101,
        
        环境_下雨 = 102,
    }
}
