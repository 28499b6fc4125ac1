/*
 * Holds the StartDialog signal, whose string argument is the event uid of the dialog to start. The
 * container injects it.
 */
using Zenject;

namespace Dialogs.Signals
{
    public class DialogSignals
    {
        public DialogSignals.StartDialog Start;

        public DialogSignals(StartDialog start)
        {
            Start = start;
        }

        public class StartDialog : Signal<string, StartDialog>
        {

        }
    }
}
