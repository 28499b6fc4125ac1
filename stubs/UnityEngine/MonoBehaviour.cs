// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines and Invoke, run by PlayerLoop.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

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

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(methodName);
            if (m == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }

            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            Coroutine c = StartCoroutine(routine);
            if (c != null) c._methodName = methodName;
            return c;
        }

        public void StopCoroutine(Coroutine routine) => PlayerLoop.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopCoroutines(this, c => c._routine == routine);
        public void StopCoroutine(string methodName) => PlayerLoop.StopCoroutines(this, c => c._methodName == methodName);
        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => PlayerLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => PlayerLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => PlayerLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => PlayerLoop.IsInvoking(this, methodName);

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
