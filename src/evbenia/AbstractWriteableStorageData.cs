/*
 * Row object with an integer Id that converts itself to and from positional string rows and AMF3
 * arrays, using reflection over properties marked with DataStorageMetaInfoAttribute. WriteObject
 * and ReadObject both depend on the order GetProperties returns. WriteObject emits property values
 * only, because the storage passes the Id separately. ReadObject expects the Id in column 0 and
 * the values from column 1 on.
 */
using System;
using System.Reflection;
using UnityEngine;
using Amf;

namespace evbenia
{
    public abstract class AbstractWriteableStorageData : AbstractStorageData
    {
        private int _id;

        protected AbstractWriteableStorageData()
        {
        }

        /// <summary>
        /// Id has no attribute, so WriteObject, SyncObject and DumpObject all leave it out.
        /// </summary>
        public int Id { get { return _id; } set { _id = value; } }

        public IDataRow WriteObject()
        {
            DataRow row = new DataRow();

            Type thisType = this.GetType();
            foreach (PropertyInfo info in thisType.GetProperties())
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(info, typeof(DataStorageMetaInfoAttribute), false);
                if (attrs.Length == 0)
                    continue;
                // String.Format writes null as an empty string and formats numbers with the
                // current culture.
                row.AddValue(String.Format("{0}", info.GetGetMethod().Invoke(this, null)));
            }
            return row;
        }

        override public bool ReadObject(IDataRow row, DelegateFieldData checkData = null)
        {
            // Column 0 must hold an int string; a null or unparseable value throws out of this
            // method.
            _id = int.Parse(row[0] as string);
            Type thisType = this.GetType();
            PropertyInfo[] infos = thisType.GetProperties();
            int i = 1;

            foreach (PropertyInfo info in infos)
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(info, typeof(DataStorageMetaInfoAttribute), false);
                if (attrs.Length == 0)
                    continue;
                if (checkData != null)
                    checkData(info.Name, info.PropertyType.Name);

                // i advances only for attributed properties, so columns follow their order.
                object vall = row[i++];
                // For non-string properties an empty string becomes the type's default instance,
                // for example int becomes 0. The cast expects every column to be a string.
                if (info.PropertyType != typeof(string) && string.IsNullOrEmpty((string)vall))
                    vall = Activator.CreateInstance(info.PropertyType);
                // Converts, for example, "42" into an int 42; a failed conversion throws out of
                // this method.
                info.SetValue(this, Convert.ChangeType(vall, info.PropertyType), null);
                // Validation runs after each property is set; a failure returns at once and leaves
                // the remaining properties unread.
                if (CheckValidateData(info.Name) == false)
                {
                    Debug.LogError(String.Format("Storage field {0}.{1} = {2} for object {3} VALIDATION FAILED", thisType.Name, info.Name, vall, Id));
                    return false;
                }
            }
            return true;
        }

        override public void SyncObject(Amf3Array var)
        {
            Type thisType = this.GetType();
            foreach(PropertyInfo info in thisType.GetProperties())
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(info, typeof(DataStorageMetaInfoAttribute), false);
                if (attrs.Length == 0)
                    continue;
                // The AMF key is the attribute's Name, not the property name.
                string str = (attrs[0] as DataStorageMetaInfoAttribute).Name;
                try
                {
                    // AMF3 carries longs and floats as doubles: convert back to the property's type.
                    object value = var.AssociativeArray[str];
                    // A missing key throws KeyNotFoundException, which is logged below before the
                    // next property is processed. Values that are not IConvertible, such as nested
                    // arrays, are assigned unchanged.
                    info.SetValue(this, value is IConvertible ? Convert.ChangeType(value, info.PropertyType) : value, null);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(String.Format("Error synk field: {0}, in object field not found! Error: {1}", str, e.Message));
                }
                
            }
        }

        override public Amf3Array DumpObject()
        {
            Amf3Array var = new Amf3Array();

            Type thisType = this.GetType();
            foreach (PropertyInfo info in thisType.GetProperties())
            {
                Attribute[] attrs = Attribute.GetCustomAttributes(info, typeof(DataStorageMetaInfoAttribute), false);
                if (attrs.Length == 0)
                    continue;
                // Add throws if two properties share an attribute Name.
                var.AssociativeArray.Add((attrs[0] as DataStorageMetaInfoAttribute).Name, info.GetValue(this, null));
            }

            return var;
        }
    }
}
