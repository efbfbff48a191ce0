/*
 * Base for data storages, plus helpers for sub-storages. Every storage registers itself with
 * StorageManager when constructed. Init then reads its rows through an IStorageReader, sends rows
 * flagged fixedCheating through the FixedValueCheating hook before RowReaded, loads sub-storages
 * and calls StorageLoaded last. SubStorageMetaInfo describes a child table and how to find a
 * child's parent records.
 */
using System.Collections.Generic;
using evbenia.network;
using UnityEngine;

namespace evbenia {
	
	public abstract class AbstractStorage	{
		#region public methods
		public AbstractStorage() {
			// Registration happens in the base constructor, so it runs before any derived
			// constructor body.
			StorageManager.Get.AddStorage(this);
		}

		protected IStorageWriter Writer { 
			// Always returns writer 0 from StorageManager.
			get { return StorageManager.Get.GetStorageWriter(0); }
		}
		
		public virtual void Init( IStorageReader reader = null, IStorageReader subStoragesReader = null ) {
			StorageKeyParser key = GetStorageKey();
			
			// reader must be non-null whenever GetStorageKey returns a key; a null key skips row
			// reading.
			if (key != null) {
                // Rows are read until ReadNext returns null.
                for (var row = reader.ReadFirst(key); row != null; row = reader.ReadNext()) {
                    if (row.fixedCheating) FixedValueCheating(row);
                    RowReaded(row);
                }
            }
			// Sub-storages use their own reader when one is given, otherwise the main one.
			this.LoadSubstorages(subStoragesReader ?? reader);
			this.StorageLoaded();
		}
		
		public virtual void StorageLoaded() {
			
		}
		
		public virtual void SyncStorage(Amf.Amf3Array data) {
		}
		
		
		public virtual void DumpStorage(Amf.Amf3Array dump){ }

		public abstract void Clear(bool db = false);
		
		public abstract void RowReaded(IDataRow values);
		
		public virtual bool IsWritable() {
			return false;
		}
		
		public virtual bool IsInternal() {
			return false;
		}
		
		public abstract StorageKeyParser GetStorageKey();

		public abstract void LoadSubstorages( IStorageReader reader );
        #endregion
		
		#region private methods
		protected virtual void FixedValueCheating( IDataRow value ) {
			
		}
		
		protected virtual void FixedStorageCheating() {
			//for overrrid
		}
		#endregion

	}

    public class SubStorageMetaInfo {
		public System.Type Type {
			get { return _type; }
		}
		
		public string TableName {
			get { return _tableName;}
		}
		
		public List<AbstractStorageData> GetParents(AbstractStorageData data) {
			List<AbstractStorageData> res;
			// A list finder takes priority. Otherwise the single finder's result is wrapped in a
			// one-element list, which holds null if that finder returns null.
			if ( _parentsFinder != null ) { 
				res = _parentsFinder(data);
			} else { 
				res = new List<AbstractStorageData>();
				res.Add(_parentFinder(data));
			}
			return res;
		}
		
		public string ParentPropertyListDataName {
			get { return _parentPropertyListDataName; }
		}
		
		/// <summary>
		/// Each constructor sets exactly one of the two finders and leaves the other null.
		/// </summary>
		public SubStorageMetaInfo ( string tableName, System.Type type, string parentPropName, ParentsFinderDelegate finder ) {
			_parentPropertyListDataName = parentPropName;
			_parentsFinder = finder;
			_parentFinder = null;
			_type = type;
			_tableName = tableName;
		}
		
		public SubStorageMetaInfo ( string tableName, System.Type type, string parentPropName, ParentFinderDelegate finder ) {
			_parentPropertyListDataName = parentPropName;
			_parentsFinder = null;
			_parentFinder = finder;
			_type = type;
			_tableName = tableName;
		}
		private string _parentPropertyListDataName;
		private ParentsFinderDelegate _parentsFinder;
		private ParentFinderDelegate _parentFinder;
		private System.Type _type;
		private string _tableName;
    }
	
	public class SubStorage<T> : List<T> {
		#region public methods
		public SubStorage() {
			RemoveAll();
		}
		
		public new void RemoveAll() {
			// Removing items while looping over a copied array avoids changing the list being
			// enumerated; Clear then empties whatever remains.
			foreach ( T element in this.ToArray() ) { 
				Remove(element);
			}
			Clear();	
		}	
		#endregion
	}
}
