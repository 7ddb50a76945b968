/*
 * Static data-access helpers for unit registration. Each public method builds a CoreDB connection
 * and a fresh UnitRegistrationDataContext per call. It then runs a stored procedure with the
 * caller's certificate name and request ID and returns the result rows as a list, or, for
 * UnitRegisterIMEI, the procedure's integer. The list-based register and deregister calls take
 * units as XML and also report whether the adaptor exists, based on the procedure's return value.
 * BulkEnrollUnits departs from this pattern: it screens IMEIs with a Luhn check, reserves a block
 * of unit IDs and stages rows in a bulk table, then writes them in one go. It returns those rows
 * merged with per-IMEI error rows by PrepareForReturn. No state is kept between calls apart from
 * the database name constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Linq;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities.BulkTables;
using System.Security.Cryptography;

namespace MelnoLia.Dal
{
    public static class Registration
    {
        /// <summary>
        /// Configuration name handed to DatabaseFactory.CreateDatabase by every public method here;
        /// its connection string feeds each new data context.
        /// </summary>
        private const string DBName = "CoreDB";

        public static List<spDMLRegisterUnitToAdaptorResult> RegisterUnitToAdaptor(string certificateName,
            Guid requestId, int unitId, string adaptorName)
        {
            Database database = DatabaseFactory.CreateDatabase(DBName);
            UnitRegistrationDataContext dataContext = new UnitRegistrationDataContext(database.ConnectionString);
            // Arguments go in the procedure's order (unit, adaptor, certificate, request), which
            // differs from this method's parameter order.
            ISingleResult<spDMLRegisterUnitToAdaptorResult> spRes = dataContext.spDMLRegisterUnitToAdaptor(unitId,
                adaptorName, certificateName, requestId);

            // ToList reads all result rows now, so callers get a plain list rather than a
            // single-pass ISingleResult.
            return spRes.ToList();
        }

        public static List<spDMLRegisterUnitsListToAdaptorResult> RegisterUnitsToAdaptor(string certificateName,
            Guid requestId, string adaptorName, XElement units, out bool isAdaptorExists)
        {
            Database database = DatabaseFactory.CreateDatabase(DBName);
            UnitRegistrationDataContext dataContext = new UnitRegistrationDataContext(database.ConnectionString);
            ISingleResult<spDMLRegisterUnitsListToAdaptorResult> spRes = dataContext.spDMLRegisterUnitsListToAdaptor(adaptorName,
                units, certificateName, requestId);
            // A procedure return value of 0 sets isAdaptorExists to true and any other value sets
            // it to false; Convert.ToInt32 turns a null return value into 0, which also counts as
            // found.
            isAdaptorExists = Convert.ToInt32(spRes.ReturnValue) == 0;
            return spRes.ToList();
        }

        public static List<spDMLDeRegisterUnitToAdaptorResult> DeRegisterUnitToAdaptor(string certificateName,
            Guid requestId, int unitId, string adaptorName)
        {
            Database database = DatabaseFactory.CreateDatabase(DBName);
            UnitRegistrationDataContext dataContext = new UnitRegistrationDataContext(database.ConnectionString);
            ISingleResult<spDMLDeRegisterUnitToAdaptorResult> spRes = dataContext.spDMLDeRegisterUnitToAdaptor(unitId,
                adaptorName, certificateName, requestId);
            return spRes.ToList();
        }

        public static List<spDMLDeRegisterUnitsListToAdaptorResult> DeRegisterUnitsToAdaptor(string certificateName,
            Guid requestId, string adaptorName, XElement units, out bool isAdaptorExists)
        {
            Database database = DatabaseFactory.CreateDatabase(DBName);

            UnitRegistrationDataContext dataContext = new UnitRegistrationDataContext(database.ConnectionString);
            ISingleResult<spDMLDeRegisterUnitsListToAdaptorResult> spRes = dataContext.spDMLDeRegisterUnitsListToAdaptor(adaptorName,
                units, certificateName, requestId);
            // Same rule as the list registration: return value 0 means the adaptor exists.
            isAdaptorExists = Convert.ToInt32(spRes.ReturnValue) == 0;
            return spRes.ToList();
        }

        /// <summary>
        /// Retrieves the list of adaptors.
        /// </summary>
        public static List<spDMLGetAdaptorsResult> GetAdaptors(string certificateName, Guid requestId)
        {
            Database database = DatabaseFactory.CreateDatabase(DBName);
            UnitRegistrationDataContext dataContext = new UnitRegistrationDataContext(database.ConnectionString);
            return dataContext.spDMLGetAdaptors(certificateName, requestId).ToList();
        }

        public static int UnitRegisterIMEI(string certificateName, Guid requestId, byte[] IMEIMD5, string serialNumber, string IMSI, int softwareVersion)
        {
            Database database = DatabaseFactory.CreateDatabase(DBName);
            UnitRegistrationDataContext dataContext = new UnitRegistrationDataContext(database.ConnectionString);
            // IMEIMD5 is passed in as an already computed hash; the integer the procedure wrapper
            // yields is returned unchanged.
            return dataContext.spDMLRegisterUnitIMEI(certificateName, requestId, IMEIMD5, serialNumber, IMSI, softwareVersion);
        }

        /// <summary>
        /// Shapes the enrolled-unit table for the caller: it drops internal columns, adds an Error
        /// column and appends one row per rejected IMEI from columnsToAdd.
        /// </summary>
        private static DataTable PrepareForReturn(DataTable tableToClean, List<UnitIMEI> columnsToAdd)
        {
            // Clearing the key lets the appended error rows, which all carry unit id 0, coexist
            // without a uniqueness failure.
            if (tableToClean.Columns.IndexOf("U_ID") >= 0)
                tableToClean.PrimaryKey = null;

            // Each column is removed only when it is present and removable (CanRemove is false for
            // a column tied to a constraint, relation or expression), so a table lacking any of
            // these names passes through unchanged.
            if (tableToClean.Columns.IndexOf("U_Version") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["U_Version"]))
                tableToClean.Columns.Remove("U_Version");
            if (tableToClean.Columns.IndexOf("U_Active") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["U_Active"]))
                tableToClean.Columns.Remove("U_Active");
            if (tableToClean.Columns.IndexOf("U_IsBlocked") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["U_IsBlocked"]))
                tableToClean.Columns.Remove("U_IsBlocked");
            if (tableToClean.Columns.IndexOf("Prm_Dsp_Trp") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["Prm_Dsp_Trp"]))
                tableToClean.Columns.Remove("Prm_Dsp_Trp");
            if (tableToClean.Columns.IndexOf("Prm_Dsp_Vcl") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["Prm_Dsp_Vcl"]))
                tableToClean.Columns.Remove("Prm_Dsp_Vcl");
            if (tableToClean.Columns.IndexOf("Prm_Dsp_Event") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["Prm_Dsp_Event"]))
                tableToClean.Columns.Remove("Prm_Dsp_Event");

            if (tableToClean.Columns.IndexOf("IMEIMD5") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["IMEIMD5"]))
                tableToClean.Columns.Remove("IMEIMD5");
            if (tableToClean.Columns.IndexOf("IMSI") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["IMSI"]))
                tableToClean.Columns.Remove("IMSI");
            if (tableToClean.Columns.IndexOf("SoftwareVersion") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["SoftwareVersion"]))
                tableToClean.Columns.Remove("SoftwareVersion");
            if (tableToClean.Columns.IndexOf("UnitEnrollmentTime") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["UnitEnrollmentTime"]))
                tableToClean.Columns.Remove("UnitEnrollmentTime");
            if (tableToClean.Columns.IndexOf("UnitRegistrationTime") >= 0 && tableToClean.Columns.CanRemove(tableToClean.Columns["UnitRegistrationTime"]))
                tableToClean.Columns.Remove("UnitRegistrationTime");

            // Rows that came from enrollment keep null in Error; only the appended error rows fill
            // it.
            tableToClean.Columns.Add(new DataColumn("Error", typeof (string)));
            
            foreach (var unit in columnsToAdd)
                tableToClean.Rows.Add(unit.UnitId, unit.IMEI, unit.SerialNumber, unit.Error);
                
            return tableToClean;
        }

        public static DataTable BulkEnrollUnits(string certificateName, Guid requestId, List<IMEISerial> imeiSerialArray)
        {
            Contract.Requires(imeiSerialArray.Count > 0, "IMEIs array must contain at least one unit");
            vsynUnitsDataTable vsynUnitsTable = new vsynUnitsDataTable();
            BulkInsertManager<vsynUnitsRow> manager = new BulkInsertManager<vsynUnitsRow>(vsynUnitsTable);
            
            // Collects one error entry per rejected IMEI, each with unit id 0 and the text
            // "Invalid IMEI number"; PrepareForReturn appends these to the result.
            List<UnitIMEI> unitIMEIsInDb = new List<UnitIMEI>();
            // ToList fixes the invalid set before looping. When the whole request is a single pair
            // with a bad IMEI, it throws ArgumentException instead of returning an error row. In
            // larger batches, bad IMEIs are reported and skipped while the rest proceed.
            foreach (var imeiSer in imeiSerialArray.Where(imeiSer => !ValidateIEMI(imeiSer)).ToList())
            {
                // don't add unit to list when bulk add
                // but add to the error result
                if (imeiSerialArray.Count == 1)
                    throw new ArgumentException("Invalid IMEI");
                unitIMEIsInDb.Add(new UnitIMEI(0, imeiSer.IMEI, imeiSer.SerialNumber, "Invalid IMEI number"));
            }

            // Keeps only pairs that pass the same Luhn test, so the count sent to the ID generator
            // matches the rows created; for example, 5 pairs with 2 invalid leaves 3.
            imeiSerialArray = imeiSerialArray.Where(ValidateIMEICheckDigit).ToList();

            Database database = DatabaseFactory.CreateDatabase(DBName);
            UnitRegistrationDataContext dataContext = new UnitRegistrationDataContext(database.ConnectionString);
            // The procedure supplies a starting unit ID for this many units, and the loop numbers
            // rows consecutively; for example, 1000 for 3 units gives "1000", "1001", "1002".
            int UnitIdGenerator = dataContext.SpDMLUnitIdGenerator(imeiSerialArray.Count, 600000);
            
            foreach (var unit in imeiSerialArray)
            {
                vsynUnitsRow unitRow = vsynUnitsTable.NewvsynUnitsRow();
                // A null row is skipped without consuming an ID.
                if (unitRow == null)
                    continue;
                unitRow.U_Id = UnitIdGenerator.ToString();
                unitRow.U_Active = true;
                unitRow.U_IsBlocked = false;
                unitRow.U_Version = 600;
                unitRow.UnitEnrollmentTime = DateTime.Now;
                unitRow.IMEI = unit.IMEI;
                MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
                // The MD5 is taken over the IMEI's ASCII bytes, giving a 16-byte value stored next
                // to the plain IMEI.
                unitRow.IMEIMD5 = md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(unitRow.IMEI));
                unitRow.UnitSerial = unit.SerialNumber;
                manager.AddDataRow(unitRow);
                UnitIdGenerator++;
            }

            // All valid rows are written in one bulk operation after the loop; no rows reach the
            // database before this point.
            // WriteToDb clears the bulk table, so the enrolled rows are copied for the return first.
            DataTable enrolledUnits = vsynUnitsTable.Copy();
            manager.WriteToDb();
            // The result holds the copied enrolled rows in input order, followed by the error
            // rows.
            return PrepareForReturn(enrolledUnits, unitIMEIsInDb);
        }

        /// <summary>
        /// Luhn check: digits are read right to left, each odd-index digit is doubled by the
        /// one-bit shift, and ToString splits two-digit products so their digits add separately.
        /// For "59", 9 at index 0 gives 9, and 5 at index 1 gives 10, which adds as 1. The total is
        /// 10, so it passes. Non-digit characters are ignored.
        /// </summary>
        private static bool ValidateIEMI(IMEISerial imeiSer)
        {
            //luhn algorithum - IMEI number check by verifying last digit
            int sum = imeiSer.IMEI.Where(Char.IsDigit)
                .Reverse()
                .SelectMany((c, i) => (c - '0' << (i & 1)).ToString())
                .Sum(c => c - '0');
            return sum % 10 == 0;
        }

        /// <summary>
        /// Same computation as ValidateIEMI, used as the filter that keeps valid pairs; the two
        /// must agree or a pair could be both reported as an error and enrolled.
        /// </summary>
        private static bool ValidateIMEICheckDigit(IMEISerial imeiSer)
        {
            return imeiSer.IMEI.Where(Char.IsDigit)
                .Reverse()
                .SelectMany((c, i) => (c - '0' << (i & 1)).ToString())
                .Sum(c => c - '0') % 10 == 0;
        }
    }
}
