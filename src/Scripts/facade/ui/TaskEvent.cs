//任务解锁的游戏事件(ResMgr.gevent中的ID,与FunEvent相同)
public class TaskEvent
{
    /// <summary>
    /// Each ID is FunEvent's value cast to int, following FunEvent.
    /// </summary>
    public static class EventID
    {
        public const int 小罗盘显示 = (int)FunEvent.罗盘;
        public const int 小翻滚锤击 = (int)FunEvent.翻滚;
        public const int 小巧招 = (int)FunEvent.技能1;
        public const int 小护身 = (int)FunEvent.技能2;
    }
}
