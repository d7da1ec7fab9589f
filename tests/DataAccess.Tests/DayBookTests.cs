/*
 * Checks AccountDB.getDayBook against bills posted through Db, one scenario per test. Each test
 * starts from a reset database and posts a few bills in Db's line format. Where it needs to, it
 * changes folding, line-order or location settings with raw SQL. It then compares the returned
 * table through Lines or Bills, which flatten each row into a short string. Order matters inside a
 * test: a setting changed by Db.Scalar holds for every later day-book call until the next reset.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class DayBookTests
    {
        /// <summary>
        /// xUnit builds a fresh instance for each test, so every test begins from the sample master
        /// data with no bills.
        /// </summary>
        public DayBookTests()
        {
            Db.Reset();
        }

        /// <summary>
        /// User U1 is the one whose ConfigMast row the line-order test inserts, so that setting
        /// reaches these calls.
        /// </summary>
        static DataTable DayBook(string from, string to, string loc = "L1", string sec = "S1")
        {
            return new AccountDB().getDayBook(from, to, loc, sec, "", "U1").Tables[0];
        }

        // Each line as "acsubid dr ajdr cr ajcr".
        static string[] Lines(DataTable table)
        {
            // Formatting with 0.## turns 100.00 into 100 so rows compare with the expected
            // strings; a null sum would make Convert.ToDecimal throw.
            return table.Rows.Cast<DataRow>().Select(row => row["ACSUBID"] + " " + string.Join(" ",
                new[] { "DR", "AJDR", "CR", "AJCR" }.Select(c => Convert.ToDecimal(row[c]).ToString("0.##")))).ToArray();
        }

        [Fact]
        public void DayBookFoldsNothingByDefaultAndSumsCashLinesApart()
        {
            Db.Bill("B1", "2026-04-01", 1, "CASH CASH CASH DEBTORS 100 0", "DEBTORS DEBTORS P1 CASH 0 100");
            Db.Bill("B2", "2026-04-02", 2, "DEBTORS DEBTORS P2 SALES 250 0", "SALES SALES SALES DEBTORS 0 250");
            // B3 at L2 and B4 on 3 April fall outside the L1 query and its dates, leaving four
            // lines.
            Db.BillAt("B3", "2026-04-02", 3, "L2", "S1", "CASH CASH CASH SALES 40 0");
            Db.Bill("B4", "2026-04-03", 4, "CASH CASH CASH SALES 70 0");

            DataTable dayBook = DayBook("2026-04-01", "2026-04-02");

            // Ordered by the account's Pname; a line whose contra account is cash sums into DR/CR.
            Assert.Equal(new[] { "CASH 0 100 0 0", "SALES 0 0 0 250", "P1 0 0 100 0", "P2 0 250 0 0" }, Lines(dayBook));
            // Rows[2] is P1's line from B1, which keeps its sub-account name and its bill id.
            Assert.Equal("Anand", dayBook.Rows[2]["NAME"]);
            Assert.Equal("B1", dayBook.Rows[2]["BILLMASTID"]);
        }

        // Lines as "acsubid billmastid".
        static string[] Bills(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(row => row["ACSUBID"] + " " + row["BILLMASTID"]).ToArray();
        }

        [Fact]
        public void AccountFoldingGivesOneLinePerAccountOrPerHead()
        {
            Db.Bill("B1", "2026-04-01", 1, "DEBTORS H1 P1 SALES 10 0");
            Db.Bill("B2", "2026-04-01", 2, "DEBTORS H1 P2 SALES 20 0");

            // The folding set here holds for the next call; type 1 folds DEBTORS per account, type
            // 2 per head.
            Db.Scalar("UPDATE Account SET AcShrinkType = 1 WHERE AcMastId = 'DEBTORS'");
            DataTable byAccount = DayBook("2026-04-01", "2026-04-01");
            Db.Scalar("UPDATE Account SET AcShrinkType = 2 WHERE AcMastId = 'DEBTORS'");
            DataTable byHead = DayBook("2026-04-01", "2026-04-01");

            // B1's 10 and B2's 20 give AJDR 30; the folded line spans two bills, so BILLMASTID
            // comes back empty.
            Assert.Equal(new[] { "DEBTORS 0 30 0 0" }, Lines(byAccount));
            Assert.Equal(" As per details ", byAccount.Rows[0]["ACHEADPFIX"]);
            Assert.Equal("", byAccount.Rows[0]["BILLMASTID"]);
            Assert.Equal(new[] { "H1 0 30 0 0" }, Lines(byHead));
        }

        [Fact]
        public void VoucherFoldingFoldsEveryDebitOrCreditLine()
        {
            // Debits P1 10 and P2 20 total 30, credits 5 and 7 total 12; type 1 folds both sides,
            // type 2 only the debits, type 3 only the credits.
            Db.Bill("B1", "2026-04-01", 1, "DEBTORS DEBTORS P1 SALES 10 0", "DEBTORS DEBTORS P2 SALES 20 0");
            Db.Bill("B2", "2026-04-01", 2, "DEBTORS DEBTORS P1 SALES 0 5", "DEBTORS DEBTORS P2 SALES 0 7");
            // Bill details survive voucher folding, so each bill keeps its own lines.
            string[][] expected =
            {
                new[] { "DEBTORS 0 30 0 0", "DEBTORS 0 0 0 12" },
                new[] { "DEBTORS 0 30 0 0", "P1 0 0 0 5", "P2 0 0 0 7" },
                new[] { "P1 0 10 0 0", "P2 0 20 0 0", "DEBTORS 0 0 0 12" },
            };

            for (int type = 1; type <= 3; type++)
            {
                // No WHERE clause, so every bill type takes the same folding.
                Db.Scalar("UPDATE VoucherBillType SET VouchShrinkType = " + type);
                Assert.Equal(expected[type - 1], Lines(DayBook("2026-04-01", "2026-04-01")));
            }
        }

        [Fact]
        public void BillFoldingFoldsCashLinesOrEveryLineAndKeepsTheBillRange()
        {
            Db.Bill("B1", "2026-04-01", 1, "DEBTORS DEBTORS P1 CASH 0 100");
            Db.Bill("B2", "2026-04-01", 2, "DEBTORS DEBTORS P2 CASH 0 50");
            Db.Bill("B3", "2026-04-01", 3, "DEBTORS DEBTORS P1 SALES 30 0");
            // Types 1 and 3 fold only the two cash receipts into DEBTORS CR 150 (100 + 50) over
            // bills 1 to 2, while types 2 and 4 fold all three lines over 1 to 3; types 3 and 4
            // add the section name Main to the folded line, and an unfolded line shows range 0 0
            // and no section.
            string[][] expected =
            {
                new[] { "DEBTORS 0 0 150 0 1 2 ", "P1 0 30 0 0 0 0 " },
                new[] { "DEBTORS 0 30 150 0 1 3 " },
                new[] { "DEBTORS 0 0 150 0 1 2 Main", "P1 0 30 0 0 0 0 " },
                new[] { "DEBTORS 0 30 150 0 1 3 Main" },
            };

            for (int type = 1; type <= 4; type++)
            {
                Db.Scalar("UPDATE VoucherBillType SET BillShrinkType = " + type);
                DataTable dayBook = DayBook("2026-04-01", "2026-04-01");
                Assert.Equal(expected[type - 1], Lines(dayBook).Select((line, i) => line + " " + dayBook.Rows[i]["MINBILLVCNO"]
                    + " " + dayBook.Rows[i]["MAXBILLVCNO"] + " " + dayBook.Rows[i]["SECNAME"]).ToArray());
            }
        }

        [Fact]
        public void LineWhoseSumsComeToZeroIsLeftOut()
        {
            // P1's line is all zero and P2's 50 and -50 add up to zero, so only the SALES credit
            // of 5 remains.
            Db.Bill("B1", "2026-04-01", 1, "DEBTORS DEBTORS P1 SALES 0 0", "DEBTORS DEBTORS P2 SALES 50 -50", "SALES SALES SALES DEBTORS 0 5");

            Assert.Equal(new[] { "SALES 0 0 0 5" }, Lines(DayBook("2026-04-01", "2026-04-01")));
        }

        [Fact]
        public void LineOrderSettingSortsBySubAccountOrBillAndLineNumber()
        {
            Db.Bill("B1", "2026-04-01", 1, "DEBTORS DEBTORS P2 SALES 10 0", "DEBTORS DEBTORS P1 SALES 20 0");
            Db.Bill("B2", "2026-04-01", 2, "DEBTORS DEBTORS P1 SALES 30 0");

            // With no ConfigMast row getConfigNByID gives 0, so this call shows the default order.
            DataTable unconfigured = DayBook("2026-04-01", "2026-04-01");
            Db.Scalar("INSERT INTO ConfigMast (ConfigId, UserId, ConfigN) VALUES ('#CM547', 'U1', 1)");
            DataTable bySubAccount = DayBook("2026-04-01", "2026-04-01");
            // The table holds only the row just inserted, so this changes the setting to 2.
            Db.Scalar("UPDATE ConfigMast SET ConfigN = 2");
            DataTable byLineNumber = DayBook("2026-04-01", "2026-04-01");

            Assert.Equal(new[] { "P1 B1", "P2 B1", "P1 B2" }, Bills(unconfigured));
            Assert.Equal(new[] { "P1 B1", "P1 B2", "P2 B1" }, Bills(bySubAccount));
            Assert.Equal(new[] { "P2 B1", "P1 B1", "P1 B2" }, Bills(byLineNumber));
            Assert.False(unconfigured.Columns.Contains("slno"));
            Assert.False(bySubAccount.Columns.Contains("slno"));
            // Only setting 2 returns slno: B1's two lines are 1 and 2, B2's single line is 1.
            Assert.Equal(new[] { 1, 2, 1 }, byLineNumber.Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row["slno"])).ToArray());
        }

        [Fact]
        public void LocationAndSectionFilterUnlessAll()
        {
            Db.Bill("B1", "2026-04-01", 1, "DEBTORS DEBTORS P1 SALES 10 0");
            Db.BillAt("B2", "2026-04-01", 2, "L2", "S1", "DEBTORS DEBTORS P1 SALES 20 0");
            Db.BillAt("B3", "2026-04-01", 3, "L1", "S2", "DEBTORS DEBTORS P1 SALES 30 0");
            // BillAt doubles the apostrophe for its own insert; the last assertion expects the day
            // book to match the id O'Neil as given.
            Db.BillAt("B4", "2026-04-01", 4, "O'Neil", "S1", "DEBTORS DEBTORS P1 SALES 40 0");

            // #ALL drops the location filter, so B3 is left out only by its section S2.
            Assert.Equal(new[] { "P1 B1", "P1 B2", "P1 B4" }, Bills(DayBook("2026-04-01", "2026-04-01", "#ALL", "S1")));
            Assert.Equal(new[] { "P1 B1", "P1 B3" }, Bills(DayBook("2026-04-01", "2026-04-01", "L1", "#ALL")));
            Assert.Equal(4, DayBook("2026-04-01", "2026-04-01", "#ALL", "#ALL").Rows.Count);
            Assert.Equal(new[] { "P1 B4" }, Bills(DayBook("2026-04-01", "2026-04-01", "O'Neil", "S1")));
        }

        [Fact]
        public void CoreLocationReadsTheCoreView()
        {
            Db.BillAt("B1", "2026-04-01", 1, "CORE", "S1", "DEBTORS DEBTORS P1 SALES 10 0");
            // DayBookViewCore keeps reading the renamed view, so only a query of DayBookView fails.
            Db.Scalar("ALTER VIEW DayBookView RENAME TO DayBookViewAway");
            // The finally block renames the view back even when an assertion fails, so later tests
            // still find DayBookView.
            try
            {
                // The CORE query still succeeds with DayBookView renamed, while the L1 query
                // throws.
                Assert.Equal(new[] { "P1 0 10 0 0" }, Lines(DayBook("2026-04-01", "2026-04-01", "CORE")));
                Assert.ThrowsAny<Exception>(() => DayBook("2026-04-01", "2026-04-01", "L1"));
            }
            finally
            {
                Db.Scalar("ALTER VIEW DayBookViewAway RENAME TO DayBookView");
            }
        }
    }
}
