using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace DataAccess
{
    /// <summary>
    /// Wraps Enterprise Library's Database: connections, queries and the saving of a dataset's
    /// changed rows.
    /// </summary>
    public class DataBase
    {
        private readonly Database database = DatabaseFactory.CreateDatabase();

        /// <summary>
        /// An open connection to the configured database.
        /// </summary>
        public IDbConnection GetConnection()
        {
            DbConnection connection = database.CreateConnection();
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs the command on the connection and returns the filled dataset.
        /// </summary>
        public DataSet ExecuteDataset(IDbConnection connection, CommandType commandType, string commandText)
        {
            DbDataAdapter adapter = database.GetDataAdapter();
            adapter.SelectCommand = CreateCommand(connection, null, commandText);
            adapter.SelectCommand.CommandType = commandType;
            DataSet dataSet = new DataSet();
            adapter.Fill(dataSet);
            return dataSet;
        }

        /// <summary>
        /// Runs the query, whose values are the parameters @p0, @p1, ..., on a connection of its own
        /// and returns the first column of the first row, or null when there is no row.
        /// </summary>
        public object ExecuteScalar(string commandText, params object[] values)
        {
            using (IDbConnection connection = GetConnection())
            {
                return CreateCommand(connection, null, commandText, values).ExecuteScalar();
            }
        }

        /// <summary>
        /// Readies the table's changed rows for saving: an added row whose key is empty gets a new
        /// unique key, so that the saved row and its head-office record carry the same one.
        /// </summary>
        public void prepareDsForUpdation(DataSet dataSet, string tableName, EntryEnum entry)
        {
            DataTable table = dataSet.Tables[tableName];
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn key in table.PrimaryKey)
                {
                    if (row.RowState == DataRowState.Added && string.IsNullOrEmpty(row[key].ToString()))
                    {
                        row[key] = Guid.NewGuid().ToString("N");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the table's added, changed and deleted rows to the database table of the same
        /// name inside the transaction, matching rows on keyColumn. The row states stay as they
        /// are for the next call.
        /// </summary>
        public void UpdateDataset(DataSet dataSet, EntryEnum entry, IDbTransaction transaction, string tableName, string keyColumn)
        {
            DataTable table = dataSet.Tables[tableName];
            string[] columns = table.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
            string[] parameters = columns.Select((column, i) => "@p" + i).ToArray();
            // The key's original value is the last parameter, after the columns' values.
            string keyCondition = " WHERE " + keyColumn + " = @p" + columns.Length;
            foreach (DataRow row in table.Rows)
            {
                string commandText;
                if (row.RowState == DataRowState.Added)
                {
                    commandText = "INSERT INTO " + tableName + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", parameters) + ")";
                }
                else if (row.RowState == DataRowState.Modified)
                {
                    commandText = "UPDATE " + tableName + " SET " + string.Join(", ", columns.Select((column, i) => column + " = " + parameters[i])) + keyCondition;
                }
                else if (row.RowState == DataRowState.Deleted)
                {
                    commandText = "DELETE FROM " + tableName + keyCondition;
                }
                else
                {
                    continue;
                }
                DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                object[] values = columns.Select(column => row[column, version])
                    .Append(row.RowState == DataRowState.Added ? null : row[keyColumn, DataRowVersion.Original]).ToArray();
                CreateCommand(transaction.Connection, transaction, commandText, values).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Records inside the transaction one HOUpdate row (table name, key, action I/U/D) for each
        /// added, changed or deleted row of the table, then accepts the dataset's changes.
        /// </summary>
        public void UpdateDataForHO(DataSet dataSet, EntryEnum entry, IDbTransaction transaction, string tableName, string keyColumn)
        {
            foreach (DataRow row in dataSet.Tables[tableName].Rows)
            {
                string action = row.RowState == DataRowState.Added ? "I"
                    : row.RowState == DataRowState.Modified ? "U"
                    : row.RowState == DataRowState.Deleted ? "D" : null;
                if (action != null)
                {
                    object key = row[keyColumn, row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current];
                    CreateCommand(transaction.Connection, transaction,
                        "INSERT INTO HOUpdate (TableName, KeyValue, Action) VALUES (@p0, @p1, @p2)", tableName, key, action).ExecuteNonQuery();
                }
            }
            dataSet.AcceptChanges();
        }

        private DbCommand CreateCommand(IDbConnection connection, IDbTransaction transaction, string commandText, params object[] values)
        {
            DbCommand command = database.GetSqlStringCommand(commandText);
            command.Connection = (DbConnection)connection;
            command.Transaction = (DbTransaction)transaction;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}
