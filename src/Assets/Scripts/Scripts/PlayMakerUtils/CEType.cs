namespace HutongGames.PlayMaker.Actions
{
    public enum CEType
    {
        /// <summary>
        /// 回忆模式(运动残影)
        /// </summary>
        回忆 = 0,
        /// <summary>
        /// 运动模糊
        /// </summary>
        运动模糊 = 1,
        /// <summary>
        /// 真瞳
        /// </summary>
        真瞳 = 2,
        /// <summary>
        /// 景深
        /// </summary>
        景深 = 3,
        /// <summary>
        /// ao环境光遮挡
        /// </summary>
        AO = 4,
        /// <summary>
        /// 黑白
        /// </summary>
        黑白 = 5,
        /// <summary>
        /// 速度线
        /// </summary>
        速度线 = 6,
    }
}
