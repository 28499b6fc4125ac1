using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    // The player's dublons; a tap on it runs its handler (the bank).
    public class UIDublonView : UISimpleButton
    {
        [SerializeField] private Text _count;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetDublon(int count)
        {
            if (_count != null)
            {
                _count.text = count.ToString();
            }
        }
    }
}
