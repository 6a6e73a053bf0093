/*
 * Checks ICModule's helpers against a live ODBC database. Each test empties and refills the tables
 * it reads through Rows, then compares what a helper returns with values worked out by hand. The
 * constructor, which xUnit runs before every test, resets the DBFunctions and DLLModule statics
 * the helpers read, so branch 1 is the logged-in branch throughout. Tables a test does not refill
 * keep whatever an earlier test left.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Xunit;

// ICModule's helpers share one mQuery and must not run at the same time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MODPOPORUPDT.Tests
{
    public class ICModuleTests
    {
        /// <summary>
        /// Same variable and default as the example program, so both can point at one database.
        /// </summary>
        static readonly string Dsn = Environment.GetEnvironmentVariable("MODPOPORUPDT_DSN")
            ?? "Driver={PostgreSQL Unicode};Server=localhost;Port=54320;Database=modpoporupdt;Uid=postgres;";

        public ICModuleTests()
        {
            DBFunctions.dsnCompType = "System.Data.Odbc";
            DBFunctions.dsnCompStr = Dsn;
            DBFunctions.sServerUid = "dbo";
            DLLModule.sYearTag = "";
            DLLModule.sBranCode = "1";
            DLLModule.sCompName = "Test Traders";
        }

        // Empties the table and writes the rows, their values as parameters
        static void Rows(string table, string columns, params object[][] rows)
        {
            using (var conn = new OdbcConnection(Dsn))
            {
                conn.Open();
                // Each call clears the whole table first, so rows from a previous test never mix
                // with this test's data.
                new OdbcCommand("delete from " + table, conn).ExecuteNonQuery();
                foreach (var row in rows)
                {
                    // ODBC binds ? markers by position, so the empty parameter names do not
                    // matter, and each row's values must follow the order of the columns given.
                    var cmd = new OdbcCommand("insert into " + table + " (" + columns + ") values ("
                        + string.Join(",", row.Select(v => "?")) + ")", conn);
                    foreach (var value in row)
                        cmd.Parameters.AddWithValue("", value);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        static string[] Column(DataTable table, string name)
        {
            // Convert.ToString turns DBNull into an empty string and numbers into text, so
            // expectations compare as strings.
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name])).ToArray();
        }

        [Fact]
        public void CalcCostRateAveragesTheStockLinesOfTheBranchPool()
        {
            // 28 is (1000+200+300-100)/(40+10+10-10) = 1400/50. Branches 1 and 3 are expected to
            // pool their PUR, OP, IMP and PRT lines, counting a null iscancel as not cancelled and
            // stcktran 2 as stock. The SAL line, the stcktran 0 line and the iscancel 1 line are
            // left out; dropping any counted line would change the result.
            Rows("ictran", "brancode,vochtype,itemcode,costamnt,costqty,stcktran,iscancel",
                new object[] { 1, "PUR", "IT1", 1000, 40, 1, DBNull.Value },
                new object[] { 3, "OP", "IT1", 200, 10, 2, 0 },
                new object[] { 1, "IMP", "IT1", 300, 10, 1, 0 },
                new object[] { 3, "PRT", "IT1", -100, -10, 1, 0 },
                new object[] { 1, "SAL", "IT1", 9000, 1, 1, 0 },
                new object[] { 1, "PUR", "IT1", 9000, 1, 0, 0 },
                new object[] { 1, "PUR", "IT1", 9000, 1, 1, 1 },
                new object[] { 2, "PUR", "IT1", 300, 10, 1, 0 },
                new object[] { 4, "PUR", "IT1", 100, 10, 1, 0 },
                new object[] { 1, "PUR", "IT3", 100, 0, 1, 0 });

            Assert.Equal(28m, ICModule.CalcCostRate(1m, "IT1"));
            Assert.Equal(28m, ICModule.CalcCostRate(3m, "IT1"));
            // Branches 2 and 4 pool to (300+100)/(10+10) = 20, and branch 7, which has no lines,
            // is expected to get that same pool's rate.
            Assert.Equal(20m, ICModule.CalcCostRate(2m, "IT1"));
            Assert.Equal(20m, ICModule.CalcCostRate(4m, "IT1"));
            Assert.Equal(20m, ICModule.CalcCostRate(7m, "IT1"));
            // A zero total quantity, as for IT3, and an item with no lines both give 0.
            Assert.Equal(0m, ICModule.CalcCostRate(1m, "IT3"));
            Assert.Equal(0m, ICModule.CalcCostRate(1m, "NONE"));
        }

        [Fact]
        public void GetCostRateReadsThePoolsPrsRate()
        {
            Rows("icitemrate", "brancode,itemcode,currency,costrate",
                new object[] { 3, "IT1", "USD", 99m },
                new object[] { 1, "IT1", "PRS", 12.5m },
                new object[] { 4, "IT1", "PRS", 7m },
                new object[] { 3, "IT2", "PRS", DBNull.Value });

            // Branch 3 is expected to read branch 1's PRS rate, 12.5, not its own USD row, and
            // branch 2 reads branch 4's 7; this is the same pairing as the average cost test.
            Assert.Equal(12.5m, ICModule.GetCostRate(3m, "IT1", "SAL", "24030001"));
            Assert.Equal(7m, ICModule.GetCostRate(2m, "IT1", "SAL", "24030001"));
            // A null stored rate, as for IT2 in branch 3, and no row at all both come back as 0.
            Assert.Equal(0m, ICModule.GetCostRate(1m, "IT2", "SAL", "24030001"));
            Assert.Equal(0m, ICModule.GetCostRate(2m, "IT2", "SAL", "24030001"));
        }

        [Fact]
        public void ChckICVnoGivesTheNextVoucherOfTheTypeBranchAndMonth()
        {
            // Voucher numbers here are YYMM followed by a four-digit counter, as in 24030007.
            Rows("glmast", "brancode,vochtype,vochno",
                new object[] { 1, "SAL", "24030007" },
                new object[] { 1, "SAL", "24030012" },
                new object[] { 1, "SAL", "24040050" },
                new object[] { 1, "PUR", "24030099" },
                new object[] { 2, "SAL", "24030080" });

            // For March 2024 the highest SAL number in branch 1 is 24030012, so 24030013 follows;
            // the April voucher, the PUR voucher and branch 2's voucher do not count.
            Assert.Equal("24030013", ICModule.ChckICVno(new DateTime(2024, 3, 5), "SAL", 1));
            // With no voucher in the month, or none of the type, the counter starts at 0001.
            Assert.Equal("24050001", ICModule.ChckICVno(new DateTime(2024, 5, 1), "SAL", 1));
            Assert.Equal("24030001", ICModule.ChckICVno(new DateTime(2024, 3, 5), "REC", 1));
        }

        [Fact]
        public void GetSalesQueryGivesTheInvoiceLinesOfItsSign()
        {
            // An address with an apostrophe checks that the text put into the SQL still runs and
            // comes back as set.
            DLLModule.sCompaddr = "12 King's Road";
            Rows("glmast", "brancode,vochtype,vochno,vochdate,prtyname,corrcode,spercode",
                new object[] { 1, "SAL", "24030001", new DateTime(2024, 3, 5), "Walk-in", "C1", "S1" });
            Rows("glaccts", "brancode,acctcode,acctdesc,address,telno",
                new object[] { 1, "C1", "Customer", "Main Road", "111" },
                new object[] { 1, "S1", " Ali ", "", "0300" });
            Rows("icitems", "brancode,itemcode,itemdesc,brandcode",
                new object[] { 1, "IT1", "Pipe", "B1" });
            Rows("ICItemBrands", "brandcode,branddesc", new object[] { "B1", "Acme" });
            Rows("ictran", "brancode,vochtype,vochno,tranno,itemcode,qty,sign,iscancel",
                new object[] { 1, "SAL", "24030001", 1, "IT1", 2, 0, 0 },
                new object[] { 1, "SAL", "24030001", 2, "IT1", 5, -1, 0 },
                new object[] { 1, "SAL", "24030001", 3, "IT1", 9, 0, 1 },
                new object[] { 1, "SAL", "24030001", 4, "IT2", 1, DBNull.Value, DBNull.Value },
                new object[] { 2, "SAL", "24030001", 5, "IT1", 1, 0, 0 });

            DataTable sale = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, ICModule.GetSalesQuery(1, "SAL", "24030001"));
            // Print type 1 is expected to give tranno 1 (sign 0) and tranno 4 (null sign and
            // iscancel, and no icitems row). It leaves out the sign -1 line, the cancelled line
            // and branch 2's line.
            Assert.Equal(new[] { "1", "4" }, Column(sale, "tranno").OrderBy(n => n).ToArray());
            DataRow line = sale.Select("tranno=1")[0];
            Assert.Equal("Test Traders", line["distname"]);
            Assert.Equal("12 King's Road", line["distaddr"]);
            Assert.Equal("Walk-in", line["prtyname"]);
            Assert.Equal("Main Road", line["address1"]);
            // The salesperson's name is trimmed and joined to the phone number with a dash.
            Assert.Equal("Ali - 0300", line["spername"]);
            Assert.Equal("Acme", line["itembrand"]);

            DataTable returned = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, ICModule.GetSalesQuery(3, "SAL", "24030001"));
            // Print type 3 gives only the sign -1 line.
            Assert.Equal(new[] { "2" }, Column(returned, "tranno"));
        }

        [Fact]
        public void LookupListsComeInTheirQueryOrder()
        {
            Rows("icitemctrl", "ctrlcode,ctrldesc", new object[] { "C1", "Zinc" }, new object[] { "C2", "Alloy" });
            Rows("icitemType", "itemtype", new object[] { "RAW" }, new object[] { "FINISHED" });
            Rows("icitemgroup", "itemgroup", new object[] { "TAPS" }, new object[] { "PIPES" });
            Rows("OPFeedbacktypes", "fbackdesc", new object[] { "Quality" }, new object[] { "Delay" });
            Rows("icitems", "itemcode", new object[] { "IT2" }, new object[] { "IT1" });
            Rows("glprojects", "projdesc", new object[] { "Tower" }, new object[] { "Mall" });
            Rows("ICItemBrands", "brandcode,branddesc", new object[] { "B1", "Zeta" }, new object[] { "B2", "Acme" });
            Rows("ICCate", "catecode,catedesc", new object[] { "K1", "Retail" }, new object[] { "K2", "Bulk" });
            Rows("glaccts", "brancode,acctcode,acctdesc,accttype,ctrldetl",
                new object[] { 1, "S2", "Zed", "SALES PERSONS", 2 },
                new object[] { 1, "S1", "Ali", "SALES PERSONS", 2 },
                new object[] { 1, "S0", "All sales persons", "SALES PERSONS", 1 },
                new object[] { 2, "S3", "Other branch", "SALES PERSONS", 2 },
                new object[] { 1, "C1", "Customer", "CUSTOMERS", 2 });

            Assert.Equal(new[] { "Alloy", "Zinc" }, Column(ICModule.GetCtrlItems(), "ctrldesc"));
            // Control codes follow their descriptions' order, Alloy before Zinc, not code order.
            Assert.Equal(new[] { "C2", "C1" }, Column(ICModule.GetItemCtrls(), "ctrlcode"));
            Assert.Equal(new[] { "FINISHED", "RAW" }, Column(ICModule.GetItemType(), "itemtype"));
            // An argument does not narrow the list: GetItemType with RAW still returns both types,
            // as GetItemGroup with TAPS returns both groups.
            Assert.Equal(new[] { "FINISHED", "RAW" }, Column(ICModule.GetItemType("RAW"), "itemtype"));
            Assert.Equal(new[] { "PIPES", "TAPS" }, Column(ICModule.GetItemGroup(), "itemgroup"));
            Assert.Equal(new[] { "PIPES", "TAPS" }, Column(ICModule.GetItemGroup("TAPS"), "itemgroup"));
            Assert.Equal(new[] { "Delay", "Quality" }, Column(ICModule.GetFeedBack(), "fbackdesc"));
            Assert.Equal(new[] { "IT1", "IT2" }, Column(ICModule.GetItemCode(), "itemcode"));
            Assert.Equal(new[] { "Mall", "Tower" }, Column(ICModule.GetProjects(), "projdesc"));
            // Brands and categories likewise sort by description, so B2 Acme and K2 Bulk come
            // first.
            Assert.Equal(new[] { "B2", "B1" }, Column(ICModule.GetBrands(), "brandcode"));
            Assert.Equal(new[] { "K2", "K1" }, Column(ICModule.GetCategories(), "catecode"));
            // Only branch 1 accounts of type SALES PERSONS with ctrldetl 2 are listed. This leaves
            // out S0 with ctrldetl 1, branch 2's S3 and the customer account.
            Assert.Equal(new[] { "S1", "S2" }, Column(ICModule.GetSalePersons(), "acctcode"));
        }

        [Fact]
        public void AnItemCodeWithAnApostropheOrSpacesGivesItsRate()
        {
            Rows("icitemrate", "brancode,itemcode,currency,costrate", new object[] { 1, "O'NEIL", "PRS", 3m });
            Rows("ictran", "brancode,vochtype,itemcode,costamnt,costqty,stcktran",
                new object[] { 1, "PUR", "O'NEIL", 50, 10, 1 });

            // The stored code has an apostrophe and the lookup adds spaces around it, so a rate of
            // 3 means the code is trimmed and its quote survives the SQL.
            Assert.Equal(3m, ICModule.GetCostRate(1m, " O'NEIL ", "SAL", "24030001"));
            // The single stock line gives 50/10 = 5.
            Assert.Equal(5m, ICModule.CalcCostRate(1m, "O'NEIL"));
        }
    }
}
