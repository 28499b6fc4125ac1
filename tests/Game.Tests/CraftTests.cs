using System;
using System.Linq;
using System.Reflection;
using Save;
using Xunit;
using Xunit.Abstractions;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class CraftTests
    {
        private readonly ITestOutputHelper _out;
        public CraftTests(ITestOutputHelper o) { _out = o; }
        private static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

        static object F(object o, string n) => o.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);

        [Fact]
        public void Scratch()
        {
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game");
            host.Wait(2);
            host.Click("_craftingButton"); host.Wait(1);
            host.Click("_recipePrefab(Clone)"); host.Wait(1);
            host.Click("_buttonCraftEnabled"); host.Wait(1);
            var cam = UnityEngine.Camera.main;
            _out.WriteLine($"cam {cam?.name} {cam?.transform.position} {cam?.transform.rotation.eulerAngles}");
            var mv = Object.FindObjectOfType<Survival.Views.Movement>();
            _out.WriteLine($"player {mv.Position}");
            var build = Scene.Resolve<Survival.Activities.Build>();
            _out.WriteLine($"build {build} use={build?.IsUse()}");
            var pv = Object.FindObjectOfType<Survival.Widgets.BuilderPreview>();
            _out.WriteLine($"preview {pv?.name} active={pv?.gameObject.activeInHierarchy}");
            _out.WriteLine(TestGame.Output.ToString().Split('\n').Where(l => l.Contains("Exception") || l.Contains("Builder")).Take(20).Aggregate("", (a, b) => a + b + "\n"));
        }
    }
}
