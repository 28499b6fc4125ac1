// Stand-in for UnityEngine.Assertions (Unity engine). The game only names the namespace in `using` lines and calls
// nothing in it, so only AssertionException is kept, for the namespace to exist.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + " " + userMessage)
        {
        }
    }
}
