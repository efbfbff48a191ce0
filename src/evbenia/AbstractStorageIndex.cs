/*
 * Contract for indexes over a storage's objects: storages call AddObject on load, UpdateObject
 * after save, RemoveObject on removal, and Clear.
 */
namespace evbenia
{
    public abstract class AbstractStorageIndex<T>
        where T : class
    {
        public abstract void AddObject(T data);
        public abstract void RemoveObject(T data);
        public abstract void UpdateObject(T data);

        public abstract void Clear();

        protected AbstractStorageIndex() { }
    }
}
