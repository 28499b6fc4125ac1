/*
 * Shows the player model dressed in whatever the injected equipment storage holds, and lets it be
 * turned. Each worn item maps by uid to a model GameObject, which is switched on and hides the
 * body parts it covers. While paused, when the preview camera is enabled, Update compares the
 * storage cells with a snapshot and rebuilds if any slot changed. A rebuild also fires "<uid>.off"
 * and "<uid>.on" characteristic signals for slots whose item changed. Awake subscribes to Pause,
 * Start does the first build and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui;
using Acme.Gui.Signals;
using Things.Models;
using UnityEngine;
using Zenject;
using Containers;
using Survival.Signals;


namespace Survival.Player3d
{
    public class Player3dView : MonoBehaviour
    {
        /// <summary>
        /// The object whose yaw SetAngle sets.
        /// </summary>
        [SerializeField] private GameObject _player;
        
        [Header("Одежда"), SerializeField] private List<BodyParts> _bodyParts;
        /// <summary>
        /// Table from item uid and thing class to the model shown when that item is worn.
        /// </summary>
        [SerializeField] private List<Cloth> _cloth;
        [Inject(Id = "equipment")] private IStorage _equipment;

        [Inject] private Pause _pause;
        
        [Inject] private readonly CharacteristicChanged _characteristicChanged;
        
        /// <summary>
        /// Mirrors the last pause signal; Update only checks the equipment while this is true.
        /// </summary>
        private bool _isPause;
        private UnityEngine.Camera _camera;
        
        private void Put(Item item)
        {
            if (item == null) return;

            // Items with no entry in the table are ignored and change nothing on the model.
            var cloth = _cloth.Find(x => x.Uid == item.Uid.Uid); 
            if (cloth == null) return;
            
            // InitCloth has already shown every body part, so the parts left hidden are the
            // combined set from all worn items.
            DisableBodyParts(cloth.DisableBodyParts);
            EnableNeededCloth(item.Kind, cloth.Uid);
        }

        private void DisableBodyParts(TypeBodyParts[] parts)
        {
            for (var i = 0; i < _bodyParts.Count; i++)
            {
                if (parts.Contains(_bodyParts[i].Type))
                    _bodyParts[i].Obj.SetActive(false);
            }
        }

        private void EnableNeededCloth(Things.Enums.ThingClass type, string uid)
        {
            // Every model whose Type equals the item's Kind is hidden first, so only one model per
            // class stays visible; a later cell of the same class wins.
            var cloth = _cloth.FindAll(x => x.Type == type);
            
            //clear
            foreach (var cl in cloth)
            {
                cl.Obj.SetActive(false);
            }

            //open
            var c = _cloth.Find(x => x.Uid == uid);
            // Not null, because Put already found an entry with this uid.
            c.Obj.SetActive(true);
        }
        
        
        public void SetAngle(float angle)
        {
            // Only the y angle is replaced; x and z are kept.
            _player.transform.eulerAngles = new Vector3( _player.transform.eulerAngles.x, angle, _player.transform.eulerAngles.z);
        }

        #region cloth changed
        
        [Serializable]
        private class Cloth
        {
            public string Uid;
            public Things.Enums.ThingClass Type;
            public GameObject Obj;
            public TypeBodyParts[] DisableBodyParts;
        }

        [Serializable]
        private class BodyParts
        {
            public TypeBodyParts Type;
            public GameObject Obj;
        }
        
        private enum TypeBodyParts
        {
            Arms,
            Legs,
            Body,
            Head,
            Foots,
            Hands
        }

        /// <summary>
        /// Items from the last rebuild, paired with the equipment cells by index.
        /// </summary>
        private Item[] _currentCloth;

        private void Update() // если сморите из будущего - эта конструкция отслеживает дисконнект между объектами вещи в сундуке..
        {
            if (!_isPause)
                return;
            // Rebuilds when there is no snapshot yet or a slot differs from it.
            if (_currentCloth != null && !CheckClothChanged()) return;
            UpdateCloth();
        }

        public void UpdateCloth()
        {
            // Order matters: snapshot and signals first, then reset to bare body, then apply the
            // worn items.
            CreateCurrentCloth();
            InitCloth();
            SetCloth();
        }

        private void CreateCurrentCloth()
        {
            var last = _currentCloth;
            _currentCloth = new Item[_equipment.Length];

            for (var i = 0; i < _equipment.Length; i++)
            {
                var cell = _equipment.Cells[i];
                var item = cell.Thing;
                _currentCloth[i] = item;
                // On the first build there is no previous snapshot, so every filled cell fires
                // ".on".
                Changed(last != null ? last[i] : null, item);   
            }
        }

        private void Changed(Item before, Item after)
        {
            // Compares references: the same instance fires nothing, while a cell going from uid X
            // to Y fires "X.off" and then "Y.on".
            if (before == after) return;

            ChangeFire(before, ".off");
            ChangeFire(after, ".on");
        }

        private void ChangeFire(Item item, string on)
        {
            if (item == null) return;
                
            var type = item.Uid.Uid + on;
            _characteristicChanged.Fire(type);
        }

        private bool CheckClothChanged()
        {
            for (var i = 0; i < _equipment.Length; i++)
            {
                // Change is detected by emptiness or by a differing uid, so a new instance with
                // the same uid does not trigger a rebuild.
                if (_equipment.Cells[i].Thing == null && _currentCloth[i] != null) return true;
                if (_equipment.Cells[i].Thing != null && _currentCloth[i] == null) return true;
                if (_equipment.Cells[i].Thing != null && _currentCloth[i] != null)
                {
                    if (_equipment.Cells[i].Thing.Uid.Uid != _currentCloth[i].Uid.Uid) return true;
                }
            }

            return false;
        }

        private void InitCloth()
        {
            //turn on bodyparts
            foreach (var p in _bodyParts) 
                p.Obj.SetActive(true);

            //turn off cloth
            foreach (var cl in _cloth) 
                cl.Obj.SetActive(false);
        }

        private void SetCloth()
        {
            foreach (var c in _currentCloth)
            {
                // Empty cells are null and Put returns early for them.
                Put(c);
            }
        }

        private void Awake()
        {
            _pause.Listen(OnPause);
        }

        private void Start()
        {
            // The first build lets the model match the equipment before any pause signal arrives.
            UpdateCloth();
        }

        private void OnDestroy()
        {
            _pause.Unlisten(OnPause);
        }

        private void OnPause(bool state)
        {   
            _isPause = state;
            
            if (_camera == null)
            {
                // Cached lazily from the same GameObject; enabled only while paused, so the
                // preview renders just then.
                _camera = GetComponent<UnityEngine.Camera>();
            }
            _camera.enabled = state;
        }
        
        #endregion
    }
}
