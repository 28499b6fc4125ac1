// Stand-in for UnityEngine.MissingReferenceException (Unity engine).
using System;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
