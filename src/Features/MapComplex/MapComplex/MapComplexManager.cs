/*
 * Builds the map screen from two shared panels. The constructor picks the map and health panels
 * out of the injected list by Uid, and Listen docks them into the view. Show opens the map panel
 * and announces the Map screen state. Hide clears the static PulseUid and announces None before
 * the base hide.
 */
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Windows;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapComplexManager : AbstractWindowManager
    {
        public static string PulseUid;

        private readonly MapComplexView _view;
        private readonly ScreenStateChange _screenStateChange;
        private readonly IPanel _mapPanel;
        private readonly IPanel _health;
        
        public MapComplexManager(MapComplexView view, ScreenStateChange screenStateChange, System.Collections.Generic.List<IPanel> panels) : base(view)
        {
            _view = view;
            _screenStateChange = screenStateChange;
            // First throws if no panel in the list has this Uid, so both the MapPanel and Health
            // panels must be registered.
            _mapPanel = panels.First(x => x.Uid == "MapPanel");
            _health = panels.First(x => x.Uid == "Health");
        }

        public override void Listen()
        {
            _view.Attach(_health, _mapPanel);
        }

        public override void Show()
        {
            ((MapPanelManager)_mapPanel).Show();
            
            _screenStateChange.Fire(ScreenState.Map);
            base.Show();
        }

        public override void Hide(System.Action onComplete)
        {
            PulseUid = string.Empty;
            _screenStateChange.Fire(ScreenState.None);
            base.Hide(onComplete);
        }
    }
}
