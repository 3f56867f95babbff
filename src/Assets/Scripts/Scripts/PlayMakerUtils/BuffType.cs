/*
 * Two codes, 0 and 1, declared inside the PlayMaker actions namespace.
 */
namespace HutongGames.PlayMaker.Actions
{
    public enum BuffType
    {
        普通buff = 0,
        永久buff = 1,
    }
}
