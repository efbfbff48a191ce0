/*
 * Positional IDataRow of strings, filled by AbstractWriteableStorageData.WriteObject through
 * AddValue and read back by column index; name lookup throws.
 */
using System;
using System.Collections.Generic;

namespace evbenia
{
    public class DataRow : IDataRow
    {
        int _realCount;
        List<string> _data = new List<string>();

        public DataRow() { }

        public void AddValue(string value)
        {
            _data.Add(value);
        }

        public void SetValue(int i, string value)
        {
            // Pads with empty strings up to the target slot: on an empty row, SetValue(2, "x")
            // gives "", "", "x".
            while (_data.Count < i + 1)
                _data.Add(string.Empty);
            _data[i] = value;
        }

        /// <summary>
        /// Stored as given; it is not derived from the number of values held.
        /// </summary>
        public int realCount
        {
            get { return _realCount; }
            set { _realCount = value; }
        }

        public object GetValue(int id)
        {
            // An out-of-range id throws ArgumentOutOfRangeException.
            return _data[id];
        }

        public object this[int id]
        {
            get { return _data[id]; }
        }

        public object this[string key]
        {
            get { throw new Exception("This operator not supported in DaraRow"); }
        }

        public bool fixedCheating
        {
            get;
            set;
        }
    }
}
