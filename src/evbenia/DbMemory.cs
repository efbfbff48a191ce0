/*
 * Database contracts: IDb takes an Init string, offers Begin, Commit, Dispose and parameterized
 * Query and Exec, each returning an IDbResult with row and field counts, rows, affected count and
 * error.
 */
using UnityEngine;

namespace evbenia
{
	public interface IDbResult
	{
		int RowCount
		{
			get;
		}

		int FieldCount
		{
			get;
		}

		System.Collections.Generic.List<string> Row(int id);

		int Affected
		{
			get;
		}

		string Error
		{
			get;
		}
	}

	public interface IDb
	{
		/** инициализация. */
		void Init(string initStr);
		void Begin();
		void Commit();
		IDbResult Query(string query, params object[] values);
		IDbResult Exec(string query, params object[] values);
		void Dispose();
	}
}
