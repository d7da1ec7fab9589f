/*
 * Builds and runs SELECT queries for ledger and balance reports on the AccountDB partial class.
 * Each method assembles one SQL text from caller-supplied condition fragments, date strings and
 * location/section filters, then returns the resulting DataSet. Every method follows the same
 * path: it composes the query, gets a connection from a new DataBase instance, runs ExecuteDataset
 * with CommandType.Text, and disposes the connection in a finally block. Condition parameters are
 * pasted verbatim into WHERE clauses, so callers must pass SQL fragments that name the tables each
 * query uses. Several methods rewrite table names inside those fragments before use.
 */
using System;
using System.Data;
using Common;

namespace DataAccess
{
    public partial class AccountDB
    {
        #region Get Account Balance
        /// <summary>
        /// Returns one row per dated Voucher group plus one opening row per account, each joined to
        /// AcSubAll. In the inner union, the first branch groups rows that match condiString and
        /// dtString and fixes OpBal at 0. The second branch sums dr minus cr for rows dated on or
        /// before strFDt, keeps only non-zero results and gives them a null dt. UNION, not UNION
        /// ALL, so identical rows from the two branches appear once.
        /// </summary>
        public DataSet getLinkedAcBalanceDetail(string condiString, string dtString, string strMastCondiString, string strFDt, string strTdate, string locID, string secID, string orderString)
        {

            DataBase accessDB = new DataBase();

            // "1=1" is a seed, so each optional filter can be appended with a leading AND and the
            // clause stays valid when both filters are skipped. For example, locID "L1" and secID
            // "#ALL" give "1=1 AND voucher.LocId = 'L1'".
            string voucherCondition = "1=1";
            if (locID != null && locID != "#ALL")
                
            {
                voucherCondition = voucherCondition + " AND voucher.LocId = '" + locID + "'";
            }

            
            
             // The section filter follows the same rule as location: a null value or "#ALL" adds
             // nothing.
             if (secID != null &&  secID != "#ALL")
            {
                voucherCondition = voucherCondition + " AND voucher.SecId = '" + secID + "'";
            }
             // Replace is case-sensitive, so the fragment is lowercased first. Every "acsubsum"
             // then becomes "voucher", which lets a fragment written against AcSubSum run against
             // Voucher. Any quoted literals in the fragment are lowercased too. A null condiString
             // throws here.
             condiString = condiString.ToLower();
             condiString = condiString.Replace("acsubsum", "voucher");

         // Because the first branch groups by the Dr and Cr values themselves, vouchers on the
         // same date with equal amounts, ids and remark merge into one row. For example, two Dr
         // 100 lines give one row with Dr 200. LastReceiptDt passes the raw locID and secID to
         // getLastCrVoucherDt, including "#ALL"; a null is concatenated as an empty string. In the
         // ORDER BY, the opening row's null dt sorts first in SQL Server ascending order, so each
         // account's opening row comes before its dated rows.
         string sqlQuery = "  SELECT LinkedLedgBalance.dt,LinkedLedgBalance.AcMastId,LinkedLedgBalance.AcHeadId, "
         + " LinkedLedgBalance.AcSubId, isnull(LinkedLedgBalance.remark,'') as Remark, LinkedLedgBalance.LastReceiptDt, "
         + " ISNULL(LinkedLedgBalance.opBAL,0) AS opBal, LinkedLedgBalance.cr, LinkedLedgBalance.Dr, "
         + " AcSubAll.Account, AcSubAll.Pfix, AcSubAll.Pzero, AcSubAll.Vcno, AcSubAll.Sfix,AcSubAll.ShortAc,AcSubAll.PartyMastId, "
         + " AcSubAll.salute, AcSubAll.Name, AcSubAll.Prelation, AcSubAll.Pname, AcSubAll.DoorNo, AcSubAll.Add1, AcSubAll.Add2, AcSubAll.Add3, "
         + " AcSubAll.Post,AcSubAll.PinCode, AcSubAll.AcOpenDt,AcSubAll.TaxNo As RefNo, AcSubAll.LocId, AcSubAll.BrPfix,AcSubAll.BrName, "
         + " AcSubAll.AcPfix,AcSubAll.AcParentName,AcSubAll.AcParentNameK  "
         + " FROM   (  "
         + " SELECT Voucher.AcMastId, Voucher.AcHeadId, Voucher.AcSubId,sum(Voucher.Cr) as Cr, sum(Voucher.Dr) as Dr , 0 as OpBal, dt,Voucher.Remark, "
         + " ISNULL(dbo.getLastCrVoucherDt(Voucher.AcSubId ,voucher.dt,'" + locID + "','" + secID + "'),'') AS LastReceiptDt "
         + " FROM Voucher "
         + " WHERE  voucher.r =0 and Voucher.T = 0 and " + condiString + " and " + dtString + " AND " + voucherCondition
         + " GROUP BY  voucher.dt,Voucher.AcMastId,Voucher.AcHeadId, Voucher.AcSubId,Voucher.Remark,voucher.Dr, Voucher.Cr" 
         + " union "
         + " SELECT Voucher.AcMastId, Voucher.AcHeadId, Voucher.AcSubId,0 as Cr, 0 as Dr ,sum(dr)- sum(cr) as OpBal,null as dt,'' as Remark, null AS LastReceiptDt "
         + " FROM Voucher "
         + " WHERE  voucher.r =0 and Voucher.T = 0 and " + condiString + "   and  voucher.dt <='" + strFDt + "' AND " + voucherCondition
         + " GROUP BY Voucher.AcMastId,Voucher.AcHeadId, Voucher.AcSubId having sum(dr)- sum(cr) <> 0 ) as LinkedLedgBalance "
         + " LEFT JOIN AcSubAll  (NOLOCK)  ON LinkedLedgBalance.AcSubId = AcSubAll.AcmastId "
         + " WHERE " + strMastCondiString + " ORDER BY AcSubAll.BrPfix,AcSubAll.Pfix,AcSubAll.Vcno,AcSubAll.Sfix,LinkedLedgBalance.dt";

            // The connection is taken only after the SQL is built. If ExecuteDataset throws, the
            // finally block still disposes the connection and the exception reaches the caller.
            IDbConnection connection = accessDB.GetConnection();
            DataSet dataSet;
            try
            {
                dataSet = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
            return dataSet;
        }
        #endregion



       
        /// <summary>
        /// get voucher for linked top head history
        /// </summary>
        public DataSet getLinkedAcHeadBalanceList(string condiString)
        {
            // Sums Trig_DayAc Dr and Cr for each Account whose AcMastId equals
            // Trig_DayAc.AcHeadId. The join is inner, so accounts with no Trig_DayAc rows are
            // absent. Common.Settings.dbNoLockString is inserted as text after each table name.
            // condiString may reference either table.
            string strSql = "SELECT Account.AcMastId,Account.Pfix As AcPfix, Account.Account,Account.AccountK,SUM(Trig_DayAc.Dr) As Dr, SUM(Trig_DayAc.Cr) AS Cr "
             + "  FROM Account " + Common.Settings.dbNoLockString + " INNER JOIN  Trig_DayAc " + Common.Settings.dbNoLockString + " ON Account.AcMastId = Trig_DayAc.AcHeadId "
             + " WHERE " + condiString + " group by Account.AcMastId,Account.Pfix, Account.Account,Account.Accountk order by Account.Account";
            DataSet dataSet;
            DataBase accessDB = new DataBase();
            IDbConnection connection = accessDB.GetConnection();
            // The connection is disposed in finally whether or not the query succeeds.
            try
            {
                dataSet = accessDB.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }

            return dataSet;
        }

        /// <summary>
        /// get voucher for linked top head history
        /// </summary>
        public DataSet getALLLinkedAcGroupBalanceList(string condiString)
        {
            // Follows the same shape as getLinkedAcHeadBalanceList, but joins Voucher on its own
            // AcmastId instead of Trig_DayAc on AcHeadId. It returns no AccountK column and orders
            // by account name.
            string strSql = "SELECT Account.AcMastId,Account.Pfix As AcPfix, Account.Account,SUM(Voucher.Dr) As Dr, SUM(Voucher.Cr) AS Cr "
             + "  FROM Account " + Common.Settings.dbNoLockString + " INNER JOIN  Voucher " + Common.Settings.dbNoLockString + " ON Account.AcMastId = Voucher.AcmastId "
             + " WHERE " + condiString + " group by Account.AcMastId,Account.Pfix, Account.Account order by Account.Account";
            DataSet dataSet;
            DataBase accessDB = new DataBase();
            IDbConnection connection = accessDB.GetConnection();
            try
            {
                dataSet = accessDB.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }

            return dataSet;
        }       

        /// <summary>
        /// get account ledger
        /// </summary>
        public DataSet getAcLedger(string fromDate,string toDate,string strLocId,string strSecId, string condiString, string orderSting)
        {
            // Both dates pass through Common.Utility.CleanDate before being quoted into SQL. Of
            // the methods here, this is the only one that does so.
            fromDate = Common.Utility.CleanDate(fromDate);
            toDate = Common.Utility.CleanDate(toDate);

            DataBase accessDB = new DataBase();

            // Location and section filters target Voucher columns; a null value or "#ALL" skips
            // the filter.
            string voucherCondition = "1=1";
            if (strLocId != null && strLocId != "#ALL")
            {
                voucherCondition = voucherCondition + " AND voucher.LocId = '" + strLocId + "'";
            }

            if (strSecId != null && strSecId != "#ALL")
            {
                voucherCondition = voucherCondition + " AND Voucher.SecId = '" + strSecId + "'";
            }

            // toDate always bounds the range from above. A lower bound is prefixed only when
            // fromDate is non-null and non-empty, so fromDate "" yields only "Billmast.Dt
            // <='toDate'".
            string dtCondiString = "Billmast.Dt <='" + toDate + "'";
            if (fromDate != null && fromDate != string.Empty)
            {
                dtCondiString = "Billmast.Dt >='" + fromDate + "' AND " + dtCondiString;
            }
             

            // dbPara holds Common.Settings.dbNoLockString and is placed after every table name in
            // the query.
            string dbPara = Common.Settings.dbNoLockString;
             // The inner joins to VoucherBillType and Nomast drop a bill that has no matching R =
             // 0 row there. The left joins keep vouchers that lack narration, description account,
             // head, sub account or address. PARTICULARS joins four left-trimmed parts with no
             // separator, each null turned into '': for example "Cash", null, "paid", null gives
             // "Cashpaid". Rows come ordered by voucher account, then date, then TNo, so each
             // account's entries stay together.
             string sqlQuery = "SELECT Billmast.BillNo,Billmast.RefNo,Billmast.Dt,Billmast.BillMastId,Billmast.MId, Billmast.TNO,voucher.Dr,voucher.Cr,Voucher.Remark, ISNULL(DescACMast.Account,'') as DescAccount,ISNULL(DescACMast.AccountK,'') as DescAccountK, "
              + " Achead.account as Achead,Achead.accountK as AcheadK,AcSub.account as Acsubno, AcSub.ShortAc,AcSub.LocId AS AcSubLocId,AcHead.Pfix As AcHeadPfix, "
                 + " VoucherBillType.Pfix as VcPfix, Narration.Narration,BillAdd.Name, "
                 + " LTRIM(ISNULL(DescACMast.Account,''))+ LTRIM(ISNULL(BillAdd.Name,'')) + LTRIM(ISNULL(Voucher.Remark,''))+LTRIM(ISNULL(Narration.Narration,'')) AS PARTICULARS, "
                 + " Nomast.Abrv AS NoAbrv,AcSub.Name AS AcSubName  FROM Billmast " + dbPara + "INNER JOIN Voucher " + dbPara + " ON Billmast.BillmastId = voucher.BillMastId AND Voucher.R = 0 " 
                       + " LEFT JOIN Narration " + dbPara + " ON Billmast.BillmastId = Narration.BillmastId AND Narration.R = 0 " 
                       + " LEFT JOIN DescACMast " + dbPara + " ON voucher.DescAcMastId = DescACMast.acmastid AND DescACMast.R = 0  "
                       + " LEFT JOIN Achead " + dbPara + " ON Voucher.AcHeadId = Achead.AcmastId AND Achead.R = 0  "
                       + " LEFT JOIN AcSub " + dbPara + " ON Voucher.AcSubId = AcSub.AcmastId AND AcSub.R = 0  "
                       + " INNER JOIN VoucherBillType " + dbPara + " ON Billmast.VcTypeSubId = VoucherBillType.VoucherbilltypeId AND VoucherBillType.R = 0 " 
                       + " LEFT JOIN BillAdd " + dbPara + " ON Billmast.BillmastId = BillAdd.BillmastId AND BillAdd.R = 0 "
                       + " INNER JOIN Nomast " + dbPara + " ON Billmast.NomastId = Nomast.NomastId AND Nomast.R = 0 "
                     + "  WHERE Billmast.R = 0 AND Billmast.T = 0 AND " + dtCondiString
                     + " AND " + voucherCondition
                     + " AND " + condiString
                     + " ORDER BY Voucher.AcmastId,Billmast.Dt,Billmast.TNo";
            // The connection is released in finally even when execution throws.
            IDbConnection connection = accessDB.GetConnection();
            DataSet voucherDataset;
            try
            {
                voucherDataset = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }

            return voucherDataset;
        }

        /// <summary>
        /// Returns one row per bill, voucher account and descriptive combination, with Dr and Cr
        /// summed. fromDate and toDate are both required here and are quoted without CleanDate.
        /// </summary>
        public DataSet getAcLedgerEntrywiseSummerised(string fromDate, string toDate, string strLocId, string strSecId, string condiString, string orderSting)
        {
        
            DataBase accessDB = new DataBase();

            // Same location/section rule as getAcLedger: a null value or "#ALL" adds no filter.
            string voucherCondition = "1=1";
            if (strLocId != null && strLocId != "#ALL")
            {
                voucherCondition = voucherCondition + " AND Voucher.LocId = '" + strLocId + "'";
            }

            if (strSecId != null && strSecId != "#ALL")
            {
                voucherCondition = voucherCondition + " AND Voucher.SecId = '" + strSecId + "'";
            }

            string dbPara = Common.Settings.dbNoLockString;
            // Remark is the constant '' and PARTICULARS leaves out Voucher.Remark. As a result,
            // lines that differ only in remark fall into one group instead of splitting it.
            string sqlQuery = "SELECT Billmast.BillNo,Billmast.RefNo,Billmast.Dt,Billmast.BillMastId,Billmast.MId, Billmast.TNO,Voucher.AcmastId,SUM(voucher.Dr) AS DR,SUM(voucher.Cr) AS CR,'' As Remark, ISNULL(DescACMast.Account,'') as DescAccount,ISNULL(DescACMast.AccountK,'') as DescAccountK, "
              + " Achead.account as Achead,Achead.accountK as AcheadK,AcSub.account as Acsubno, AcSub.ShortAc,AcSub.LocId AS AcSubLocId,AcHead.Pfix As AcHeadPfix, "
                 + " VoucherBillType.Pfix as VcPfix, Narration.Narration,BillAdd.Name, "
                 + " LTRIM(ISNULL(DescACMast.Account,''))+ LTRIM(ISNULL(BillAdd.Name,'')) + LTRIM(ISNULL(Narration.Narration,'')) AS PARTICULARS, "
                 + " Nomast.Abrv AS NoAbrv  FROM Billmast " + dbPara + "INNER JOIN Voucher " + dbPara + " ON Billmast.BillmastId = voucher.BillMastId AND Voucher.R = 0 "
                       + " LEFT JOIN Narration " + dbPara + " ON Billmast.BillmastId = Narration.BillmastId AND Narration.R = 0 "
                       + " LEFT JOIN DescACMast " + dbPara + " ON voucher.DescAcMastId = DescACMast.acmastid AND DescACMast.R = 0  "
                       + " LEFT JOIN Achead " + dbPara + " ON Voucher.AcHeadId = Achead.AcmastId AND Achead.R = 0  "
                       + " LEFT JOIN AcSub " + dbPara + " ON Voucher.AcSubId = AcSub.AcmastId AND AcSub.R = 0  "
                       + " INNER JOIN VoucherBillType " + dbPara + " ON Billmast.VcTypeSubId = VoucherBillType.VoucherbilltypeId AND VoucherBillType.R = 0 "
                       + " LEFT JOIN BillAdd " + dbPara + " ON Billmast.BillmastId = BillAdd.BillmastId AND BillAdd.R = 0 "
                       + " INNER JOIN Nomast " + dbPara + " ON Billmast.NomastId = Nomast.NomastId AND Nomast.R = 0 "
                     + "  WHERE Billmast.R = 0 AND Billmast.T = 0 AND " + " Billmast.dt >= '" + fromDate + "'" + " AND Billmast.dt <= '" + toDate + "' AND "
                     + voucherCondition
                     + " AND " + condiString;
            // The GROUP BY repeats every non-aggregated select expression, including the whole
            // PARTICULARS concatenation. A column added to the select list must be added here too,
            // or SQL Server rejects the query. For example, a bill with Dr 50 and Dr 30 lines to
            // the same account and description yields one row with DR 80. Lines with different
            // DescACMast accounts stay as separate rows.
            sqlQuery = sqlQuery + " GROUP BY Billmast.BillMastId,Billmast.Dt,Billmast.TNO,Billmast.BillNo,Billmast.RefNo,Billmast.MId, Voucher.AcmastId, ISNULL(DescACMast.Account,'') ,ISNULL(DescACMast.AccountK,'') , "
              + " Achead.account ,Achead.accountK ,AcSub.account , AcSub.ShortAc,AcSub.LocId ,AcHead.Pfix , "
                 + "  VoucherBillType.Pfix , Narration.Narration,BillAdd.Name, "
                 + " LTRIM(ISNULL(DescACMast.Account,''))+ LTRIM(ISNULL(BillAdd.Name,'')) + LTRIM(ISNULL(Narration.Narration,'')), "
                 + "  Nomast.Abrv "
                 + " ORDER BY Voucher.AcmastId,Billmast.Dt,Billmast.TNo";

            IDbConnection connection = accessDB.GetConnection();
            DataSet voucherDataset;
            try
            {
                voucherDataset = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }

            return voucherDataset;
        }

        /// <summary>
        /// get account ledger
        /// </summary>
        public DataSet getMultiAcLedger(string fromDate, string toDate, string strLocId, string strSecId, string condiString, string orderSting)
        {

            DataBase accessDB = new DataBase();

            condiString = condiString.Replace("voucher", "account");

            string dbPara = Common.Settings.dbNoLockString;
            
            // Calls the database function named by Common.Settings.dbFuncPfix plus "AcOpBal" for
            // each matched account. It passes fromDate, locationInfo.yearStartDt, location and
            // section, and maps a null result to 0 as OPBAL.
            string openingBalanceQuery = "(SELECT Account.AcMastId,Account.Account,Account.Pname,ISNULL(" + Common.Settings.dbFuncPfix + "AcOpBal(Account.AcmastId,'" + fromDate + "','" + Common.Settings.locationInfo.yearStartDt +"','"
                + strLocId + "','" + strSecId + "' ),0) AS OPBAL FROM Account " + dbPara + "  WHERE " + condiString + ") AS TOTOPBAL";

             string voucherCondition = "1=1";
             // Unlike the earlier methods there is no null check: a null strLocId is not equal to
             // "#ALL", so "Billmast.LocId = ''" is appended. These filters test Billmast columns
             // rather than Voucher columns.
             if (strLocId != "#ALL")
             {
                 voucherCondition = voucherCondition + " AND Billmast.LocId = '" + strLocId + "'";
             }

             if (strSecId != "#ALL")
             {
                 voucherCondition = voucherCondition + " AND Billmast.SecId = '" + strSecId + "'";
             }

             condiString = condiString.Replace("account", "voucher");

             string drCrQuery = "(SELECT Billmast.BillNo,Billmast.RefNo,Billmast.Dt,Billmast.BillMastId,Billmast.TNO, "
                    + " Billmast.MId, Voucher.AcmastId,voucher.Dr,voucher.Cr,Voucher.Remark, ISNULL(DescACMast.Account,'') as DescAccount, "
                    + " AcSub.account as Acsubno, AcSub.ShortAc,AcSub.LocId AS AcSubLocId, VoucherBillType.Pfix as VcPfix,Narration.Narration, "
                    + " BillAdd.Name, Nomast.Abrv As NoAbrv "
                    + " FROM Billmast " + dbPara 
                    + " INNER JOIN voucher " + dbPara + "  ON Billmast.BillmastId = voucher.BillMastId AND Voucher.R = 0 "
                    + " LEFT JOIN Narration " + dbPara + "  ON Billmast.BillmastId = Narration.BillmastId AND Narration.R = 0 "
                    + " LEFT JOIN DescACMast " + dbPara + "  ON voucher.DescAcMastId = DescACMast.acmastid AND DescACMast.R = 0 "
                    + " LEFT JOIN AcSub " + dbPara + "  ON Voucher.AcSubId = AcSub.AcmastId AND AcSub.R = 0 "
                    + " INNER JOIN VoucherBillType " + dbPara + "  ON Billmast.VcTypeSubId = VoucherBillType.VoucherbilltypeId AND VoucherBillType.R = 0 "
                    + " LEFT JOIN BillAdd " + dbPara + "  ON Billmast.BillmastId = BillAdd.BillmastId AND BillAdd.R = 0 "
                    + " INNER JOIN Nomast " + dbPara + "  ON Nomast.NomastId = Billmast.NomastId AND Nomast.R = 0 "
                    + " WHERE Billmast.R = 0 AND Billmast.T = 0 AND " + " Billmast.dt >= '" + fromDate + "'" + " AND Billmast.dt <= '" + toDate + "' AND "
                    + voucherCondition
                    + " AND " + condiString
                    + " )AS TOTDRCR";


             // The LEFT OUTER JOIN keeps every account that matches condiString, even one with no
             // entries in the range. Such an account yields one row with null TOTDRCR columns, so
             // its opbal is still reported. Rows are ordered by Pname, then date and TNO.
             string sqlQuery = "SELECT TOTOPBAL.AcmastId,TOTOPBAL.Account,TOTOPBAL.opbal, TOTDRCR.* FROM " + openingBalanceQuery + " LEFT OUTER JOIN " + drCrQuery + " ON TOTOPBAL.AcmastId = TOTDRCR.AcmastId " +
             " ORDER BY TOTOPBAL.Pname,TOTDRCR.Dt,TOTDRCR.TNO";

            IDbConnection connection = accessDB.GetConnection();
            DataSet voucherDataset;
            try
            {
                voucherDataset = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }

            return voucherDataset;
        }

        /// <summary>
        /// get sub account ledger balance
        /// </summary>
        public DataSet getAcLedgerbalance(string condiString, string balCondiString, string dtCondiString, string acsubViewCondiString, string orderString)
        {
            // A null, empty or "1=1" order string falls back to the sub-account numbering order
            // below.
            if (orderString == null || orderString == string.Empty || orderString=="" || orderString == "1=1" )
            {
                orderString = "AcSub.BrPfix,AcSub.PrintOrder,AcSub.Pfix,AcSub.Vcno,AcSub.Sfix";
            }
            DataBase accessDB = new DataBase();
            // Replace works in the opposite direction from getLinkedAcBalanceDetail: lowercase
            // "voucher" becomes "acsubsum", so voucher-style fragments filter AcSubSum.
            // Capitalised "Voucher" is left unchanged.
            condiString = condiString.Replace("voucher", "acsubsum");
            // The subquery sums AcSubSum.bal per master, head and sub id under both condiString
            // and dtCondiString. It yields one balance per sub account.
            string ledgerBalanceQuery = "(SELECT AcSubSum.AcMastId, AcSubSum.AcHeadId, AcSubSum.AcSubId, "
                          + " SUM(AcSubSum.bal) As Bal FROM AcSubSum " + Common.Settings.dbNoLockString + " "
                          + " WHERE " + condiString + " AND " + dtCondiString
                          + " GROUP BY AcSubSum.AcMastId,AcSubSum.AcHeadId, AcSubSum.AcSubId) AS LedgBalance";

            // The INNER JOIN to AcSub drops balances that have no sub-account row. AcSubK is
            // left-joined on the trimmed generalSetting.lang, and its PartyLang must be null or
            // equal to that language, so the K columns are null when no such row exists.
            // balCondiString sits in the outer WHERE, so it can test LedgBalance.Bal.
            string sqlQuery = "SELECT LedgBalance.AcMastId,LedgBalance.AcHeadId,LedgBalance.AcSubId, "
                             + " ISNULL(LedgBalance.Bal,0) AS Bal, AcSub.Account, AcSub.Pfix, AcSub.Pzero, AcSub.Vcno, AcSub.Sfix,AcSub.ShortAc, "
                             + " AcSub.PartyMastId, AcSub.salute, AcSub.Name, AcSub.Prelation, AcSub.Pname, "
                             + " AcSub.DoorNo, AcSub.Add1, AcSub.Add2, AcSub.Add3, AcSub.Post, "
                             + " AcSub.PinCode, AcSub.AcOpenDt,AcSub.EccNo As RefNo, "
                             + " AcSub.BrPfix, AcSub.BrName, AcSub.LocId,AcSub.contactperson, "
                             + " AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK, AcSubK.SaluteK,AcSub.AcSuperId,AcSub.AcParentName,AcSub.AcParentNameK "
                             + " FROM " + ledgerBalanceQuery
                          + " INNER JOIN AcSub  " + Common.Settings.dbNoLockString + "  ON LedgBalance.AcSubId = AcSub.AcmastId LEFT OUTER JOIN AcSubK  " + Common.Settings.dbNoLockString + " "
                          + "  ON AcSub.AcmastId = AcSubK.AcmastId  AND AcSubK.LANG ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') "
                          + " WHERE "
                          + acsubViewCondiString
                          + " AND  " + balCondiString + " ORDER BY " + orderString;

            IDbConnection connection = accessDB.GetConnection();
            DataSet dataSet;
            try
            {
                dataSet = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
            return dataSet;
        }

        /// <summary>
        /// get account group ledger
        /// </summary>
        public DataSet getAcGroupLedger(string toDate, string strLocation,string strSubLocation,string strParentId, string condiString, string orderSting)
        {
            DataBase accessDB = new DataBase();

            // Lists child accounts of strParentId with BAL from the dbFuncPfix "AcClBal" function
            // and RecNo from "RecCount". RecCount receives no yearStartDt argument. The same
            // AcClBal call is repeated in the WHERE clause, so only accounts with a non-zero value
            // are returned, and the function runs twice per account.
            string sqlQuery = "SELECT AccountGrp.Account As AcParentName,Account.AcParentId,Account.Pfix, Account.Account,Account.AccountK,Account.AcMastId,Account.Type,Account.Pname,AccountGrp.AccountK As AcParentNameK, " +
                 " ISNULL(" + Common.Settings.dbFuncPfix + "AcClBal(Account.AcmastId,'" + toDate + "','" + Common.Settings.locationInfo.yearStartDt + "','" + strLocation + "','" + strSubLocation + "' ),0) AS BAL ," +
                   " ISNULL(" + Common.Settings.dbFuncPfix + "RecCount(Account.AcmastId,'" + toDate + "','" + strLocation + "','" + strSubLocation + "' ),0) AS RecNo " +
                   " FROM Account " + Common.Settings.dbNoLockString + "  inner join AccountGrp " + Common.Settings.dbNoLockString + "  ON Account.AcParentId = AccountGrp.AcMastId " +                 
                 " WHERE Account.AcParentId='" + strParentId + "' AND ISNULL(" + Common.Settings.dbFuncPfix + "AcClBal(Account.AcmastId,'" + toDate + "','" + Common.Settings.locationInfo.yearStartDt + "','" + strLocation + "','" + strSubLocation + "' ),0) <> 0 "+
                " ORDER BY Account.Pname";

            IDbConnection connection = accessDB.GetConnection();
            DataSet dataSet;
            try
            {
                dataSet = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
            return dataSet;
        }
        /// <summary>
        /// get account group ledger
        /// </summary>
        public DataSet getMultiAcGroupLedger(string toDate, string strLocID, string strSecID, string condiString, string orderSting)
        {
            
            DataBase accessDB = new DataBase();

            string dbPara = Common.Settings.dbNoLockString;

            // Works the same way as getAcGroupLedger, but condiString replaces the fixed parent-id
            // filter and AcSuperId is returned. strLocID and strSecID are passed to the functions
            // as given, "#ALL" included.
            string sqlQuery = "SELECT AccountGrp.Account As AcParentName,AccountGrp.AccountK As AcParentNameK,Account.Pfix,Account.AcParentId,Account.AcSuperId, Account.Account,Account.AccountK,Account.AcMastId,Account.Type,Account.Pname, " +
                " ISNULL(" + Common.Settings.dbFuncPfix + "AcClBal(Account.AcmastId,'" + toDate + "','" + Common.Settings.locationInfo.yearStartDt + "','" + strLocID + "','" + strSecID + "' ),0) AS BAL ," +
               " ISNULL(" + Common.Settings.dbFuncPfix + "RecCount(Account.AcmastId,'" + toDate + "','" + strLocID + "','" + strSecID + "' ),0) AS RecNo " +
               " FROM Account " + dbPara + "  inner join AccountGrp " + dbPara + "  ON Account.AcParentId = AccountGrp.AcMastId " +
               " WHERE "+condiString+" AND ISNULL(" + Common.Settings.dbFuncPfix + "AcClBal(Account.AcmastId,'" + toDate + "','" + Common.Settings.locationInfo.yearStartDt + "','" + strLocID + "','" + strSecID + "' ),0) <> 0 " +
                " ORDER BY Account.Pname";

            IDbConnection connection = accessDB.GetConnection();
            DataSet dataSet;
            try
            {
                dataSet = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
            return dataSet;
        }

        /// <summary>
        /// get account ledger
        /// </summary>
        public DataSet getGeneralLedger(string fromDate,string toDate,string strLocID,string strSecID, string condiString, string orderString,bool includecash)
        {
            DataBase accessDB = new DataBase();

            string dbPara = Common.Settings.dbNoLockString;

            // The opening subquery calls three dbFuncPfix functions, AcOpBal, AcOpCr and AcOpDr,
            // each with the same account, date, year-start, location and section arguments. Null
            // results become 0.
            string openingBalanceQuery = "(SELECT Account.AcMastId , Account.Account,Account.AccountK,Account.AcParentPrintOrder, Account.PrintOrder,Account.Pname , " +
            "ISNULL(" + Common.Settings.dbFuncPfix + "AcOpBal(Account.AcmastId,'" + fromDate + "','" + Common.Settings.locationInfo.yearStartDt + "','" + strLocID + "','" + strSecID + "' ),0) AS OPBAL, " +
            " ISNULL(" + Common.Settings.dbFuncPfix + "AcOpCr(Account.AcmastId,'" + fromDate + "','" + Common.Settings.locationInfo.yearStartDt + "','" + strLocID + "','" + strSecID + "' ),0) AS OPCR, " +
             " ISNULL(" + Common.Settings.dbFuncPfix + "AcOpDr(Account.AcmastId,'" + fromDate + "','" + Common.Settings.locationInfo.yearStartDt + "','" + strLocID + "','" + strSecID + "' ),0) AS OPDr " + 
             " FROM Account " + dbPara +" WHERE "+
            condiString;
            // When includecash is false, accounts whose AcActId is '#ACACTCASH' are left out of
            // TOTOPBAL. Because the outer query starts from TOTOPBAL, those accounts vanish from
            // the result even though the movement subquery does not exclude them.
            if (!includecash)
            {
                openingBalanceQuery += " AND Account.AcActId != '#ACACTCASH'";
            }

            // Closes the opening subquery only after the optional cash filter has been appended.
            openingBalanceQuery += " ) as TOTOPBAL ";

            // Sums AcSum CR and DR per account per day within the inclusive date range.
            // condiString is applied again against the joined Account table, so it must be valid
            // in both subqueries. MONTH(Dt) is grouped too but depends only on Dt, so it never
            // splits a day.
            string drCrQuery = "(SELECT AcSum.ACMASTID,AcSum.Dt,MONTH(AcSum.Dt) as Dtm, isnull(SUM(AcSum.CR),0) AS CR, ISNULL(SUM(AcSum.DR),0) AS DR " +
                       " FROM AcSum " + dbPara + "  INNER JOIN Account " + dbPara + "  ON AcSum.AcMastId = Account.AcMastId " +
                       " WHERE " + condiString + " AND AcSum.DT >='" + fromDate + "' AND AcSum.DT <= '" + toDate + "'";


            // These filters have no null check: a null location or section appends "acsum.locid
            // =''" or "acsum.SecId =''".
            if (strLocID != "#ALL")
            {
                drCrQuery = drCrQuery + " AND acsum.locid ='" + strLocID + "'";
            }

            if (strSecID != "#ALL")
            {
                drCrQuery = drCrQuery + " AND acsum.SecId ='" + strSecID + "'";
            }

            drCrQuery += " GROUP BY acsum.AcmastId,AcSum.Dt,MONTH(AcSum.Dt) ) AS TOTDRCR ";


            // An account with no movement keeps a single row whose dt defaults to fromDate, with
            // cr and dr 0 and Dtm set to MONTH(fromDate). The WHERE clause then removes accounts
            // that have a zero OPBAL and no non-zero cr or dr. For example, OPBAL 150 with no
            // movement gives one row dt=fromDate, cr 0, dr 0, while OPBAL 0 with no movement gives
            // nothing.
            string sqlQuery = "SELECT TOTOPBAL.AcMastId,TOTOPBAL.Account,TOTOPBAL.AccountK, TOTOPBAL.OPBAL,TOTOPBAL.OPDR,TOTOPBAL.OPCR, isnull(TOTDRCR.Dt,'" + fromDate + "') AS dt, "
            + " isnull(TOTDRCR.cr,0) as cr,isnull(TOTDRCR.dr,0) as dr, isnull(TOTDRCR.Dtm,MONTH('" + fromDate + "')) AS Dtm " + " from " + openingBalanceQuery
            + " LEFT OUTER JOIN " + drCrQuery + " ON TOTOPBAL.AcMastId = TOTDRCR.AcMastId " +
            " WHERE (TOTOPBAL.OPBAL<>0 OR isnull(TOTDRCR.cr,0) <> 0 OR isnull(TOTDRCR.dr,0)<>0) " +
            " ORDER BY TOTOPBAL.Pname,TOTDRCR.DT ";
            // Disposal in finally releases the connection on both success and failure.
            IDbConnection connection = accessDB.GetConnection();
            DataSet dataSet;
            try
            {
                dataSet = accessDB.ExecuteDataset(connection, CommandType.Text, sqlQuery);
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
            return dataSet;
        }
    }
}
