using System;

namespace Acme.Joys
{
    // One control axis (-1..1 from a stick or a touchpad delta), set by the input panels and read by the controllers.
    [Serializable]
    public class Axis
    {
        public float Value { get; private set; }

        public void Set(float value)
        {
            Value = value;
        }
    }
}
