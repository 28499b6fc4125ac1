/*
 * Six tool audio states; None holds zero and is the default.
 */
namespace Survival.Models
{
    public enum ToolsAudioState
    {
        None,
        InAction,
        Action,
        DoneOutAction,
        Attack,
        FailOutAction
    }
}
