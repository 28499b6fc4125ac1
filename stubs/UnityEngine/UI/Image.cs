// Stand-in for UnityEngine.UI.Image (Unity UI): keeps its sprite, type and fill settings.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        private Sprite _sprite;
        [SerializeField] private Type _type = Type.Simple;
        [SerializeField] private FillMethod _fillMethod = FillMethod.Radial360;
        [SerializeField] private float _fillAmount = 1f;
        [SerializeField] private bool _fillClockwise = true;
        [SerializeField] private int _fillOrigin;
        [SerializeField] private bool _preserveAspect;
        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : _sprite; }
            set { _overrideSprite = value; }
        }

        public Type type
        {
            get { return _type; }
            set { _type = value; }
        }

        public FillMethod fillMethod
        {
            get { return _fillMethod; }
            set { _fillMethod = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return _fillClockwise; }
            set { _fillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return _fillOrigin; }
            set { _fillOrigin = value; }
        }

        public bool preserveAspect
        {
            get { return _preserveAspect; }
            set { _preserveAspect = value; }
        }

        public override void SetNativeSize()
        {
            var rt = rectTransform;
            var s = overrideSprite;
            if (rt != null && s != null)
            {
                rt.sizeDelta = s.rect.size;
            }
        }
    }
}
