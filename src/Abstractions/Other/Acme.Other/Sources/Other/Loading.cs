/*
 * Shows a loading overlay while the injected LevelManager loads a scene asynchronously, then hides
 * it. Run reparents the overlay under the HUD controller when both it and a HudPanelView exist,
 * and otherwise under the HUD interface. It then resets scale and position and activates the
 * overlay. A coroutine waits on the load and calls Stop. If the app resumes from pause while the
 * overlay is still active, it is hidden 12 seconds later.
 */
using System.Collections;
using Acme.Gui;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using LoadLevelManager;


namespace Other
{
    public class Loading : MonoBehaviour
    {
        [Inject] private LevelManager _levelManager;
        
        public void LoadScene(string name)
        {
            Run();
            StartCoroutine(LoadLevel(name));
        }
        
        private IEnumerator LoadLevel(string name)
        {
            var async = _levelManager.LoadAsyncScene(name);
            // Stop runs only once the yield on the load operation completes.
            yield return async;
            Stop();
        }

        public void Run()
        {
            SetCurrentCanvas();
            // SetParent keeps the world transform by default, which alters local scale and
            // position under the new parent, so both are reset here.
            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(true);
        }

        public void Stop()
        {
            // Unity's overloaded null check is false for a destroyed component, so a late Stop
            // after a scene change does nothing.
            if (this != null && gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }

        private void SetCurrentCanvas()
        {
            var hudInterface = FindObjectOfType<UIHudInterface>();
            var hudController = FindObjectOfType<UIHudController>();
            var hud = FindObjectOfType<Survival.Views.HudPanelView>();
            if (hudController && hud)
            {
                transform.SetParent(hudController.transform);
            }
            else if (hudInterface)
            {
                transform.SetParent(hudInterface.transform);
            }
            // If no HUD object is found the current parent is kept, and the overlay only moves to
            // the end of its siblings.
            transform.SetAsLastSibling();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            Debug.Log("********************* APP PAUSE = " + pauseStatus);
            if (!pauseStatus && 
                gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                StartCoroutine(OnStop());
            }
        }

        private IEnumerator OnStop()
        {
            yield return new WaitForSeconds(12f);
            Stop();
        }
    }
}
