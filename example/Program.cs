using System;
using System.Data;
using Common;
using DataAccess;

// A caller of the library: it sets the settings, posts a support log entry, then prints the day
// book of 1-2 April 2026 at location L1 and the ledger of account DEBTORS (see README.md).
Settings.dbNoLockString = " WITH (NOLOCK) ";
Settings.dbFuncPfix = "dbo.";
Settings.locationInfo.yearStartDt = "2026-04-01";
Settings.generalSetting.lang = "ta";

SupportLogDS supportLog = new SupportLogDS();
DataRow entry = supportLog.Tables["SupportLog"].NewRow();
entry["MachineName"] = Environment.MachineName;
entry["LogDt"] = DateTime.Now;
entry["Remarks"] = "example run";
supportLog.Tables["SupportLog"].Rows.Add(entry);
new SupportLogDB().post(supportLog, EntryEnum.Regular);
Console.WriteLine("Support log posted: " + entry["SupportLogId"]);

AccountDB accountDB = new AccountDB();
Console.WriteLine("Day book, 2026-04-01 to 2026-04-02, L1 (date, account, sub-account, DR, AJDR, CR, AJCR):");
foreach (DataRow row in accountDB.getDayBook("2026-04-01", "2026-04-02", "L1", "S1", "", "").Tables[0].Rows)
{
    Console.WriteLine($"  {row["DT"]} {row["ACCOUNT"]} {row["ACSUBID"]} {row["DR"]} {row["AJDR"]} {row["CR"]} {row["AJCR"]}");
}

Console.WriteLine("Ledger of DEBTORS (date, bill, particulars, Dr, Cr):");
foreach (DataRow row in accountDB.getAcLedger("2026-04-01", "2026-04-02", "L1", "S1", "Voucher.AcMastId = 'DEBTORS'", "").Tables[0].Rows)
{
    Console.WriteLine($"  {row["Dt"]} {row["BillNo"]} {row["PARTICULARS"]} {row["Dr"]} {row["Cr"]}");
}
