/*
 * Pauses the city ambience AudioSource when the injected Pause signal carries true and resumes it
 * on false, subscribing once in Start.
 */
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Other
{
    public class CitySounds : MonoBehaviour
    {
        [Inject] private Pause _onPause;
        [SerializeField] private AudioSource _cityAudioSource;
        private void Start()
        {
            _onPause.Listen(b =>
            {
                if (b)
                {
                    _cityAudioSource.Pause();
                }
                else
                {
                    _cityAudioSource.UnPause();
                }
            });
        }
    }
}
