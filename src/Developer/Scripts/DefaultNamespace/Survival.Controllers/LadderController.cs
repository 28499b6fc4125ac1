/*
 * Trigger volume that calls EnterLadder and ExitLadder on the Movement component of a collider
 * tagged Player as it enters and leaves. When disabled or destroyed, it calls ExitLadder on the
 * last player it saw.
 */
using UnityEngine;
using TComponent = Survival.Views.Movement;

namespace Survival.Controllers
{
    public class LadderController : MonoBehaviour
    {
        private TComponent _player;

        private void OnTriggerEnter(Collider other)
        {
            // Unity still delivers trigger callbacks to disabled behaviours, hence the explicit
            // enabled check.
            if (!enabled)
            {
                return;
            }
            if (other.CompareTag("Player"))
            {
                _player = other.GetComponent<TComponent>();
                _player.EnterLadder(gameObject);
            }
        }
        
        private void OnTriggerExit(Collider other)
        {
            if (!enabled)
            {
                return;
            }
            if (other.CompareTag("Player"))
            {
                _player = other.GetComponent<TComponent>();
                _player.ExitLadder(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (_player)
            {
                _player.ExitLadder(gameObject);
            }
        }

        private void OnDisable()
        {
            OnDestroy();
        }
    }
}
