using System;

namespace Acme.Interfaces
{
    // A touch control (stick or touchpad) that reports its two axes.
    public interface IJoypad
    {
        void Listen(Action<float> x, Action<float> y);

        void Unlisten();
    }
}
