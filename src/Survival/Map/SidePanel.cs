/*
 * Panel that builds a row of social buttons from settings and forwards their clicks to a single
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using Acme.Gui.Abstractions;
using Other;

namespace Survival.Map
{
    public class SidePanel : AbstractPanel
    {
        [SerializeField] private SocialButton _prefab;
        [SerializeField] private Transform _container;

        private readonly List<SocialButton> _socials = new List<SocialButton>();

        public void Construct(List<SocialButton.Settings> list)
        {
            foreach (var settings in list)
            {
                // Each call appends new buttons under the container without removing earlier ones.
                // Keeping them in the list lets Listen and Unlisten reach all of them.
                var button = Instantiate(_prefab, _container, false);
                button.Set(settings);
                _socials.Add(button);
            }
        }

        public void Listen(System.Action<SocialButton.Settings> onSocial)
        {
            foreach (var button in _socials)
            {
                button.Listen(onSocial);
            }
        }

        public override void Unlisten()
        {
            foreach (var button in _socials)
            {
                button.Unlisten();
            }
        }

        public void SetBack(bool value)
        {
        }
    }
}
