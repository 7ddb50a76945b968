/*
 * Static helpers that map protocol parameter lists, database rows and task tokens into service
 * contract types, and build an XML list of unit ids. Each method converts its single input on its
 * own, with no shared state. The DataRow converters read fixed column names and state those
 * columns as contract preconditions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using SOLRINEX.Framework.Protocol.Unit.Interface;
using Unit = SOLRINEX.Framework.Protocol.Unit;
using SOLRINEX.Framework.Protocol.App;
using System.Data;

namespace MelnoLia.Utilities
{
    public static class ListConverters
    {
        /// <summary>
        /// Transform a list of Unit.Interface into a list of our composite type.
        /// </summary>
        public static MelnoLia.Contracts.ParameterListCompositeType IH2UParameterListToParameterListCompositeType(IEnumerable<Unit.Interface.Parameters.IUnitParameter> pList)
        {
            MelnoLia.Contracts.ParameterListCompositeType ret = new MelnoLia.Contracts.ParameterListCompositeType();

            // Each unit parameter becomes one ParameterList entry in input order. The negation of
            // IsWritable goes in as the fifth argument, so a writable parameter passes false
            // there. An empty input gives an empty composite.
            foreach (var el in from item in pList
                               let minValue = item.MinValue
                               let maxval = item.MaxValue
                               select new MelnoLia.Contracts.ContractTypes.ParameterList(item.Name, item.ParamType, minValue, maxval, !item.IsWritable, item.SecurityLevel))
            {
                ret.Add(el);
            }
            return ret;
        }

        /// <summary>
        /// Transform an array of unit IDs into an XElement list containing Units.
        /// </summary>
        public static XElement UnitsArrayToXElement(int[] array)
        {
            XElement retXElement = new XElement("UnitsList");
            // For ids {5, 7} this gives a UnitsList element with two Unit children whose UnitID
            // attributes are "5" and "7"; an empty array gives an empty UnitsList.
            foreach (int unitId in array)
            {
                XElement unit = new XElement("Unit");
                unit.Add(new XAttribute("UnitID", unitId.ToString()));
                retXElement.Add(unit);
            }
            return retXElement;
        }

        public static MelnoLia.Contracts.ContractTypes.UplinkTask UplinkDataTableToUplinkDataTaskArray(DataRow row)
        {
            Contract.Requires(row != null, "DataRow object must not be null");
            Contract.Requires(row.Table.Columns.IndexOf("UnitId") >= 0, "Table must have a field called UnitId");
            Contract.Requires(row.Table.Columns.IndexOf("TaskId") >= 0, "Table must have a field called TaskId");
            Contract.Requires(row.Table.Columns.IndexOf("Error") >= 0, "Table must have a field called Error");
            // A DBNull UnitId or TaskId makes the conversion or the Guid cast throw, while a
            // DBNull Error becomes an empty string.
            var ret = new MelnoLia.Contracts.ContractTypes.UplinkTask(Convert.ToInt32(row["UnitId"]), (Guid)row["TaskId"], row["Error"].ToString());
            return ret;
        }


        public static MelnoLia.Contracts.ContractTypes.UplinkTask TaskTokenArrayToUplinkDataTaskArray(MelnoLia.Common.Contracts.TaskToken taskToken)
        {
            Contract.Requires(taskToken != null, "TaskToken object must not be null");
            // Converts one token, copying the unit id, task id and error straight across.
            var ret = new MelnoLia.Contracts.ContractTypes.UplinkTask(taskToken.UnitID, taskToken.TaskID, taskToken.Error);
            return ret;
        }

        public static MelnoLia.Common.Contracts.UnitIMEI UnitsTableToUnitIMEIList(DataRow row)
        {
            Contract.Requires(row != null, "DataRow object must not be null");
            Contract.Requires(row.Table.Columns.IndexOf("U_ID") >= 0, "Table must have a field called U_ID");
            Contract.Requires(row.Table.Columns.IndexOf("IMEI") >= 0, "Table must have a field called IMEI");
            Contract.Requires(row.Table.Columns.IndexOf("UnitSerial") >= 0, "Table must have a field called UnitSerial");
            Contract.Requires(row.Table.Columns.IndexOf("Error") >= 0, "Table must have a field called Error");
            // U_ID is converted to the integer unit id, while IMEI, UnitSerial and Error are
            // turned into strings, so a DBNull in any of those becomes empty.
            var ret = new MelnoLia.Common.Contracts.UnitIMEI(Convert.ToInt32(row["U_ID"]), row["IMEI"].ToString(), row["UnitSerial"].ToString(), row["Error"].ToString());
            return ret;
        }
        
    }
}
