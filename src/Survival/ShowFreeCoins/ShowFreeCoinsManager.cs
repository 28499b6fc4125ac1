/*
 * Controls the HUD panel that offers free coins for watching a video. A Set signal with a nonzero
 * count outside sandbox mode shows the panel. The amount label is filled once, from the first
 * goods entry whose uid contains "coins_video". Attach, Hide, sandbox mode and a zero count all
 * hide the panel. The button opens the video-for-dublons window with that reward amount and a
 * yes-callback that calls OnVideo.
 */
using Survival.Windows.Panels;
namespace Survival.ShowFreeCoins
{
    using Acme.Gui.Controllers;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Acme.Market;
    using System.Linq;
    using Survival.Windows;
    using UnityEngine;
    using Zenject;

    public class ShowFreeCoinsManager : IHud, IPanel
    {
        public class Transitions
        {
            /// <summary>
            /// This opener for the video-for-dublons window takes purchase popup data when fired.
            /// </summary>
            public readonly OpenSignal<VideoForDublonsManager, ItemsPurchasePopupManager.Data> VideoForDublons;

            public Transitions(WindowsController window)
            {
                VideoForDublons = window.Window<VideoForDublonsManager, ItemsPurchasePopupManager.Data>();
            }
        }
        /// <summary>
        /// The two ints are read by OnSet as a count and a max.
        /// </summary>
        public class Set : Signal<int, int, Set> { }
        public class Hide : Signal<Hide> { }

        private readonly ShowFreeCoinsPanel _panel;
        private readonly Transitions _transitions;
        private readonly RegularIAPsManager _regularIaPsManager;
        private readonly GoodsDataBase _goods;
        private Goods _coinGoods;

        public ShowFreeCoinsManager(ShowFreeCoinsPanel panel, Transitions transitions, Hide hide, Set set,
            RegularIAPsManager regularIaPsManager, GoodsDataBase goods)
        {
            _panel = panel;
            _transitions = transitions;
            _regularIaPsManager = regularIaPsManager;
            _goods = goods;
            set.Listen(OnSet);
            hide.Listen(OnHide);
        }

        public string Uid => "ShowFreeCoins";

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
            // After attaching, the panel stays hidden until a Set signal with a nonzero count
            // arrives.
            OnHide();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            _panel.Listen(OnButton);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        private void OnButton()
        {
            var data = new ItemsPurchasePopupManager.Data();
            data.OnYes = () => _regularIaPsManager.OnVideo();
            // The goods are looked up again on every press, without using the cached _coinGoods.
            var good = _goods.All.ToList().Find((x) => x.Uid.Contains("coins_video"));
            data.Value = good.Reward[0].Amount; 
            _transitions.VideoForDublons.Fire(data);
        }

        private void OnSet(int count, int max)
        {
            // Only count is checked here, and max is ignored.
            if (Save.SaveGameManager.SandboxEnabled || count == 0)
            {
                OnHide();
                return;
            }

            // The label is set only on the first Set that shows the panel, and later Sets keep
            // that amount.
            if(_coinGoods == null)
            {
                _coinGoods = _goods.All.ToList().Find((x) => x.Uid.Contains("coins_video"));
                _panel.Set(_coinGoods.Reward[0].Amount);
            }

            _panel.Show(true);
        }

        private void OnHide()
        {
            _panel.Show(false);
        }
    }
}
