/*
 * Unique index that stores nothing: it scans the caller's list with the subclass predicate Check,
 * so adding, removing, updating and clearing have nothing to do.
 */
using System.Collections.Generic;

namespace evbenia
{
    public abstract class CheckUniqueIndex<T,K> : AbstractUniqueIndex<T, K> where T : class
    {
        public abstract bool Check(T data, K value);

        public override void AddObject(T data)
        {
        }

        public override void RemoveObject(T data)
        {
        }
        public override void UpdateObject(T data)
        {
        }

        /// <summary>
        /// Returns the first object in list order for which Check holds, or null if none does. The
        /// cost grows with the list length, and a null list throws.
        /// </summary>
        public override T Search(List<T> objects, K key)
        {
            foreach (var item in objects)
            {
                if (Check(item as T, key))
                {
                    return item as T;
                }
            }
            return null;
        }
        public override void Clear(){
        }
    }
}
