/*
 * Generic in-memory table of T rows. The constructor reads the table name and flag from the
 * DataStorageMetaInfoAttribute on the concrete storage class, then counts T's attributed
 * properties. Each incoming row goes through RowReaded: it is turned into a T by ReadObject,
 * appended to objects, pushed into every registered index, and passed to the ObjectReaded hook.
 * Lookups use indexes by their registration position. LoadSubstorages reads each registered
 * sub-storage table and attaches every child row to list properties on its parent objects.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Amf;

namespace evbenia
{
    public abstract class AbstractDataStorage<T> : AbstractStorage where T : AbstractStorageData, new()
    {
        /// <summary>
        /// Number of leading attributed properties of T, counted in InitTableName; the writeable
        /// storage passes it to its key.
        /// </summary>
        protected int        countField;
        protected string     _tableName;
        protected bool       _isNeedCheckCheaters;

        /// <summary>
        /// Rows in load and insert order; ObjectAt and GetEnumerator work on this list.
        /// </summary>
        protected List<T> objects = new List<T>();
        protected List<AbstractStorageIndex<T>> indexes = new List<AbstractStorageIndex<T>>();
        protected List<SubStorageMetaInfo> listSubStoragesInfo = new List<SubStorageMetaInfo>(); 
        /// <summary>
        /// GetType() inside InitTableName gives the concrete derived class, so a storage class
        /// without the attribute throws as soon as it is constructed.
        /// </summary>
        public AbstractDataStorage () { InitTableName(); }

        /// <summary>
        /// Получить имя таблицы, хранимой в хранилище
        /// </summary>
        public string TableName { get { return _tableName; } }

        private void InitTableName()
        {
            Type t = GetType();
            // With inherit set to false, the attribute must sit on the concrete class itself, not
            // on a base class.
            Attribute[] attrs = Attribute.GetCustomAttributes(t, typeof(DataStorageMetaInfoAttribute), false);
            if (attrs.Length == 0)
                throw new Exception(string.Format("For storage {0} needs set table name in class attr [NameField(\"NameTable\")]", t.Name));
            _tableName = ((DataStorageMetaInfoAttribute)attrs[0]).Name;
            _isNeedCheckCheaters = ((DataStorageMetaInfoAttribute)attrs[0]).isNeedCheckCheaters;

            countField = 0;
            // Counting stops at the first property without the attribute, in the order
            // GetProperties returns them. For example, A (attributed), B (not), C (attributed)
            // gives countField 1.
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                attrs = Attribute.GetCustomAttributes(p, typeof(DataStorageMetaInfoAttribute), false);
                if (attrs.Length == 0)
                    break;
                countField++;
            }
        }

        /// <summary>
        /// Метод вызывается перед записью в хранилище, в нём должна быть возвращена 
        /// информация о каком хранилище идёт запись
        /// </summary>
        /// <returns>Информация о записи</returns>
        public override StorageKeyParser GetStorageKey()
        {
            return new StorageKeyParser(_tableName);
        }

        /// <summary>
        /// Builds T through its parameterless constructor and lets it fill itself from the row.
        /// Overrides may return null to drop the row.
        /// </summary>
        public virtual T ReadObject(IDataRow row)
        {
            T obj = new T();
            obj.ReadObject(row);
            return obj;
        }

        /// <summary>
        /// A null result is skipped entirely: it is not stored, not indexed, and the hook is not
        /// called.
        /// </summary>
        public override void RowReaded(IDataRow row)
        {
            T obj = ReadObject(row);
            if (obj != null)
            {
                objects.Add(obj);
                foreach (AbstractStorageIndex<T> index in indexes)
                    index.AddObject(obj);

                ObjectReaded(obj);
            }
        }

        public virtual void ObjectReaded(T obj)
        {
        }

        public int Size() { return objects.Count; }

        /// <summary>
        /// id is a position in objects, not the object's Id; an out-of-range value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public T ObjectAt(int id)
        {
            return objects[id]; 
        }

        /// <summary>
        /// Changing objects while this enumerator is in use makes its next MoveNext throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        /// <summary>
        /// The db flag has no effect at this level. Indexes are cleared together with the list so
        /// that neither keeps references the other has dropped.
        /// </summary>
        public override void Clear(bool db = false)
        {
            foreach (AbstractStorageIndex<T> index in indexes)
                index.Clear();

            objects.Clear();
        }

        /// <summary>
        /// Registration order sets the integer handles used by GetIndex and the Search methods.
        /// </summary>
        protected void AddIndex(AbstractStorageIndex<T> index)
        {
            indexes.Add(index);
        }

        public AbstractStorageIndex<T> GetIndex(int index)
        {
            return indexes[index];
        }

        public T SearchItem<K> (int index, K key)
        {
            // The index at that position must be an AbstractUniqueIndex<T, K>; otherwise the
            // as-cast yields null and the Search call throws NullReferenceException.
            AbstractUniqueIndex<T, K> ukey = indexes[index] as AbstractUniqueIndex<T, K>;
            return ukey.Search(objects, key);
        }


        /// <summary>
        /// Non-generic shortcuts for int, string and float keys; they have the same precondition on
        /// the index type.
        /// </summary>
        public T SearchItemIntKey(int index, int key)
        {
            AbstractUniqueIndex<T, int> ukey = indexes[index] as AbstractUniqueIndex<T, int>;
            return ukey.Search(objects, key);
        }

        public T SearchItemStringKey(int index, string key)
        {
            AbstractUniqueIndex<T, string> ukey = indexes[index] as AbstractUniqueIndex<T, string>;
            return ukey.Search(objects, key);
        }

        public T SearchItemFloatKey(int index, float key) {
            AbstractUniqueIndex<T, float> ukey = indexes[index] as AbstractUniqueIndex<T, float>;
            return ukey.Search(objects, key);
        }

        /// <summary>
        /// Returns every match through a non-unique AbstractIndex&lt;T, K&gt; at that position.
        /// </summary>
        public List<T> SearchList<K>(int index, K key)
        {
            AbstractIndex<T, K> ukey = indexes[index] as AbstractIndex<T, K>;
            return ukey.Search(objects, key);
        }

        protected void AddSubStorageInfo(SubStorageMetaInfo info)
        {
            listSubStoragesInfo.Add(info);
        }

        public override void LoadSubstorages(IStorageReader reader)
        {
            // Sub-storages are read in registration order, all through the same reader.
            for (int i = 0; i < listSubStoragesInfo.Count; i++)
            {
                SubStorageMetaInfo info = listSubStoragesInfo[i];
                ReadSubStorage(reader, info);
            }
        }

        public void ReadSubStorage(IStorageReader reader, SubStorageMetaInfo info)
        {
            // Only a public parameterless constructor is found; a child type without one is
            // skipped with no message.
            ConstructorInfo cinfo = info.Type.GetConstructor(Type.EmptyTypes);
            if (cinfo == null)
                return;

            StorageKeyParser key = new StorageKeyParser(info.TableName);
            // Uses the reader's single cursor: ReadFirst positions it on the child table, and
            // ReadNext advances it until it returns null.
            for (IDataRow row = reader.ReadFirst(key); row != null; row = reader.ReadNext())
            {
                // A new instance is built for each row, because each one is added by reference to
                // its parents' lists.
                AbstractStorageData data = (AbstractStorageData)cinfo.Invoke(new object[] { });
                data.ReadObject(row);
                // A child row can belong to several parents and is added to each one.
                List<AbstractStorageData> parents = info.GetParents(data);

                for (int iParent = 0; iParent < parents.Count; iParent++)
                {
                    AbstractStorageData parent = parents[iParent];

                    // The parent must expose a public property named ParentPropertyListDataName
                    // whose getter returns an IList.
                    PropertyInfo pinfo = (parent == null) ? null : parent.GetType().GetProperty(info.ParentPropertyListDataName);
                    IList dataList = (pinfo == null) ? null : pinfo.GetGetMethod().Invoke(parent, null) as IList;
                    if (parent != null && dataList != null)
                        dataList.Add(data);
                    else
                    {
                        // A null parent, a missing property or a non-IList value only skips that
                        // parent; the loop moves on to the next parent and row.
                        Debug.LogWarning(string.Format("{0}. INTEGRITY ERROR LOADING SUBSTORAGE. DATA TYPE {1}", GetType().Name, data.GetType().Name));
                    }
                }
            }
        }
    }
}
