/*
 * Keeps two layers of sky renderers. Show sets the alpha of the plain clouds at once. Update eases
 * the alpha of the rain clouds toward 1 or 0, at the rate that ShowRainClouds sets. Both go
 * through SetAlpha, which writes the alpha into each renderer's material and turns the renderer
 * off at zero.
 */
using UnityEngine;

namespace Other.WorldTime
{
    // The sky's clouds. The sun sets their density (Show) and starts and ends the rain, whose clouds and drops
    // fade in and out over the given time.
    public class Clouds : MonoBehaviour
    {
        [SerializeField] private Renderer[] _clouds = new Renderer[0];
        [SerializeField] private Renderer[] _rainClouds = new Renderer[0];
        [SerializeField] private ParticleSystem _rain;

        private bool _isRain;
        private float _rainAmount;
        private float _rainSpeed;

        public bool IsRain()
        {
            return _isRain;
        }

        public void Show(bool show, float density)
        {
            SetAlpha(_clouds, show ? Mathf.Clamp01(density) : 0f);
        }

        public void ShowRainClouds(bool show, float duration)
        {
            _isRain = show;
            // A rate per second, so a full fade from 0 to 1 takes duration seconds; for example, a
            // duration of 5 gives 0.2 per second. A zero or negative duration gives MaxValue, so
            // the next Update jumps straight to the target.
            _rainSpeed = duration > 0f ? 1f / duration : float.MaxValue;
            // The flag and the rate are set before this check, so the rain clouds still fade when
            // there is no rain particle system.
            if (_rain == null)
            {
                return;
            }

            if (show)
            {
                _rain.Play();
            }
            else
            {
                _rain.Stop();
            }
        }

        private void Update()
        {
            var target = _isRain ? 1f : 0f;
            // An exact comparison works because MoveTowards lands exactly on the target; once it
            // is there, the renderers are not touched again each frame.
            if (_rainAmount == target)
            {
                return;
            }

            _rainAmount = Mathf.MoveTowards(_rainAmount, target, _rainSpeed * Time.deltaTime);
            SetAlpha(_rainClouds, _rainAmount);
        }

        private static void SetAlpha(Renderer[] renderers, float alpha)
        {
            if (renderers == null)
            {
                return;
            }

            foreach (var renderer in renderers)
            {
                if (renderer == null || renderer.material == null)
                {
                    continue;
                }

                var color = renderer.material.color;
                color.a = alpha;
                renderer.material.color = color;
                // A fully transparent cloud is switched off instead of being drawn invisibly.
                renderer.enabled = alpha > 0f;
            }
        }
    }
}
