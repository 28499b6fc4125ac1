/*
 * Extends IPanel with a Vector3 position getter and a bool SetState.
 */
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Map
{
    public interface ILocation : IPanel
    {
        Vector3 GetPosition();
        void SetState(bool state);
    }
}
