/*
 * A Unity panel for the replace mode of a placed construction, with buttons for cancel, rotate,
 * replace, remove, upgrade and get-for-replace, plus a max-level marker and a reload progress
 * ring. Listen wires caller callbacks to the buttons and also keeps the cancel callback, so that
 * Escape in LateUpdate can fire it once. The Show, ShowAll, ShowCustom and ShowCancel methods
 * switch between button subsets. Animated buttons are hidden or shown with their own animations,
 * and the others are toggled instantly. Show(false) closes the whole panel only after the cancel
 * button's hide animation reports completion.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Acme.Helpers;
using InteractableInterface.StandartView;
using Survival.Widgets;

namespace Construct.Replace.View  {
    public class ReplacePanel : AbstractPanel {
        
        [SerializeField] private UIAnimatorButton _cancel;
        [SerializeField] private UIAnimatorButton _rotate;
        [SerializeField] private UISimpleButton _replace;
        [SerializeField] private UIAnimatorButton _remove;
        [SerializeField] private UIAnimatorButton _upgrade;
        [SerializeField] private UISimpleButton _getForReplace;
        [SerializeField] private GameObject _maxLevel;
        /// <summary>
        /// Optional: SetBlinking does nothing when this is not assigned.
        /// </summary>
        [SerializeField] private Animator _replaceAnimator;
        /// <summary>
        /// Optional: StartReload is skipped when this is unset or inactive.
        /// </summary>
        [SerializeField] private UIRoundProgressBar _progress;
        
        /// <summary>
        /// Kept apart from the cancel button so the Escape key can call it. LateUpdate sets it back
        /// to null after one use.
        /// </summary>
        private Action _onCancel;
        private InteractableComponent _interactable;
        /// <summary>
        /// Filled lazily by BlinkGetForReplace the first time it is needed.
        /// </summary>
        private Animator _getButtonAnimator;

        private void Awake()
        {
            // SetInteractable depends on this lookup, so calling it before Awake runs hits a null
            // reference.
            _interactable = _replace.GetComponent<InteractableComponent>();
        }

        public void Listen(Action onCancel, Action onRotate, Action onReplace, Action onRemove, Action onUpgrade, Action onGetForReplace) {
            _onCancel = onCancel;
            _cancel.Listen(onCancel);
            _rotate.Listen(onRotate);
            _replace.Listen(onReplace);
            _remove.Listen(onRemove);
            _upgrade.Listen(onUpgrade);
            _getForReplace.Listen(onGetForReplace);
        }

        /// <summary>
        /// Only the buttons are unhooked. _onCancel keeps its value, and only the Escape handler
        /// clears it.
        /// </summary>
        public override void Unlisten() {
            _cancel.Unlisten();
            _rotate.Unlisten();
            _replace.Unlisten();
            _remove.Unlisten();
            _upgrade.Unlisten();
            _getForReplace.Unlisten();
        }

        /// <summary>
        /// Deactivates each button at once, with no animation. The panel object and _maxLevel stay
        /// as they are.
        /// </summary>
        public void HideAll() {
            _getForReplace.gameObject.SetActive(false);
            _replace.gameObject.SetActive(false);
            _rotate.gameObject.SetActive(false);
            _remove.gameObject.SetActive(false);
            _upgrade.gameObject.SetActive(false);
            _cancel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Show(true) only activates the panel and leaves every button as it was. Show(false) hides
        /// the replace button and stops its blinking at once, then animates the other buttons out.
        /// </summary>
        public void Show(bool cond, Action endHide = null) {
            if (cond) {
                gameObject.SetActive(true);
            } else {
                _replace.gameObject.SetActive(false);
                SetBlinking(false);
                // Both flags are checked so that a hide animation plays only on a button that is
                // actually visible.
                if (_rotate.gameObject.activeSelf && _rotate.gameObject.activeInHierarchy) {
                    _rotate.Show(false);
                }
                if (_remove.gameObject.activeSelf && _remove.gameObject.activeInHierarchy) {
                    _remove.Show(false);
                }
                if (_upgrade.gameObject.activeSelf && _upgrade.gameObject.activeInHierarchy) {
                    _upgrade.Show(false);
                }
                // Deactivating the panel inside the cancel callback keeps it active while the
                // cancel animation plays. endHide is called only from here, after that animation
                // ends.
                _cancel.Show(false, () => {
                    _getForReplace.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    if (endHide != null) {
                        endHide();
                    }
                });
            }
        }
        
        /// <summary>
        /// Leaves only cancel visible. The other buttons are switched off without animation.
        /// </summary>
        public void ShowCancel() {
            GameObjectHelpers.Deactivate(_rotate);
            GameObjectHelpers.Deactivate(_replace);
            SetBlinking(false);
            GameObjectHelpers.Deactivate(_remove);
            GameObjectHelpers.Deactivate(_upgrade);
            // Show(true) is called only when the button is not already visible, so an open button
            // does not replay its show animation.
            if (!_cancel.gameObject.activeSelf || !_cancel.gameObject.activeInHierarchy) {
                _cancel.Show(true);
            }
        }
        
        public void ShowGetForReplace(bool show) {
            _getForReplace.gameObject.SetActive(show);
        }
        
        public void BlinkGetForReplace() {
            // A button without an Animator makes this a no-op.
            if (_getButtonAnimator == null) {
                _getButtonAnimator = _getForReplace.GetComponent<Animator>();
            }

            if (_getButtonAnimator == null) {
                return;
            }
            
            _getButtonAnimator.SetTrigger("Blink");
        }

        public void ShowMaxLevel(bool cond) {
            _maxLevel.gameObject.SetActive(cond);
        }

        /// <summary>
        /// Does not touch cancel or get-for-replace. Those keep whatever state they had.
        /// </summary>
        public void ShowAll() {
            if (!_rotate.gameObject.activeSelf || !_rotate.gameObject.activeInHierarchy) {
                _rotate.Show(true);
            }
            if (!_remove.gameObject.activeSelf || !_remove.gameObject.activeInHierarchy) {
                _remove.Show(true);
            }
            if (!_upgrade.gameObject.activeSelf || !_upgrade.gameObject.activeInHierarchy) {
                _upgrade.Show(true);
            }
            GameObjectHelpers.Activate(_replace);
            SetBlinking(true);
        }

        /// <summary>
        /// The same as ShowAll, except that cancel is shown, and remove and upgrade are forced off.
        /// </summary>
        public void ShowCustom() {
            if (!_cancel.gameObject.activeSelf || !_cancel.gameObject.activeInHierarchy) {
                _cancel.Show(true);
            }
            if (!_rotate.gameObject.activeSelf || !_rotate.gameObject.activeInHierarchy) {
                _rotate.Show(true);
            }
            GameObjectHelpers.Activate(_replace);
            SetBlinking(true);
            GameObjectHelpers.Deactivate(_remove);
            GameObjectHelpers.Deactivate(_upgrade);
        }

        public void SetBlinking(bool cond) {
            if (_replaceAnimator == null) {
                return;
            }
            
            // Drives the replace button's blink through the Animator bool parameter "Cond".
            _replaceAnimator.SetBool("Cond", cond);
        }

        private void LateUpdate() {
            if (_onCancel == null) {
                return;
            }
            
            // GetKeyUp fires once per release. Clearing _onCancel afterwards stops repeat cancels
            // until Listen runs again.
            if (Input.GetKeyUp(KeyCode.Escape)) {
                _onCancel();
                _onCancel = null;
            }
        }

        public void SetInteractable(string uid) {
            _interactable.SetComponentUid(uid);
        }

        public void StartReload(float delay) {
            // A delay request is dropped silently if the ring is missing, disabled or inactive.
            if (_progress != null && _progress.isActiveAndEnabled) {
                _progress.StartProgress(delay);
            }
        }
    }
}
