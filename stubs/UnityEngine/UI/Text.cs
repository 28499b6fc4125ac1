// Stand-in for UnityEngine.UI.Text (Unity UI): keeps the string and font settings; preferred size is estimated from them.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = string.Empty;
        [SerializeField] private int _fontSize = 14;
        [SerializeField] private float _lineSpacing = 1f;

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

        public float lineSpacing
        {
            get { return _lineSpacing; }
            set { _lineSpacing = value; }
        }

        public virtual float preferredWidth
        {
            get
            {
                var longest = 0;
                foreach (var line in _text.Split('\n'))
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * _fontSize * 0.5f;
            }
        }

        public virtual float preferredHeight
        {
            get { return _text.Split('\n').Length * _fontSize * _lineSpacing; }
        }
    }
}
