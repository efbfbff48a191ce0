/*
 * Wraps one SQLite connection to a file. Init opens the connection, and Dispose or the finalizer
 * closes it. Open and Close keep a counter, so nested openers share one handle and only the last
 * Close releases it, while ForceClose drops the count to zero at once. Every statement goes
 * through MakeQuery, which fills placeholders with string.Format and then either runs the text as
 * a command that returns a changed-row count, or prepares it and reads all rows into a DbResult.
 */
using System;
using Community.CsharpSqlite;
using Community.CsharpSqlite.SQLiteClient;
using Community.CsharpSqlite.Sqlite;
using System.Security.Cryptography;

namespace evbenia
{
    /// <summary>
    /// Wrapper over sqlite
    /// </summary>
    public class SQLiteDb : IDb
    {
        public SQLiteDb()
        {
        }

        /// <summary>
        /// Init sqlite DB object. And try open DB
        /// </summary>
        /// <param name="initStr">SQLite filename</param>
        public void Init(string initStr)
        {
            filename = initStr;
            Open();
        }

        /// <summary>
        /// This runs Dispose if the owner never did. The _disposed flag makes any second call do
        /// nothing.
        /// </summary>
        ~SQLiteDb()
        {
            Dispose();
        }

        /// <summary>
        /// Close and release DB
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            ForceClose();
            //already released, so skip the finalizer
            GC.SuppressFinalize(this);
            _disposed = true;
        }

        /// <summary>
        /// Open the specified database file. Perform database connection counting, because sqlite  standard work has some 
        /// limitations: could not use multi connections if another connection (hard case another thread) open DB
        /// </summary>
        /// <returns></returns>
        private int Open()
        {
            // Only the first opener creates the handle; later calls just raise the count. For
            // example, two Opens followed by one Close leave the file open.
            if (opened == 0)
            {
                if (Sqlite3.sqlite3_open(filename, out _db) != Sqlite3.SQLITE_OK)
                {
                    _db = null;
                    // The count stays at zero when the open fails, so every later query returns
                    // the "Can't open database" result instead of using a null handle.
                    throw new Exception(string.Format("Error with opening database {0}", filename));
                }
                //Set encoding to know default
                Exec("PRAGMA encoding = \"UTF-8\";");
            }
            opened++;
            return 0;
        }

        /// <summary>
        /// Close DB, but perform decrement opened instance counter. Database was really closed then counter was empty
        /// </summary>
        private void Close()
        {
            opened--;
            // The count is clamped so extra Close calls can't push it negative, which would make a
            // later Open skip opening the file.
            if (opened < 0) opened = 0;
            if (opened == 0)
            {
                Sqlite3.sqlite3_close(_db);
                _db = null;
            }
        }

        /// <summary>
        /// Force close DB, release database connection counter
        /// </summary>
        private void ForceClose()
        {
            // The count is reset no matter how many openers remain, so the next Open reopens the
            // file.
            opened = 0;
            if (_db != null)
            {
                Sqlite3.sqlite3_close(_db);
                _db = null;
            }
        }

        /// <summary>
        /// Begin transaction, if DB already close - operation will be skipped. WARNING! Use only open DB.
        /// </summary>
        public void Begin()
        {
            if (opened == 0) return;

            Exec("BEGIN;");
        }

        /// <summary>
        /// Commit transaction, if DB already close - operation will be skipped. WARNING! Use only open DB.
        /// </summary>
        public void Commit()
        {
            if (opened == 0) return;

            Exec("COMMIT;");
        }


        /// <summary>
        /// Make SQL query
        /// </summary>
        /// <param name="affected">Wait result or not (affected or defult query)</param>
        /// <param name="qry">SQL query text</param>
        /// <param name="lst">slq query values</param>
        /// <returns>Result object for affected query or defult query</returns>
        private IDbResult MakeQuery(bool affected, string qry, params object[] lst)
        {
            // A closed wrapper reports the problem inside the result object rather than by
            // throwing.
            if (opened == 0) return new DbResult("Can't open database");

            // Values are spliced into the text by string.Format. A literal brace in qry must
            // therefore be doubled, and the caller must quote and escape string values itself.
            string query = string.Format(qry, lst);

            Sqlite3.Vdbe result = null;
            IDbResult res = null;
            int sqlres = 0;

            if (affected)
            {
                // sqlite3_exec runs every statement in the text. The count comes from
                // sqlite3_changes, which reports the rows changed by the last completed INSERT,
                // UPDATE or DELETE.
                sqlres = Sqlite3.sqlite3_exec(_db, query, 0, 0, 0);
                if (sqlres == Sqlite3.SQLITE_OK)
                {
                    res = new DbResult(Sqlite3.sqlite3_changes(_db));
                }
            }
            else
            {
                // Passing -1 lets SQLite read the query up to its terminator; only the first
                // statement in the text is prepared.
                sqlres = Sqlite3.sqlite3_prepare_v2(_db, query, -1, ref result, 0);
                if (sqlres == Sqlite3.SQLITE_OK)
                {
                    // DbResult has already stepped through every row, so finalizing right after
                    // loses nothing. A finalize error replaces the prepare status and is thrown
                    // below.
                    res = new DbResult(result);
                    sqlres = Sqlite3.sqlite3_finalize(result);
                }
            }

            // Any failure becomes an exception carrying the query text and SQLite's message, so
            // this method never returns a null res.
            if (sqlres != Sqlite3.SQLITE_OK)
                throw new Exception(string.Format("error in query: {0}: {1}", query, Sqlite3.sqlite3_errmsg(_db)));

            return res;
        }

        /// <summary>
        /// Perform SQL Update/Insert/Delete query
        /// </summary>
        /// <param name="query">SQL query text</param>
        /// <param name="values">slq query values</param>
        /// <returns></returns>
        public IDbResult Exec(string query, params object[] values)
        {
            return MakeQuery(true, query, values);
        }

        /// <summary>
        /// Perform SQL default query. Geted lines are quereable
        /// </summary>
        /// <param name="query">SQL query text</param>
        /// <param name="values">slq query values</param>
        /// <returns></returns>
        public IDbResult Query(string query, params object[] values)
        {
            return MakeQuery(false, query, values);
        }

        private string filename = string.Empty;
        private Sqlite3.sqlite3 _db;

        /// <summary>
        /// Database opened instance counter
        /// </summary>
        private int opened = 0;

        private bool _disposed;

    }

}
