/*
 * Holds the outcome of one SQLite call in one of three forms. The constructor that takes a
 * prepared statement steps through it at once and copies every column of every row as text into an
 * in-memory list. The other two constructors record only an error message or a changed-row count.
 * Because the statement is fully read during construction, the caller can finalize it straight
 * after, and readers then use Row, RowCount and FieldCount without touching SQLite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Community.CsharpSqlite;
using Community.CsharpSqlite.SQLiteClient;
using Community.CsharpSqlite.Sqlite;
using System.Security.Cryptography;


namespace evbenia
{
    public class DbResult : IDbResult
    {
        public DbResult(Sqlite3.Vdbe res)
        {
            // The column count is read before stepping, so every row list gets the same width.
            cols = Sqlite3.sqlite3_column_count(res);
            rows = 0;
            while (Sqlite3.sqlite3_step(res) == Sqlite3.SQLITE_ROW)
            {
                List<string> row = new List<string>();
                rows++;
                for (int i = 0; i < cols; ++i)
                {
                    row.Add(Sqlite3.sqlite3_column_text(res, i));
                }
                results.Add(row);
            }
        }

        public DbResult(string error)
        {
            err = error;
        }

        public DbResult(int affected)
        {
            aff = affected;
        }

        public List<string> Row(int id)
        {
            // Only the upper bound is checked here: with 2 rows, Row(2) throws this exception,
            // while a negative id goes straight to the list indexer.
            if (id >= results.Count)
                throw new Exception("Error read row in table.");

            return results[id];
        }

        /// <summary>
        /// Returns number of rows in DB Query result
        /// </summary>
        public int RowCount
        {
            get { return rows; }
        }

        /// <summary>
        /// Returns number of fields in DB Query result
        /// </summary>
        public int FieldCount
        {
            get { return cols; }
        }

        /// <summary>
        /// Number rows affected by Exec
        /// </summary>
        public int Affected
        {
            get { return aff; }
        }

        public string Error
        {
            get { return err; }
        }

        int rows;
        int cols;
        int aff;
        string err = string.Empty;
        List<List<string>> results = new List<List<string>>();
    }
}
