using System;
using System.Data;
using System.Linq;

using System.Runtime.Serialization;
using MelnoLia.Utilities;
using MelnoLia.Common.Contracts;
using System.Collections.Generic;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class BulkInsertCompositeType<T>
    {
        [DataMember]
        public string ReturnValue { get; set; }

        [DataMember]
        public List<T> InsertedRows { get; set; }
        
        [DataMember]
        public Guid RequestId { get; set; }

        [DataMember]
        public int SucceededInserts { get; set; }

        [DataMember]
        public int FaildInserts { get; set; }
        
        /// <summary>
        /// Rows are converted in table order; the Error column must exist or counting fails.
        /// </summary>
        public BulkInsertCompositeType(DataTable insertedRows, Guid requestId, Func<DataRow, T> rowConverter) {
            InsertedRows = insertedRows.Rows.OfType<DataRow>().Select(rowConverter).ToList();
            RequestId = requestId;
            InitCounters(insertedRows);
            // With 3 succeeded and 2 failed this gives "3 succeeded, 2 Failed"; with none
            // succeeded it begins ", 2 Failed", and an empty input gives "".
            ReturnValue = (SucceededInserts == 0 ? "" : SucceededInserts + " succeeded") + (FaildInserts == 0 ? "" : ", " + FaildInserts + " Failed");
        }

        public BulkInsertCompositeType(TaskToken[] insertedRows, Guid requestId, Func<TaskToken, T> rowConverter)
        {
            // OfType skips null entries, both when converting and when counting.
            InsertedRows = insertedRows.OfType<TaskToken>().Select(rowConverter).ToList();
            RequestId = requestId;
            InitCounters(insertedRows.OfType<TaskToken>().ToArray());
            ReturnValue = (SucceededInserts == 0 ? "" : SucceededInserts + " succeeded") + (FaildInserts == 0 ? "" : ", " + FaildInserts + " Failed");
        }

        /// <summary>
        /// This functions counts the failed and the secceed rows
        /// Note: implementation relies on the fact that error token will always loacted at the end of the token array
        ///       due to optimization reasonse (using lambda function on sorted error tokens array)
        /// </summary>
        /// <param name="insertedRows"></param>
        private void InitCounters(TaskToken[] insertedRows)
        {
            FaildInserts = 0;

            // Only the trailing run of error tokens is counted; an error before a successful token
            // is counted as a success.
            for (int i = insertedRows.Length - 1; i >= 0; i--)
                if (!string.IsNullOrEmpty(insertedRows[i].Error))
                    FaildInserts++;
                else
                    break;

            SucceededInserts = insertedRows.Length - FaildInserts;
        }

        private void InitCounters(DataTable insertedRows)
        {
            FaildInserts = 0;

            // The same trailing-run rule as for tokens; a DBNull Error gives an empty string and
            // ends the run.
            for (int i = insertedRows.Rows.Count - 1; i >= 0; i--)
                if (!string.IsNullOrEmpty(insertedRows.Rows[i]["Error"].ToString()))
                    FaildInserts++;
                else
                    break;

            SucceededInserts = insertedRows.Rows.Count - FaildInserts;
        }
    }
}
