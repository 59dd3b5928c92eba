/*
 * Runs SQL Server Compact commands and maps object types to tables by using the type's name as the
 * table name. Select, Insert, Update and Delete build an adapter over "SELECT * FROM <type name>".
 * A command builder generates the matching write commands, and their parameters are filled from
 * the object's properties of the same name. Each of these closes the passed connection in finally,
 * so a caller that reuses a connection must reopen it, for example through CreateConnection. Most
 * failures are logged or turned into -1 or null. ExecuteSelectQuery instead opens its own
 * connection and throws on non-SELECT text.
 */
namespace Leap.Timesheet.SqlCeDataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlServerCe;
    using System.Linq;
    using System.Reflection;
    using Leap.Timesheet.Common;
    using Leap.Timesheet.ObjectModel;

    public static class SqlCeHelper
    {
        /// <summary>
        /// The connection is returned already open. The helper methods below close it when they
        /// finish.
        /// </summary>
        public static SqlCeConnection CreateConnection(string connectionString)
        {
            SqlCeConnection connection = new SqlCeConnection(connectionString);
            connection.Open();
            return connection;
        }

        public static void ExecuteSqlCommands(IEnumerable<string> commands, SqlCeConnection connection)
        {
            // A null connection is logged, and no command runs.
            if (connection == null) {
                LogHelper.LogError("SqlConnection is NULL in Leap.Timesheet.SqlCeDataAccess.SqlCeHelper.ExecuteSqlCommands()...");
                return;
            }
            SqlCeCommand command = new SqlCeCommand();
            command.Connection = connection;
            try {
                if (command.Connection.State != ConnectionState.Open) {
                    command.Connection.Open();
                }
                foreach (string commandText in commands) {
                    if (!string.IsNullOrEmpty(commandText)) {
                        try {
                            // Each Environment.NewLine sequence is removed rather than replaced by
                            // a space, so a line break must not be the only whitespace between two
                            // tokens.
                            command.CommandText = commandText.Replace(Environment.NewLine, string.Empty);
                            command.ExecuteNonQuery();
                        }
                        catch (SqlCeException ex) {
                            // A failing statement is logged and the loop goes on to the next one.
                            // Only exceptions other than SqlCeException reach the outer catch,
                            // which ends the batch.
                            LogHelper.LogError("An error has occured in executing a command at Leap.Timesheet.SqlCeDataAccess.SqlCeHelper.ExecuteSqlCommands()...", ex);
                        }
                    }
                }
            }
            catch (Exception ex) {
                LogHelper.LogError("An error has occured in Leap.Timesheet.SqlCeDataAccess.SqlCeHelper.ExecuteSqlCommands()...", ex);
            }
            finally {
                CloseConnection(connection, "ExecuteSqlCommands");
            }
        }

        public static List<T> Select<T>(SqlCeConnection connection)
        {
            try {
                SqlCeDataAdapter da = GetDataAdapter<T>(connection);
                // Cbo.FillCollection closes this reader after reading every row.
                SqlCeDataReader dr = da.SelectCommand.ExecuteReader();
                return Cbo.FillCollection<T>(dr);
            }
            catch (Exception ex) {
                LogHelper.LogError("Error in executing a SELECT query in SqlCeHelper", ex);
                // Null marks an error, unlike the empty list that a table with no rows produces.
                return null;
            }
            finally {
                CloseConnection(connection, "Select");
            }

        }

        /// <summary>
        /// Executes a SELECT query passed as a parameter and returns the resulting datatable.
        /// 
        /// NOTE: Only a SELECT query is processed. Any SQL statement containing a 
        /// non-SELECT keyword will throw an ApplicationException.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException">Thrown when a non-SELECT query is passed to this method.</exception>
        public static DataTable ExecuteSelectQuery(string connectionString, string sql)
        {
            SqlCeConnection objDSConnection = null; //Data Source Connection
            try {
                //Check if the sqlstatement is Select or not.
                sql = sql.TrimStart(new Char[] { ' ' });
                if (!sql.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase)) {
                    throw new ApplicationException("Cannot process non-SELECT query");
                }
                string sqlQuery = sql.ToUpper();

                // A keyword is found only with a space on each side. For example, "SELECT a FROM
                // t; DELETE FROM t" contains " DELETE " and is rejected.
                if (sqlQuery.Contains(" UPDATE ") || sqlQuery.Contains(" INSERT ") || sqlQuery.Contains(" DELETE ") || sqlQuery.Contains(" TRUNCATE ")) {
                    throw new ApplicationException("Cannot process non-SELECT query");
                }

                objDSConnection = new SqlCeConnection(connectionString);
                SqlCeCommand objDataSourceCommand = new SqlCeCommand(sql, objDSConnection);
                SqlCeDataAdapter objDataAdapter = new SqlCeDataAdapter(objDataSourceCommand);
                DataSet objDataTempSet = new DataSet();

                objDataAdapter.Fill(objDataTempSet);
                // Only the first result table is returned.
                return objDataTempSet.Tables[0];
            }
            finally {
                if (objDSConnection != null && objDSConnection.State != ConnectionState.Closed) {
                    objDSConnection.Close();
                }
            }

        }

        public static int Delete<T>(T obj, SqlCeConnection connection)
        {
            try {
                SqlCeDataAdapter da = GetDataAdapter<T>(connection);
                SqlCeCommand command = da.DeleteCommand;
                FillParameterValues<T>(command, obj);
                // The result is the number of rows affected. Any exception gives -1.
                return command.ExecuteNonQuery();
            }
            catch {
                return -1;
            }
            finally {
                CloseConnection(connection, "Delete");
            }
        }

        public static int Update<T>(T obj, SqlCeConnection connection)
        {
            LogHelper.LogInfo("SqlCeHelper.Update<T>() - Updating " + typeof(T).Name);
            try {
                SqlCeDataAdapter da = GetDataAdapter<T>(connection);
                SqlCeCommand command = da.UpdateCommand;
                FillParameterValues<T>(command, obj);
                return command.ExecuteNonQuery();
            }
            catch {
                return -1;
            }
            finally {
                CloseConnection(connection, "Update");
            }
        }

        public static int Insert<T>(T obj, SqlCeConnection connection)
        {
            LogHelper.LogInfo("SqlCeHelper.Insert<T>() - Inserting " + typeof(T).Name);
            try {
                SqlCeDataAdapter da = GetDataAdapter<T>(connection);
                SqlCeCommand command = da.InsertCommand;
                FillParameterValues<T>(command, obj);
                int result = command.ExecuteNonQuery();
                // The insert must affect exactly one row before the new key is read.
                if (result != 1) {
                    return -1;
                }
                // @@IDENTITY is read on the same connection right after the insert. If the table
                // has no identity column, the value is DBNull, Convert.ToInt32 throws, and the
                // method returns -1 even though the row was inserted.
                string sql = string.Format("SELECT @@IDENTITY FROM {0}", typeof(T).Name);
                SqlCeCommand objNewCmd = new SqlCeCommand(sql, command.Connection);
                LogHelper.LogInfo("SqlCeHelper.Insert<T>() - Inserting - SQL text: " + objNewCmd.CommandText);
                object identity = objNewCmd.ExecuteScalar();
                return Convert.ToInt32(identity);
            }
            catch {
                return -1;
            }
            finally {
                CloseConnection(connection, "Insert");
            }
        }

        private static void FillParameterValues<T>(DbCommand command, object obj)
        {
            IList<PropertyInfo> propertyInfo = Helper.GetPropertyInfo(typeof(T));
            foreach (DbParameter parameter in command.Parameters) {
                // The command builder marks parameters for SET and VALUES clauses as Current, and
                // those for WHERE clauses as Original. Both are read from the same property, so an
                // Update of an object with Id 5 also matches its row on Id 5.
                switch (parameter.SourceVersion) {
                    case DataRowVersion.Current:
                        // A parameter whose SourceColumn matches no property keeps its existing
                        // value.
                        PropertyInfo p = propertyInfo.FirstOrDefault(pi => pi.Name == parameter.SourceColumn);
                        if (p != null) {
                            parameter.Value = p.GetValue(obj, null);
                        }
                        break;
                    case DataRowVersion.Original:
                        // An Original parameter that already holds a value is left unchanged.
                        if (parameter.Value == null) {
                            PropertyInfo p2 = propertyInfo.FirstOrDefault(pi => pi.Name == parameter.SourceColumn);
                            if (p2 != null) {
                                parameter.Value = p2.GetValue(obj, null);
                            }
                        }
                        break;
                }
            }
        }

        private static SqlCeDataAdapter GetDataAdapter<T>(SqlCeConnection connection)
        {
            // A class named Task, for example, reads from table Task. Only the type's short name
            // is used, not its namespace.
            string sql = string.Format("SELECT * FROM {0}", typeof(T).Name);
            SqlCeDataAdapter da = new SqlCeDataAdapter(sql, connection);
            SqlCeCommandBuilder bld = new SqlCeCommandBuilder(da);
            // OverwriteChanges makes the generated UPDATE and DELETE match rows by primary key
            // alone, not by every original column value. The command builder cannot build those
            // commands for a table without a primary key.
            bld.ConflictOption = ConflictOption.OverwriteChanges;
            da.UpdateCommand = bld.GetUpdateCommand();
            da.InsertCommand = bld.GetInsertCommand();
            da.DeleteCommand = bld.GetDeleteCommand();
            return da;
        }

        private static void CloseConnection(SqlCeConnection connection, string sSource)
        {
            // A null connection is ignored, so the finally blocks above do not throw for it.
            if (connection == null) { return; }
            connection.Close();
        }
    }
}
