/*
 * Name-keyed IDataRow over one AMF3 associative array; positional access always throws.
 * AmfStorageReader reuses one instance and swaps in each row through SetRow.
 */
using System;
using Amf;
using UnityEngine;

namespace evbenia
{
    public class AmfDataRow : IDataRow
    {
        Amf3Array _row = new Amf3Array();
        public AmfDataRow() { }
        public void SetRow(Amf3Array row) { _row = row; }
        public object this[string key]
        {
            get
            {
                // A missing key is logged and returns null, which AbstractStorageData.ReadObject
                // treats as leaving that property unchanged.
                if (_row.AssociativeArray.ContainsKey(key) == false)
                {
                    Debug.LogWarning("Can't get key from row.AssociativeArray: " + key);
                    return null;
                }
                return _row.AssociativeArray[key];
            }
        }

        public object GetValue(int id)
        {
            throw new Exception(string.Format("{0}. Not supported by this type of IdataRow", GetType().Name));
        }

        public object this[int id]
        {
            get { throw new Exception(string.Format("{0}. Not supported by this type of IdataRow", GetType().Name)); }
        }

        public bool fixedCheating
        {
            get;
            set;
        }
    }
}
