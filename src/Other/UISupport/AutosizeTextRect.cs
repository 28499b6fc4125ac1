using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    // A text whose rect grows with its text; headless there is no layout, so it keeps the text.
    public class AutosizeTextRect : MonoBehaviour
    {
        [SerializeField] private Text _text;

        public string Text
        {
            get => _text.text;
            set => _text.text = value;
        }
    }
}
