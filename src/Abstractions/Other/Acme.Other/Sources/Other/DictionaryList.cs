/*
 * Maps each key to a list of values. Add creates the list on the first value for a key. Remove
 * drops the key once its list is empty, so these two methods never leave a key holding an empty
 * list. The indexer, key and value views and the enumerator expose the underlying Dictionary
 * directly.
 */
using System.Collections.Generic;

namespace Other
{
    public class DictionaryList<T,U> {
		
        private Dictionary<T,List<U>> _dictionary;
 
        public DictionaryList()
        {
            _dictionary = new Dictionary<T, List<U>>();
        }
 
        public List<U> this[T key]
        {
            // Throws KeyNotFoundException for a missing key; callers check ContainsKey first.
            get { return _dictionary[key]; }
            set { _dictionary[key] = value; }
        }
		
        public Dictionary<T, List<U>>.KeyCollection Key
        {
            get { return _dictionary.Keys; }
        }
		
        public Dictionary<T, List<U>>.ValueCollection Values
        {
            get { return _dictionary.Values; }
        }
	
        public void Add(T key, U value)
        {
            if(_dictionary.ContainsKey(key))
            {
                _dictionary[key].Add(value);
            }
            else
            {
                _dictionary.Add(key, new List<U>{value});
            }
        }

        public void Remove(T key, U value)
        {
            // Throws KeyNotFoundException when the key is absent. Removing a value the list lacks
            // leaves the list as it was.
            var list = _dictionary[key];
            list.Remove(value);
            if (list.Count == 0)
            {
                _dictionary.Remove(key);		
            }
        }
		
        /// <summary>
        /// Returning the Dictionary enumerator lets foreach walk KeyValuePair&lt;T,
        /// List&lt;U&gt;&gt; entries directly.
        /// </summary>
        public Dictionary<T, List<U>>.Enumerator GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        public bool ContainsKey(T key)
        {
            return _dictionary.ContainsKey(key);
        }

    }		
}
