/*
 * What an item builds: the name of an element.
 */
using System;

namespace Things.Models
{
    [Serializable]
    public class OnBuild
    {
        public string Element;
    }
}
