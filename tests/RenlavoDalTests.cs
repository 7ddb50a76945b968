/*
 * Tests the DalMng data access class against a freshly created database per test, which NewDal
 * seeds with an Items table and two stored procedures. The tests cover its query, procedure,
 * scalar and non-query calls, how output and return parameters are copied back into
 * CommandParameter objects, writing a changed DataTable back, keeping one connection open between
 * calls, and the command timeout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENLAVO.DAL;
using Xunit;

namespace Tests
{
    public class RenlavoDalTests
    {
        static DalMng NewDal()
        {
            var dal = new DalMng(Databases.Fresh());
            dal.ExecuteNonQuery("CREATE TABLE Items (Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(50) NOT NULL, Price decimal(10,2) NULL)");
            dal.ExecuteNonQuery("INSERT INTO Items (Name, Price) VALUES ('nut', 1.00), ('bolt', 2.50), ('gear', 12.00)");
            dal.ExecuteNonQuery(
                "CREATE PROCEDURE spItemsFrom @minPrice decimal(10,2), @count int = NULL OUTPUT AS\n" +
                "BEGIN\n SET NOCOUNT ON\n SELECT @count = COUNT(*) FROM Items WHERE Price >= @minPrice\n" +
                " SELECT Id, Name FROM Items WHERE Price >= @minPrice ORDER BY Price DESC\n RETURN @count + 100\nEND");
            dal.ExecuteNonQuery("CREATE PROCEDURE spRename @id int, @name nvarchar(50) AS UPDATE Items SET Name = @name WHERE Id = @id");
            return dal;
        }

        [Fact]
        public void ProcedureToString_QuotesStringsAndNotNumbers()
        {
            // Each pair becomes @key=value followed by ", ", even after the last pair; strings are
            // single-quoted and numbers bare.
            var text = DalMng.ProcedureToString("spGetUnit", new Dictionary<string, object> { { "name", "abc" }, { "id", 42 } });
            Assert.Equal("spGetUnit: @name='abc', @id=42, ", text);
        }

        [Fact]
        public void ExecuteQuery_ReturnsTheRowsAsATable_AndANamedDataSet()
        {
            var dal = NewDal();
            // Prices above 2 are bolt and gear, in ascending price order.
            DataTable table = dal.ExecuteQuery("SELECT Name, Price FROM Items WHERE Price > 2 ORDER BY Price");
            Assert.Equal(new object[] { "bolt", 2.50m, "gear", 12.00m }, table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));

            // The overload with a name returns a DataSet of that name; COUNT(*) comes back as the
            // int 3.
            DataSet set = dal.ExecuteQuery("SELECT COUNT(*) FROM Items", "Stock");
            Assert.Equal("Stock", set.DataSetName);
            Assert.Equal(3, set.Tables[0].Rows[0][0]);
            // A statement with no result set returns null rather than an empty table.
            Assert.Null(dal.ExecuteQuery("UPDATE Items SET Price = Price"));
        }

        [Fact]
        public void ExecuteProcedure_ReturnsItsFirstResultSet_OrNullWithoutOne()
        {
            var dal = NewDal();
            // Dictionary keys carry the @ sign; the selected rows come back gear before bolt.
            DataTable table = dal.ExecuteProcedure("spItemsFrom", new Dictionary<string, object> { { "@minPrice", 2m } });
            Assert.Equal(new[] { "gear", "bolt" }, table.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
            // spRename selects no rows, so null is returned, yet its update still runs.
            Assert.Null(dal.ExecuteProcedure("spRename", new Dictionary<string, object> { { "@id", 1 }, { "@name", "washer" } }));
            Assert.Equal("washer", dal.ExecuteScalar("SELECT Name FROM Items WHERE Id = 1"));
        }

        [Fact]
        public void ExecuteProcedureNonQuery_RunsWithTheDictionaryAsParameters()
        {
            var dal = NewDal();
            dal.ExecuteProcedureNonQuery("spRename", new Dictionary<string, object> { { "@id", 2 }, { "@name", "screw" } });
            Assert.Equal("screw", dal.ExecuteScalar("SELECT Name FROM Items WHERE Id = 2"));
        }

        [Fact]
        public void ExecuteNonQuery_OfDecimalArithmetic_KeepsTheFraction()
        {
            var dal = NewDal();
            // Price is decimal(10,2), so 110 percent keeps the cents: 1.00 becomes 1.10, 2.50
            // becomes 2.75 and 12.00 becomes 13.20.
            dal.ExecuteNonQuery("UPDATE Items SET Price = Price * @percent / 100", CommandType.Text, new CommandParameter("@percent", 110));
            Assert.Equal(new object[] { 1.10m, 2.75m, 13.20m }, dal.ExecuteQuery("SELECT Price FROM Items ORDER BY Id").Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void ExecuteProcedureScalar_ReturnsTheFirstCellOfTheFirstRow()
        {
            var dal = NewDal();
            // The 3 is gear's Id, not a count: SELECT @count = ... assigns without producing a
            // result set, so the first cell is the Id of the only item priced 10 or more.
            Assert.Equal(3, dal.ExecuteProcedureScalar("spItemsFrom", new Dictionary<string, object> { { "@minPrice", 10m } }));
        }

        [Fact]
        public void ExecuteNonQuery_CopiesOutputAndReturnValuesBack()
        {
            var dal = NewDal();
            var count = new CommandParameter("@count", DbType.Int32, ParameterDirection.Output);
            var status = new CommandParameter("@RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue);
            // After the call the output @count holds 2 and the return value 102, as traced at
            // NewDal.
            dal.ExecuteNonQuery("spItemsFrom", CommandType.StoredProcedure, new CommandParameter("@minPrice", 2m), count, status);
            Assert.Equal(2, count.Value);
            Assert.Equal(102, status.Value);
            // Returns the rows affected: nut and bolt cost under 5, so 2.
            Assert.Equal(2, dal.ExecuteNonQuery("DELETE FROM Items WHERE Price < @limit", CommandType.Text, new CommandParameter("@limit", DbType.Decimal, 0, 5m)));
        }

        [Fact]
        public void ExecuteScalar_ReturnsTheFirstCell_AndCopiesOutputValuesBack()
        {
            var dal = NewDal();
            var cheapest = new CommandParameter("@cheapest", DbType.String, 50, DBNull.Value, ParameterDirection.Output);
            // The batch first assigns the cheapest item's name, nut, to the output parameter, then
            // selects the count of items above 2, which ExecuteScalar returns as 2.
            object count = dal.ExecuteScalar("SELECT @cheapest = Name FROM Items WHERE Price = (SELECT MIN(Price) FROM Items); SELECT COUNT(*) FROM Items WHERE Price > @limit",
                CommandType.Text, new CommandParameter("@limit", 2m), cheapest);
            Assert.Equal(2, count);
            Assert.Equal("nut", cheapest.Value);
            // A DbType.Time value round-trips as a TimeSpan of 90 minutes.
            Assert.Equal(TimeSpan.FromMinutes(90), dal.ExecuteScalar("SELECT @at", CommandType.Text, new CommandParameter("@at", DbType.Time, 0, TimeSpan.FromMinutes(90))));
        }

        [Fact]
        public void UpdateTable_InsertsUpdatesAndDeletesTheChangedRows()
        {
            var dal = NewDal();
            DataTable items = dal.ExecuteQuery("SELECT * FROM Items ORDER BY Id");
            // Both UpdateTable tests name the table Items before writing it back.
            items.TableName = "Items";
            items.Rows[0]["Price"] = 1.50m;
            items.Rows[1].Delete();
            items.Rows.Add(DBNull.Value, "spring", 0.75m);

            // Three changes are written: row 1's new price, the deletion of bolt and the insert of
            // spring, whose DBNull Id the identity column fills.
            Assert.Equal(3, dal.UpdateTable(items));
            var now = dal.ExecuteQuery("SELECT Name, Price FROM Items ORDER BY Id").Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1]);
            Assert.Equal(new[] { "nut=1.50", "gear=12.00", "spring=0.75" }, now);
        }

        [Fact]
        public void UpdateTable_OfAChangedRow_FailsWhenTheDatabaseRowChangedMeanwhile()
        {
            var dal = NewDal();
            DataTable items = dal.ExecuteQuery("SELECT * FROM Items ORDER BY Id");
            items.TableName = "Items";
            // Row 1 changes in the database after the table was read, so writing back the locally
            // edited row raises DBConcurrencyException.
            dal.ExecuteNonQuery("UPDATE Items SET Price = 9 WHERE Id = 1");
            items.Rows[0]["Name"] = "stale";
            Assert.Throws<DBConcurrencyException>(() => dal.UpdateTable(items));
        }

        [Fact]
        public void KeepConnection_KeepsOneSessionBetweenCalls_UntilClosed()
        {
            var dal = NewDal();
            // With KeepConnection the transaction begun in one call is still open in the next
            // (@@TRANCOUNT 1); after clearing it the next call sees 0.
            dal.KeepConnection = true;
            dal.ExecuteNonQuery("BEGIN TRAN");
            Assert.Equal(1, dal.ExecuteScalar("SELECT @@TRANCOUNT"));
            dal.KeepConnection = false;
            Assert.Equal(0, dal.ExecuteScalar("SELECT @@TRANCOUNT"));

            // Open and Close give the same result explicitly.
            dal.Open();
            dal.ExecuteNonQuery("BEGIN TRAN");
            Assert.Equal(1, dal.ExecuteScalar("SELECT @@TRANCOUNT"));
            dal.Close();
            Assert.Equal(0, dal.ExecuteScalar("SELECT @@TRANCOUNT"));
        }

        [Fact]
        public void CommandTimeout_AppliesToTheNextCommands()
        {
            var dal = NewDal();
            // A one-second timeout cuts the 30-second wait short with a SqlException, and the
            // DalMng still answers queries afterwards.
            dal.CommandTimeout = 1;
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Assert.Throws<SqlException>(() => dal.ExecuteNonQuery("WAITFOR DELAY '00:00:30'"));
            Assert.InRange(watch.Elapsed.TotalSeconds, 0.9, 20);
            Assert.Equal(3, dal.ExecuteScalar("SELECT COUNT(*) FROM Items"));
        }
    }
}
