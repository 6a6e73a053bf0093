/*
 * Runs the library from the command line. It first fills the DBFunctions and DLLModule statics
 * from fixed values, the environment and the arguments. ICModule's helpers read those statics, so
 * every assignment has to come before the first call. It then prints the next voucher number, two
 * cost rates and each lookup list. Last, it prints the lines of one sales invoice, fetched by
 * running the SQL text that GetSalesQuery returns through getdata.
 */
using System;
using System.Data;
using System.Linq;
using MODPOPORUPDT;

namespace Example
{
    /// <summary>
    /// Does the calling program's part: sets the connection, company, branch and year, then prints
    /// what ICModule's helpers give from the database.
    /// </summary>
    internal static class Program
    {
        static int Main(string[] args)
        {
            // Five arguments are needed, in the order shown; with fewer, it prints the usage and
            // exits with 1 before any static is set.
            if (args.Length < 5)
            {
                Console.WriteLine("usage: Example.exe BRANCH ITEMCODE VOCHTYPE VOCHNO PRINTTYPE");
                return 1;
            }

            DBFunctions.dsnCompType = "System.Data.Odbc";
            // MODPOPORUPDT_DSN overrides the default ODBC connection string; the tests read the
            // same variable.
            DBFunctions.dsnCompStr = Environment.GetEnvironmentVariable("MODPOPORUPDT_DSN")
                ?? "Driver={PostgreSQL Unicode};Server=localhost;Port=54320;Database=modpoporupdt;Uid=postgres;";
            DBFunctions.sServerUid = "dbo";
            // An empty tag points the queries at year tables with no suffix, which are the tables
            // the tests fill.
            DLLModule.sYearTag = "";
            DLLModule.sBranCode = args[0];
            DLLModule.sCompName = "Example Traders";
            DLLModule.sCompaddr = "1 Mall Road";
            DLLModule.sComptelno = "042-1234567";
            DLLModule.sCompUrl = "example.com";
            DLLModule.sCompemailid = "sales@example.com";
            DLLModule.sCompgstno = "GST-1";
            DLLModule.sCompntnno = "NTN-1";

            // decimal.Parse throws a FormatException on a non-numeric branch, so a bad first
            // argument ends the run here, after sBranCode already holds it.
            decimal branch = decimal.Parse(args[0]);
            Console.WriteLine("Next " + args[2] + " voucher: " + ICModule.ChckICVno(DateTime.Today, args[2], args[0]));
            Console.WriteLine("Average cost rate of " + args[1] + ": " + ICModule.CalcCostRate(branch, args[1]));
            Console.WriteLine("Stored cost rate of " + args[1] + ": " + ICModule.GetCostRate(branch, args[1], args[2], args[3]));

            Print("Item codes", ICModule.GetItemCode());
            Print("Item types", ICModule.GetItemType());
            Print("Item groups", ICModule.GetItemGroup());
            Print("Control codes", ICModule.GetItemCtrls());
            Print("Control items", ICModule.GetCtrlItems());
            Print("Brands", ICModule.GetBrands());
            Print("Categories", ICModule.GetCategories());
            Print("Projects", ICModule.GetProjects());
            Print("Feedback types", ICModule.GetFeedBack());
            Print("Sales persons", ICModule.GetSalePersons());

            Console.WriteLine("Sales invoice " + args[2] + " " + args[3] + " (item code, description, quantity, rate, net amount, salesperson):");
            // The print type picks which invoice lines come back; the tests show 1 giving lines of
            // sign 0 or null and 3 giving lines of sign -1.
            DataTable sale = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, ICModule.GetSalesQuery(args[4], args[2], args[3]));
            foreach (DataRow row in sale.Rows)
                Console.WriteLine("  " + string.Join(" | ", new[] { "itemcode", "itemdesc", "qty", "rate", "netamnt", "spername" }.Select(c => row[c])));
            return 0;
        }

        // A lookup list under its name, its rows on one line
        static void Print(string name, DataTable list)
        {
            Console.WriteLine(name + ":");
            // Each row becomes its values joined by spaces, and rows are joined by semicolons; a
            // DBNull value prints as an empty string.
            Console.WriteLine("  " + string.Join("; ", list.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
        }
    }
}
