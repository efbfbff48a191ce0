/*
 * Base class for row objects. The default ReadObject uses reflection to set each public property
 * carrying DataStorageMetaInfoAttribute from the row value found under the attribute's Name.
 * Validation, sync and dump are hooks with do-nothing defaults.
 */
using System;
using System.Reflection;
using Amf;
using UnityEngine;

namespace evbenia
{
    public abstract class AbstractStorageData
    {
        protected AbstractStorageData() { }

        /// <summary>
        /// Returns false at the first property that fails; properties set before it keep their new
        /// values.
        /// </summary>
        public virtual bool ReadObject(IDataRow row, DelegateFieldData checkData = null)
        {
            Type thisType = this.GetType();
            foreach (PropertyInfo info in thisType.GetProperties())
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(info, typeof(DataStorageMetaInfoAttribute), false);
                if (attrs.Length == 0)
                    continue;

                DataStorageMetaInfoAttribute meta = attrs[0] as DataStorageMetaInfoAttribute;

                if (meta == null)
                {
                    Debug.LogError(string.Format("Storage data type = {0} not found meta info", thisType.Name));
                    return false;
                }

                try
                {
                    // Needs a row that supports name lookup, such as AmfDataRow; DataRow throws
                    // here, which the catch below turns into a logged false. A null value leaves
                    // the property unchanged.
                    object val = row[meta.Name];
                    if (val != null)
                        info.SetValue(this, val, null);
                }
                catch (Exception)
                {
                    // Also reached when SetValue rejects a value whose type does not match the
                    // property.
                    Debug.LogError(string.Format("Data type: {0}. Check field name: {1} type!!!", thisType.Name, meta.Name));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returning false makes AbstractWriteableStorageData.ReadObject reject the whole row.
        /// </summary>
        public virtual bool CheckValidateData(string fieldName)
        {
            return true;
        }

        public virtual void SyncObject(Amf3Array var)
        {
        }

        public virtual Amf3Array DumpObject()
        {
            return null;
        }
    }
}
