/*
 * Base for indexes where one key can find several objects, and where one key value can be kept out
 * of the index.
 */
using System.Collections.Generic;

namespace evbenia
{
    public abstract class AbstractIndex<T, K> : AbstractStorageIndex<T> where T : class
    {
        protected bool hasExclusion = false;
        protected K exclusion;
        public abstract List<T> Search(List<T> objects, K key);
    }
}
