/*
 * Queues experience texts and shows them one at a time, every 0.35 s, in the first inactive Text
 * of a fixed pool. Show queues an entry and starts the coroutine if none is running. Unlisten
 * stops the coroutine and hides the pool but keeps the queue, and Listen restarts the coroutine
 * when entries are still queued.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIExpiriencePanel : MonoBehaviour
    {
        [SerializeField] private Text[] _objects;

        private Coroutine _routine = null;
        private List<string> _list = new List<string>();

        public void Show(string amount)
        {
            // While the panel is inactive in the hierarchy, entries are dropped rather than
            // queued.
            if (!gameObject.activeInHierarchy)
                return;
            
            _list.Add(amount);

            if (_routine != null)
                return;
            
            _routine = StartCoroutine(ShowElement());
        }

        private IEnumerator ShowElement()
        {
            while (_list.Count > 0)
            {
                // When every Text is active, the entry stays queued and is retried after the wait.
                Text text = _objects.FirstOrDefault(f => !f.gameObject.activeSelf);

                if (text != null)
                {
                    text.text = _list[0];
                    text.gameObject.SetActive(true);
                    _list.RemoveAt(0);
                }

                yield return new WaitForSeconds(0.35f);
            }

            // Cleared so that the next Show starts a new coroutine.
            _routine = null;
        }

        public void Listen()
        {
            if (_list.Count == 0)
                return;

            if (gameObject && gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                _routine = StartCoroutine(ShowElement());
            }
        }

        public void Unlisten()
        {
            if (_routine != null)
            {
                // Any exception from StopCoroutine ends Unlisten early and leaves the pool
                // visible.
                try
                {
                    StopCoroutine(_routine);
                    _routine = null;
                }
                catch
                {
                    return;
                }
            }

            foreach (var text in _objects)
            {
                if (text)
                    text.gameObject.SetActive(false);
            }
        }
    }
}
