// Stand-in for SQL Server Compact's SqlCeParameter that runs on SQLite: unlike SqliteParameter, it keeps its SourceVersion.
namespace System.Data.SqlServerCe
{
    using Microsoft.Data.Sqlite;

    public class SqlCeParameter : SqliteParameter
    {
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
    }
}
