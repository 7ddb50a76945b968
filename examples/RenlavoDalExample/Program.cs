/*
 * Creates an Items table and two stored procedures through DalMng, then calls each DalMng method
 * at least once against them and prints what comes back. The steps share the table's data, so each
 * printed value follows from the ones before: three rows inserted, prices raised by 10%, then one
 * row changed, one deleted and one added through UpdateTable. The last part keeps one connection
 * open across calls, so the transaction state that BEGIN TRAN starts is visible to the next call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RENLAVO.DAL;

namespace RenlavoDalExample
{
    /// <summary>
    /// Runs each DalMng job against the SQL Server named by the first argument (default: the stand-in on
    /// 127.0.0.1,14330) in a table and procedures it creates itself, and prints the results.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The CREATE statements below fail if the database already holds Items or the
            // procedures, so each run needs a fresh catalog.
            string cs = args.Length > 0 ? args[0] : "Data Source=127.0.0.1,14330;Initial Catalog=RenlavoExample;User ID=sa;Password=x;Encrypt=false";
            var dal = new DalMng(cs);

            dal.ExecuteNonQuery("CREATE TABLE Items (Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(50) NOT NULL, Price decimal(10,2) NULL)");
            // @count is both the OUTPUT parameter and the return value; with SET NOCOUNT ON the
            // assigning SELECT produces no result set, so the row SELECT gives the only one.
            dal.ExecuteNonQuery(
                "CREATE PROCEDURE spItemsFrom @minPrice decimal(10,2), @count int = NULL OUTPUT AS\n" +
                "BEGIN\n  SET NOCOUNT ON\n  SELECT @count = COUNT(*) FROM Items WHERE Price >= @minPrice\n" +
                "  SELECT Id, Name, Price FROM Items WHERE Price >= @minPrice ORDER BY Price\n  RETURN @count\nEND");
            // Decimal arithmetic on Price: 10 percent turns 2.50 into 2.50 * 110 / 100 = 2.75.
            dal.ExecuteNonQuery("CREATE PROCEDURE spRaisePrices @percent int AS UPDATE Items SET Price = Price * (100 + @percent) / 100");

            int inserted = dal.ExecuteNonQuery("INSERT INTO Items (Name, Price) VALUES (@name, @price)", CommandType.Text,
                new CommandParameter("@name", "bolt"), new CommandParameter("@price", 2.50m));
            // Added to the first insert's count; the table then holds bolt 2.50, nut 1.00 and gear
            // 12.00, with Ids 1 to 3 on a fresh table.
            inserted += dal.ExecuteNonQuery("INSERT INTO Items (Name, Price) VALUES ('nut', 1.00), ('gear', 12.00)");
            Console.WriteLine("ExecuteNonQuery: " + inserted + " rows inserted");

            Print("ExecuteQuery", dal.ExecuteQuery("SELECT Id, Name, Price FROM Items ORDER BY Id"));
            // The second argument names the returned DataSet; its one table holds Items 3 and
            // Total 15.50.
            DataSet set = dal.ExecuteQuery("SELECT COUNT(*) AS Items, SUM(Price) AS Total FROM Items", "Stock");
            Console.WriteLine("ExecuteQuery (data set " + set.DataSetName + "):");
            Print("  ", set.Tables[0]);

            // Price >= 2 keeps bolt 2.50 and gear 12.00, in price order.
            Print("ExecuteProcedure spItemsFrom 2", dal.ExecuteProcedure("spItemsFrom", new Dictionary<string, object> { { "@minPrice", 2m } }));
            // 0 percent leaves every price unchanged; the procedure selects nothing, which is what
            // the null test reports on.
            Console.WriteLine("ExecuteProcedure spRaisePrices: " + (dal.ExecuteProcedure("spRaisePrices", new Dictionary<string, object> { { "@percent", 0 } }) == null ? "null (no result set)" : "a table"));
            dal.ExecuteProcedureNonQuery("spRaisePrices", new Dictionary<string, object> { { "@percent", 10 } });
            // After the 10% raise: 2.75, 1.10 and 13.20.
            Console.WriteLine("ExecuteProcedureNonQuery spRaisePrices 10%: prices now " + string.Join(", ", dal.ExecuteQuery("SELECT Price FROM Items ORDER BY Id").Rows.Cast<DataRow>().Select(r => r[0])));
            // Only gear at 13.20 has Price >= 3, so the first row's first column is its Id, 3.
            Console.WriteLine("ExecuteProcedureScalar spItemsFrom 3: first Id " + dal.ExecuteProcedureScalar("spItemsFrom", new Dictionary<string, object> { { "@minPrice", 3m } }));

            var count = new CommandParameter("@count", DbType.Int32, ParameterDirection.Output);
            var status = new CommandParameter("@RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue);
            // With CommandType.StoredProcedure the text is the procedure name; all three rows
            // reach 1, so @count and the return value both come back as 3 and are read from the
            // parameter objects after the call.
            dal.ExecuteNonQuery("spItemsFrom", CommandType.StoredProcedure, new CommandParameter("@minPrice", 1m), count, status);
            Console.WriteLine("ExecuteNonQuery spItemsFrom 1: @count = " + count.Value + ", return value = " + status.Value);

            // Size 50 matches the nvarchar(50) column; SqlClient needs a size on an output string
            // parameter.
            var maxName = new CommandParameter("@maxName", DbType.String, 50, DBNull.Value, ParameterDirection.Output);
            // The first statement only assigns @maxName (MAX over bolt, nut and gear is nut), so
            // the scalar comes from the second: bolt 2.75 and gear 13.20 give 2.
            object total = dal.ExecuteScalar("SELECT @maxName = MAX(Name) FROM Items; SELECT COUNT(*) FROM Items WHERE Price > @limit", CommandType.Text,
                new CommandParameter("@limit", 2m), maxName);
            Console.WriteLine("ExecuteScalar: " + total + " items over 2, @maxName = " + maxName.Value);

            DataTable items = dal.ExecuteQuery("SELECT * FROM Items ORDER BY Id");
            items.TableName = "Items";
            // Three pending changes: bolt's price becomes 3.00, nut is marked Deleted, and spring
            // is added with a DBNull Id for the identity column to fill. Afterwards the table
            // reads bolt 3.00 (Id 1), gear 13.20 (Id 3) and spring 0.75 (Id 4).
            items.Rows[0]["Price"] = 3.00m;
            // Delete on a row not in the Added state only marks it Deleted, so it stays in the
            // table for the update to send.
            items.Rows[1].Delete();
            items.Rows.Add(DBNull.Value, "spring", 0.75m);
            Console.WriteLine("UpdateTable: " + dal.UpdateTable(items) + " rows changed");
            Print("  now", dal.ExecuteQuery("SELECT Id, Name, Price FROM Items ORDER BY Id"));

            // A kept connection makes BEGIN TRAN, the SELECT and ROLLBACK share one session, which
            // is when @@TRANCOUNT reads 1; ROLLBACK comes before Close so no transaction is left
            // open.
            dal.KeepConnection = true;
            dal.CommandTimeout = 5;
            dal.ExecuteNonQuery("BEGIN TRAN");
            object inTransaction = dal.ExecuteScalar("SELECT @@TRANCOUNT");
            dal.ExecuteNonQuery("ROLLBACK");
            dal.Close();
            dal.Open();
            Console.WriteLine("KeepConnection: " + dal.KeepConnection + ", CommandTimeout: " + dal.CommandTimeout + ", @@TRANCOUNT on the kept connection: " + inTransaction);
            dal.KeepConnection = false;
        }

        /// <summary>
        /// DBNull values print as empty text.
        /// </summary>
        static void Print(string title, DataTable table)
        {
            Console.WriteLine(title + ": " + string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            foreach (DataRow row in table.Rows) Console.WriteLine("    " + string.Join(" | ", row.ItemArray));
        }
    }
}
