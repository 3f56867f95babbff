namespace HutongGames.PlayMaker.Actions
{
    public enum PanelType
    {
        背包 = 0,

        /// <summary>
        /// 仅前景判断,不做具体切换
        /// </summary>
        室内遮罩 = 1,

        /// <summary>
        /// BOSS的血条,我们自己计算目标
        /// </summary>
        BOSS血条 = 2,
    }
}
