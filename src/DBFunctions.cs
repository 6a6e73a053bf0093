using System.Data;
using System.Data.Common;

namespace MODPOPORUPDT
{
    /// <summary>
    /// The company database connection, set by the calling program, and the query runner.
    /// </summary>
    internal static class DBFunctions
    {
        // ADO.NET provider's invariant name: System.Data.SqlClient for SQL Server, System.Data.Odbc
        // for an ODBC data source
        public static string dsnCompType;
        // The provider's connection string
        public static string dsnCompStr;
        // Owner of the server's own functions, such as dbo
        public static string sServerUid;

        // ================================================================
        // getdata
        // ================================================================
        public static DataTable getdata(string m_type, string m_connstr, string m_query)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(m_type);
            DataTable col = new DataTable();

            using (DbConnection conn = factory.CreateConnection())
            using (DbDataAdapter adapter = factory.CreateDataAdapter())
            {
                conn.ConnectionString = m_connstr;
                adapter.SelectCommand = conn.CreateCommand();
                adapter.SelectCommand.CommandText = m_query;
                adapter.Fill(col);
            }

            return col;
        }
    }
}
