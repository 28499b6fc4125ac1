// Stand-in for TMPro.TMP_Text (TextMesh Pro): keeps the text; textInfo lists the
// <link="id">...</link> tags of the text. TMP_Text is concrete here so that a blank placeholder can be made for it.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = string.Empty;
        [SerializeField] private bool _richText = true;
        private TMP_TextInfo _textInfo;

        public virtual string text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                _textInfo = null;
            }
        }

        public bool richText
        {
            get { return _richText; }
            set { _richText = value; }
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (_textInfo == null)
                {
                    ForceMeshUpdate();
                }
                return _textInfo;
            }
        }

        public virtual void ForceMeshUpdate()
        {
            _textInfo = new TMP_TextInfo(this);
        }
    }
}
