/*
 * Connects a serialized list of uid-tagged buttons to one callback and sets which tabs are
 * selected or visible by uid. Listen must run before taps are reported, and Unlisten removes the
 * listener from each button. SetSwitch, HideSwitches and SetSwitchVisible each walk the whole
 * array, so a uid shared by two tabs affects both.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Widgets
{
    // A row of tabs named by uid: a tap on a tab reports its uid; the switched-on tab is shown selected.
    public class UITabSwitchGroup : MonoBehaviour
    {
        [Serializable]
        public class Tab
        {
            public string Uid;
            public UISimpleButton Button;
        }

        /// <summary>
        /// Starts as an empty array, not null, so on an unconfigured group every loop runs zero
        /// times.
        /// </summary>
        [SerializeField] private Tab[] _tabs = new Tab[0];

        public void Listen(Action<string> onSwitch)
        {
            foreach (var tab in _tabs)
            {
                tab.Button.Listen(onSwitch, tab.Uid);
            }
        }

        public void Unlisten()
        {
            foreach (var tab in _tabs)
            {
                tab.Button.Unlisten();
            }
        }

        public void SetSwitch(string uid)
        {
            foreach (var tab in _tabs)
            {
                // A uid that no tab carries deselects every tab.
                tab.Button.ShowSelect(tab.Uid == uid);
            }
        }

        public void HideSwitches()
        {
            foreach (var tab in _tabs)
            {
                tab.Button.gameObject.SetActive(false);
            }
        }

        public void SetSwitchVisible(string uid, bool visible)
        {
            foreach (var tab in _tabs)
            {
                if (tab.Uid == uid)
                {
                    tab.Button.gameObject.SetActive(visible);
                }
            }
        }
    }
}
