// Stand-in for SQL Server Compact's SqlCeConnection that runs on SQLite.
namespace System.Data.SqlServerCe
{
    using Microsoft.Data.Sqlite;

    public class SqlCeConnection : SqliteConnection
    {
        public SqlCeConnection(string connectionString) : base(connectionString)
        {
        }

        public override SqliteCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }
    }
}
