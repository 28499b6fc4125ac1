// Stand-in for UnityEngine.MissingReferenceException and MissingComponentException (Unity engine).
using System;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }
}
