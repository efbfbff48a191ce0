// Stand-in for the namespaces Community.CsharpSqlite.SQLiteClient and Community.CsharpSqlite.Sqlite: the callers name them in usings only.
namespace Community.CsharpSqlite.SQLiteClient
{
	public static class SQLiteClientNamespace
	{
	}
}

namespace Community.CsharpSqlite.Sqlite
{
	public static class SqliteNamespace
	{
	}
}
