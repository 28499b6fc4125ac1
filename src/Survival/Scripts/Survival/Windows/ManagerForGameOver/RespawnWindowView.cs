/*
 * View for the respawn window: it shows the player's dublon count, fills and arranges the respawn
 * option panels and their cost buttons, and reports button and bank presses to the caller. Show
 * and Hide use DOTween delayed calls that ignore time scale, so the timings hold even while the
 * game is paused. Listen and Unlisten pair up the button handlers.
 */
using System;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Acme.Gui.Abstractions;

namespace Survival.GameOver
{
    public class RespawnWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Text _dublonPlayer;
        [SerializeField] private ButtonWithCost[] _respawnButtons;
        [SerializeField] private RespawnPanelView[] _respawnPanels;
        [SerializeField] private UISimpleButton _bank;
        [SerializeField] private UIDublonView _dublonView;
        
        public void SetPlayerDublon(int count)
        {
            _dublonPlayer.text = count.ToString();
        }

        /// <summary>
        /// Invokes listen after 0.5 s and shows the dublon view at 0.6 s. It also hides the third
        /// panel, turns off the child at "Dublon/Shop_Button" and disables the bank component, so
        /// the prefab needs at least three panels and that child.
        /// </summary>
        public override void Show(Action listen)
        {
            DOVirtual.DelayedCall(0.5f, () => {listen();}, true);
            DOVirtual.DelayedCall(0.6f, () => { _dublonView.Show(); }, true);
            
            _respawnPanels[2].gameObject.SetActive(false);
            gameObject.transform.Find("Dublon/Shop_Button").gameObject.SetActive(false);
            _bank.enabled = false;
        }
        
        /// <summary>
        /// Deactivates the window 0.9 s after the call and then runs onComplete.
        /// </summary>
        public override void Hide(Action onComplete)
        {
            DOVirtual.DelayedCall(0.9f, () => {
                gameObject.SetActive(false);
                onComplete();
            }, true);
        }
        
        /// <summary>
        /// Each button passes its array index to onButtons, so the caller tells options apart by
        /// position in _respawnButtons.
        /// </summary>
        public void Listen(Action<int> onButtons, Action onBank)
        {
            for (int i = 0; i < _respawnButtons.Length; i++)
            {
                _respawnButtons[i].Listen(onButtons, i);
            }
            
            _bank.Listen(onBank);
        }
        
        /// <summary>
        /// Swaps only the x of the two panels' local positions; y and z stay as they are.
        /// </summary>
        public void SwapPanelsPosition(int index, int index2)
        {
            float t = _respawnPanels[index].transform.localPosition.x;
            _respawnPanels[index].transform.localPosition = new Vector3(_respawnPanels[index2].transform.localPosition.x,
                _respawnPanels[index].transform.localPosition.y, _respawnPanels[index].transform.localPosition.z);
            _respawnPanels[index2].transform.localPosition = new Vector3(t,
                _respawnPanels[index2].transform.localPosition.y,
                _respawnPanels[index2].transform.localPosition.z);
        }

        
        
        public void SetPanel(int index, int food, int water, string hp, string clearInventory, string clearChest)
        {
            _respawnPanels[index].Set(food, water, hp, clearInventory, clearChest);
        }

        public override void Unlisten()
        {
            foreach (var t in _respawnButtons)
            {
                t.Unlisten();
            }
            
            _bank.Unlisten();
        }

        /// <summary>
        /// Shakes every button whose ButtonWithCost.GetType value equals the given cost type.
        /// </summary>
        public void BlockedButton(ButtonWithCost.CostType type)
        {
            foreach (var t in _respawnButtons) {
                if (t.GetType() == type) {
                    BlockedButton(t);
                }
            }
        }

        private void BlockedButton(ButtonWithCost button)
        {
            // DOKill(true) completes any running tween first, so repeated shakes start from the
            // finished position instead of piling offsets on top.
            button.transform.DOKill(true);
            button.transform.DOShakePosition(0.5f, 5, 10);
        }

        /// <summary>
        /// The index must be within _respawnButtons.
        /// </summary>
        public void SetButton(int index, int cost)
        {
            _respawnButtons[index].SetType(cost);
        }

        /// <summary>
        /// Disables the component of every button whose cost type matches; it stays disabled until
        /// something enables it again.
        /// </summary>
        public void DisableButton(ButtonWithCost.CostType type)
        {
            foreach (var t in _respawnButtons)
            {
                if (t.GetType() == type)
                {
                    t.enabled = false;
                }
            }
        }
    }
    
}
