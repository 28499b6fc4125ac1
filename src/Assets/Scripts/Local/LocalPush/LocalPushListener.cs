/*
 * MonoBehaviour that receives push-click events as string messages and raises them through its two
 * callback fields, which stay null until someone assigns them.
 */
using System;
using UnityEngine;

namespace Push.Local
{
    public class LocalPushListener : MonoBehaviour
    {
        public Action<int> OnLocalPushClicked;
        public Action<string> OnFirebasePushClicked;

        private static LocalPushListener _instanceSdk;

        public void Awake()
        {
            // Only the first instance survives: it takes the fixed name PushListener, is hidden
            // from the hierarchy and is kept across scene loads, while any later instance destroys
            // its own GameObject.
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                gameObject.name = "PushListener";
                gameObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void PUSHED_LOCAL(string pushId)
        {
            // Int32.Parse throws on a non-numeric id, so in that case the callback is never
            // reached.
            var id = Int32.Parse(pushId);
            Debug.Log("[DTS] Info: onPushLocalRecieve: Notification with id [" + id + "]");
            if (OnLocalPushClicked != null)
            {
                OnLocalPushClicked.Invoke(id);
            }
        }
        
        public void PUSHED_FIREBASE(string extra)
        {
            Debug.Log("[DTS] Info: onPushFirebaseRecieve: Notification with extra [" + extra + "]");
            if (OnFirebasePushClicked != null)
            {
                OnFirebasePushClicked.Invoke(extra);
            }
        }
    }
}
