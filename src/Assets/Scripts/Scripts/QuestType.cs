/// <summary>
/// 主线任务 aliases 主线 at 0, so both names compare equal; 支线 is 1.
/// </summary>
public enum QuestType
{
    主线 = 0,
    主线任务 = 主线,
    支线 = 1
}
