// Stand-in for UnityEngine.UI.Image (Unity UI): keeps its sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;
        [SerializeField] private bool _preserveAspect;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        public bool preserveAspect
        {
            get { return _preserveAspect; }
            set { _preserveAspect = value; }
        }
    }
}
