/*
 * Button that shows a cost state. SetType activates the free, video or dublon view that matches
 * the type, writes the cost text, and stores the type for GetType.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    public class ButtonWithCost : UISimpleButton
    {
        [SerializeField]
        private GameObject _freeView;
        [SerializeField]
        private GameObject _videoView;
        [SerializeField]
        private GameObject _dublonView;
        [SerializeField]
        private Text _cost;

        public enum CostType
        {
            Free = -1,
            Video = 0,
            Dublon = 1
        }

        private CostType _type;

        public void SetType(CostType type, int cost = 0)
        {
            _freeView.SetActive(type == CostType.Free);
            _videoView.SetActive(type == CostType.Video);
            _dublonView.SetActive(type == CostType.Dublon);
            _cost.text = cost.ToString();
            _type = type;
        }

        public void SetType (int cost)
        {
            // Costs of 0 or below map to Free, and positive costs to Dublon: 0 gives Free and 30
            // gives Dublon showing "30". This overload never picks Video.
            SetType(cost <= 0 ? CostType.Free : CostType.Dublon, cost);
        }

        public CostType GetType()
        {
            return _type;
        }
    }
}
