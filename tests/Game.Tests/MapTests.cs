using System.Linq;
using Acme.Gui.Controllers;
using Survival.Map;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;
using Zenject;

namespace Game.Tests
{
    public class MapTests
    {
        private readonly ITestOutputHelper _out;
        public MapTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Explore()
        {
            var host = TestGame.Start("Map");
            host.Wait(0.1f);
            host.Click("_accept");
            var container = Object.FindObjectOfType<SceneContext>().Container;
            container.Resolve<WindowsController>().Window<MapManager, string>().Fire("Raft");
            host.Wait(0.5f);
            _out.WriteLine("--- opened");
            _out.WriteLine(string.Join("\n", host.ScreenLines()));
            host.Click("_zoomOutButton");
            host.Wait(0.5f);
            var marker = Object.FindObjectsOfType<MarkerView>().First(m => m.Uid == "Islands");
            Tap(marker.GetComponentInChildren<Survival.Widgets.UI.Button.UIWorldButton>().gameObject);
            host.Wait(0.5f);
            _out.WriteLine("--- islands");
            _out.WriteLine(string.Join("\n", host.ScreenLines()));
            _out.WriteLine(TestGame.Output.ToString());
        }

        private static void Tap(GameObject target)
        {
            ExecuteEvents.ExecuteHierarchy(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }
}
