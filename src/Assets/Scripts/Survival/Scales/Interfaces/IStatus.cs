/*
 * Status contract: settable maximum, regeneration, alert step and two float timers; read-only uid,
 * start and period; normalized values and a Unity Color.
 */
using UnityEngine;

namespace Survival.Scales.Interfaces
{
    public interface IStatus
    {
        int Maximum { get; set; }
        int Regenerate { get; set; }
        int CurrentAlertStep { get; set; }
        /// <summary>
        /// Read-only here; changes go through SetValue.
        /// </summary>
        int Value { get; }
        string Uid { get; }
        int Start { get; }
        float Timer { get; set; }
        float TimerAdv { get; set; }
        float Period { get; }

        void SetValue(int value);
        float Normalized();
        float CurrentAlertNormilized();
        Color CurrentColor();
    }
}
