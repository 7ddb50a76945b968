/*
 * Buffers rows of one typed DataTable in memory and copies them with SqlBulkCopy into the server
 * table of the same name, on the CoreDB connection string from Enterprise Library's
 * DatabaseFactory. Callers fill rows from NewRow, pass them to AddDataRow, then call WriteToDb,
 * which sends the buffered rows and empties the table for reuse. Disposing the manager disposes
 * the given table and closes the bulk copy.
 */
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using SOLRINEX.Framework.Utils;
using System.Diagnostics.Contracts;

namespace MelnoLia.Dal
{
    internal class BulkInsertManager<TRow> : Disposable where TRow : DataRow
    {

        private const string DbName = "CoreDB";

        private readonly SqlBulkCopy _mSqlBulkCopy;

        private readonly TypedTableBase<TRow> _mTBulkTable;

        /// <summary>
        /// Timeout is in seconds and batch size is rows per round trip; with a batch size of 1000,
        /// a write of 2500 rows goes out in three batches.
        /// </summary>
        public BulkInsertManager(TypedTableBase<TRow> table, int iBatchTimeout, int iBatchSize)
        {

            Contract.Requires(table != null, "Data table can't be null");
            Contract.Requires(iBatchTimeout > 0, "Timeout must be greater than zero");
            Contract.Requires(iBatchSize > 0, "BatchSize must be greater than zero");

            Database database = DatabaseFactory.CreateDatabase("CoreDB");
            _mSqlBulkCopy = new SqlBulkCopy(database.ConnectionString);
            _mTBulkTable = table;

            // No column mappings are added, so the typed table's columns are matched to the server
            // table's columns by position.
            _mSqlBulkCopy.DestinationTableName = table.TableName;
            _mSqlBulkCopy.BulkCopyTimeout = iBatchTimeout;
            _mSqlBulkCopy.BatchSize = iBatchSize;
        }

        public BulkInsertManager(TypedTableBase<TRow> table)
        {
            Contract.Requires(table != null, "Data table can't be null");

            Database database = DatabaseFactory.CreateDatabase("CoreDB");
            _mSqlBulkCopy = new SqlBulkCopy(database.ConnectionString);
            _mTBulkTable = table;

            _mSqlBulkCopy.DestinationTableName = table.TableName;
            _mSqlBulkCopy.BulkCopyTimeout = Properties.Settings.Default.BulkCopyTimeout;
            _mSqlBulkCopy.BatchSize = Properties.Settings.Default.BulkCopyBatchSize; 
        }

        public void AddDataRow(TRow dataRow)
        {
            Contract.Requires(dataRow != null, "Data row can't be null");

            _mTBulkTable.Rows.Add(dataRow);
        }

        public void WriteToDb()
        {
            // If the copy throws, the rows stay buffered; after a successful copy they are cleared
            // so a later call does not send them again.
            _mSqlBulkCopy.WriteToServer(_mTBulkTable);
            _mTBulkTable.Rows.Clear();
        }

        public TRow NewRow()
        {
            return (TRow) _mTBulkTable.NewRow();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _mTBulkTable.Dispose();
                _mSqlBulkCopy.Close();
            }
        }
    }        
}
