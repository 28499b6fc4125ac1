/*
 * Bonfire station panel that adds an Output container to the base Input one and passes most
 * interaction to three child widgets. The result display handles the chosen recipe with back and
 * cook actions. The progress display holds indexed slots that can be bought, sped up and
 * collected. The drop zone takes dragged items. The base collect and speed-up buttons get empty
 * actions, so collecting and speeding up go through the progress display with a slot index. The
 * setters in the Buy cells region forward to the progress display unchanged.
 */
using System;
using Acme.Helpers;
using Acme.Utils;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI;
using Things.Models;
using UnityEngine;

namespace Survival.Views.UIPanels {
    public class UIStationBonfirePanel : UIStationAbstractPanel {
        [SerializeField] UIDragContainerDisplay _gridOutput;
        [SerializeField] private UnityEngine.UI.Text _duration;
        
        [SerializeField] private UIBonfireResultDisplay _resultDisplay;
        [SerializeField] private UIBonfireProgressContainerDisplay _progressDisplay;
        [SerializeField] private ItemDropZone _dropZone;

        #region PUBLIC
     
        public void Listen(string name, Action<int> onCollect,
            UIDragItem dragItem, Action onBack, Action onCook, Action<int> onBuy, Action<int> onSpeedUp, Action<int> onFirstBuy, Action onDrag) {
            // Empty actions keep the base buttons bound but inert. The drag item is still stored
            // for the cells that ContainerListen creates.
            Listen(name, () => { }, dragItem, () => { });
            _resultDisplay.Listen(onBack, onCook);
            _progressDisplay.Listen(onBuy, onCollect, onSpeedUp, onFirstBuy);
            _dropZone.Listen(onDrag);
            _progressDisplay.SetDublonIcon(true);
        }
        
        public override void Unlisten()
        {
            _resultDisplay.Unlisten();
            _progressDisplay.Unlisten();
            _dropZone.Unlisten();
        }

        public override void ContainerRegister()
        {
            base.ContainerRegister();
            // Output cells are built from the input cell prefab and placed in the output grid.
            _containers.Add("Output", new Container(_cellInputPrefab, _gridOutput));
        }

        public void ShowHint(int index, string text, string icon)
        {
            _progressDisplay.ShowHint(index, text, icon);
        }
        
        public void SetRecipe(StationRecipe recipe) 
        {
            // The label shows recipe.Duration converted by TimeUtil; ResetRecipe hides it again
            // together with the result display.
            _duration.text = GetTime(recipe.Duration);
            GameObjectHelpers.Activate(_duration);
            GameObjectHelpers.Activate(_resultDisplay);
            _resultDisplay.SetRecipe(recipe);
        }

        private string GetTime(int time)
        {
            string str = TimeUtil.GetHMSFromSecons(time); 
            return str;
        }
        
        public void ResetRecipe() 
        {
            GameObjectHelpers.Deactivate(_duration);
            GameObjectHelpers.Deactivate(_resultDisplay);
        }

        public void Refresh() {
        }

        /// <summary>
        /// Reassigns the input interactable uids from the recipe's ingredients as OpenCraftWindow
        /// does, but leaves cell visibility and backgrounds alone. Cells past the recipe's
        /// ingredients keep their previous uid. ContainerListen must already have filled Cells and
        /// Interactable.
        /// </summary>
        public void UpdateInteractable(StationRecipe reciept)
        {
            var container = GetConteiner("Input");
        
            int count = container.Cells.Length;
        
            for (var i = 0; i < count; i++)
            {
                var cell = container.Cells[i];
                var widget = container.Interactable[i];
                if ( reciept != null && i < reciept.Consume.Length )
                {
                    Ingredient ingredient = reciept.Consume[i];
                    widget.SetComponentUid("Input" + ingredient.Thing.Uid);
                }
            }

            UpdateTree();
        }
            
        public void UpdateTree()
        {
            bgg.Fire();
        }

        #region Buy cells
        public void SetTimer(int index, int time) {
            _progressDisplay.SetTimer(index, time);
        }
        
        public void ResetItem(int index)
        {
            _progressDisplay.ResetItem(index);
        }

        public void SetItem(int index, Item sprite, int count, string buttonText)
        {
            _progressDisplay.SetItem(index, sprite, count, buttonText);
        }
        
        public void RefreshSlot(int index, int condition)
        {
            _progressDisplay.SetSlot(index, condition);
        }

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            _progressDisplay.SetCostBuyCells(buyCost, firstBuy);
        }
        
        public void SetCostSpeedUp(int index, int cost)
        {
            _progressDisplay.SetCostSpeedUp(index, cost);
        }

        public void SetBlink(int index, bool cond)
        {
            _progressDisplay.SetBlink(index, cond);
        }
        #endregion
        #endregion
        #region PRIVATE
        /// <summary>
        /// Triggers a click on the first input cell when it carries the input interactable
        /// component; at least one input cell has to exist.
        /// </summary>
        public void InputStorageInteractableClick()
        {
            var container = GetConteiner("Input");
            
            InteractableInterface.StandartView.InteractableComponentStationInput input =
                container.Cells[0].GetComponent<InteractableInterface.StandartView.InteractableComponentStationInput>();
            if (input) {
                container.Cells[0].GetComponent<InteractableInterface.StandartView.InteractableComponentStationInput>().OnClick();
            }
        }
        #endregion
    }
}
