/*
 * Creates the push controller and rebroadcasts notification clicks through static callbacks, so
 * any code can react to an opened push without holding this instance; with no subscriber a click
 * is only logged.
 */
using System;
using UnityEngine;

namespace Push.Local
{
    public class PushManager
    {
        public readonly IPushController Controller;

        public static Action<string> OnFirebaseOpened;
        public static Action<int> OnLocalOpened;

        public PushManager()
        {
            Controller = new LocalPushController(OnLocalPushClicked, OnFirebasePushClicked);
     
        }
        
        public void OnLocalPushClicked(int id)
        {
            Debug.Log("[PushManager]: OnLocalPushClicked = " + id);
            
            if (OnLocalOpened != null)
            {
                OnLocalOpened(id);
            }
        }
        
        public void OnFirebasePushClicked(string extra)
        {
            Debug.Log("[PushManager]: OnFirebasePushClicked = " + extra);
            
            if (OnFirebaseOpened != null)
            {
                OnFirebaseOpened(extra);
            }
        }
    }
}
