using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    // The interface's sprites by name and small UI helpers. There is no art here: a sprite is a blank one
    // that carries the asked name, made once and kept.
    public static class UISupport
    {
        private static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public static Sprite GetSprite(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (!_sprites.TryGetValue(name, out var sprite) || sprite == null)
            {
                var texture = new Texture2D(1, 1);
                texture.name = name;
                sprite = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                _sprites[name] = sprite;
            }

            return sprite;
        }

        public static void SetSprite(this Image image, string name)
        {
            if (image != null)
            {
                image.sprite = GetSprite(name);
            }
        }

        public static Tweener DoAlpha(this CanvasGroup group, float alpha, float duration)
        {
            return group.DOFade(alpha, duration);
        }
    }
}
