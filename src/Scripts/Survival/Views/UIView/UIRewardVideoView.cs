/*
 * Reward window showing a dublon counter, a box image and a row of reward cells. Listen shows the
 * dublon view and binds the take and double buttons. The setters update the counter, a reward cell
 * by index and the double button's visibility.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIRewardView : AbstractWindowPrefab
    {
        [SerializeField]
        private UIDublonView _dublon;
        [SerializeField]
        private Image _box;
        [SerializeField]
        private UISimpleButton _take;
        [SerializeField]
        private UISimpleButton _double;
        [SerializeField]
        private UIIslandRewardCell[] _rewards;

        private void Start()
        {
            // The box is placed below centre by half the main camera's pixel height plus 85. A
            // camera 1920 pixels tall gives a local y of -960 - 85 = -1045.
            _box.transform.localPosition = new Vector3(
                0,
                -Camera.main.pixelHeight / 2 - 85,
                0);
        }

        public void Listen (Action onTake, Action onDouble) {
            _dublon.Show();
            _take.Listen(onTake);
            _double.Listen(onDouble);
        }

        public override void Unlisten () {
            _take.Unlisten();
            _double.Unlisten();
        }

        public void SetDoubleButtonActive (bool active) {
            _double.gameObject.SetActive(active);
        }

        public void SetDublon (int count) {
            _dublon.SetDublon(count);
        }

        public void SetReward (int index, string icon, string amount) {
            // index must lie within the _rewards array set in the inspector.
            _rewards[index].Set(icon, amount);
        }
    }
}
