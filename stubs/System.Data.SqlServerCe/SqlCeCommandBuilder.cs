// Stand-in for SQL Server Compact's SqlCeCommandBuilder that runs on SQLite: the SQL is DbCommandBuilder's own.
namespace System.Data.SqlServerCe
{
    using System.Data.Common;

    public class SqlCeCommandBuilder : DbCommandBuilder
    {
        public SqlCeCommandBuilder(SqlCeDataAdapter adapter)
        {
            DataAdapter = adapter;
        }

        public new SqlCeCommand GetInsertCommand()
        {
            return (SqlCeCommand)base.GetInsertCommand();
        }

        public new SqlCeCommand GetUpdateCommand()
        {
            return (SqlCeCommand)base.GetUpdateCommand();
        }

        public new SqlCeCommand GetDeleteCommand()
        {
            return (SqlCeCommand)base.GetDeleteCommand();
        }

        // DbCommandBuilder sets Size to 0, which SQLite would take as a length limit.
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
            parameter.Size = -1;
        }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return "@p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return "@" + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return GetParameterName(parameterOrdinal);
        }

        // Only DbDataAdapter.Update raises RowUpdating, and nothing here calls it.
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
        }
    }
}
