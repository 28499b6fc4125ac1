using System.Linq;
using Containers;
using Play;
using Save;
using Survival.Controllers;
using Xunit;
using Xunit.Abstractions;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class InventoryTests
    {
        private readonly ITestOutputHelper _out;
        public InventoryTests(ITestOutputHelper o) { _out = o; }

        private static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

        [Fact]
        public void Explore()
        {
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game");
            host.Wait(1);
            host.Click("_backpackButton");
            host.Wait(0.5f);
            host.Click("_prefab(Clone)");
            host.Wait(0.5f);
            var sel = Scene.Resolve<SelectionManager>();
            _out.WriteLine("selected " + (sel.Selected?.Thing?.Uid.Uid) + " cont " + sel.SelectedContainer?.Storage.Uid);
            foreach (var l in host.ScreenLines().Where(l => l.Contains("_buttonRemove"))) _out.WriteLine(l);
            host.Click("_buttonRemove");
            host.Wait(0.5f);
            _out.WriteLine("selected " + (sel.Selected?.Thing?.Uid.Uid));
            _out.WriteLine(string.Join(", ", Scene.ResolveId<IStorage>("backpack").Cells.Take(6).Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + " " + c.Quantity)));
        }
    }
}
