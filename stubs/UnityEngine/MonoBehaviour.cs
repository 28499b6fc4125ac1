// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines and Invoke, run by PlayerLoop.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (_gameObject == null || !_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }

            var c = new Coroutine(this, routine, null);
            PlayerLoop.AddCoroutine(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => PlayerLoop.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopCoroutines(this, c => c._routine == routine);
        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this, c => true);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoop.CancelInvoke(this, null);

        internal MethodInfo FindMethod(string methodName)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m != null) return m;
            }

            return null;
        }
    }
}
