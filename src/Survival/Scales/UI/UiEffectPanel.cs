/*
 * Lays out effect views under a group transform and manages an optional background image.
 * ChangeEffect and ClearEffect match the first view whose uid has the same text before the first
 * dot, not only an exact uid. AddEffect instantiates the prefab, sets the hint key on its
 * HintStatusComponent and runs container injection on it.
 */
namespace Survival.Scales.UI
{
    using Acme.Gui.Abstractions;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class UiEffectPanel : AbstractPanel
    {
        [SerializeField] private Transform _group;
        [SerializeField] private Image _background;
        [SerializeField] private UiEffect _effectPrefab;

        private List<UiEffect> _effects = new List<UiEffect>();

        public void SetBackGround(Sprite image, float alpha)
        {
            // An alpha below 0.01 hides the background instead of drawing a nearly invisible
            // image.
            if (alpha < 0.01)
            {
                ClearBackground();
                return;
            }

            _background.sprite = image;
            var color = _background.color;
            color.a = alpha;
            _background.color = color;
            _background.enabled = true;
        }

        public void ClearBackground()
        {
            _background.enabled = false;
        }

        /// <summary>
        /// There is no check for an existing view with the same head, so each call adds another
        /// view.
        /// </summary>
        public void AddEffect(string uid, Sprite icon, float fill, DiContainer di, string hintKey)
        {
            var effect = Instantiate(_effectPrefab, _group);
            effect.Initialize(uid, icon, fill);
            var hint = effect.GetComponent<Views.HintStatus.HintStatusComponent>();
            hint.SetUid(hintKey);
            di.InjectGameObject(hint.gameObject);
            _effects.Add(effect);
        }

        public void ChangeEffect(string uid, Sprite icon, float fill, string hintKey)
        {
            var effect = _effects.Find((e) => GetHead(e.Uid) == GetHead(uid));
            if (effect == null)
            {
                return;
            }
            // The hint key is updated before the view plays its change animation.
            effect.GetComponent<Views.HintStatus.HintStatusComponent>().SetUid(hintKey);
            effect.Change(uid, icon, fill);
        }

        public void ClearEffect(string uid)
        {
            var effect = _effects.Find((e) => GetHead(e.Uid) == GetHead(uid));
            if (effect == null)
            {
                return;
            }

            // The view leaves the list at once, but its object is destroyed one second later,
            // which gives the Off trigger time to play.
            effect.Off();
            _effects.Remove(effect);
            Destroy(effect.gameObject, 1);
        }

        private string GetHead(string uid)
        {
            return uid.Split('.')[0];
        }
    }
}
