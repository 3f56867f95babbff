public enum QuestType
{
    主线 = 0,
    支线 = 1
}
