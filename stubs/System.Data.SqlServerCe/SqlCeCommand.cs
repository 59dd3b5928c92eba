// Stand-in for SQL Server Compact's SqlCeCommand that runs on SQLite.
namespace System.Data.SqlServerCe
{
    using Microsoft.Data.Sqlite;

    public class SqlCeCommand : SqliteCommand
    {
        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection) : base(commandText, connection)
        {
        }

        public new SqlCeConnection Connection
        {
            get { return (SqlCeConnection)base.Connection; }
            set { base.Connection = value; }
        }

        // SQLite names SQL Server's @@IDENTITY last_insert_rowid().
        public override string CommandText
        {
            get { return base.CommandText; }
            set { base.CommandText = value?.Replace("@@IDENTITY", "last_insert_rowid()"); }
        }

        public override SqliteParameter CreateParameter()
        {
            return new SqlCeParameter();
        }

        public override int ExecuteNonQuery()
        {
            try {
                return base.ExecuteNonQuery();
            }
            catch (SqliteException ex) {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Unlike ExecuteNonQuery above and SQL Server Compact, errors here stay SqliteException
        /// instead of becoming SqlCeException.
        /// </summary>
        public new SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(base.ExecuteReader());
        }
    }
}
