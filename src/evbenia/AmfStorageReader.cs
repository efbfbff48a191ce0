/*
 * Reads tables out of an AMF3 document whose root associative array maps table names to arrays of
 * rows. Init, InitStream or Init(Amf3Array) sets the root; ReadFirst then opens a table and
 * ReadNext steps through it. Every row returned is the same AmfDataRow refilled, so each row must
 * be used before the next call.
 */
using System.IO;
using Amf;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace evbenia
{
    public class AmfStorageReader : IStorageReader
    {
        Amf3Array _amfData;
        Amf3Array _tbl;

        IEnumerator _currentRow;
        AmfDataRow _row = new AmfDataRow();

        public AmfStorageReader() { }

        IDataRow ReadRow()
        {
            // Entries of the associative array come back as boxed KeyValuePair values; an entry
            // that is not an Amf3Array gives a row wrapping null.
            _row.SetRow(((KeyValuePair<string, object>)_currentRow.Current).Value as Amf3Array);
            return _row;
        }

        public void Init(string initString)
        {
            FileStream f = null;
            try
            {
                // Open and parse errors are logged rather than thrown, and _amfData is left as it
                // was.
                f = File.OpenRead(initString);
                InitStream(f);
            }
            catch (Exception e)
            {
                Debug.LogWarning(String.Format("{0}. Error open amf3 data file from path {1}, error {2}", GetType().Name, initString, e.Message));
            }
            finally
            {
                if (f != null)
                {
                    f.Close();
                    f.Dispose();
                    f = null;
                }
            }
        }

        /// <summary>
        /// Takes ownership of the stream and closes it even when parsing fails. Only the first
        /// object is read; if it is not an Amf3Array, _amfData becomes null.
        /// </summary>
        public void InitStream(Stream stream)
        {
            try
            {
                Amf3Parser amfParser = new Amf3Parser(stream);
                _amfData = amfParser.ReadNextObject() as Amf3Array;
            }
            catch (Exception e)
            {
                Debug.LogWarning(String.Format("{0}. Error parse amf3 data file, error {1}", GetType().Name, e.Message));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                    stream = null;
                }
            }
        }

        public void Init(Amf3Array initData)
        {
            if (initData == null)
                Debug.LogWarning("initData is null! WTF?");
            _amfData = initData;
        }

        public IDataRow ReadFirst(StorageKeyParser key)
        {
            // Needs a root set by one of the Init methods; a missing table returns null.
            if (_amfData.AssociativeArray.ContainsKey(key.table))
                _tbl = _amfData.AssociativeArray[key.table] as Amf3Array;
            else
                return null;

            _currentRow = _tbl.AssociativeArray.GetEnumerator();

            // Only the enumerator is needed to keep iterating, so the table reference is dropped.
            _tbl = null;
            return ReadNext();
        }

        public IDataRow ReadNext()
        {
            // Returning null at the end is what stops the read loops of callers such as
            // ReadSubStorage.
            if (!_currentRow.MoveNext())
                return null;
            return ReadRow();
        }
    }
}
