/*
 * Extends the base Axis so that each Set also forwards the value to a callback. The callback
 * defaults to a no-op, so Set works before SetFeedback is ever called.
 */
using System;


namespace Survival.PhotoMode.Camera.Controllers
{
    public class AxisActive : Acme.Joys.Axis
    {
        private Action<float> _feedback = f => { };

        public void SetFeedback(Action<float> feedback)
        {
            _feedback = feedback;
        }

        /// <summary>
        /// Declared with new rather than override, so the feedback runs only when Set is called
        /// through an AxisActive reference.
        /// </summary>
        public new void Set (float value)
        {
            base.Set(value);
            _feedback.Invoke(value);
        }
    }
}
