/*
 * When the collider tagged "Player" enters this trigger while the movement controller reports the
 * player on an island, it fires the open signal for the back-to-raft popup. The signal comes from
 * the windows controller in Start.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Controllers;
using Survival.Views;
using Survival.Windows;
using UnityEngine;
using Zenject;

public class ExitFromScene : MonoBehaviour
{
    [Inject] private WindowsController _windows;
    [Inject] private MovementController _movement;

    private OpenSignal<BackToRaftPopupManager> _openSignal;

    private void Start()
    {
        _openSignal = _windows.Window<BackToRaftPopupManager>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!_movement.IsOnIsland())
            {
                return;
            }
            // If a trigger arrives before Start has stored the signal, Start runs here, and the
            // method gives up only if the lookup still returns null.
            if (_openSignal == null)
            {
                Start();
            }
            if (_openSignal == null)
            {
                return;
            }
            _openSignal.Fire();
        }
    }
}
