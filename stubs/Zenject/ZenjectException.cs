// Stand-in for Zenject.ZenjectException (Zenject 5): the error thrown for binding, resolving and signal mistakes.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
