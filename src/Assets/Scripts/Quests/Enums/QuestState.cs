/*
 * Five quest states; None holds zero and is the default.
 */
namespace Quests.Enums
{
    public enum QuestState
    {
        None,
        Awake,
        Start,
        Finished,
        Done
    }
}
