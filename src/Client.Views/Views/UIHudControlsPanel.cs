/*
 * HUD layer of touch controls: look and move touchpads that feed the player's joystick axes,
 * indexed action buttons, and side buttons for backpack, crafting, map, replace and settings.
 * Listen must run before Unlisten or any touchpad use, because it finds or creates the touchpad
 * components and binds every callback. Action buttons are addressed by index throughout, with
 * _interactables kept parallel to _actionButtons. The remaining methods push display state in:
 * power, reloads, ammo, durability, damage numbers, map/home icons and tutorial steps, while
 * LateUpdate turns Escape into an exit call when one window is open.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Joys;
using Acme.Gui.Controllers;
using Acme.Interfaces;
using DG.Tweening;
using Other.UISupport;
using Survival.Signals;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using InteractableComponent = InteractableInterface.StandartView.InteractableComponent;

namespace Survival.Views
{
    public class UIHudControlsPanel : AbstractPanel
    {
        //-----------------------------------------------------------
        [SerializeField] private GameObject _joystickLook;
        [SerializeField] private GameObject _joystickMove;
        [SerializeField] private UISimpleButton _settingsButton;
        [SerializeField] private UISimpleButton _photoButton;
        [SerializeField] private UIAnimatorButton _backpackButton;
        [SerializeField] private UIAnimatorButton _craftingButton;
        [SerializeField] private GameObject _craftRedMark;
        /// <summary>
        /// A button's position in this array is the action index passed to onAction and used by
        /// SetAction, SetAmmo, SetBlink and PressActionButton.
        /// </summary>
        [SerializeField] private UIControlButton[] _actionButtons;
        [SerializeField] private UISimpleButton _replaceButton;
        [SerializeField] private Widgets.UIProgressBarHideable _power;
        [SerializeField] private Survival.Widgets.UIRoundProgressBar[] _reloads;

        [Header("----- Dublon -----")] [SerializeField]
        private UnityEngine.UI.Text _dublonTime;

        [SerializeField] private UISimpleButton _buttonDubli;
        [SerializeField] private Animator _animDublonDescr;
        [SerializeField] private UITutorialView _tutorialView;
        [SerializeField] private Transform _aim;
        [SerializeField] private Survival.Views.PrimitiveView.SplashView _itemAdd;

        [Header("Enemy damage")] [SerializeField]
        private UnityEngine.UI.Text _damageText;

        [SerializeField] private Animator _damageAnimator;

        [Header("Плывем к якорю")] [SerializeField]
        private Survival.GlobalMap.MapView.PopWindows.AnchorSwimControl _anchorSwim;

        [Header("Кнопка карты/домой")] [SerializeField]
        private UIAnimatorButton _mapButton;

        [SerializeField] private UnityEngine.UI.Image _iconMap;
        [SerializeField] private UnityEngine.UI.Image _iconHome;
        [SerializeField] private UnityEngine.UI.Image _iconLock;

        //--------------------------------------------------
        [Zenject.Inject] private TutorialStepDone _stepDone;
        [Zenject.Inject] private WindowsController _windows;
        [Zenject.Inject] private TextMessageSignals _textMessageSignals;
        private System.Action _onBackpack;
        private ScreenState _opened;
        /// <summary>
        /// True while OnLookDone is registered with _stepDone, so it is registered once and removed
        /// once.
        /// </summary>
        private bool _listenStep;
        private System.Action _exitGame;

        /// <summary>
        /// Same length and order as _actionButtons; filled in Awake and completed in Listen.
        /// </summary>
        private InteractableComponent[] _interactables;

        public UITouchpad LookTouchpad { get; private set; }
        public UIStick MoveTouchpad { get; private set; }

        //-------------------------------------------------------------
        private void Start()
        {
            // Moving the aim to the end of its parent's children draws it above the other HUD
            // elements.
            _aim.SetAsLastSibling();
            _photoButton.gameObject.SetActive(false);
        }

        private void Awake()
        {
            // GetComponent yields null for a button without an InteractableComponent; Listen adds
            // one in that case.
            _interactables = new InteractableComponent[_actionButtons.Length];
            for (var index = 0; index < _actionButtons.Length; ++index)
            {
                _interactables[index] = _actionButtons[index].GetComponent<InteractableComponent>();
            }
        }

        public void StartReload(float delay)
        {
            if (_reloads == null)
                return;
            
            foreach (var reload in _reloads)
            {
                if (reload.gameObject.activeInHierarchy)
                    reload.StartProgress(delay);
            }
        }

        public void ShowSwimAnchor(bool show)
        {
            _anchorSwim.Show(show);
        }

        public void Listen(JoysPlayer joys, Action<int> onAction, Action onBackpack, Action onCrafting, Action onMap,
            Action onReplace, Action onSettings, Action exitGame)
        {
            // Touchpad components are added at runtime when the prefab lacks them, so both
            // properties are set after this.
            LookTouchpad = _joystickLook.GetComponent<UITouchpad>();
            if (LookTouchpad == null)
                LookTouchpad = _joystickLook.AddComponent<UITouchpad>();
            MoveTouchpad = _joystickMove.GetComponent<UIStick>();
            if (MoveTouchpad == null)
                MoveTouchpad = _joystickMove.AddComponent<UIStick>();
            // Look drives yaw and pitch; move drives sideways and straight movement.
            LookTouchpad.Listen(joys.Yaw.Set, joys.Pitch.Set);
            MoveTouchpad.Listen(joys.Sideways.Set, joys.Straight.Set);

            for (var i = 0; i < _actionButtons.Length; i++)
            {
                // Each button is bound with its own index, so onAction receives 0 for the first
                // button, 1 for the second, and so on.
                var button = _actionButtons[i].GetComponent<UISimpleButton>();
                if (button == null)
                    button = _actionButtons[i].gameObject.AddComponent<UISimpleButton>();
                button.Listen(onAction, i);
                if (_interactables[i] == null)
                    _interactables[i] = _actionButtons[i].gameObject.AddComponent<InteractableComponent>();
            }

            _backpackButton.Listen(onBackpack);
            _craftingButton.Listen(onCrafting);
            _mapButton.Listen(onMap);
            _replaceButton.Listen(onReplace);
            _settingsButton.Listen(onSettings);
            _exitGame = exitGame;
        }

        public override void Unlisten()
        {
            // Uses the touchpads found in Listen, stopping both before their joypad bindings are
            // released.
            LookTouchpad.StopMove();
            MoveTouchpad.StopMove();
            UnlistenIJoypad(_joystickLook);
            UnlistenIJoypad(_joystickMove);

            for (var i = 0; i < _actionButtons.Length; i++)
            {
                _actionButtons[i].Unlisten();
            }

            _settingsButton.Unlisten();

            _mapButton.Unlisten();
            _backpackButton.Unlisten();
            _craftingButton.Unlisten();
            _replaceButton.Unlisten();
            _buttonDubli.Unlisten();
        }

        public void VisiblePhotoButton(bool show)
        {
            _photoButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Logs and returns when the object is missing or has no IJoypad component, instead of
        /// throwing.
        /// </summary>
        private void UnlistenIJoypad(GameObject joystick)
        {
            if (!joystick)
            {
                Debug.LogErrorFormat("[{0}] gameObject == null", GetType());
                return;
            }

            var iJoypad = joystick.GetComponent<IJoypad>();
            if (iJoypad == null)
            {
                Debug.LogErrorFormat("[{0}] IJoypad == null in {1}", GetType(), joystick.name);
                return;
            }

            iJoypad.Unlisten();
        }

        /// <summary>
        /// Subscribes to the first touch of each pad, then starts the tutorial view.
        /// </summary>
        private void ListenTutorial()
        {
            MoveTouchpad.OnTouch += OnTouchMove;
            LookTouchpad.OnTouch += OnTouchLook;

            _tutorialView.Listen();
            _tutorialView.StartTutorial();
        }


        private void OnTouchLook()
        {
            // Unsubscribing first makes this handler run for the first look touch only.
            LookTouchpad.OnTouch -= OnTouchLook;
            if (_listenStep == false)
            {
                _stepDone.Listen(OnLookDone);
                _listenStep = true;
            }
        }

        private void OnLookDone(string obj)
        {
            // Only the "Look" step releases the listener; other step names are ignored.
            if (obj == "Look")
            {
                if (_listenStep)
                {
                    _stepDone.Unlisten(OnLookDone);
                    _listenStep = false;
                }
            }
        }

        private void OnTouchMove()
        {
            // One-shot: after the first move touch, waits 2 seconds, stops the stick and reports
            // the "Move" step done.
            MoveTouchpad.OnTouch -= OnTouchMove;
            DOVirtual.DelayedCall(2, () =>
            {
                MoveTouchpad.StopMove();
                _stepDone.Fire("Move");
            });
        }


        public void SetDublonButton(bool active)
        {
            if (!_buttonDubli)
                return;

            _buttonDubli.gameObject.SetActive(false);
        }

        public void SetPower(float amount)
        {
            // Clamped to 0..1, so 1.4 shows full and -0.2 shows empty.
            _power.Set(Mathf.Clamp(amount, 0, 1));
        }

        public void SetAction(int index, string icon, bool use = false, float durability = 0)
        {
            _actionButtons[index].SetSprite(UISupport.GetSprite(icon), use);
            _actionButtons[index].SetDurability(durability);
        }

        public int GetAmountActionButtons()
        {
            return _actionButtons.Length;
        }

        /// <summary>
        /// Clears any damage number on every screen change; leaving the HUD state also stops the
        /// move stick so a held stick is released.
        /// </summary>
        public void OnScreenStateChange(ScreenState obj)
        {
            if (_damageText)
            {
                _damageText.text = string.Empty;
            }

            _opened = obj;
            if (_opened != ScreenState.HUD)
            {
                if (MoveTouchpad)
                {
                    MoveTouchpad.StopMove();
                }
            }
        }

        public void DublonClose()
        {
            try
            {
                // Completing earlier tweens first keeps shakes from stacking on the button; the
                // shake lasts 0.2 s with strength 1 and 10 vibrations.
                _buttonDubli.transform.DOKill(true);
                _buttonDubli.transform.DOShakePosition(0.2f, 1, 10);
            }
            catch (NullReferenceException exception)
            {
                Debug.LogError(exception.Message);
            }
        }

        public void SetDublonTime(string time)
        {
            _dublonTime.text = time;
        }

        public void ShowItemGet(Survival.Views.PrimitiveView.Models.ItemAdd item)
        {
            if (_itemAdd == null)
                return;

            _itemAdd.ShowItemGet(item);
        }

        public void ShowDublonDescription()
        {
            _animDublonDescr.SetTrigger("Show");
        }

        public void SetBlink(int index, bool cond)
        {
            _actionButtons[index].Blink(cond);
        }

        public void SetAmmo(int index, int amountAmmo)
        {
            _actionButtons[index].SetAmmo(amountAmmo);
        }

        //------------------------------------------------
        public void ActivateActionButton(int index)
        {
            // Marks exactly one button as main; an index outside the range marks none.
            for (int i = 0; i < _actionButtons.Length; i++)
            {
                _actionButtons[i].SetButtonMain(i == index);
            }
        }

        //--------------------------------------

        private void LateUpdate()
        {
            // Escape calls YAdsController.Exit only when exactly one window is open and Listen has
            // stored an exit callback.
            if (_windows != null && _windows.OpenWindows() == 1 && Input.GetKeyUp(KeyCode.Escape) && _exitGame != null)
            {
                YAdsController.Exit();
            }
        }

        public void ShowActionButtons(bool cond)
        {
            // Null entries in the array are skipped.
            for (int i = 0; i < _actionButtons.Length; i++)
            {
                if (_actionButtons[i] != null)
                {
                    if (_actionButtons[i].gameObject != null)
                    {
                        _actionButtons[i].Show(cond);
                    }
                }
            }
        }

        public void ShowAroundButtons(bool cond)
        {
            if (_backpackButton == null || _backpackButton.gameObject == null)
                return;

            _backpackButton.Show(cond);
            _craftingButton.Show(cond);
            _mapButton.Show(cond);
        }

        public void PressActionButton(int index)
        {
            // Simulates a tap: the interactable receives a click, the button goes down, and 0.1 s
            // later comes back up; index is captured by the delayed lambda.
            _actionButtons[index].GetComponent<InteractableInterface.StandartView.InteractableComponent>().OnPointerClick(null);
            _actionButtons[index].OnPointerDown(null);
            DOVirtual.DelayedCall(0.1f, () =>
            {
                _actionButtons[index].OnPointerUp(null);
            });
        }
        public void SetInteractable(string uid)
        {
            // Every action button's interactable gets the same uid.
            foreach (var interactable in _interactables)
            {
                interactable.SetComponentUid(uid);
            }
        }
        //-----------------------------------
        public void ShowButtons(bool showMap, bool showHome, bool showReplace)
        {
            // Icons change only while the map button is active, and home wins over map: showHome
            // alone shows home, showMap without showHome shows map, and both false shows the lock.
            if (_mapButton.gameObject.activeInHierarchy)
            {
                _iconMap.gameObject.SetActive(showMap && !showHome);
                _iconHome.gameObject.SetActive(showHome);
                _iconLock.gameObject.SetActive(!showMap && !showHome);
            }

            _replaceButton.gameObject.SetActive(showReplace);
        }

        public void SelectMapButton(bool select)
        {
            _mapButton.ShowSelect(select);
        }

        public void SelectHomeButton(bool select)
        {
            _mapButton.ShowSelect(select);
        }

        public void SelectCraftButton(bool select)
        {
            _craftingButton.ShowSelect(select);
        }

        public void ShowEnemyDamage(int amount)
        {
            // Unity's overloaded == makes this == null true once the panel is destroyed, so damage
            // events arriving after that are dropped.
            if (this == null || gameObject == null || _damageText == null || _damageAnimator == null)
                return;

            _damageText.text = amount.ToString();
            _damageAnimator.SetTrigger("Damage");
        }

        public void ShowRedButtonForCraft(bool show)
        {
            _craftRedMark.SetActive(show);
        }
    } // class
} // namespace
