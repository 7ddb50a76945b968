/*
 * Public entry point of the data layer: it owns one connection wrapper and forwards queries,
 * stored procedure calls, non-query and scalar commands, and DataTable updates to it. Query and
 * procedure methods unwrap the first result table. The dictionary-based procedure methods wrap
 * each entry as a value-only input parameter. Open, Close, KeepConnection and CommandTimeout pass
 * straight through to the same wrapper, so they change how every later call handles the
 * connection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace RENLAVO.DAL
{
    public class DalMng
    {
        #region Constructors
        public DalMng(string connectionString, ConnectionDriverType driverType, bool keepConnection)
        {
            conn = new DDConnection(connectionString, driverType, keepConnection);
        }
        /// <summary>
        /// Each shorter constructor defaults to SqlClient and to opening and closing the connection
        /// per command.
        /// </summary>
        public DalMng(string connectionString, ConnectionDriverType driverType)
            : this(connectionString, driverType, false)
        { }
        public DalMng(string connectionString, bool keepConnection)
            : this(connectionString, ConnectionDriverType.SQL, keepConnection)
        { }
        public DalMng(string connectionString)
            : this(connectionString, ConnectionDriverType.SQL, false)
        { }
        #endregion

        private readonly DDConnection conn;

        #region Methods
        /// <summary>
        /// TableName is used as the table in the generated SELECT, so it must name a database table
        /// with a key column. Update then applies each added, modified or deleted row of the table
        /// and returns the number of rows changed.
        /// </summary>
        public int UpdateTable(DataTable table)
        {
            DbDataAdapter adapter = conn.GetDataAdapter("SELECT * FROM " + table.TableName, true);
            return adapter.Update(table);
        }

        /// <summary>
        /// 执行存储过程，返回一个结果表
        /// </summary>
        public DataTable ExecuteProcedure(string spName, Dictionary<string, object> spParams)
        {
            DataSet dataSet = conn.ExecuteProcedure(spName, spParams);
            // Null, not an empty table, when the procedure returns no result set.
            if (dataSet.Tables.Count == 0)
            {
                return null;
            }
            return dataSet.Tables[0];
        }

        /// <summary>
        /// Output values and the affected-row count are not returned, because each dictionary entry
        /// becomes a value-only input parameter. A null or empty dictionary sends an empty array.
        /// </summary>
        public void ExecuteProcedureNonQuery(string spName, Dictionary<string, object> parameters)
        {
            List<CommandParameter> list = new List<CommandParameter>();
            if (parameters != null && parameters.Count > 0)
            {
                list.AddRange(parameters.Select(parameter => new CommandParameter(parameter.Key, parameter.Value)));
            }
            this.conn.ExecuteNonQuery(spName, CommandType.StoredProcedure, list.ToArray());
        }

        /// <summary>
        /// Uses the same conversion as ExecuteProcedureNonQuery and returns the first column of the
        /// first row, or null.
        /// </summary>
        public object ExecuteProcedureScalar(string spName, Dictionary<string, object> parameters)
        {
            List<CommandParameter> list = new List<CommandParameter>();
            if (parameters != null && parameters.Count > 0)
            {
                list.AddRange(parameters.Select(parameter => new CommandParameter(parameter.Key, parameter.Value)));
            }
            return this.conn.ExecuteScalar(spName, CommandType.StoredProcedure, list.ToArray());
        }

        /// <summary>
        /// 执行查询sql语句，返回一个结果表
        /// </summary>
        public DataTable ExecuteQuery(string selectText)
        {
            DataSet dataSet = conn.ExecuteQuery(selectText);
            if (dataSet.Tables.Count == 0)
            {
                return null;
            }
            return dataSet.Tables[0];
        }

        /// <summary>
        /// 执行查询sql语句，返回一个数据集
        /// </summary>
        public DataSet ExecuteQuery(string selectText, string dataSetName)
        {
            DataSet dataSet = conn.ExecuteQuery(selectText);
            // Returned even when it holds zero tables, unlike the single-table overload.
            dataSet.DataSetName = dataSetName;
            return dataSet;
        }

        #region SQLServer
        public int ExecuteNonQuery(string commandText, CommandType commandType, params CommandParameter[] parameters)
        {
            return conn.ExecuteNonQuery(commandText, commandType, parameters);
        }

        public int ExecuteNonQuery(string commandText, CommandType commandType)
        {
            // The null reaches the params array as null, which the parameter helpers treat as
            // having no parameters.
            return ExecuteNonQuery(commandText, commandType, null);
        }

        public int ExecuteNonQuery(string commandText)
        {
            return ExecuteNonQuery(commandText, CommandType.Text);
        }

        public object ExecuteScalar(string commandText, CommandType commandType, params CommandParameter[] parameters)
        {
            return conn.ExecuteScalar(commandText, commandType, parameters);
        }

        public object ExecuteScalar(string commandText, CommandType commandType)
        {
            return ExecuteScalar(commandText, commandType, null);
        }

        public object ExecuteScalar(string commandText)
        {
            return ExecuteScalar(commandText, CommandType.Text);
        }
        #endregion

        /// <summary>
        /// While the connection is open, execute calls leave it open. After Close they open and
        /// close it per call, even with KeepConnection still true.
        /// </summary>
        public void Close()
        {
            conn.Close();
        }

        public void Open()
        {
            conn.Open();
        }
        #endregion

        #region Properties
        public bool KeepConnection
        {
            get
            {
                return conn.KeepConnection;
            }
            set
            {
                conn.KeepConnection = value;
            }
        }

        public int CommandTimeout
        {
            get
            {
                return conn.CommandTimeout;
            }
            set
            {
                conn.CommandTimeout = value;
            }
        }
        #endregion

        #region Static Methods
        public static string ProcedureToString(string spName, Dictionary<string, object> parameters)
        {
            StringBuilder sbSql = new StringBuilder(1024);
            sbSql.Append(spName).Append(": ");
            foreach (var pair in parameters)
            {
                sbSql.Append("@").Append(pair.Key).Append("=");
                if (pair.Value is string)
                {
                    sbSql.Append("'").Append(pair.Value.ToString()).Append("'");
                }
                else
                {
                    sbSql.Append(pair.Value.ToString());
                }
                sbSql.Append(", ");
            }
            return sbSql.ToString();
        }
        #endregion
    }
}
