/*
 * Drives the new-year item purchase popup. Open fills the view's item cells, shows the Android or
 * iOS button set with its prices, and stores the caller's button callback. Listen wires the view's
 * buttons and close control. Each fires OnBack first, and a button press then passes its index to
 * the stored callback.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Things.Models;

namespace DefaultNamespace.NewYear.Popup
{
    using System;
    using System.Collections.Generic;
    using Acme.Gui.Controllers;
    using Zenject;

    public class NewYearItemPurchaseManager : AbstractWindowManager, IOpen<NewYearItemPurchaseManager.Data>, IPopUp
    {
        /// <summary>
        /// Costs is indexed like the buttons of the chosen platform; Android picks which button set
        /// is shown and priced.
        /// </summary>
        public class Data
        {
            public string[] Costs;
            public List<Ingredient> Items;
            public bool Android;
            public Action<int> OnButtons;
        }

        private readonly NewYearItemPurchaseView _view;
        private readonly OnBack _onBack;
        private Action<int> _onButtons;

        public NewYearItemPurchaseManager(NewYearItemPurchaseView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
            UnityEngine.Debug.Log("Survival.Windows---NewYearItemPurchaseManager=======>  " + _view.name);
        }

        public override void Listen()
        {
            _view.Listen(OnButton, OnClose);
        }

        private void OnButton(int index)
        {
            _onBack.Fire();
            // The null-conditional keeps a press harmless when Open has stored no callback.
            _onButtons?.Invoke(index);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(Data data)
        {
            UnityEngine.Debug.Log("Survival.Windows---NewYearItemPurchaseManager=======>  " + _view.name);
            _view.SetCells(data.Items);
            _view.ShowButtonsPack(data.Android);
            _view.SetButtonCosts(data.Costs, data.Android);
            _onButtons = data.OnButtons;
        }
    }
}
