/*
 * Attribute placed on storage classes to give the table name and flag, and on data properties to
 * give the field name used in rows and AMF arrays.
 */
using System;
using UnityEngine;

namespace evbenia
{
    public class DataStorageMetaInfoAttribute : Attribute
    {
        public DataStorageMetaInfoAttribute(string name, bool isNeedCheckCheaters = false)
        {
            Name = name;
            this.isNeedCheckCheaters = isNeedCheckCheaters;
        }
        public string Name { get; private set; }
        public bool isNeedCheckCheaters { get; private set; }
    }
}
