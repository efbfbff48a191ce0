/*
 * Describes where a storage lives: a table name, an object name and a field list. These come
 * either from a colon-separated key or, via SetIntKey, from a table name plus an integer field
 * count. fieldsCount adds the named and numbered fields together. When SetIntKey asks for
 * checking, a second table name is derived from the first, and having that name is what turns
 * isNeedCheckCheaters on.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace evbenia
{
    public class StorageKeyParser
    {
        public StorageKeyParser() { }
	
		public StorageKeyParser(String key)
		{
			SetKey(key);
		}
		
		public StorageKeyParser(string tbl, int nfields)
		{
			SetIntKey(tbl, nfields);
		}
		
		private void Clear()
		{
			_tbl = string.Empty;
			_obj = string.Empty;
			intFields = 0;
			if (flds != null) flds.Clear();
		}

        private string _tbl = null;
        private string _obj = null;
        private int intFields = 0;
        private List<string> flds = new List<string>();
        private string _tblCheckCheaters = string.Empty;

        public void SetKey(String key)
		{
			Clear();
			
			// An empty key leaves everything cleared, with zero fields.
			if (key.Length == 0) return;
			
			// For example, "units:hero:hp,mp" gives table units, object hero and fields hp and mp.
			// With only two parts, the object name also serves as the field list; with one part,
			// the list holds a single empty name.
			string[] parts = key.Split(':');
			
			_tbl = parts.Length > 0 ? parts[0] : string.Empty;
			_obj = parts.Length > 1 ? parts[1] : string.Empty;
			string fields = parts.Length < 3 ? obj : parts[2];
			flds.AddRange(fields.Split(','));
		}
		
		public void SetIntKey(string tbl, int nfields, bool isNeedCheckCheaters = false)
		{
			Clear();
			_tbl = tbl;
			_obj = string.Empty;
			flds.Clear();
			intFields = nfields;

            if (isNeedCheckCheaters)
            {
                //for save int fields value
                GenerateNameTableCheaters();
            }
		}

        /// <summary>
        /// table name for save secure data
        /// </summary>
        public string tableCheckCheaters { get { return _tblCheckCheaters; } }

        /// <summary>
        /// need table for secure data
        /// </summary>
        public bool isNeedCheckCheaters { get { return !string.IsNullOrEmpty(_tblCheckCheaters); } }

        /// <summary>
        /// name storage (table name)
        /// </summary>
        public string table { get { return _tbl; } }

        /// <summary>
        /// count fields in current storage
        /// </summary>
        public int fieldsCount { get { return flds.Count + intFields; } }
		
		public string Field(int id)
		{
			return flds[id];
		}

        /// <summary>
        /// current id storage
        /// </summary>
        public string obj { get { return _obj; } }

        private void GenerateNameTableCheaters()
        {
            // The name is derived from the table name by ProcessXorASCII, so a given table always
            // maps to the same check table.
            _tblCheckCheaters = EncryptionHelper.Get.ProcessXorASCII(_tbl);
        }

    }
}
