/*
 * Toggles a buy button by cost: zero shows the video variant, any positive cost shows the money
 * variant, and the label always gets the number.
 */
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
    public class BuyMoreButton : UISimpleButton
    {
        [SerializeField] private GameObject _videoButton;
        [SerializeField] private GameObject _moneyButton;
        [SerializeField] private Text _cost;

        public void Set( int cost)
        {
            _videoButton.SetActive(cost == 0);
            _moneyButton.SetActive(cost > 0);
            _cost.text = cost.ToString();
        }
    }
}
