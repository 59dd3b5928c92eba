// Stand-in for SQL Server Compact's SqlCeException that runs on SQLite: it carries the SqliteException.
namespace System.Data.SqlServerCe
{
    using System.Data.Common;

    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
