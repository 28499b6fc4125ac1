/*
 * Shows a placement preview for a construction and decides whether it may be built at the aimed
 * grid cell. Show converts the hit point to a grid position, applies water, support, distance,
 * door and overhead rules, and stores the outcome in _acceptable. Accept later reads that outcome
 * before either moving a chosen replacement into place or creating a new construction. Replacement
 * runs through replace signals subscribed in the constructor: highlighting outlines an object,
 * switching the highlight off chooses the instance to replace and removes its section from the
 * building, and a reset adds the section back unless a remove signal came first. The subscriptions
 * are dropped when the level unloads.
 */
using Construct;
using Construct.Model;
using Construct.Replace.Signals;
using Construct.Controllers;
using LoadLevelManager.Signals;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows
{
    public class BuilderPreviewManager
    {
        private readonly BuilderPreview _view;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Coordinates _coordinates;
        private readonly ReplaceSignals _replaceSignals;
        private readonly UnloadLevel _unloadLevel;

        /// <summary>
        /// The placement, position, rotation and construction below hold the values from the last
        /// Show; Accept and CheckReplaced use them.
        /// </summary>
        private Air _placement;
        private Vector3 _position;
        private Quaternion _rotation;
        private Construction _construction;
        /// <summary>
        /// True only when the last Show ended on the Right preview.
        /// </summary>
        private bool _acceptable;
        /// <summary>
        /// Instance chosen for replacement; it is cleared on reset or once CheckReplaced has moved
        /// it.
        /// </summary>
        private ConstructionInstance _replaced;

        /// <summary>
        /// Set by the remove signal, so that the next reset does not add the replaced section back
        /// to the building.
        /// </summary>
        private bool _isRemove;
        /// <summary>
        /// Object currently outlined by OnHighlight.
        /// </summary>
        private GameObject _previousGameObject;

        public BuilderPreviewManager(BuilderPreview view, Building building, Builder builder, ReplaceSignals replaceSignals,
        UnloadLevel unloadLevel, Coordinates coordinates)
        {
            _view = view;
            _building = building;
            _builder = builder;
            _coordinates = coordinates;
            _replaceSignals = replaceSignals;
            _unloadLevel = unloadLevel;

            _unloadLevel.Listen(OnUnloadLevel);


            _replaceSignals.ResetReplace.Listen(OnReplaceReset);
            _replaceSignals.RemoveBuilding.Listen(OnReplaceRemove);
            _replaceSignals.HighLight.Listen(OnHighlight);

            Debug.Log($"Survival.Windows----{this.GetType().Name}=========>   " + _view.name);
        }
        public BuilderPreview View { get { return _view; } }
        private void OnUnloadLevel()
        {
            // Removes every subscription made in the constructor.
            _unloadLevel.Unlisten(OnUnloadLevel);
            _replaceSignals.ResetReplace.Unlisten(OnReplaceReset);
            _replaceSignals.RemoveBuilding.Unlisten(OnReplaceRemove);
            _replaceSignals.HighLight.Unlisten(OnHighlight);
        }

        private void OnReplaceRemove()
        {
            _isRemove = true;
        }

        /// <summary>
        /// Both points are snapped to grid cells. The method is true when they share X and Z and
        /// the building cell's Y is not above the player's. Example: building at (2,0,3) and player
        /// at (2,1,3) gives true; player at (2,-1,3) gives false.
        /// </summary>
        public bool IsPlayerStandOnBuilding(Vector3 building, Vector3 player)
        {
            Location locBuilding = _coordinates.ToGrid(_coordinates.ToPosition(building));
            Location LocPlayer = _coordinates.ToGrid(_coordinates.ToPosition(player));
            return (locBuilding.X == LocPlayer.X) && (locBuilding.Z == LocPlayer.Z) && !(locBuilding.Y > LocPlayer.Y);
        }

        /// <summary>
        /// Returns false and hides the view when no preview can be shown: an in-water construction
        /// whose snapped point is above height zero, or a snapped point nearer than 0.4 or farther
        /// than 4 units from position. Otherwise it shows a right or a wrong preview and returns
        /// true; icon and isCheck report the same outcome.
        /// </summary>
        public bool Show(Vector3 position, Vector3 hit, Construction construction, out string icon, out bool isCheck)
        {
            Debug.Log($"Survival.Windows----{this.GetType().Name}=========>   " + _view.name);
            _acceptable = false;
            _construction = construction;
            // _position is set before the early returns, so it changes even when Show fails.
            _position = _coordinates.ToPosition(hit);

            if (!BoatOnTheWatter(_construction, _position))
            {
                _view.Hide();
                icon = "icon-empty";
                isCheck = false;
                return false;
            }

            _placement = _construction.Placement;
            var isGround = _placement == Air.Ground || _placement == Air.Center;
            var location = _coordinates.ToGrid(_position);
            _rotation = _coordinates.Orientation(location);

            var isGroundConnected = _building.IsGroundConnected(location, _placement);
            var isWaterConected = _construction.SectionType == SectionType.InWaterConnected || _construction.SectionType == SectionType.InWater;
            // Cells with a grid Z of zero or less take the water branches.
            var isWater = location.Z <= 0;
            var foundation = false;
            var acceptable = false;

            // On water, water-connected section types need only a ground connection, Center
            // sections need support alone, and other sections need either a ground connection or
            // support.
            if (isWater && isWaterConected)
            {
                acceptable = isGroundConnected;
            }
            else if (isWater)
            {
                var isCenter = _construction.SectionType == SectionType.Center;
                var isSupport = _builder.HasSupport(_construction.GetSection(location, (int)_rotation.eulerAngles.y), _construction.SectionType);
                if (isCenter) acceptable = isSupport;
                else acceptable = isGroundConnected || isSupport;
            }
            else
            {
                // Off water, a Ground section is checked as AirGround, and the placement is
                // rejected if any HighStructure collider lies within 0.25 units of the point.
                var sectionType = _construction.SectionType;
                if (sectionType == SectionType.Ground) sectionType = SectionType.AirGround;
                Collider[] hitColliders = Physics.OverlapSphere(_position, 0.25f, LayerMask.GetMask("HighStructure"));

                acceptable = _builder.HasSupport(_construction.GetSection(location, (int)_rotation.eulerAngles.y), sectionType) && hitColliders.Length == 0;
            }

            // Ground and Center placements must land on a platform cell; all other placements must
            // land on a wall cell.
            var diff = !isGround ? _coordinates.IsWall(location) : _coordinates.IsPlatform(location);

            // dir holds the distance from the given position to the snapped point and bounds the
            // door ray below.
            var dir = Vector3.Distance(position, _position);

            if (dir < 0.4f || dir > 4f)
            {
                _view.Hide();
                icon = "icon-empty";
                isCheck = false;
                return false;
            }


            bool isClaimed = false;
            RaycastHit cach;
            // A ray toward the hit point, up to that distance, that strikes an object whose name
            // contains Door blocks the placement.
            if (Physics.Raycast(position, hit - position, out cach, dir))
            {
                isClaimed = cach.transform.gameObject.name.Contains("Door");
            }
            if (_construction.Kind == Construction.ConstructionKind.HighStructure)
            {
                // For high structures dir is reused as a ray length: collider height times scale,
                // minus 0.5. Example: a height of 4 and a scale of 1 give a 3.5 unit ray, cast
                // upward from half a unit above the point; hitting the Foundation layer blocks the
                // placement.
                dir = _construction.Prefab(0).GetComponent<BoxCollider>().size.y * _construction.Scale - 0.5f;
                foundation = Physics.Raycast(new Vector3(_position.x, _position.y + 0.5f, _position.z), Vector3.up, dir, LayerMask.GetMask("Foundation"));
            }

            // Every condition must hold, including an empty building cell for this placement.
            if (acceptable && diff && _building.IsEmpty(_position, _placement) && !isClaimed && !foundation)
            {
                _view.Right(_construction, _position, _rotation);
                _acceptable = true;
                icon = "function_icon_01";
                isCheck = true;
            }
            else
            {
                _view.Wrong(_construction, _position, _rotation);
                icon = "icon-empty";
                isCheck = false;
            }
            return true;
        }

        private bool BoatOnTheWatter(Construction construction, Vector3 position)
        {
            // Constructions of other section types always pass; InWater and InWaterConnected pass
            // only at a height of zero or below.
            return !(construction.SectionType == SectionType.InWaterConnected || construction.SectionType == SectionType.InWater) || position.y <= 0f;
        }

        public void Hide()
        {
            _view.Hide();
        }

        public bool Accept()
        {
            // If the last preview was wrong, nothing is built. Otherwise a chosen replacement is
            // moved into place; with none chosen, Accept is true only when Builder.Create returns
            // a non-null instance.
            return _acceptable && (CheckReplaced() || _builder.Create(_construction, _placement, _position, _rotation) != null);
        }

        /// <summary>
        /// Prefers the ConstructionInstance on the outlined object, falling back to the argument
        /// when that object has none. The chosen section is then removed from the building until a
        /// reset or CheckReplaced adds it back.
        /// </summary>
        private void OnReplaceChoose(ConstructionInstance instance)
        {
            if (_previousGameObject == null)
            {
                _replaced = instance;
            }
            else
            {
                ConstructionInstance tempInstance = _previousGameObject.GetComponent<ConstructionInstance>();
                if (tempInstance == null) _replaced = instance; else _replaced = tempInstance;
            }

            if (_replaceSignals != null) _replaceSignals.ChooseReplace.Fire(_replaced);

            if (_building != null) _building.Remove(_replaced.Section);
        }

        private void OnReplaceReset()
        {
            // Clears any outline first, and clearing it can itself choose a replacement.
            OnHighlight(false, null);

            if (_replaced == null) return;

            // After a remove signal the section stays out of the building; otherwise it is
            // restored.
            if (_isRemove)
            {
                _isRemove = false;
            }
            else
            {
                _building.Add(_replaced.Section);
            }

            _construction = null;
            _replaced = null;

        }

        /// <summary>
        /// Moves the chosen instance to the last previewed position and rotation, copies the grid
        /// location and angle into its section, adds the section back to the building and hands the
        /// instance to the builder. It returns true, so Accept skips creating a new construction.
        /// </summary>
        private bool CheckReplaced()
        {
            if (_replaced == null) return false;

            _replaced.transform.SetPositionAndRotation(_position, _rotation);
            var location = _coordinates.ToGrid(_position);
            _replaced.Section.X = location.X;
            _replaced.Section.Y = location.Y;
            _replaced.Section.Z = location.Z;
            _replaced.Section.Position = _position;
            _replaced.Section.Angle = (int)_rotation.eulerAngles.y;
            _building.Add(_replaced.Section);
            _builder.Replace(_replaced);
            _replaced = null;
            return true;
        }

        private void OnHighlight(bool enable, GameObject obj)
        {
            // Switching the highlight off while an object is outlined removes the outline and
            // chooses a replacement from that object.
            if (!enable && _previousGameObject != null)
            {
                RemoveOutline(_previousGameObject);
                ConstructionInstance ConstructionInstance = null;
                if (obj != null) ConstructionInstance = obj.GetComponent<ConstructionInstance>();
                OnReplaceChoose(ConstructionInstance);
                _previousGameObject = null; return;
            }
            // Highlighting the object that is already outlined does nothing; a different object
            // takes the outline over.
            if (_previousGameObject != null && obj.GetInstanceID() == _previousGameObject.GetInstanceID()) return;
            if (_previousGameObject != null) RemoveOutline(_previousGameObject);
            AddOutline(obj);
            _previousGameObject = obj;
        }

        /// <summary>
        /// Reuses an existing highlight component or adds one, then applies the view's selection
        /// material; a null object is ignored.
        /// </summary>
        public void AddOutline(GameObject go)
        {
            if (go == null) return;
            UIBuildingHighlight hightlight = go.GetComponent<UIBuildingHighlight>();
            if (hightlight == null) hightlight = go.AddComponent<UIBuildingHighlight>();
            hightlight.SetMaterial(_view.MaterialForSelect);
        }

        /// <summary>
        /// Restores the object's original materials before destroying the highlight component.
        /// </summary>
        public void RemoveOutline(GameObject go)
        {
            UIBuildingHighlight hightlight = go.GetComponent<UIBuildingHighlight>();
            if (hightlight != null)
            {
                hightlight.ReturnMaterials();
                UnityEngine.Object.Destroy(hightlight);
            }
        }
    }
}
