namespace MODPOPORUPDT
{
    /// <summary>
    /// The calling program's globals, set by it after the company, branch and year are chosen.
    /// </summary>
    internal static class DLLModule
    {
        // Suffix of the year tables, such as ictran and glmast
        public static string sYearTag;
        // The logged-in branch, put unquoted into the SQL
        public static string sBranCode;

        // Company details printed on the invoice
        public static string sCompName;
        public static string sCompaddr;
        public static string sComptelno;
        public static string sCompUrl;
        public static string sCompemailid;
        public static string sCompgstno;
        public static string sCompntnno;
    }
}
