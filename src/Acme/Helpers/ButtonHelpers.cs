/*
 * Extension methods that attach a click callback to a Button or clear every listener on it,
 * including ones not added here.
 */
using System;
using UnityEngine.UI;

namespace Acme.Helpers
{
    public static class ButtonHelpers
    {
        public static void ListenClick(this Button button, Action onClick)
        {
            button.onClick.AddListener(() => onClick());
        }

        public static void UnlistenAll(this Button button)
        {
            button.onClick.RemoveAllListeners();
        }
    }
}
