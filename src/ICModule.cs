/*
 * Builds SQL text for inventory and ledger lookups and runs it through DBFunctions.getdata with
 * the company connection type and string, returning either the DataTable or a value read from its
 * first row. Most table names get DLLModule.sYearTag appended, so those queries hit the tables for
 * the current year suffix. Most caller and company text placed inside quoted literals passes
 * through SqlText first. Several methods build their query in the shared static field mQuery,
 * which the next such call overwrites, while GetSalesQuery returns its text for the caller to run.
 */
using System;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace MODPOPORUPDT
{
    internal static class ICModule
    {
        /// <summary>
        /// Scratch buffer shared by most methods; each one starts with a plain assignment before
        /// appending, so no earlier text carries over, and ChckICVno declares a local of the same
        /// name that leaves this field untouched.
        /// </summary>
        static string mQuery;

        // Makes a value safe for use inside a quoted SQL literal
        private static string SqlText(object value)
        {
            // Both null and DBNull become an empty string, so the literal becomes '' in the SQL.
            if (value == null || value == DBNull.Value)
                return "";
            // Doubling quotes turns A'1 into A''1, which the SQL parser reads back as A'1 inside
            // the literal.
            return Conversions.ToString(value).Replace("'", "''");
        }

        // ================================================================
        // CalcCostRate
        // ================================================================
        public static decimal CalcCostRate(decimal m_brancode, string m_itemcode)
        {
            DataTable col;
            // Stays 0 when the query returns no row or a null rate.
            decimal costRate = 0m;

            // The rate is whatever the server function Calcdiv returns for the summed cost amount
            // and summed cost quantity, with nulls counted as 0 before summing.
            mQuery = "select " + DBFunctions.sServerUid + ".Calcdiv(sum(isnull(costamnt,0)),sum(isnull(costqty,0))) as costrate ";
            mQuery = mQuery + "from ictran" + DLLModule.sYearTag + " ";
            // Rows with a null or non-positive iscancel count; any positive value drops the row.
            mQuery = mQuery + "where (iscancel is null or iscancel<=0) ";
            mQuery = mQuery + "and itemcode='" + SqlText(Strings.Trim(m_itemcode)) + "' ";
            // Branches 1 and 3 are pooled and everything else falls to 2 and 4, so brancode 3
            // gives in(1,3) while 0 or 7 give in(2,4).
            if (Conversion.Val(m_brancode) == 1 | Conversion.Val(m_brancode) == 3)
                mQuery = mQuery + "and brancode in(1,3) ";
            else
                mQuery = mQuery + "and brancode in(2,4) ";
            // A null stcktran is treated as 0 and excluded, so only rows marked 1 or more
            // contribute.
            mQuery = mQuery + "and isnull(stcktran,0)>=1 ";
            mQuery = mQuery + "and vochtype in('OP','IMP','PUR','PRT') ";

            col = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);

            if (col.Rows.Count >= 1)
            {
                // An aggregate without GROUP BY yields one row even when nothing matches, so this
                // null check is what keeps the result at 0; the value passes through a double via
                // Conversion.Val, limiting its precision.
                if (col.Rows[0]["costrate"] != DBNull.Value)
                    costRate = new decimal(Conversion.Val(col.Rows[0]["costrate"]));
            }

            return costRate;
        }

        // ================================================================
        // GetCostRate
        // ================================================================
        public static decimal GetCostRate(decimal m_brancode, string m_itemcode, string m_vochtype, string m_vochno)
        {
            DataTable col;
            decimal costRate = 0m;

            // Reads a stored rate from icitemrate rather than computing it from transactions,
            // using the same branch pooling as CalcCostRate.
            mQuery = "Select * from icitemrate" + DLLModule.sYearTag + " where itemcode='" + SqlText(Strings.Trim(m_itemcode)) + "' ";
            if (Conversion.Val(m_brancode) == 1 | Conversion.Val(m_brancode) == 3)
                mQuery = mQuery + "and brancode in(1,3) ";
            else
                mQuery = mQuery + "and brancode in(2,4) ";

            // Only rates recorded under currency 'PRS' are considered.
            mQuery = mQuery + "and currency='PRS' ";

            col = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);

            // If several rows match, only the first returned row is used; a null costrate yields
            // 0.
            if (col.Rows.Count >= 1)
                costRate = Conversions.ToDecimal(Interaction.IIf(col.Rows[0]["costrate"] == DBNull.Value, 0, col.Rows[0]["costrate"]));

            return costRate;
        }

        // ================================================================
        // ChckICVno
        // ================================================================
        public static string ChckICVno(object mvochdate, object mvochtype, object mbrancode)
        {
            DataTable col;

            string mQuery = "select max(vochno) as MaxVochno ";
            mQuery = mQuery + "from glmast" + DLLModule.sYearTag + " ";
            // mbrancode is appended without quotes, so it has to render as a numeric SQL value.
            mQuery = mQuery + "where vochtype='" + SqlText(mvochtype) + "' and brancode=" + mbrancode + " ";
            // Only voucher numbers whose first four characters equal the yyMM form of mvochdate
            // count, so numbering restarts each month.
            mQuery = mQuery + "and left(vochno,4)='" + Strings.Format(mvochdate, "yyMM") + "' ";

            col = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);

            if (col.Rows.Count >= 1)
            {
                // No voucher yet for that month and type, so the series starts at the prefix
                // followed by 0001.
                if (col.Rows[0]["MaxVochno"] == DBNull.Value)
                    return Strings.Format(mvochdate, "yyMM") + "0001";
                else
                    return Strings.Format(Conversion.Val(col.Rows[0]["maxvochno"]) + 1, "00000000");
            }
            else
            {
                // A max() query always returns one row, so this fallback is reached only when
                // getdata yields an empty table.
                return "00000000";
            }
        }

        // ================================================================
        // GetCtrlItems
        // ================================================================
        public static DataTable GetCtrlItems()
        {
            // Control items for the current year's table, ordered by description.
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, "select * from icitemctrl" + DLLModule.sYearTag + " order by ctrldesc ");
        }

        // ================================================================
        // GetItemType
        // ================================================================
        public static DataTable GetItemType()
        {
            // icitemType has no year suffix, so the same list serves every year.
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, "select itemType from icitemType order by itemtype");
        }

        // ================================================================
        // GetFeedBack
        // ================================================================
        public static DataTable GetFeedBack()
        {
            mQuery = "select fbackdesc from OPFeedbacktypes ";
            mQuery = mQuery + "order by fbackdesc ";
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }

        // ================================================================
        // GetItemCode
        // ================================================================
        public static DataTable GetItemCode()
        {
            // Item codes only, from the year-suffixed item table, in code order.
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, "select Itemcode from icitems" + DLLModule.sYearTag + " order by itemcode");
        }

        // ================================================================
        // GetProjects
        // ================================================================
        public static DataTable GetProjects()
        {
            mQuery = "select * from glprojects order by projdesc ";
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }

        // ================================================================
        // GetSalePersons
        // ================================================================
        public static DataTable GetSalePersons()
        {
            // Sales persons are accounts of type 'SALES PERSONS' with ctrldetl 2 in the current
            // branch, which is appended unquoted from DLLModule.sBranCode.
            mQuery = "select acctdesc,acctcode from glaccts" + DLLModule.sYearTag + " ";
            mQuery = mQuery + "where accttype='SALES PERSONS' ";
            mQuery = mQuery + "and ctrldetl=2 and brancode=" + DLLModule.sBranCode + " ";
            mQuery = mQuery + "order by acctdesc";

            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }

        // ================================================================
        // GetBrands
        // ================================================================
        public static DataTable GetBrands()
        {
            mQuery = "select brandcode,branddesc from ICItemBrands ";
            mQuery = mQuery + "order by branddesc ";

            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }

        // ================================================================
        // GetCategories
        // ================================================================
        public static DataTable GetCategories()
        {
            mQuery = "select catecode,catedesc from ICCate ";
            mQuery = mQuery + "order by catedesc ";

            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }

        // ================================================================
        // GetItemGroup
        // ================================================================
        public static DataTable GetItemGroup()
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, "select itemgroup from icitemgroup order by itemgroup");
        }

        // ================================================================
        // GetItemCtrls
        // ================================================================
        public static DataTable GetItemCtrls()
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, "select ctrlcode,ctrldesc from icitemctrl" + DLLModule.sYearTag + " order by ctrldesc");
        }

        // ================================================================
        // GetItemGroup (with code param)
        // ================================================================
        public static DataTable GetItemGroup(object code)
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, "select itemgroup from icitemgroup order by itemgroup");
        }

        // ================================================================
        // GetItemType (with code param)
        // ================================================================
        public static DataTable GetItemType(object code)
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, "select itemType from icitemType order by itemtype");
        }

        // ================================================================
        // GetSalesQuery
        // ================================================================
        public static string GetSalesQuery(object m_type, object m_vochtype, object m_vochno)
        {
            // Company details are emitted as constant columns, so every row of the result repeats
            // them alongside the voucher data.
            mQuery = "select '" + SqlText(DLLModule.sCompName) + "' as distname,";
            mQuery = mQuery + "'" + SqlText(DLLModule.sCompaddr) + "' as distaddr,'" + SqlText(DLLModule.sComptelno) + "' as disttel,";
            mQuery = mQuery + "'" + SqlText(DLLModule.sCompUrl) + "' as url,'" + SqlText(DLLModule.sCompemailid) + "' as emailid,";
            mQuery = mQuery + "'" + SqlText(DLLModule.sCompgstno) + "' as sregno,'" + SqlText(DLLModule.sCompntnno) + "' as ntnno,";
            mQuery = mQuery + "1 as quatationid,";
            // Several source columns appear twice under different aliases, such as vochno as
            // quatationno and vochdate as tdate, so both names are available to whatever consumes
            // the result.
            mQuery = mQuery + "a.vochtype,a.vochno,a.vochno as quatationno,a.vochdate,a.vochdate as tdate,a.refno,a.refdate,a.remarks,";
            mQuery = mQuery + "a.prtyname,a.prtyname as customernamenew,a.telno as prtytel,";
            mQuery = mQuery + "c.address as address1,c.telno as phoneno,c.strno as PrtyGST,";
            mQuery = mQuery + "a.corrcode as PrtyCode,c.acctdesc as PrtyDesc,' ' as biltynumber,";
            mQuery = mQuery + "a.footer1,a.footer2,a.footer3,a.footer4,a.footer5,";
            mQuery = mQuery + "a.spercode,";
            // Salesperson text is the trimmed account description, a dash, and the phone number,
            // combined into one column and repeated as salesperson.
            mQuery = mQuery + "ltrim(rtrim(ltrim(rtrim(e.acctdesc))+' - '+e.telno)) as spername,";
            mQuery = mQuery + "ltrim(rtrim(ltrim(rtrim(e.acctdesc))+' - '+e.telno)) as salesperson,a.cartamnt,";
            mQuery = mQuery + "b.tranno,b.locacode,b.itemcode,d.itemdesc,d.itemdesc as description,d.packsize,b.pkngunit,b.pkngunit as unit,";
            mQuery = mQuery + "d.pkngunit as baseunit,d.wtpunit,g.branddesc as itembrand,";
            mQuery = mQuery + "b.qty,b.identifycode,b.rate,b.rate as price,b.amount,b.discpct as ItemDiscountPer1,b.discamnt as ItemDiscount1,";
            mQuery = mQuery + "b.discamnt as ItemDiscount,";
            mQuery = mQuery + "b.discpct,b.discamnt,b.spdiscpct,b.spdiscamnt,b.branddiscp,b.branddisca,b.netamnt as NetAmount,";
            mQuery = mQuery + "b.staxpct,b.staxamnt,b.netamnt,b.commpct,b.commamnt,isnull(b.qty,0) as qtydsp,";
            mQuery = mQuery + "a.collmode,a.cheqno,a.cheqdate,a.cheqbank,isnull(a.collamnt,0) as collamnt,";
            mQuery = mQuery + "isnull(a.collcash,0) as collcash,isnull(a.collcheq,0) as collcheq,";
            mQuery = mQuery + "a.adjcode,isnull(a.adjamnt,0) as adjamnt,1 as seqno,'Sales Invoice' as invtype,f.itempict,";
            mQuery = mQuery + "a.squoteno,a.sorderno,a.smsno,a.emailid,a.projcode,a.projdesc,";
            mQuery = mQuery + "a.commcode2,a.commdesc2,a.commamnt2,a.commremarks2,";
            mQuery = mQuery + "a.plumbcode,a.plumbdesc,a.plumbchgs,";
            mQuery = mQuery + "a.cardcode,a.carddesc,a.cardchgs,";
            mQuery = mQuery + "a.cardcd,isnull(a.collcard,0) as collcard,a.cardno,a.cardbank,";
            mQuery = mQuery + "isnull(a.adjamnt,0) as custdisc,isnull(a.cartamnt,0) as Freight ";
            // Nested left joins start from the voucher header, so header columns are returned even
            // where a joined table has no matching row.
            mQuery = mQuery + "from ((((((glmast" + DLLModule.sYearTag + " a ";
            // Detail lines match the header on branch, voucher type and voucher number together.
            mQuery = mQuery + "left join ictran" + DLLModule.sYearTag + " b on b.brancode=a.brancode and b.vochtype=a.vochtype and b.vochno=a.vochno) ";
            mQuery = mQuery + "left join glaccts" + DLLModule.sYearTag + " c on c.brancode=a.brancode and c.acctcode=a.corrcode) ";
            mQuery = mQuery + "left join icitems" + DLLModule.sYearTag + " d on d.brancode=a.brancode and d.itemcode=b.itemcode) ";
            mQuery = mQuery + "left join glaccts" + DLLModule.sYearTag + " e on e.brancode=a.brancode and e.acctcode=a.spercode) ";
            // Pictures and brands are joined by item or brand code alone, with no branch or year
            // suffix.
            mQuery = mQuery + "left join icitempict f on f.itemcode=b.itemcode) ";
            mQuery = mQuery + "left join ICItemBrands g on g.brandcode=d.brandcode) ";
            // Cancelled headers or lines are excluded, and only vouchers of the current
            // DLLModule.sBranCode are returned.
            mQuery = mQuery + "where isnull(a.iscancel,0)<=0 and isnull(b.iscancel,0)<=0 and a.brancode=" + DLLModule.sBranCode + " ";
            mQuery = mQuery + "and a.vochtype='" + SqlText(m_vochtype) + "' ";
            mQuery = mQuery + "and a.vochno='" + SqlText(m_vochno) + "' ";

            // VB object comparison means 3, 3.0 or "3" all match; type 3 keeps lines with sign -1,
            // any other type keeps sign 0, and a null sign counts as 0.
            if (Operators.ConditionalCompareObjectEqual(m_type, 3, false))
                mQuery = mQuery + "and isnull(b.sign,0)=-1 ";
            else
                mQuery = mQuery + "and isnull(b.sign,0)=0 ";

            // The text is returned unexecuted and also remains in mQuery until the next method
            // rebuilds it.
            return mQuery;
        }
    }
}
