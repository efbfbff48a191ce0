/*
 * Base for indexes where a key finds at most one object, or null when nothing matches.
 */
using System.Collections.Generic;

namespace evbenia
{
    public abstract class AbstractUniqueIndex<T,K> : AbstractStorageIndex<T> where T : class
    {
        public abstract T Search(List<T> objects, K key);
    }
}
