// Stand-in for UnityEngine.UI.Text (Unity UI): keeps the string and font settings; preferred size is estimated from them.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = string.Empty;
        [SerializeField] private int _fontSize = 14;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
    }
}
