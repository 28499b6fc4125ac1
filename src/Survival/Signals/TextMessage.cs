/*
 * Declares text message signals. ShowMessage carries a string and an object array, HideMessage
 * carries nothing, and TimeHideMessage carries a float. TextMessageSignals groups all three so
 * they can be injected as one dependency.
 */
namespace Survival.Signals
{
    using Zenject;

    public class TextMessageSignals
    {
        public readonly ShowMessage Show;
        public readonly HideMessage Hide;
        public readonly TimeHideMessage TimeHide;
        
        public TextMessageSignals(ShowMessage show, HideMessage hide, TimeHideMessage timeHide)
        {
            Show = show;
            Hide = hide;
            TimeHide = timeHide;
        }
    }

    public class ShowMessage : Signal<string, object[], ShowMessage>
    {
        
    }

    public class HideMessage : Signal<HideMessage>
    {
        
    }

    public class TimeHideMessage : Signal<float, TimeHideMessage>
    {
    }
}
