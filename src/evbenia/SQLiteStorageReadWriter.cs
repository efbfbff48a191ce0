/*
 * Stores storage rows in SQLite as (id, field, value) triples, with one row per field index for
 * each object id and the value kept as text. Reading works like a cursor: Init must come first,
 * then ReadFirst creates the tables if needed and lists the distinct ids, and each ReadNext
 * rebuilds one id's row from its triples. When the key names a check table, every value is also
 * written there XOR-encoded. On read, a mismatch between the two tables makes the encoded value
 * win and flags the row. Begin and Commit nest through a counter, so paired writes share one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Community.CsharpSqlite.SQLiteClient;
using UnityEngine;

namespace evbenia
{
	public class SQLiteStorageReadWriter : IStorageReader , IStorageWriter
	{
		/// <summary>
		/// Because registration happens in the constructor, an instance joins StorageManager's
		/// writer list before Init opens any file.
		/// </summary>
		public SQLiteStorageReadWriter ()
		{
			// register self as writer
            StorageManager.Get.AddStorageWriter(this);
		}

        public void Release()
        {
            // Setting db to null after Dispose makes a second Release do nothing.
            if (db != null)
            {
                db.Dispose();
                db = null;
            }
        }

        public void Init(string initString)
		{
			db = new SQLiteDb ();
			db.Init (initString);
		}
		
		/** read first row from database */
		public IDataRow ReadFirst(StorageKeyParser key)
		{
			// The parser is kept because ReadNext uses it for every later row in this pass.
			keyParser = key;
            if (!keyParser.isNeedCheckCheaters)
            {
                db.Exec("CREATE TABLE IF NOT EXISTS {0}(id INTEGER,field INTEGER,value TEXT, PRIMARY KEY (id,field));", keyParser.table);
            }
            else
            {
                // Wrapping both CREATE statements in one transaction makes them commit together.
                Begin();
                db.Exec("CREATE TABLE IF NOT EXISTS {0}(id INTEGER,field INTEGER,value TEXT, PRIMARY KEY (id,field));", keyParser.table);
                db.Exec("CREATE TABLE IF NOT EXISTS {0}(id INTEGER,field INTEGER,value TEXT, PRIMARY KEY (id,field));", keyParser.tableCheckCheaters);
                Commit();
            }
			// This returns one row per object id, and pos walks through it on each ReadNext call.
			ids = db.Query ("SELECT DISTINCT id FROM {0};", keyParser.table);
			pos = 0;
			return ReadNext();
		}
		
		/** read next row from database */
		public IDataRow ReadNext()
		{
			// At the end of a pass the id list is dropped, so further calls keep returning null
			// until ReadFirst runs again.
			if (ids == null || pos >= ids.RowCount) {
            	ids = null;
				return null;
			}
			
			List<string> res = ids.Row(pos++);
			IDbResult fve = null;
            IDbResult fvec = null;
            if (!keyParser.isNeedCheckCheaters)
            {
                fve = db.Query(SQL_SELECT_QUEUE_TEMPLATE, keyParser.table, res[0]);
            }
            else
            {
                // plain values
                fve = db.Query(SQL_SELECT_QUEUE_TEMPLATE, keyParser.table, res[0]);
                // encoded values for the check
                fvec = db.Query(SQL_SELECT_QUEUE_TEMPLATE, keyParser.tableCheckCheaters, res[0]);
            }
			
			DataRow row = new DataRow();
			// Slot 0 holds the id, so field i is stored in slot i + 1.
			row.SetValue(0,res[0]);
			
			// x is the lowest unmatched result row, where the search for the next field starts,
			// and ox counts the fields found. Example with rows for fields 0 and 2 and fieldsCount
			// 3: field 0 matches row 0 and x becomes 1; field 1 finds nothing; field 2 matches row
			// 1 and x becomes 2. ox ends at 2.
			int x = 0;
			int ox = 0;
			
			for (int i=0; i<keyParser.fieldsCount; i++)
			{
				bool set = false;

				for (int j=x; j<fve.RowCount && !set; ++j)
				{
					List<String> rw = fve.Row(j);
					if (Int32.Parse(rw[0]) == i)
					{
                        string value = rw[1];
                       
                        //check change local data
                        if (keyParser.isNeedCheckCheaters && fvec.RowCount != 0)
                        {
                            rw = fvec.Row(j);
                            string tempValue = EncryptionHelper.Get.DecodeXor(rw[1]);
                            // check diffs
                            if (Int32.Parse(rw[0]) == i && value != tempValue)
                            {
                                row.fixedCheating = true;
                                value = tempValue;
                            }
                        }
                        row.SetValue(i + 1, value);
                        set = true;
						ox++;
						if (j == x) x++;
					}
				}
				// A field with no stored triple becomes an empty string, so all fieldsCount + 1
				// slots are always set.
				if (!set) row.SetValue(i + 1, string.Empty);
			}

            // realCount counts only the fields actually found, so it can be less than fieldsCount.
            row.realCount = ox;
			return row;
		}
		
		/** Save object to database */
		public bool SaveObject(StorageKeyParser key, int id, IDataRow values)
		{
			bool result = true;
			
			// Each field is written as its own REPLACE keyed by (id, field), so saving an object
			// again overwrites its existing triples.
			for (int i=0; i<key.fieldsCount; i++)
			{
                IDbResult res = null;
                IDbResult res2 = null;
                try
                {
                    if (!key.isNeedCheckCheaters)
                    {
                        res = db.Exec(SQL_REPLACE_QUEUE_TEMPLATE, key.table, id, i,
                            values.GetValue(i).ToString().Replace("'", "''"));
                    }
                    else
                    {
                        Begin();
                        try
                        {
                            // plain values
                            res = db.Exec(SQL_REPLACE_QUEUE_TEMPLATE, key.table, id, i, 
                                values.GetValue(i).ToString().Replace("'","''"));
                            // encoded values for the check
                            string valueXor = EncryptionHelper.Get.EncodeXor(values.GetValue(i).ToString());
                            res2 = db.Exec(SQL_REPLACE_QUEUE_TEMPLATE, key.tableCheckCheaters, id, i, valueXor);
                        }
                        finally
                        {
                            // Calling Commit in finally keeps the nesting counter balanced even
                            // when an Exec throws.
                            Commit();
                        }
                    }
                }
                catch (Exception e)
                {
                    // An SQL error is reported like a failed write, so the callers' Begin and
                    // Commit stay paired.
                    Debug.LogError(string.Format("Error saving object {0}:{1}.{2}: {3}",
                                                 key.table, id, i, e.Message));
                    result = false;
                    // A field that throws is logged and skipped; the loop moves on to the next
                    // field, and the method returns false.
                    continue;
                }

				// Anything other than one changed row marks the whole save as failed.
				if (res.Affected != 1)
				{
					Debug.LogError(string.Format("Error saving object {0}:{1}.{2}: {3}",
					                             key.table, id, i, res.Error));
					result = false;
				}
                // A failed check-table write is logged but does not change the result.
                if (res2 != null && res2.Affected != 1)
                {
                    Debug.LogError(string.Format("Error saving object {0}:{1}.{2}: {3}",
                                                 key.tableCheckCheaters, id, i, res2.Error));
                }
			}
			return result;
		}
		
		/** Remove object from database */
		public bool RemoveObject(StorageKeyParser key, int id)
		{
			bool result = true;
			
            IDbResult res = null;
            IDbResult res2 = null;
            try
            {
                if (!key.isNeedCheckCheaters)
                {
                    res = db.Exec(SQL_DELETE_QUEUE_TEMPLATE, key.table, id);
                }
                else
                {
                    Begin();
                    try
                    {
                        res = db.Exec(SQL_DELETE_QUEUE_TEMPLATE, key.table, id);
                        res2 = db.Exec(SQL_DELETE_QUEUE_TEMPLATE, key.tableCheckCheaters, id);
                    }
                    finally
                    {
                        Commit();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Error removeing object {0}:{1}: {2}", key.table, id, e.Message));
                // The exception returns false right away; by this point Commit has already run in
                // the finally block.
                return false;
            }
			
			// Deleting an id that has no rows changes nothing, so removing an absent object
			// returns false.
			if (res.Affected < 1)
			{
				string.Format (string.Format("Error removeing object {0}:{1}: {2}" ,key.table,id, res.Error));
				result = false;
			}

            if (res2 != null && res2.Affected < 1)
            {
                string.Format(string.Format("Error removeing object {0}:{1}: {2}", 
                    key.tableCheckCheaters, id, res.Error));
            }
            return result;
		}
		
		public bool Clear (StorageKeyParser key)
		{
			// null key clears the whole database
			if (key == null) {
				// With a null key, every table listed in sqlite_master is emptied. Both name and
				// tbl_name go into a set, so each table is deleted only once.
				IDbResult tables = db.Query ("SELECT name,tbl_name FROM sqlite_master WHERE type='table';");
				HashSet<string> deleteme = new HashSet<string>();
				for (int i = 0; i < tables.RowCount; ++i) {
					List<string> row = tables.Row(i);
					deleteme.Add(row[0]);
					deleteme.Add(row[1]);
				}
				foreach (string t in deleteme) {
                    Debug.Log (string.Format (string.Format ("clearing table {0}", t)));
					// Query prepares and steps the statement, so the DELETE runs even though it
					// returns no rows.
					db.Query ("DELETE FROM {0}", t);
				}
				return true;
			}

            bool result = true;

            Debug.Log(string.Format("DELETE FROM {0}", key.table));
            IDbResult res = null;
            IDbResult res2 = null;
            try
            {
                if (!key.isNeedCheckCheaters)
                {
                    res = db.Exec("DELETE FROM {0};", key.table);
                }
                else
                {
                    Begin();
                    try
                    {
                        res = db.Exec("DELETE FROM {0};", key.table);
                        res2 = db.Exec("DELETE FROM {0};", key.tableCheckCheaters);
                    }
                    finally
                    {
                        Commit();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Error clearing object {0}: {1}", key.table, e.Message));
                return false;
            }
            
			// A successful Exec gives a count result with an empty Error, so this check only
			// catches results built from an error message.
			if (!string.IsNullOrEmpty(res.Error)) {
				Debug.LogError(string.Format("Error clearing object {0}: {1}", key.table , res.Error));
				result = false;
			}
            if (res2 != null && !string.IsNullOrEmpty(res2.Error))
            {
                Debug.LogError(string.Format("Error clearing object {0}: {1}", key.tableCheckCheaters, res2.Error));
            }
			return result;
		}


        private IDb db = null;
		private int pos = 0;
		private int transactions = 0;
		private StorageKeyParser keyParser = null;
		private IDbResult ids = null;
	
		private static readonly string SQL_SELECT_QUEUE_TEMPLATE = "SELECT field,value FROM {0} WHERE id={1}";
		private static readonly string SQL_REPLACE_QUEUE_TEMPLATE = "REPLACE INTO {0}(id,field,value) VALUES({1},{2},'{3}');";
		private static readonly string SQL_DELETE_QUEUE_TEMPLATE = "DELETE FROM {0} WHERE id={1}";

		/// <summary>
		/// Only the outermost Begin opens a transaction, and only the matching last Commit ends it.
		/// For example, Begin, Begin, Commit leaves the transaction open, and the next Commit
		/// closes it.
		/// </summary>
		public void Begin()
		{
			if (transactions == 0) db.Begin();
			transactions++;
		}

		public void Commit()
		{
			transactions--;
			// The counter is clamped so an unmatched Commit leaves it at zero, ready for the next
			// Begin.
			transactions = Math.Max(0, transactions);
			if (transactions == 0) db.Commit();
		}
	}
}
