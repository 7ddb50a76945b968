/*
 * Wraps a single ADO.NET connection for SQL Server, OLE DB or ODBC and routes each operation to
 * the matching provider classes by a switch on the driver type. Query and procedure calls build a
 * data adapter and let Fill handle the connection. Non-query and scalar calls open the connection
 * only if it is not already open and close it again afterwards. For typed parameters, the DbType
 * is converted to the provider's own type enum, and after execution the values of non-input
 * parameters are copied back into the caller's CommandParameter objects by position. The
 * connection stays open between calls while KeepConnection is true or after an explicit Open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace RENLAVO.DAL
{
    /// <summary>
    /// Only the connection field that matches mDriverType is created; the other two stay null.
    /// Every switch in this class must therefore route OLEDB, ODBC and the default case to the same
    /// provider, or it will reach a null connection.
    /// </summary>
    internal sealed class DDConnection
    {
        /// <summary>
        /// KeepConnection is set through its property, so passing true opens the connection here,
        /// and a failure to open throws from the constructor.
        /// </summary>
        internal DDConnection(string connectionString, ConnectionDriverType driverType, bool keepConnection)
        {
            this.mDriverType = driverType;
            switch (mDriverType)
            {
                case ConnectionDriverType.OLEDB:
                    this.mOleDbConn = new OleDbConnection { ConnectionString = connectionString };
                    break;
                case ConnectionDriverType.ODBC:
                    this.mOdbcConn = new OdbcConnection { ConnectionString = connectionString };
                    break;
                default:
                    this.mSqlConn = new SqlConnection { ConnectionString = connectionString };
                    break;
            }
            this.KeepConnection = keepConnection;
            // Value is in seconds. Each command reads mCommandTimeout when it is created, so later
            // changes only affect commands built after the change.
            this.mCommandTimeout = 600;
        }

        #region Private Methods
        /// <summary>
        /// Like the OLE DB and ODBC factories below, this binds the command to this instance's
        /// connection field and applies the current timeout.
        /// </summary>
        private SqlCommand GetSqlCommand(string cmdText, CommandType commandType = CommandType.Text)
        {
            return new SqlCommand(cmdText, this.mSqlConn)
            {
                CommandTimeout = this.mCommandTimeout,
                CommandType = commandType
            };
        }

        private OleDbCommand GetOleDbCommand(string cmdText, CommandType commandType = CommandType.Text)
        {
            return new OleDbCommand(cmdText, this.mOleDbConn)
            {
                CommandTimeout = this.mCommandTimeout,
                CommandType = commandType
            };
        }

        private OdbcCommand GetOdbcCommand(string cmdText, CommandType commandType = CommandType.Text)
        {
            return new OdbcCommand(cmdText, this.mOdbcConn)
            {
                CommandTimeout = this.mCommandTimeout,
                CommandType = commandType
            };
        }

        /// <summary>
        /// With empty or null selectText, the adapter is returned with no commands at all. Callers
        /// that set properties on SelectCommand must therefore pass non-empty text.
        /// </summary>
        internal DbDataAdapter GetDataAdapter(string selectText, bool withUpdate)
        {
            switch (this.DriverType)
            {
                case ConnectionDriverType.OLEDB:
                    {
                        OleDbDataAdapter adapter = new OleDbDataAdapter();
                        if (!string.IsNullOrEmpty(selectText))
                        {
                            adapter.SelectCommand = this.GetOleDbCommand(selectText, CommandType.Text);
                            // The command builder derives the insert, update and delete statements
                            // from the schema of the select. Update and delete generation needs a
                            // primary key or unique column in the selected table.
                            if (withUpdate)
                            {
                                OleDbCommandBuilder builder = new OleDbCommandBuilder(adapter);
                                adapter.InsertCommand = builder.GetInsertCommand();
                                adapter.UpdateCommand = builder.GetUpdateCommand();
                                adapter.DeleteCommand = builder.GetDeleteCommand();
                            }
                        }
                        return adapter;
                    }
                case ConnectionDriverType.ODBC:
                    {
                        OdbcDataAdapter adapter = new OdbcDataAdapter();
                        if (!string.IsNullOrEmpty(selectText))
                        {
                            adapter.SelectCommand = this.GetOdbcCommand(selectText, CommandType.Text);
                            if (withUpdate)
                            {
                                OdbcCommandBuilder builder = new OdbcCommandBuilder(adapter);
                                adapter.InsertCommand = builder.GetInsertCommand();
                                adapter.UpdateCommand = builder.GetUpdateCommand();
                                adapter.DeleteCommand = builder.GetDeleteCommand();
                            }
                        }
                        return adapter;
                    }
                default:
                    {
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        if (!string.IsNullOrEmpty(selectText))
                        {
                            adapter.SelectCommand = this.GetSqlCommand(selectText, CommandType.Text);
                            if (withUpdate)
                            {
                                SqlCommandBuilder builder = new SqlCommandBuilder(adapter);
                                adapter.InsertCommand = builder.GetInsertCommand();
                                adapter.UpdateCommand = builder.GetUpdateCommand();
                                adapter.DeleteCommand = builder.GetDeleteCommand();
                            }
                        }
                        return adapter;
                    }
            }
        }

        /// <summary>
        /// Read-only adapter: it only gets a SelectCommand.
        /// </summary>
        private DbDataAdapter GetDataAdapter(string selectText)
        {
            return GetDataAdapter(selectText, false);
        }

        private ConnectionDriverType DriverType
        {
            get
            {
                return mDriverType;
            }
        }

        /// <summary>
        /// Only ConnectionState.Open counts as connected. Connecting, Executing or Broken states
        /// all read as false.
        /// </summary>
        private bool Connected
        {
            get
            {
                switch (this.DriverType)
                {
                    case ConnectionDriverType.OLEDB: return this.mOleDbConn.State == ConnectionState.Open;
                    case ConnectionDriverType.ODBC: return this.mOdbcConn.State == ConnectionState.Open;
                    default: return this.mSqlConn.State == ConnectionState.Open;
                }
            }
        }

        /// <summary>
        /// Does nothing when the connection is already open, so repeated calls are harmless.
        /// </summary>
        internal void Open()
        {
            if (Connected) { return; }
            switch (this.DriverType)
            {
                case ConnectionDriverType.OLEDB: this.mOleDbConn.Open(); break;
                case ConnectionDriverType.ODBC: this.mOdbcConn.Open(); break;
                default: this.mSqlConn.Open(); break;
            }
        }

        /// <summary>
        /// Does nothing when the connection is not open. Execute calls rely on this in their
        /// finally blocks.
        /// </summary>
        internal void Close()
        {
            if (!Connected) { return; }
            switch (this.DriverType)
            {
                case ConnectionDriverType.OLEDB: this.mOleDbConn.Close(); break;
                case ConnectionDriverType.ODBC: this.mOdbcConn.Close(); break;
                default: this.mSqlConn.Close(); break;
            }
        }
        #endregion

        #region Private Static Methods
        /// <summary>
        /// Maps the provider-neutral DbType to the SQL Server type. Unsigned types go to the signed
        /// type of the same width, so large unsigned values can overflow. Date becomes DateTime.
        /// Unmapped types fall back to Int.
        /// </summary>
        private static SqlDbType DBTypeToSqlDbType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.AnsiString: return SqlDbType.VarChar;
                case DbType.AnsiStringFixedLength: return SqlDbType.Char;
                case DbType.Binary: return SqlDbType.Binary;
                case DbType.Boolean: return SqlDbType.Bit;
                case DbType.Byte:
                case DbType.SByte:
                    return SqlDbType.TinyInt;
                case DbType.Currency: return SqlDbType.Money;
                case DbType.Date:
                case DbType.DateTime:
                    return SqlDbType.DateTime;
                case DbType.Time: return SqlDbType.Time;
                case DbType.Decimal: return SqlDbType.Decimal;
                case DbType.Double: return SqlDbType.Float;
                case DbType.Guid: return SqlDbType.UniqueIdentifier;
                case DbType.Int16:
                case DbType.UInt16:
                    return SqlDbType.SmallInt;
                case DbType.Int32:
                case DbType.UInt32:
                    return SqlDbType.Int;
                case DbType.Int64:
                case DbType.UInt64:
                    return SqlDbType.BigInt;
                // Object maps to sql_variant here. The ODBC mapping below sends Object to Int
                // instead.
                case DbType.Object: return SqlDbType.Variant;
                case DbType.Single: return SqlDbType.Real;
                case DbType.String: return SqlDbType.NVarChar;
                case DbType.StringFixedLength: return SqlDbType.NChar;
                default: return SqlDbType.Int;
            }
        }

        /// <summary>
        /// Unlike the SQL Server and ODBC mappings, each unsigned DbType keeps an unsigned OLE DB
        /// type, and Date, Time and DateTime get three distinct types. Currency maps to Double, and
        /// unlisted types fall back to Integer.
        /// </summary>
        private static OleDbType DBTypeToOleDbType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.AnsiString: return OleDbType.VarChar;
                case DbType.AnsiStringFixedLength: return OleDbType.Char;
                case DbType.Binary: return OleDbType.Binary;
                case DbType.Boolean: return OleDbType.Boolean;
                case DbType.Byte: return OleDbType.UnsignedTinyInt;
                case DbType.SByte: return OleDbType.TinyInt;
                case DbType.Currency: return OleDbType.Double;
                case DbType.Time: return OleDbType.DBTime;
                case DbType.Date: return OleDbType.DBDate;
                case DbType.DateTime: return OleDbType.DBTimeStamp;
                case DbType.Decimal: return OleDbType.Decimal;
                case DbType.Double: return OleDbType.Double;
                case DbType.Guid: return OleDbType.Guid;
                case DbType.Int16: return OleDbType.SmallInt;
                case DbType.UInt16: return OleDbType.UnsignedSmallInt;
                case DbType.Int32: return OleDbType.Integer;
                case DbType.UInt32: return OleDbType.UnsignedInt;
                case DbType.Int64: return OleDbType.BigInt;
                case DbType.UInt64: return OleDbType.UnsignedBigInt;
                case DbType.Object: return OleDbType.Variant;
                case DbType.Single: return OleDbType.Single;
                case DbType.String: return OleDbType.VarWChar;
                case DbType.StringFixedLength: return OleDbType.WChar;
                default: return OleDbType.Integer;
            }
        }

        /// <summary>
        /// Unsigned types fold onto the signed type of the same width, and Byte and SByte both
        /// become TinyInt. Object and any unlisted type both end up as Int.
        /// </summary>
        private static OdbcType DBTypeToOdbcType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.AnsiString: return OdbcType.VarChar;
                case DbType.AnsiStringFixedLength: return OdbcType.Char;
                case DbType.Binary: return OdbcType.Binary;
                case DbType.Boolean: return OdbcType.Bit;
                case DbType.Byte:
                case DbType.SByte:
                    return OdbcType.TinyInt;
                case DbType.Currency: return OdbcType.Double;
                case DbType.Time: return OdbcType.Time;
                case DbType.Date: return OdbcType.Date;
                case DbType.DateTime: return OdbcType.DateTime;
                case DbType.Decimal: return OdbcType.Decimal;
                case DbType.Double: return OdbcType.Double;
                case DbType.Guid: return OdbcType.UniqueIdentifier;
                case DbType.Int16:
                case DbType.UInt16:                    
                    return OdbcType.SmallInt;
                case DbType.Int32:
                case DbType.UInt32:                    
                    return OdbcType.Int;
                case DbType.Int64:
                case DbType.UInt64:
                    return OdbcType.BigInt;
                case DbType.Object: return OdbcType.Int;
                case DbType.Single: return OdbcType.Real;
                case DbType.String: return OdbcType.NVarChar;
                case DbType.StringFixedLength: return OdbcType.NChar;
                default: return OdbcType.Int;
            }
        }

        /// <summary>
        /// A null array adds nothing. Parameters are appended in array order, one per entry, and
        /// UpdateOutputCommandParameters depends on that order to match them back by index.
        /// </summary>
        private static void AddCommandParameters(SqlCommand sqlCmd, params CommandParameter[] parameters)
        {
            if (parameters == null) { return; }

            foreach (CommandParameter param in parameters)
            {
                // The provider infers the type from the runtime value, and the direction stays
                // Input.
                if (param.OnlyValue)
                {
                    sqlCmd.Parameters.AddWithValue(param.Key, param.Value);
                }
                else
                {
                    SqlDbType type = DBTypeToSqlDbType(param.DBType);
                    // The DbType is translated to the SQL Server type, and the caller's size,
                    // value and direction are used as given.
                    SqlParameter parameter = new SqlParameter(param.Key, type, param.Size)
                    {
                        Value = param.Value,
                        Direction = param.Direction
                    };
                    sqlCmd.Parameters.Add(parameter);
                }
            }
        }

        private static void AddCommandParameters(OleDbCommand oleDbCmd, params CommandParameter[] parameters)
        {
            if (parameters == null) { return; }

            foreach (CommandParameter param in parameters)
            {
                if (param.OnlyValue)
                {
                    oleDbCmd.Parameters.AddWithValue(param.Key, param.Value);
                }
                else
                {
                    OleDbType type = DBTypeToOleDbType(param.DBType);
                    OleDbParameter parameter = new OleDbParameter(param.Key, type, param.Size)
                    {
                        Value = param.Value,
                        Direction = param.Direction
                    };
                    oleDbCmd.Parameters.Add(parameter);
                }
            }
        }

        private static void AddCommandParameters(OdbcCommand odbcCmd, params CommandParameter[] parameters)
        {
            if (parameters == null) { return; }

            foreach (CommandParameter param in parameters)
            {
                if (param.OnlyValue)
                {
                    odbcCmd.Parameters.AddWithValue(param.Key, param.Value);
                }
                else
                {
                    OdbcType type = DBTypeToOdbcType(param.DBType);
                    OdbcParameter parameter = new OdbcParameter(param.Key, type, param.Size)
                    {
                        Value = param.Value,
                        Direction = param.Direction
                    };
                    odbcCmd.Parameters.Add(parameter);
                }
            }
        }

        private static void UpdateOutputCommandParameters(SqlCommand sqlCmd, params CommandParameter[] parameters)
        {
            if (parameters == null) { return; }

            for (int i = 0; i < parameters.Length; i++)
            {
                CommandParameter param = parameters[i];
                // Output, InputOutput and ReturnValue entries are all refreshed, while Input
                // entries keep their original value.
                if (param.Direction != ParameterDirection.Input)
                {
                    param.Value = sqlCmd.Parameters[i].Value;
                }
            }
        }

        private static void UpdateOutputCommandParameters(OleDbCommand oleDbCmd, params CommandParameter[] parameters)
        {
            if (parameters == null) { return; }

            for (int i = 0; i < parameters.Length; i++)
            {
                CommandParameter param = parameters[i];
                if (param.Direction != ParameterDirection.Input)
                {
                    param.Value = oleDbCmd.Parameters[i].Value;
                }
            }
        }

        private static void UpdateOutputCommandParameters(OdbcCommand odbcCmd, params CommandParameter[] parameters)
        {
            if (parameters == null) { return; }

            for (int i = 0; i < parameters.Length; i++)
            {
                CommandParameter param = parameters[i];
                if (param.Direction != ParameterDirection.Input)
                {
                    param.Value = odbcCmd.Parameters[i].Value;
                }
            }
        }
        #endregion

        #region Methods
        #region DataSet
        /// <summary>
        /// No explicit Open: Fill opens a closed connection itself and restores it to closed when
        /// done. A batch that returns several result sets fills several tables.
        /// </summary>
        internal DataSet ExecuteQuery(string selectText)
        {
            DataSet ds = new DataSet();
            using (DbDataAdapter adapter = GetDataAdapter(selectText))
            {
                // Fill
                adapter.Fill(ds);
            }
            return ds;
        }

        /// <summary>
        /// The dictionary gives input-only parameters whose types are inferred from their values,
        /// so output values cannot be read back through this path. spName must be non-empty,
        /// because GetDataAdapter creates SelectCommand only for non-empty text.
        /// </summary>
        internal DataSet ExecuteProcedure(string spName, Dictionary<string, object> parameters)
        {
            DataSet ds = new DataSet();
            using (DbDataAdapter adapter = GetDataAdapter(spName))
            {
                // Command
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                // Parameter
                if (parameters != null && parameters.Count > 0)
                {
                    foreach (var param in parameters)
                    {
                        DbParameter dbParam;

                        // The parameter class must match the adapter's provider, because a
                        // provider's parameter collection rejects another provider's parameter
                        // type.
                        switch (DriverType)
                        {
                            case ConnectionDriverType.OLEDB:
                                dbParam = new OleDbParameter(param.Key, param.Value);
                                break;
                            case ConnectionDriverType.ODBC:
                                dbParam = new OdbcParameter(param.Key, param.Value);
                                break;
                            default:
                                dbParam = new SqlParameter(param.Key, param.Value);
                                break;
                        }

                        // Add Parameter
                        adapter.SelectCommand.Parameters.Add(dbParam);
                    }
                }

                // Fill
                adapter.Fill(ds);
            }
            return ds;
        }
        #endregion

        #region SQLServer
        /// <summary>
        /// Returns the provider's affected-row count. The open state is sampled before execution:
        /// if the connection was already open (KeepConnection or an explicit Open), it is left
        /// open; otherwise it is opened here and closed in the finally block, even when the command
        /// throws.
        /// </summary>
        internal int ExecuteNonQuery(string commandText, System.Data.CommandType commandType, params CommandParameter[] parameters)
        {
            // Open
            bool keepConnected = this.Connected;
            int rlt;
            // rlt is assigned in every switch branch, so it is definitely set whenever the try
            // completes without an exception.
            try
            {
                if (!keepConnected) { Open(); }

                // Command
                switch (DriverType)
                {
                    case ConnectionDriverType.OLEDB:
                        using (OleDbCommand cmd = GetOleDbCommand(commandText, commandType))
                        {
                            AddCommandParameters(cmd, parameters);
                            // Execute
                            rlt = cmd.ExecuteNonQuery();
                            // Runs after execution because output values exist only once the
                            // command has completed.
                            UpdateOutputCommandParameters(cmd, parameters);
                        }
                        break;
                    case ConnectionDriverType.ODBC:
                        using (OdbcCommand cmd = GetOdbcCommand(commandText, commandType))
                        {
                            AddCommandParameters(cmd, parameters);
                            // Execute
                            rlt = cmd.ExecuteNonQuery();
                            UpdateOutputCommandParameters(cmd, parameters);
                        }
                        break;
                    default:
                        using (SqlCommand cmd = GetSqlCommand(commandText, commandType))
                        {
                            AddCommandParameters(cmd, parameters);
                            // Execute
                            rlt = cmd.ExecuteNonQuery();
                            UpdateOutputCommandParameters(cmd, parameters);
                        }
                        break;
                }
            }
            finally
            {
                // Close
                if (!keepConnected) { Close(); }
            }
            return rlt;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there are no rows. The
        /// connection is opened and closed the same way as in ExecuteNonQuery.
        /// </summary>
        internal object ExecuteScalar(string commandText, System.Data.CommandType commandType, params CommandParameter[] parameters)
        {
            // Open
            bool keepConnected = this.Connected;
            object rlt;
            try
            {
                if (!keepConnected) { Open(); }

                // Command
                switch (DriverType)
                {
                    case ConnectionDriverType.OLEDB:
                        using (OleDbCommand oleDbCmd = GetOleDbCommand(commandText, commandType))
                        {
                            AddCommandParameters(oleDbCmd, parameters);
                            // Execute
                            rlt = oleDbCmd.ExecuteScalar();
                            UpdateOutputCommandParameters(oleDbCmd, parameters);
                        }
                        break;
                    case ConnectionDriverType.ODBC:
                        using (OdbcCommand odbcCmd = GetOdbcCommand(commandText, commandType))
                        {
                            AddCommandParameters(odbcCmd, parameters);
                            // Execute
                            rlt = odbcCmd.ExecuteScalar();
                            UpdateOutputCommandParameters(odbcCmd, parameters);
                        }
                        break;
                    default:
                        using (SqlCommand sqlCmd = GetSqlCommand(commandText, commandType))
                        {
                            AddCommandParameters(sqlCmd, parameters);
                            // Execute
                            rlt = sqlCmd.ExecuteScalar();
                            UpdateOutputCommandParameters(sqlCmd, parameters);
                        }
                        break;
                }
            }
            finally
            {
                // Close
                if (!keepConnected) { Close(); }
            }
            return rlt;
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Changing the value opens or closes the connection immediately, and setting the current
        /// value again does nothing. Setting false closes the connection even if Open was called
        /// directly.
        /// </summary>
        internal bool KeepConnection
        {
            get
            {
                return mKeepConnection;
            }
            set
            {
                if (this.mKeepConnection != value)
                {
                    if (value) { Open(); }
                    else { Close(); }
                    this.mKeepConnection = value;
                }
            }
        }

        /// <summary>
        /// Not checked: the value is applied to each command as it is created.
        /// </summary>
        internal int CommandTimeout
        {
            get
            {
                return mCommandTimeout;
            }
            set
            {
                this.mCommandTimeout = value;
            }
        }
        #endregion

        #region Member variables
        /// <summary>
        /// False until the constructor assigns KeepConnection, which is why passing true there
        /// triggers Open.
        /// </summary>
        private bool mKeepConnection;
        private int mCommandTimeout;
        private readonly ConnectionDriverType mDriverType;
        private readonly SqlConnection mSqlConn;
        private readonly OleDbConnection mOleDbConn;
        private readonly OdbcConnection mOdbcConn;
        #endregion
    }
    /// <summary>
    /// Only OLEDB and ODBC are tested explicitly. SQL and any other value fall through to the
    /// SqlClient branch.
    /// </summary>
    public enum ConnectionDriverType
    {
        SQL,
        OLEDB,
        ODBC,
    }
}
