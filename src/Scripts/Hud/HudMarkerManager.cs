/*
 * Bridges marker signals to the on-screen marker view. The constructor subscribes to the create,
 * remove and level-unload signals, and while sandbox mode is off each marker is forwarded to
 * UIHudMarkerView to be shown or removed. Frame and color changes pass straight through by uid,
 * and LateStep drives the view's per-frame placement. On level unload all three subscriptions are
 * dropped, including the unload one itself, so later signals no longer reach this instance.
 */
using Acme.Gui.Abstractions;
using InteractableInterface.Signals;
using UnityEngine;
using Zenject;
using Acme.Gui.Interfaces;
using LoadLevelManager.Signals;
using Markers.Models;
using Markers.Signals;
using Save;
using Spreadsheets.Stepables;
using Survival;
using Survival.GlobalMap.Data;
using Survival.Views.Panels;
using Survival.Widgets.UI;

namespace Markers
{
    public class HudMarkerManager : IHud, ILateStepable, IPanel
    {
        private readonly UIHudMarkerView _view;
        private readonly ListenMarker _listen;
        private readonly UnlistenMarker _unlisten;
        private readonly UnloadLevel _unloadLevel;

        private readonly UiPointer _uiPointer;
        private readonly DiContainer _container;

        private Vector2 _firstVector2 = new Vector2();
        private Vector2 _secondVector2 = new Vector2();

        private float _angle;

        private Transform _parent;

        public HudMarkerManager(UIHudMarkerView view,
            ListenMarker listen,
            UnlistenMarker unlisten,
            UnloadLevel unloadLevel)
        {
            _view = view;
            _listen = listen;
            _unlisten = unlisten;
            _unloadLevel = unloadLevel;
            _listen.Listen(CreateMarker);
            _unlisten.Listen(RemoveMarker);
            _unloadLevel.Listen(UnLoad);
        }

        private void CreateMarker(Marker marker)
        {
            // Sandbox mode suppresses markers entirely: a marker created there is never handed to
            // the view, and its removal is ignored the same way.
            if (SaveGameManager.SandboxEnabled)
            {
                return;
            }

            _view.OnCreate(marker);
        }

        private void RemoveMarker(Marker marker)
        {
            if (SaveGameManager.SandboxEnabled)
            {
                return;
            }

            _view.OnRemove(marker);
        }

        public void ChangeMarker(string uid, string newRomb)
        {
            _view.ChangeMarker(uid, newRomb);
        }

        public void ChangeMarkerColor(string uid, Color color)
        {
            _view.ChangeMarkerColor(uid,color);
        }
        
        #region IHud
        
        public string Uid => "Markers";

        public void Attach(Transform parent) => _view.Attach(parent);
        /// <summary>
        /// Detach, Listen and Unlisten do nothing; signal subscription is tied to the constructor
        /// and UnLoad instead.
        /// </summary>
        public void Detach() { }
        public void Listen() { }
        public void Unlisten() { }
        
        private void UnLoad()
        {
            _listen.Unlisten(CreateMarker);
            _unlisten.Unlisten(RemoveMarker);
            _unloadLevel.Unlisten(UnLoad);
        }

        /// <summary>
        /// Reports paused whenever the view or any of its parents is inactive, since
        /// activeInHierarchy is used rather than the view's own flag.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        #endregion

        public void LateStep()
        {
            _view.LateUpdate();
        }
    }
}
