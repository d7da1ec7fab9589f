using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataAccess.Tests
{
    /// <summary>
    /// The tests' door to the stand-in database: each test starts from db/sample.sql's master data,
    /// without its vouchers, and posts the bills it needs.
    /// </summary>
    public static class Db
    {
        public static object Scalar(string sql)
        {
            using (DbConnection connection = DatabaseFactory.CreateDatabase().CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        public static void Reset()
        {
            Common.Settings.locationInfo.yearStartDt = "2026-04-01";
            Common.Settings.generalSetting.lang = "ta";
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "db", "sample.sql")))
            {
                root = Path.GetDirectoryName(root);
            }
            Scalar("TRUNCATE SupportLog, HOUpdate, ConfigMast, Loc, Sec, Account, AccountGrp, AcSub, AcSubK, VoucherBillType, Nomast, Billmast, Voucher, Narration, BillAdd; "
                + File.ReadAllText(Path.Combine(root, "db", "sample.sql"))
                + "; TRUNCATE Billmast, Voucher, Narration, BillAdd;");
        }

        /// <summary>
        /// Posts a bill of type RCPT at L1/S1 with its lines, each "account head sub contra dr cr"
        /// (slno in line order). The bill's vcNo is also its TNo.
        /// </summary>
        public static void Bill(string id, string dt, int vcNo, params string[] lines)
        {
            BillAt(id, dt, vcNo, "L1", "S1", lines);
        }

        public static void BillAt(string id, string dt, int vcNo, string loc, string sec, params string[] lines)
        {
            string sql = string.Format("INSERT INTO Billmast (BillMastId, BillNo, Pfix, VcNo, Sfix, Dt, TNo, VcTypeSubId, NomastId, LocId, SecId) "
                + "VALUES ('{0}', 'R{2}', 'R', {2}, '', '{1}', {2}, 'RCPT', 'N1', '{3}', '{4}'); ", id, dt, vcNo, loc.Replace("'", "''"), sec);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(' ');
                sql += string.Format("INSERT INTO Voucher (VoucherId, BillMastId, slno, AcMastId, AcHeadId, AcSubId, DescAcMastId, Dr, Cr, Dt, LocId, SecId, Remark) "
                    + "VALUES ('{0}-{1}', '{0}', {1}, '{2}', '{3}', '{4}', '{5}', {6}, {7}, '{8}', '{9}', '{10}', '{0}-{1}'); ",
                    id, i + 1, f[0], f[1], f[2], f[3], f[4], f[5], dt, loc.Replace("'", "''"), sec);
            }
            Scalar(sql);
        }
    }
}
