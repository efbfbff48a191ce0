// Stand-in for Community.CsharpSqlite.Sqlite3: the called C-style API, run over Microsoft.Data.Sqlite.
using System;
using Microsoft.Data.Sqlite;

namespace Community.CsharpSqlite
{
	public partial class Sqlite3
	{
		public const int SQLITE_OK = 0;
		public const int SQLITE_ERROR = 1;
		public const int SQLITE_CANTOPEN = 14;
		public const int SQLITE_MISUSE = 21;
		public const int SQLITE_ROW = 100;
		public const int SQLITE_DONE = 101;

		// An open database connection.
		public class sqlite3
		{
			internal SqliteConnection connection;
			internal string errmsg = "not an error";
			internal int changes;
		}

		// A prepared statement: its rows are read on step.
		public class Vdbe
		{
			internal sqlite3 db;
			internal SqliteCommand command;
			internal SqliteDataReader reader;
			internal int fieldCount;
			internal int rc = SQLITE_OK;
		}

		public static int sqlite3_open(string filename, out sqlite3 db)
		{
			db = new sqlite3();
			try
			{
				SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
				builder.DataSource = filename;
				builder.Mode = SqliteOpenMode.ReadWriteCreate;
				builder.Pooling = false;
				db.connection = new SqliteConnection(builder.ToString());
				db.connection.Open();
				return SQLITE_OK;
			}
			catch (Exception e)
			{
				db.errmsg = e.Message;
				return SQLITE_CANTOPEN;
			}
		}

		public static int sqlite3_close(sqlite3 db)
		{
			if (db == null || db.connection == null)
				return SQLITE_OK;
			db.connection.Dispose();
			db.connection = null;
			return SQLITE_OK;
		}

		/// <summary>
		/// The callback, arg and errmsg arguments are ignored, so no per-row callback ever runs,
		/// unlike SQLite's sqlite3_exec.
		/// </summary>
		public static int sqlite3_exec(sqlite3 db, string sql, int callback, int arg, int errmsg)
		{
			if (db == null || db.connection == null)
				return SQLITE_MISUSE;
			try
			{
				using (SqliteCommand command = db.connection.CreateCommand())
				{
					command.CommandText = sql;
					command.ExecuteNonQuery();
					command.CommandText = "SELECT changes();";
					db.changes = Convert.ToInt32(command.ExecuteScalar());
				}
				db.errmsg = "not an error";
				return SQLITE_OK;
			}
			catch (SqliteException e)
			{
				return Fail(db, e);
			}
		}

		/// <summary>
		/// Only sqlite3_exec sets this count, so statements run through prepare and step leave it
		/// unchanged, unlike SQLite.
		/// </summary>
		public static int sqlite3_changes(sqlite3 db)
		{
			return db.changes;
		}

		/// <summary>
		/// Unlike SQLite, which only compiles here and runs the statement on step, this stub runs
		/// it at once; nBytes also counts characters here, not UTF-8 bytes.
		/// </summary>
		public static int sqlite3_prepare_v2(sqlite3 db, string sql, int nBytes, ref Vdbe stmt, int tail)
		{
			stmt = null;
			if (db == null || db.connection == null)
				return SQLITE_MISUSE;
			Vdbe vdbe = new Vdbe();
			vdbe.db = db;
			try
			{
				vdbe.command = db.connection.CreateCommand();
				vdbe.command.CommandText = nBytes >= 0 && nBytes < sql.Length ? sql.Substring(0, nBytes) : sql;
				vdbe.reader = vdbe.command.ExecuteReader();
				vdbe.fieldCount = vdbe.reader.FieldCount;
				db.errmsg = "not an error";
				stmt = vdbe;
				return SQLITE_OK;
			}
			catch (SqliteException e)
			{
				if (vdbe.command != null)
					vdbe.command.Dispose();
				return Fail(db, e);
			}
		}

		public static int sqlite3_column_count(Vdbe stmt)
		{
			return stmt == null ? 0 : stmt.fieldCount;
		}

		public static int sqlite3_step(Vdbe stmt)
		{
			if (stmt == null || stmt.reader == null)
				return SQLITE_MISUSE;
			try
			{
				return stmt.reader.Read() ? SQLITE_ROW : SQLITE_DONE;
			}
			catch (SqliteException e)
			{
				stmt.rc = Fail(stmt.db, e);
				return stmt.rc;
			}
		}

		// The column's value as text, null for NULL.
		public static string sqlite3_column_text(Vdbe stmt, int i)
		{
			if (stmt.reader.IsDBNull(i))
				return null;
			return stmt.reader.GetString(i);
		}

		public static int sqlite3_finalize(Vdbe stmt)
		{
			if (stmt == null)
				return SQLITE_OK;
			if (stmt.reader != null)
				stmt.reader.Dispose();
			if (stmt.command != null)
				stmt.command.Dispose();
			stmt.reader = null;
			stmt.command = null;
			return stmt.rc;
		}

		public static string sqlite3_errmsg(sqlite3 db)
		{
			return db == null ? "out of memory" : db.errmsg;
		}

		private static int Fail(sqlite3 db, SqliteException e)
		{
			db.errmsg = e.Message;
			return e.SqliteErrorCode != SQLITE_OK ? e.SqliteErrorCode : SQLITE_ERROR;
		}
	}
}
