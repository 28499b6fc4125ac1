/*
 * Runs the player's construction mode. The craftBuilding signal arms it through OnCraftBuilding
 * with the chosen item, a count taken from the cell quantity, and build, cancel and has-child
 * callbacks. While armed, Step calls SelectPlace each tick to cast onto the horizontal plane and
 * move the preview. Act draws the hammer and hands Release to the arms as the callback that
 * places. Release accepts the preview, plays audio, saves and counts down, and ResetActions ends
 * the mode when the count runs out or placement is refused.
 */
using System;
using Containers.Controllers;
using Containers.Models;
using Construct.Model;
using Construct.Replace.Signals;
using Save;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Build : AudioActivity, IActivityNonThing
    {
        private readonly Constructions _constructions;
        private readonly BuilderPreviewManager _preview;
        private readonly ArmsDrawer _arms;
        private readonly StackContainer _container;
        private readonly HorizontalPlane _plane;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly Transform _transform;
        private readonly ResetBuilding _onResetBuilding;
        private readonly PlayerManager _playerManager;
        private readonly Coordinates _coordinates;
        private readonly PlayerLookAt _lookAt;
        private readonly LockInput _lockInput;
        private readonly Stations _stations;
        private readonly ReplaceSignals _replaceSignals;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;

        private Construction _construction;
        /// <summary>
        /// When set by the craft signal, Release calls only this and places nothing.
        /// </summary>
        private Action _onHasChild;
        /// <summary>
        /// Placements left in this session, seeded from the cell quantity and decremented per
        /// accepted placement.
        /// </summary>
        private int _buildCount;
        private Item _selected;
        private bool _isCheck;
        private bool _isUse;
        private string _icon = string.Empty;
        
        /// <summary>
        /// No-op defaults so Release can call these before any craft signal has supplied real
        /// callbacks.
        /// </summary>
        private Action _onBuild = () => { };
        private Action _onCancel = () => { };
        
        public Build(
            StackContainer container, Constructions constructions, BuilderPreviewManager preview,
            ArmsDrawer arms, Swimming onSwimming, HorizontalPlane plane,
            StatisticsAdd statisticsAdd, PlayerLookAt lookAt,
            LockInput lockInput, Stations stations, ResetBuilding onResetBuilding,
            PlayerManager playerManager, global::Other.AudioPlayer audioPlayer,
            CraftBuilding craftBuilding, ReplaceSignals replaceSignals,
            ArmsData armsData, Adrvertise.AnalyticsRaft analyticsRaft
        ) : base(armsData, audioPlayer)
        {
            _container = container;
            _constructions = constructions;
            _preview = preview;
            _arms = arms;
            _plane = plane;
            _statisticsAdd = statisticsAdd;
            _lookAt = lookAt;
            _lockInput = lockInput;
            _stations = stations;
            _onResetBuilding = onResetBuilding;
            _playerManager = playerManager;
            _replaceSignals = replaceSignals;
            _analyticsRaft = analyticsRaft;

            // Camera.main is read once here; every later cast and look-at uses this cached
            // transform.
            _transform = Camera.main.transform;
            // Starting to swim hides the preview; leaving the water does not show it again.
            onSwimming.Listen(b =>
            {
                if (b)
                    _preview.Hide();
            });
            
            craftBuilding.Listen(OnCraftBuilding);
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon { get; private set; }

        public int Priority => 100;

        /// <summary>
        /// Distance is measured horizontally because the camera point takes the hit's height. A
        /// camera at (0,2,0) and a hit at (3,0,4) give 5, which exceeds 4 and hides the preview. If
        /// the cast misses, the preview is left as it was.
        /// </summary>
        private void SelectPlace()
        {
            _construction = _constructions.Find(_selected.OnBuild.Element);
            var point = _transform.position;
            if (_plane.Cast(_transform.position, _transform.rotation, out var pos))
            {
                point.y = pos.y;
                var distance = Vector3.Distance(point, pos);
                if (distance > 4)
                {
                    _preview.Hide();
                    return;
                }
                // Show also reports the icon and whether the spot passes its check; Icon mirrors
                // the reported icon.
                _preview.Show(_transform.position, pos, _construction, out _icon, out _isCheck);
                Icon = _icon;
            }
        }

        public void Act(Item item = null)
        {
            _arms.Draw("Hammer");
            // Release runs as the arms' use callback rather than directly here.
            _arms.Use(Type, null, Release);
        }

        public bool IsUse() => _isUse;
        public void Disable() => Release();

        public void Release()
        {
            if (!_isUse)
                return;

            if (_onHasChild != null)
            {
                _onHasChild();
                return;
            }

            // A refused preview ends the whole session: the container selection is dropped,
            // building is reset and the cancel callback runs.
            if (_buildCount > 0)
            {
                if (!_preview.Accept())
                {
                    _container.Deselect();
                    _onResetBuilding.Fire();
                    _onCancel();
                    ResetActions();
                    return;
                }

                _onBuild();
                UpdateAudioData("Hammer");
                PlayRandomActionAudio();
                // If no item is selected at this point, the count is not decremented.
                if (_selected == null)
                    return;

                // A bonfire, or any item whose uid matches a station, counts as a station.
                var stationCondition = _selected.Uid.Uid == "Bonfire" ||
                                       _stations.List.FindIndex(s => s.Uid == _selected.Uid.Uid) != -1;
                // Outside sandbox, placing a station locks input for 0.8 s and turns the view
                // toward the preview, aimed 0.1 below camera height.
                if(SaveGameManager.SandboxEnabled == false)
                    if (stationCondition)
                    {
                        var lookPosPred = _preview.View.transform.position;
                        var lookPos = new Vector3(lookPosPred.x, _transform.position.y - 0.1f, lookPosPred.z);
                        var time = 0.8f;
                        _lockInput.Fire(time);
                        _lookAt.Fire(lookPos, time);
                    }
                _analyticsRaft.BuildConstruction(_selected.Uid.Uid);
                _playerManager.Save();
                if (stationCondition)
                    _statisticsAdd.Fire("build.station", 1);
                // Pre-decrement: a count of 1 reaches 0 on the first placement and ends the mode.
                if (--_buildCount == 0)
                    ResetActions();
            }
            else
            {
                ResetActions();
            }
        }

        /// <summary>
        /// Callbacks are replaced even when the cell is empty. A null cell, a missing thing, or a
        /// quantity of zero or less disarms everything and hides the preview. Otherwise the arms
        /// are disabled first so the hammer is drawn afresh.
        /// </summary>
        private void OnCraftBuilding(Cell cell, Action onBuild, Action onCancel, Action onHasChild)
        {
            _onBuild = onBuild;
            _onCancel = onCancel;
            _onHasChild = onHasChild;
            if (cell == null || cell.Thing == null || cell.Quantity <= 0)
            {
                _buildCount = 0;
                _isUse = false;
                _arms.Disable();
                _selected = null;
                _preview.Hide();
                return;
            }
            
            _selected = cell.Thing;
            _buildCount = cell.Quantity;
            _isUse = true;
            _arms.Disable();
            _arms.Draw("Hammer");
        }
        
        private void ResetActions()
        {
            _arms.Disable();
            _isUse = false;
            // Also fires ResetReplace, so the replace flow is reset whenever building ends.
            _replaceSignals.ResetReplace.Fire();
        }

        public bool Check() => _isUse;
        public void Step()
        {
            if (!_isUse)
                return;
            SelectPlace();
        }
    }
}
