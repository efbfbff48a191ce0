/*
 * Storage whose rows carry an integer Id and are written back through Writer. maxId tracks the
 * largest Id seen while loading or saving, so MakeNewObject hands out maxId + 1. SaveObject and
 * RemoveObject write inside Begin/Commit and then update the list and indexes. ObjectById searches
 * index 0, so index 0 must be a unique int index on Id. SyncStorage replaces the contents from an
 * AMF3 array, and DumpStorage exports them.
 */
using System.Collections.Generic;
using Amf;

namespace evbenia
{
    public class AbstractWriteableStorage<T> : AbstractDataStorage<T> where T : AbstractWriteableStorageData, new()
    {
        /// <summary>
        /// Largest Id seen; reset to 0 by Clear.
        /// </summary>
        int maxId;
        StorageKeyParser _key = new StorageKeyParser();

        public AbstractWriteableStorage(string key) { _key = new StorageKeyParser(key); }
        /// <summary>
        /// Field initializers run before the base constructor and this body runs after it, so
        /// _tableName and countField are already set when SetIntKey uses them.
        /// </summary>
        public AbstractWriteableStorage() { _key.SetIntKey(_tableName, countField, _isNeedCheckCheaters); }

        private bool _isFixedCheating;

        public override StorageKeyParser GetStorageKey()
        {
            return _key;
        }

        public override bool IsWritable()
        {
            return true;
        }

        public override void Init(IStorageReader reader = null, IStorageReader subStoragesReader = null)
        {
            // Both parameters are ignored; the base Init receives Writer in their place.
            base.Init(Writer);
        }

        public virtual IDataRow WriteObject(T data)
        {
            return (data as AbstractWriteableStorageData).WriteObject();
        }

        protected override void FixedValueCheating(IDataRow value)
        {
            // Only raises a flag; the rewrite happens in StorageLoaded once loading has finished.
            _isFixedCheating = true;
        }

        public override void StorageLoaded()
        {
            if (_isFixedCheating)
            {
                // The flag is cleared before the rewrite, so a second StorageLoaded call does not
                // repeat it.
                _isFixedCheating = false;
                ResaveStorage();
                FixedStorageCheating();
            }
        }

        public override T ReadObject(IDataRow row)
        {
            AbstractStorageGuarder.CheckClass(_tableName);

            T obj = new T();
            // The callback passes CheckField each attributed property's name and short type name,
            // for example "Int32".
            bool res = obj.ReadObject(row, (fieldName, fieldType) =>
                    AbstractStorageGuarder.CheckField(_tableName, fieldName, fieldType));

            // maxId is updated even for rows later rejected, because Id is parsed before
            // validation. Rows with Ids 3, 7 and 5 give maxId 7, so NextId returns 8.
            int OID = obj.Id;
            if (OID > maxId)
                maxId = OID;

            if (res == false)
                obj = null;
            return obj;
        }

        public void SaveObject(T data)
        {
            IDataRow vals = WriteObject(data);
            if (vals != null)
            {
                int iid = data.Id;
                Writer.Begin();
                Writer.SaveObject(_key, iid, vals);
                Writer.Commit();

                // An object not yet found through index 0 is appended, so the indexes must treat
                // UpdateObject on an unknown object as an insert.
                if (ObjectById(iid) == null)
                    objects.Add(data);

                foreach (AbstractStorageIndex<T> index in indexes)
                    index.UpdateObject(data);

                vals = null;

                if (iid > maxId)
                    maxId = iid;
            }
        }

        public void RemoveObject(T data)
        {
            // The built row is only checked for null; the Writer call itself needs just the Id.
            IDataRow vals = WriteObject(data);
            if (vals != null)
            {
                int iid = data.Id;
                Writer.Begin();
                Writer.RemoveObject(_key, iid);
                Writer.Commit();
                foreach (AbstractStorageIndex<T> index in indexes)
                    index.RemoveObject(data);

                // Removes the first reference-equal entry. The break matters: removing during
                // foreach would make the next MoveNext throw.
                foreach (T obj in objects)
                {
                    if (obj == data)
                    {
                        objects.Remove(obj);
                        break;
                    }
                }
                data = null;
                vals = null;
            }
        }

        public override void Clear(bool db = false)
        {
            if (db)
            {
                Writer.Begin();
                // Always removes position 0, since each RemoveObject shrinks objects, until the
                // list is empty.
                while (Size() > 0)
                    RemoveObject(ObjectAt(0));

                Writer.Commit();
                base.Clear();
                Writer.Clear(_key);
            }
            else
                base.Clear();

            // Resetting maxId makes new Ids start again at 1.
            maxId = 0;
        }

        public override void SyncStorage(Amf3Array data)
        {
            // A missing table, or one that is not an Amf3Array, leaves the storage untouched.
            if (!data.AssociativeArray.ContainsKey(_tableName))
                return;

            Amf3Array tbl = data.AssociativeArray[_tableName] as Amf3Array;
            if (tbl == null)
                return;

            // Clear(true) resets maxId, so the entries receive Ids 1, 2, 3 and so on in
            // enumeration order. Id is not attributed, so SyncObject does not replace it.
            Clear(true);
            IEnumerator<KeyValuePair<string, object>> enumerator = tbl.AssociativeArray.GetEnumerator();
            Writer.Begin();
            while (enumerator.MoveNext())
            {
                T obj = MakeNewObject();
                obj.SyncObject((Amf3Array)enumerator.Current.Value);
                SaveObject(obj);
            }
            Writer.Commit();
        }

        public override void DumpStorage(Amf3Array dump)
        {
            Amf3Array tbl = new Amf3Array();
            int i = 0;
            for (int i2 = 0; i2 < objects.Count; i2++)
            {
                T obj = objects[i2];
                // Keys are list positions "0", "1" and so on, not Ids; any existing entry for the
                // table is replaced.
                tbl.AssociativeArray.Add((i++).ToString(), obj.DumpObject());
            }

            dump.AssociativeArray[_tableName] = tbl;
        }

        public int NextId()
        {
            return maxId + 1;
        }

        public T ObjectById(int id)
        {
            // The cast is redundant; this relies on index 0 being a unique int index on Id.
            return (T)SearchItemIntKey(0, id);
        }

        public T MakeNewObject()
        {
            T obj = new T();
            obj.Id = NextId();
            return obj;
        }

        private void ResaveStorage()
        {
            Writer.Begin();
            foreach(T obj in objects)
            {
                // Each object is already in the list, so SaveObject only rewrites it and updates
                // the indexes.
                SaveObject(obj);
            }
            Writer.Commit();
        }
    }
}
