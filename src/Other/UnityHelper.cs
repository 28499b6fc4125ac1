using System.Collections;
using UnityEngine;

namespace Other
{
    // A scene object that runs coroutines for plain (non-MonoBehaviour) classes.
    public class UnityHelper : MonoBehaviour
    {
        public Coroutine StartRoutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void StopRoutine(Coroutine routine)
        {
            if (routine != null)
            {
                StopCoroutine(routine);
            }
        }
    }
}
