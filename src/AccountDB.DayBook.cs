/*
 * Builds and runs one SQL Server query that returns the day book as a DataSet. It covers a date
 * range and can be narrowed to one location and one section. Per-row shrink settings
 * (AcShrinkType, VouchShrinkType, BillShrinkType) feed repeated CASE predicates. For each row
 * these decide whether it keeps its voucher, bill and sub-account detail, or has those columns
 * blanked so GROUP BY merges it with similar rows into one summary line. A per-user configuration
 * value decides whether slno is included and how ties under Pname are sorted, and the location
 * decides which of two views is read. The text is appended in SELECT, FROM, WHERE, GROUP BY,
 * HAVING, ORDER BY order, so each piece relies on the commas and spaces the previous one leaves.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace DataAccess
{
    public partial class AccountDB
    {
       /// <summary>
       /// Returns day book groups whose Dt lies between fromDate and toDate, both inclusive. locId
       /// and secId narrow the rows unless they equal the literal '#ALL'. strUserID is used only to
       /// read the configuration entry that shapes slno and the sort order.
       /// </summary>
       public DataSet getDayBook(string fromDate, string toDate, string locId, string secId, string condiString, string strUserID)
        {        
         // Starts as the always-true '1=1' so the WHERE clause stays valid when both filters are
         // '#ALL', and so the section filter can always be appended with a leading AND.
         string strWhereDt = "1=1";
         // The comparison is exact and case-sensitive; a null locId is not equal to '#ALL', so it
         // takes the filter branch.
         if (locId != "#ALL")
                 {
                     // Replaces the '1=1' instead of appending to it. Single quotes are doubled,
                     // so a value A'B becomes the literal 'A''B', and a null becomes an empty
                     // string, giving LocId =''.
                     strWhereDt = "LocId ='" + (locId ?? string.Empty).Replace("'", "''") + "'";
                 }
         // Checked independently of locId: with locId '#ALL' and secId 'S1' the filter is "1=1 AND
         // SecId ='S1'"; with both set it is "LocId ='L1' AND SecId ='S1'".
         if (secId != "#ALL")
                 {
                      // Same quote doubling and null-to-empty handling as the location filter, so
                      // a null secId filters on SecId =''.
                      strWhereDt = strWhereDt + " AND SecId ='" + (secId ?? string.Empty).Replace("'", "''") + "'";
                 }
            // Placed directly after the view name in the FROM clause, before WHERE, so it must be
            // empty or text SQL Server accepts in that position, such as a table hint.
            string strdblock = Common.Settings.dbNoLockString;
            // A new ConfigMastDB is created on each call, so the configuration is read again every
            // time the day book runs; nothing is cached here.
            ConfigMastDB cmDB = new ConfigMastDB();
            // The result is compared only with 1 and 2. The value 2 adds slno to SELECT and GROUP
            // BY and sorts by bill number and then slno. The value 1 sorts by account sub-number
            // and then bill number. Any other value sorts by bill number and then account
            // sub-number.
            int iIslineno = (int)cmDB.getConfigNByID("#CM547",  strUserID);
            LocDB loc = new LocDB();
          // locId is passed as received, including the '#ALL' marker. Only a result of 1 selects
          // the core view; any other value selects DayBookView.
          int  isCore = loc.getIsCore(locId);
            // Most columns follow one pattern: a CASE on a collapse predicate returns '' or 0 when
            // the row is to be summarised, and the real value otherwise. A row collapses when
            // AcShrinkType is non-zero or VouchShrinkType is 1. It also collapses for
            // VouchShrinkType 2 on a debit, 3 on a credit, BillShrinkType 1 or 3 on a cash row, or
            // BillShrinkType 2 or 4 on any row. Such rows share blank detail and merge by date and
            // account master. Every CASE has a twin in GROUP BY and must be edited with it.
            string strQuery = "SELECT DT,ACMASTID, CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or ( VouchShrinkType = 2 and Dr <> 0) "+
            " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) "+
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4)  THEN '' ELSE UC END As UC, "+
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or ( VouchShrinkType = 2 and Dr <> 0) "+
            " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) "+
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4)  THEN '' ELSE UN END As UN,"+
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or ( VouchShrinkType = 2 and Dr <> 0) "+
            " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) "+
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4)  THEN '' ELSE AP END As AP, "+
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or ( VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)  "+
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) "+
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4)  THEN ACMASTID ELSE ACHEADID END "+
             " As ACHEADID, CASE WHEN AcShrinkType=1 " +
             " OR VouchShrinkType = 1 "+
             " or  (AcShrinkType=0 AND VouchShrinkType = 2 and Dr <> 0) " +
             " or (AcShrinkType=0 AND VouchShrinkType = 3 and Cr <> 0) " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
          " THEN AcMastId ELSE " +
           " CASE WHEN AcShrinkType=2 OR " +
          " (AcShrinkType=0 AND VouchShrinkType = 2 and Dr <> 0) " +
         " or (AcShrinkType=0 AND VouchShrinkType = 3 and Cr <> 0) " +
         " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN AcHeadId ELSE AcSubId END END As ACSUBID, "+
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
            " or (VouchShrinkType = 3 and Cr <> 0) "+
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE VOUCHERID "+
            " end AS VOUCHERID,";
             // slno is selected only when the configuration value is 2. It uses the same
             // voucher-level predicate as VOUCHERID. The fragment ends with a comma because the
             // SELECT list goes on in the next append, just as the block above ends with
             // 'VOUCHERID,'.
             if ( iIslineno == 2 )
             {
                 // Collapsed rows get 0 here, so they group with one another whatever their own
                 // slno is.
                 strQuery += " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
             " or (VouchShrinkType = 3 and Cr <> 0) " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN 0 ELSE slno "+
            " end  as slno ,";
             }
             // The bill-related columns here (ABRIVATION, BILLMASTID, BILLNO, BILLPFIX, BILLVCNO,
             // BILLSFIX, MID, SecID, LocID, PhId) leave out the VouchShrinkType tests. A
             // voucher-level collapse therefore keeps them, and only account or bill shrinking
             // blanks them. NARRATION also leaves out BillShrinkType 4, so it survives that case.
             // ACHEADPFIX becomes ' As per details ' only when AcShrinkType is 1, not 2. SecName
             // and SecNameK work the other way: they are filled only for BillShrinkType 3 on cash
             // rows, or 4.
             strQuery += " CASE WHEN AcShrinkType<>0 " +
                      " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                       " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE ABRIVATION END AS ABRIVATION, CASE WHEN AcShrinkType<>0 " +
                      " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                       " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') " +
                       " THEN '' ELSE Narration END AS NARRATION, CASE WHEN AcShrinkType<>0 " +
                      " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                       " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE BillmastId END AS BILLMASTID, "+
            " ACCOUNT,ACCOUNTK,PrintOrder,Pname, "+
            " CASE WHEN AcShrinkType=1 "+
            " OR VouchShrinkType =1 " +
            " OR (VouchShrinkType = 2 and Dr <> 0) or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN ' As per details '  ELSE ACHEADPFIX END AS ACHEADPFIX, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 " +
            " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE ACNO END AS ACNO, "+
            " CASE WHEN AcShrinkType<>0 " +
            " OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE ShortAc END AS ShortAc, CASE WHEN AcShrinkType<>0 "+
            " OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE AcSubPfix END AS AcSubPfix,"+
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE AcSubPzero END AS AcSubPzero, CASE WHEN AcShrinkType<>0 "+
            " OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN 0 ELSE ISNULL(AcSubVcNo,0) END AS AcSubVcNo, CASE WHEN AcShrinkType<>0 "+
            " OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE AcSubSfix END AS AcSubSfix,"+
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE Name END AS NAME , CASE WHEN AcShrinkType<>0 "+
            " OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE NameK END AS NAMEK , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 "+
            " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE REMARKS END AS REMARKS, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  '' ELSE BillNo end AS BILLNO, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  '' ELSE BILLPFIX end AS BILLPFIX, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  0 ELSE BILLVCNO end AS BILLVCNO, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  '' ELSE BILLSFIX end AS BILLSFIX, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE MId end As MID, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE SecId end As SecID, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE LocId end As LocID, CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PhId end As PhId, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 " +
            " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PartyNoPfix "+
            " end As PartyNoPfix, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN 0 ELSE PartyNoVcno "+
            " end As PartyNoVcno, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PartyNoSfix "+
            " end As PartyNoSfix, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PartyNo "+
            " end As PartyNo, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE MemHdPfix "+
            " end As MemHdPfix, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN 0 ELSE MemNoVcNo "+
            " end As MemNoVcNo, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE MemberNo "+
            " end As MemberNo, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE CqLeafNo END AS CqLeafNo,"+
            " CASE WHEN (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') "+
            " OR (BillShrinkType = 4) " +
            " THEN Secname ELSE '' END AS SecName, CASE WHEN (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') " +
            " OR (BillShrinkType = 4) " +
            " THEN SecnameK ELSE '' END AS SecNameK,"+
            " SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN DR ELSE 0.00 END ) AS DR, SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN 0.00 ELSE DR END ) AS AJDR, "+
            " SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN CR ELSE 0.00 END ) AS CR, SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN 0.00 ELSE CR END ) AS AJCR, "+
             " MIN(CASE WHEN (BillShrinkType = 1 and DescAcActId = '#ACACTCASH') or (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " then BILLVCNO else 0 END ) AS MINBILLVCNO, " +
             " MAX(CASE WHEN (BillShrinkType = 1 and DescAcActId = '#ACACTCASH') or (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " then BILLVCNO else 0 END ) AS MAXBILLVCNO "; 
            // The SELECT list ends with MINBILLVCNO and MAXBILLVCNO, the lowest and highest
            // BILLVCNO folded into a bill-collapsed line. For example, bills 12, 13 and 14
            // collapsed together give 12 and 14. A grouped row that does not meet the bill
            // condition contributes 0, which pulls MIN down to 0. The list ends without a comma so
            // FROM can follow. Both views are read by the same column list, so each must expose
            // every column it names.
            if (isCore == 1)
            {
                // The WHERE fragment brings its own leading space, so strdblock needs no padding
                // after the view name.
                strQuery += " FROM DayBookViewCore "+strdblock;
            }
            else
            {
                strQuery += " FROM DayBookView " + strdblock; 
            }
            // Both dates are inserted as quoted literals with quotes doubled, so their text must
            // be something SQL Server converts to Dt's type. strWhereDt follows an AND, which is
            // why it is never left empty. ACSUBID steps down by level: an uncollapsed row keeps
            // AcSubId, AcShrinkType 2 gives AcHeadId, and AcShrinkType 1 or any voucher or bill
            // collapse gives AcMastId. ACHEADID becomes AcMastId for any non-zero AcShrinkType.
            strQuery += " WHERE Dt >= '" + (fromDate ?? string.Empty).Replace("'", "''") + "' AND Dt<='" + (toDate ?? string.Empty).Replace("'", "''") + "' AND " + strWhereDt + " GROUP BY Dt,AcMastId, " +
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or (VouchShrinkType = 2 and Dr <> 0) " +
            " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) "+
            " THEN ACMASTID ELSE ACHEADID END " +
            "  , CASE WHEN AcShrinkType=1 " +
            " OR VouchShrinkType = 1 "+
            " OR (AcShrinkType=0 AND VouchShrinkType = 2 and Dr <> 0) " +
            " OR (AcShrinkType=0 AND VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN AcMastId ELSE " +
            " CASE WHEN AcShrinkType=2 OR " +
            " (AcShrinkType=0 and VouchShrinkType = 2 and Dr <> 0) " +
            " or (AcShrinkType=0 and VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN AcHeadId ELSE AcSubId END END " +
            " , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
            " or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE VOUCHERID "+
            " end " +
            " , ";

            // The slno grouping term is added under the same configuration test as the selected
            // slno column, because SQL Server rejects a selected non-aggregate expression that is
            // not grouped. The fragment before it ends with ' , ', so each append here can begin
            // directly with CASE.
            if (iIslineno == 2)
            {
                // Must stay the same expression as the selected slno CASE; if one changes without
                // the other, the selected expression no longer matches a grouped one.
                strQuery +=  "CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
                                    " or (VouchShrinkType = 3 and Cr <> 0) " +
                                    " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                                    " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                                    " THEN 0 ELSE slno "+
                               " end  , ";
            }

            // DR and CR sum only rows whose DescAcActId is '#ACACTCASH', while AJDR and AJCR sum
            // all other rows. A cash row with Dr 100 and a non-cash row with Dr 40 in one group
            // give DR 100 and AJDR 40. HAVING adds the four sums and drops any group whose total
            // is zero or negative, such as a group where every amount is 0. ORDER BY ends with
            // Pname and no comma, so the branches below add further keys.
            strQuery +=  "CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or ( VouchShrinkType = 2 and Dr <> 0) " +
             " OR (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE UC END , CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or ( VouchShrinkType = 2 and Dr <> 0) " +
             " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE UN END , CASE WHEN AcShrinkType<>0 OR VouchShrinkType =1 or ( VouchShrinkType = 2 and Dr <> 0) " +
             " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE AP END , CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE ABRIVATION " +
             " END ,  CASE WHEN AcShrinkType<>0 OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') " +
             " THEN '' ELSE Narration END ,  CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
             " THEN '' ELSE BillmastId END , "+
            " Account,AccountK,PrintOrder,Pname, "+
            " CASE WHEN AcShrinkType=1 "+
            " OR VouchShrinkType =1 " +
            " OR (VouchShrinkType = 2 and Dr <> 0) or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN ' As per details '  ELSE ACHEADPFIX END, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 " +
            " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE ACNO END , " +
            " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE ShortAc END , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
            " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE AcSubPfix END , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN 0 ELSE ISNULL(AcSubVcNo,0) END , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
            " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE AcSubSfix END , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE Name END  , " +
          " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
          " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE NameK END  , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
            " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
            " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE REMARKS END , " +
              " CASE WHEN AcShrinkType<>0 " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  '' ELSE BillNo end , CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  '' ELSE BILLPFIX end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0)" +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE AcSubPzero END , CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  0 ELSE BILLVCNO end , CASE WHEN AcShrinkType<>0 " +
             " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN  '' ELSE BILLSFIX end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) " +
            " or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PartyNoPfix "+
            " end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN 0 ELSE PartyNoVcno "+
            " end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PartyNoSfix "+
            " end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PartyNo end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE MemHdPfix "+
            " end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN 0 ELSE MemNoVcNo "+
            " end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE MemberNo "+
            " end , CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE CqLeafNo END , "+
            " CASE WHEN (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') " +
            " OR (BillShrinkType = 4) " +
            " THEN Secname ELSE '' END , CASE WHEN (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') " +
            " OR (BillShrinkType = 4) " +
            " THEN SecnameK ELSE '' END," +
            " CASE WHEN AcShrinkType<>0  " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE MId "+
            " end,  CASE WHEN AcShrinkType<>0  " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE SecId End,  CASE WHEN AcShrinkType<>0  " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE LocId end, CASE WHEN AcShrinkType<>0  " +
            " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
             " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
            " THEN '' ELSE PhId end " +
            " HAVING SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN DR ELSE 0.00 END ) + " +
            " SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN 0.00 ELSE DR END ) + " +
            " SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN CR ELSE 0.00 END ) + " +
            " SUM(CASE DescAcActId WHEN  '#ACACTCASH' THEN 0.00 ELSE CR END ) > 0 "+
            " ORDER BY Pname";
              // With GROUP BY, SQL Server accepts only ORDER BY items that are grouped or
              // aggregated, so every key appended here repeats a grouped CASE. The value 1
              // continues after Pname with account sub-number prefix, number and suffix, then bill
              // prefix, number and suffix. Rows tying on every key come back in no fixed order.
              if (iIslineno == 1)
              {
                  // ISNULL maps a missing AcSubVcNo to 0, so rows with no sub-number sort together
                  // with collapsed rows, which also carry 0.
                  strQuery += ", "+
                     " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0) "+
                     " or (VouchShrinkType = 3 and Cr <> 0)  OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN '' ELSE AcSubPfix END,  CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 "+
                     " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN 0 ELSE ISNULL(AcSubVcNo,0) END, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 " +
                     " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN '' ELSE AcSubSfix END, CASE WHEN AcShrinkType<>0  " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN '' ELSE BILLPFIX end, CASE WHEN AcShrinkType<>0  " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN  0 ELSE BILLVCNO end , CASE WHEN AcShrinkType<>0 " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN  '' ELSE BILLSFIX end";
              }
              else if (iIslineno == 2)
              {
                  // The value 2 sorts by bill prefix, number and suffix, then slno. This is valid
                  // only because slno was selected and grouped for this same value. Collapsed rows
                  // carry '' and 0 in these keys, so under one Pname they sort ahead of detailed
                  // rows that have a non-empty bill prefix.
                  strQuery += ", CASE WHEN AcShrinkType<>0 " +
                   " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                   " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                  " THEN  '' ELSE BILLPFIX end," +
                           " CASE WHEN AcShrinkType<>0 " +
                    " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                    " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                   " THEN  0 ELSE BILLVCNO end , " +
                   " CASE WHEN AcShrinkType<>0 " +
                    " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                    " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                   " THEN  '' ELSE BILLSFIX end, CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 " +
                   " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
                   " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                   " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                   " THEN 0 ELSE slno " + 
                   " end";
              }
              else
              {
                  // Any value other than 1 or 2, including 0, sorts by bill keys first and then by
                  // account sub-number keys, the reverse of the order used for value 1.
                  strQuery += ", CASE WHEN AcShrinkType<>0  " +
                  " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                  " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                  " THEN  '' ELSE BILLPFIX end," +
                           " CASE WHEN AcShrinkType<>0  " +
                    " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                    " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                   " THEN  0 ELSE BILLVCNO end , " +
                   " CASE WHEN AcShrinkType<>0  " +
                    " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                    " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                   " THEN  '' ELSE BILLSFIX end,"+

                     " CASE WHEN AcShrinkType<>0 OR VouchShrinkType = 1 " +
                     " OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN '' ELSE AcSubPfix END,  CASE WHEN AcShrinkType<>0 "+
                     " OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN 0 ELSE ISNULL(AcSubVcNo,0) END, CASE WHEN AcShrinkType<>0 "+
                     " OR VouchShrinkType = 1 OR (VouchShrinkType = 2 and Dr <> 0)  or (VouchShrinkType = 3 and Cr <> 0) " +
                     " OR (BillShrinkType = 1 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 2) " +
                     " OR (BillShrinkType = 3 AND DescAcActId = '#ACACTCASH') OR (BillShrinkType = 4) " +
                     " THEN '' ELSE AcSubSfix END";
              }
            DataBase objEnterpriseDB; DataSet dsDayBook;
            IDbConnection objConnection;
            objEnterpriseDB = new DataBase();
            // The connection is obtained before the try, so if GetConnection throws there is
            // nothing to dispose and the exception passes straight to the caller.
            objConnection = objEnterpriseDB.GetConnection();
            try
            {
                // The whole query runs as one CommandType.Text command with no parameters. Any SQL
                // or conversion error leaves here as an exception, after the finally block has
                // disposed the connection.
                dsDayBook = objEnterpriseDB.ExecuteDataset(objConnection, CommandType.Text, strQuery);
            }
            finally
            {
                // Disposing in finally releases the connection on success and on failure alike;
                // the null check keeps Dispose from being called on a null reference.
                if (objConnection != null)
                {
                    objConnection.Dispose();
                }
            }  
            // Reached only when ExecuteDataset returned without throwing, so dsDayBook is always
            // assigned here; the DataSet passes to the caller and this method keeps no reference
            // to it.
            return dsDayBook;           
        }
    }
}
