using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Play
{
    // The scenes of the build (Splash 0, Game 1, Map 2, GameOver 3): each is its installers plus the scene objects
    // that they look up in the hierarchy. Types are looked up by name, so that a scene whose files are still left
    // out of the build says so instead of breaking the start.
    public static class Scenes
    {
        public static readonly string[] Names = { "Splash", "Game", "Map", "GameOver" };

        private static readonly string[] ProjectInstallers =
        {
            "Survival.Models.SettingsPrefs", "Installers.ProjectInstaller", "Installers.StatisticInstaller",
            "Installers.LocalPushSettingsInstaller"
        };

        private static readonly Dictionary<string, string[]> SceneInstallers = new Dictionary<string, string[]>
        {
            ["Splash"] = new[] { "Installers.SplashInstaller" },
            ["Map"] = new[] { "Installers.MapInstaller", "Installers.MapSettings", "Installers.OtmelSettingsInstaller", "Installers.PrefabsInstaller", "Dublons.DublonsInstaller" },
            ["Game"] = new[]
            {
                "Installers.SurvivalInstaller", "Installers.PrefabsInstaller", "Installers.OtmelSettingsInstaller",
                "Survival.PhotoMode.Installers.PhotoModeInstaller", "Survival.GlobalMap.MapView.MapWindowInstaller",
                "Dialogs.Installers.DialogInstaller", "Stories.Installers.StoriesInstaller",
                "InteractableDescription.Installer.DescriptionInstaller", "InteractableDescription.Installer.DescriptionPrefabInstaller",
                "InteractableInterface.Installer.InteractableInterfaceInstaller", "InteractableTutorial.Installer.InteractableTutorialInstaller",
                "InteractionObjects.InteractionObjectsInstaller", "ItemsPurchase.ItemsPurchaseInstaller", "Dublons.DublonsInstaller",
                "Construct.Replace.Installers.ReplaceInstaller", "Survival.ShowFreeCoins.ShowFreeCoinsInstaller",
                "Survival.ShowFreeCoins.ShowFreeCoinsPrefabInstaller", "SubscriptionInstaller"
            },
            ["GameOver"] = new[] { "Installers.GameOverInstaller", "Installers.GameOverSettingsInstaller", "Dublons.DublonsInstaller" },
        };

        // Every scene also has a main camera.
        private static readonly Dictionary<string, string[]> SceneObjects = new Dictionary<string, string[]>
        {
            ["Splash"] = new[] { "Survival.Views.SplashScreenView", "Survival.Hints.HintView" },
            ["Map"] = new[] { "Acme.Gui.UIHudInterface", "Acme.Gui.UIHudController", "Other.MyVideoPlayer", "Other.AudioPlayer" },
            ["Game"] = new[]
            {
                "Acme.Gui.UIHudInterface", "Acme.Gui.UIHudController", "Other.AudioPlayer", "Survival.Views.Movement",
                "Survival.Drawers.ArmsDrawer", "Survival.Player3d.Player3dView", "Survival.Widgets.BuilderPreview", "Other.WorldTime.Clouds", "Other.Sun", "Other.Dolphin",
                "Survival.Views.TextMessage.UITextMessage", "Survival.Views.EventsMessage.EventsMessageView",
                "Survival.PhotoMode.Camera.CameraManager", "Survival.PhotoMode.Helper.FileTexture", "Other.WaterMove",
                "Survival.Widgets.UI.Controll.UIGameWorldRaycast", "DefaultNamespace.Tutorial.TutorialScene", "Survival.Components.PoolManager"
            },
            ["GameOver"] = new[] { "Acme.Gui.UIHudInterface", "Acme.Gui.UIHudController" },
        };

        public static void CreateProjectContext()
        {
            ProjectContext.Create(ProjectInstallers.Select(Find).Where(t => t != null).Select(Create).Cast<IInstaller>().ToList());
        }

        public static void Build(string name)
        {
            var missing = SceneInstallers[name].Concat(SceneObjects[name]).Where(n => Find(n) == null).ToList();
            if (missing.Count > 0)
            {
                Debug.LogError("Scene " + name + " cannot start: not in the build yet: " + string.Join(", ", missing));
                return;
            }

            var objects = SceneObjects[name].Select(n =>
            {
                var type = Find(n);
                var go = new GameObject(type.Name);
                go.SetActive(false);
                go.AddComponent(type);
                return go;
            }).ToList();

            // The camera is live before the installers run, as in Unity (they read Camera.main).
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<Animator>(); // its "Shaking" when enemies attack the raft

            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            var installers = SceneInstallers[name].Select(n => Find(n)).ToList();
            context.Installers = installers.Where(t => typeof(MonoInstaller).IsAssignableFrom(t))
                .Select(t => (MonoInstaller)context.gameObject.AddComponent(t)).ToList();
            context.ScriptableObjectInstallers = installers.Where(t => typeof(ScriptableObjectInstaller).IsAssignableFrom(t))
                .Select(t => (ScriptableObjectInstaller)Resources.Load(t.Name, t)).ToList();
            PlayerLoop.Installing(objects);
            context.Run();
            PlayerLoop.Installing(null);
            objects.ForEach(go => go.SetActive(true));

            // In the Game scene the camera is the player's eyes: it rides in the head (the Movement's first child),
            // and the arms (with the hand that throws the hook) in front of it.
            var player = objects.FirstOrDefault(o => o.name == "Movement");
            if (player != null && player.transform.childCount > 0)
            {
                camera.transform.SetParent(player.transform.GetChild(0), false);
                objects.FirstOrDefault(o => o.name == "ArmsDrawer")?.transform.SetParent(camera.transform, false);
            }

            // The player's object is "Player", tagged so: enemies find it by that name and see it by that tag.
            foreach (var go in objects.Where(o => o.name == "Movement"))
            {
                go.name = "Player";
                go.tag = "Player";
            }

            // The debris' pool is the scene's spawn zone, a prefab instance: IslandsViewManager finds it by that name and
            // hides and shows it with the raft ("Construction") while the player is on an island.
            foreach (var go in objects.Where(o => o.name == "PoolManager"))
            {
                go.name = "SpawnZone(Clone)";
            }
        }

        private static object Create(Type type)
        {
            return typeof(ScriptableObject).IsAssignableFrom(type)
                ? (object)Resources.Load(type.Name, type)
                : typeof(Component).IsAssignableFrom(type)
                    ? new GameObject(type.Name).AddComponent(type)
                    : Activator.CreateInstance(type);
        }

        private static Type Find(string name)
        {
            return typeof(Installers.BaseMonoInstaller).Assembly.GetType(name);
        }
    }
}
