/*
 * Declares show and hide signals keyed by a string. StatusSignals bundles both, so one injected
 * object gives access to the pair.
 */
namespace Survival.Signals
{
    using Zenject;

    public class ShowStatus : Signal<string, ShowStatus>
    {
        
    }

    public class HideStatus : Signal<string, HideStatus>
    {
        
    }

    public class StatusSignals
    {
        public readonly ShowStatus Show;
        public readonly HideStatus Hide;
        
        public StatusSignals(ShowStatus show, HideStatus hide)
        {
            Show = show;
            Hide = hide;
        }
    }
}
