/*
 * Eight event message kinds; None holds zero and is the default.
 */
namespace Survival.Windows
{
    public enum EventMessageType
    {
        None,
        Start,
        Finish,
        Timer,
        Status,
        Alert,
        Append,
        Skip
    }
}
