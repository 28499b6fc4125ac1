using Acme.Gui.Interfaces;
using ModestTree;
using Other.UISupport;
using Survival.Scales.DataBase;
using Survival.Scales.UI;
using UnityEngine;
using Zenject;

namespace Survival.Scales
{
    public class EffectPanelManager : IHud, IPanel
    {
        private readonly UiEffectPanel _view;
        private readonly DiContainer _di;

        public EffectPanelManager(UiEffectPanel uiEffectPanel, DiContainer di)
        {
            _view = uiEffectPanel;
            _di = di;
        }

        public string Uid => "EffectPanelManager";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Keeps the panel at sibling index 1, which fixes its draw order among the parent's
            // children.
            _view.transform.SetSiblingIndex(1);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public void AddEffect(string uid, EffectViewData view, string hintKey)
        {
            // The background is applied even when there is no icon.
            SetBackground(view.Background);

            string icon = view.Icon.Image;
            // An effect without an icon adds nothing to the panel.
            if (icon.IsEmpty())
            {
                return;
            }
            Sprite sprite = UIAtlases.GetSprite(icon);

            var fill = view.Icon.Fill;

            _view.AddEffect(uid, sprite, fill, _di, hintKey);
        }

        public void ChangeEffect(string uid, EffectViewData view, string hintKey)
        {
            SetBackground(view.Background);

            string icon = view.Icon.Image;
            // Changing to an empty icon removes the effect's item.
            if (icon.IsEmpty())
            {
                _view.ClearEffect(uid);
                return;
            }
            Sprite sprite = UIAtlases.GetSprite(icon);

            var fill = view.Icon.Fill;

            _view.ChangeEffect(uid, sprite, fill, hintKey);
        }

        public void RemoveEffect(string uid)
        {
            // The background is shared, so removing any effect clears it.
            _view.ClearBackground();
            _view.ClearEffect(uid);
        }

        private void SetBackground(ViewData background)
        {
            string path = background.Image;
            // An empty path leaves the current background in place.
            if (path.IsEmpty())
            {
                return;
            }
            var fill = background.Fill;
            Sprite sprite = UIAtlases.GetSprite(path);
            _view.SetBackGround(sprite, fill);
        }
    }
}
