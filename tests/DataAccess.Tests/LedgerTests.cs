/*
 * Checks the ledger and balance reports of AccountDB on one shared set of bills: B0 before the
 * year start, B1 on the year's first day but before the period, B2 and B3 inside it at L1, and B4
 * inside it at L2. Each test compares chosen columns through Rows, sorted by Sorted where row
 * order is not the point, so every expected string is a traced sum of those bills. Tests that move
 * the year start or post more bills rely on the constructor's Db.Reset to undo that for the next
 * test.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// The ledgers and balances of AccountDB.Ledgers.cs, on a year that starts on 2026-04-01 and a
    /// period of 5 to 10 April.
    /// </summary>
    public class LedgerTests
    {
        readonly AccountDB accountDB = new AccountDB();

        /// <summary>
        /// Runs before each test, so the bills below and the default settings are in place afresh
        /// every time.
        /// </summary>
        public LedgerTests()
        {
            Db.Reset();
            // Last year: Anand owes 1000. B1: Anand pays 100 in cash. B2, B3: sales on credit.
            Db.Bill("B0", "2026-03-20", 1, "DEBTORS DEBTORS P1 SALES 1000 0", "SALES SALES SALES DEBTORS 0 1000");
            Db.Bill("B1", "2026-04-01", 2, "CASH CASH CASH DEBTORS 100 0", "DEBTORS DEBTORS P1 CASH 0 100");
            Db.Bill("B2", "2026-04-05", 3, "DEBTORS DEBTORS P2 SALES 250 0", "SALES SALES SALES DEBTORS 0 250");
            Db.Bill("B3", "2026-04-10", 4, "DEBTORS DEBTORS P1 SALES 40 0", "DEBTORS DEBTORS P1 SALES 15 0", "SALES SALES SALES DEBTORS 0 55");
            Db.BillAt("B4", "2026-04-10", 5, "L2", "S1", "DEBTORS DEBTORS P2 SALES 60 0", "SALES SALES SALES DEBTORS 0 60");
        }

        // Each row as the named columns' values; numbers without trailing zeros, dates as yyyy-MM-dd.
        static string[] Rows(DataSet dataSet, params string[] columns)
        {
            // DBNull prints as an empty string, which is why a missing date shows as a double
            // space, as in P1  900.
            return dataSet.Tables[0].Rows.Cast<DataRow>().Select(row => string.Join(" ", columns.Select(column =>
                row[column] is DateOnly date ? date.ToString("yyyy-MM-dd")
                : row[column] is decimal number ? number.ToString("0.##") : row[column].ToString()))).ToArray();
        }

        static string[] Sorted(string[] rows)
        {
            // Ordinal order puts a space before digits, so P1's opening line with no date sorts
            // ahead of its dated lines.
            return rows.OrderBy(row => row, StringComparer.Ordinal).ToArray();
        }

        DataSet GeneralLedger(string locId, bool includecash)
        {
            return accountDB.getGeneralLedger("2026-04-05", "2026-04-10", locId, "#ALL", "1=1", "", includecash);
        }

        [Fact]
        public void LinkedAcBalanceDetailGivesDailyLinesLastReceiptAndOpeningBalance()
        {
            // Opening runs up to 4 April at L1/S1 for head DEBTORS; period lines come from the 5
            // to 10 April filter.
            DataSet detail = accountDB.getLinkedAcBalanceDetail("Voucher.AcHeadId = 'DEBTORS'",
                "voucher.dt >= '2026-04-05' and voucher.dt <= '2026-04-10'", "1=1", "2026-04-04", "2026-04-10", "L1", "S1", "");

            // P1's opening 900 is B0's 1000 less B1's 100, and B3's 40 and 15 stay separate lines.
            // LastReceiptDt is B1's date for P1 and empty for P2, which received nothing; B4 at L2
            // is absent.
            Assert.Equal(new[] { "P1  900 0 0 ", "P1 2026-04-10 0 15 0 2026-04-01", "P1 2026-04-10 0 40 0 2026-04-01", "P2 2026-04-05 0 250 0 " },
                Sorted(Rows(detail, "AcSubId", "dt", "opBal", "Dr", "cr", "LastReceiptDt")));
            Assert.Equal("Anand", detail.Tables[0].Select("AcSubId = 'P1'")[0]["Name"]);
        }

        [Fact]
        public void LinkedAcHeadBalanceListTotalsEachHead()
        {
            // At L1 over all dates, SALES credits 1000 + 250 + 55 = 1305, and DEBTORS debits the
            // same 1305 against B1's credit of 100.
            Assert.Equal(new[] { "CASH 100 0", "SALES 0 1305", "DEBTORS 1305 100" },
                Rows(accountDB.getLinkedAcHeadBalanceList("Trig_DayAc.LocId = 'L1'"), "AcMastId", "Dr", "Cr"));
        }

        [Fact]
        public void AllLinkedAcGroupBalanceListTotalsEachAccountOfTheGroup()
        {
            // No location filter here, so B4's 60 lifts DEBTORS to 1365; SALES is not in group G1.
            Assert.Equal(new[] { "CASH Cash 100 0", "DEBTORS Sundry Debtors 1365 100" },
                Rows(accountDB.getALLLinkedAcGroupBalanceList("Account.AcParentId = 'G1'"), "AcMastId", "Account", "Dr", "Cr"));
        }

        [Fact]
        public void AcLedgerListsTheAccountsLinesOfThePeriod()
        {
            DataSet ledger = accountDB.getAcLedger("2026-04-05", "2026-04-10", "L1", "S1", "Voucher.AcMastId = 'DEBTORS'", "");

            // B0 and B1 fall before the period and B4 is at L2, leaving three lines.
            Assert.Equal(new[] { "B2 2026-04-05 250 0", "B3 2026-04-10 15 0", "B3 2026-04-10 40 0" },
                Sorted(Rows(ledger, "BillMastId", "Dt", "Dr", "Cr")));
            Assert.Equal("B2", ledger.Tables[0].Rows[0]["BillMastId"]);
            // PARTICULARS joins the contra account's name with the line's remark, which Db sets to
            // bill id and line number.
            Assert.Equal("SalesB2-1", ledger.Tables[0].Rows[0]["PARTICULARS"]);
        }

        [Fact]
        public void AcLedgerWithoutFromDateStartsAtTheBeginning()
        {
            // An empty from date starts at the first bill, B0 before the year start included; the
            // to date, written month first, still ends the range on 10 April.
            DataSet ledger = accountDB.getAcLedger("", "04/10/2026", "L1", "S1", "Voucher.AcMastId = 'DEBTORS'", "");

            Assert.Equal(new[] { "B0", "B1", "B2", "B3", "B3" }, Rows(ledger, "BillMastId"));
        }

        [Fact]
        public void AcLedgerEntrywiseSummerisedGivesOneLinePerBill()
        {
            // B3's 40 and 15 merge into one line of 55.
            Assert.Equal(new[] { "B2 250 0", "B3 55 0" }, Rows(accountDB.getAcLedgerEntrywiseSummerised(
                "2026-04-05", "2026-04-10", "L1", "S1", "Voucher.AcMastId = 'DEBTORS'", ""), "BillMastId", "DR", "CR"));
        }

        [Fact]
        public void MultiAcLedgerGivesEachAccountsOpeningBalanceAndLines()
        {
            // The opening balance counts only this year's lines before the period: DEBTORS -100
            // from B1, and SALES 0 since B0 is excluded.
            DataSet ledger = accountDB.getMultiAcLedger("2026-04-05", "2026-04-10", "L1", "S1", "voucher.AcMastId IN ('DEBTORS', 'SALES')", "");

            // Pname orders Sales before Sundry Debtors; B1 lies before the period, B0 before the year.
            Assert.Equal(new[] { "SALES", "SALES", "DEBTORS", "DEBTORS", "DEBTORS" }, Rows(ledger, "AcMastId"));
            Assert.Equal(new[] { "DEBTORS -100 B2 250 0", "DEBTORS -100 B3 15 0", "DEBTORS -100 B3 40 0", "SALES 0 B2 0 250", "SALES 0 B3 0 55" },
                Sorted(Rows(ledger, "AcMastId", "opbal", "BillMastId", "Dr", "Cr")));
        }

        [Fact]
        public void AcLedgerbalanceGivesSubAccountBalancesWithSecondLanguageNames()
        {
            // P1's 955 is 1000 - 100 + 40 + 15 and P2's 310 is 250 + 60, so neither B0 nor B4 at
            // L2 is filtered out; NameK is the second-language name, which P2 lacks.
            DataSet balance = accountDB.getAcLedgerbalance("voucher.AcHeadId = 'DEBTORS'", "LedgBalance.Bal <> 0", "AcSubSum.Dt <= '2026-04-10'", "1=1", "");

            Assert.Equal(new[] { "P1 955 Anand Anand-K", "P2 310 Bala " }, Rows(balance, "AcSubId", "Bal", "Name", "NameK"));
        }

        [Fact]
        public void AcLedgerbalanceOrdersByPrintOrderUnlessToldOtherwise()
        {
            // PrintOrder 0 puts P2 ahead of P1.
            Db.Scalar("UPDATE AcSub SET PrintOrder = 0 WHERE AcMastId = 'P2'");
            Func<string, string[]> order = orderString => Rows(accountDB.getAcLedgerbalance("1=1", "1=1", "1=1", "1=1", orderString), "AcSubId");

            // An empty order string and 1=1 both keep print order; AcSub.Vcno puts P1 first.
            Assert.Equal(new[] { "P2", "P1" }, order(""));
            Assert.Equal(new[] { "P2", "P1" }, order("1=1"));
            Assert.Equal(new[] { "P1", "P2" }, order("AcSub.Vcno"));
        }

        [Fact]
        public void AcGroupLedgerGivesClosingBalanceAndVoucherCount()
        {
            // DEBTORS closes at -100 + 250 + 55 = 205 from the year start; RecNo 5 matches its
            // five lines at L1 up to 10 April, B0's included.
            Assert.Equal(new[] { "CASH Current Assets 100 1", "DEBTORS Current Assets 205 5" },
                Rows(accountDB.getAcGroupLedger("2026-04-10", "L1", "S1", "G1", "1=1", ""), "AcMastId", "AcParentName", "BAL", "RecNo"));
        }

        [Fact]
        public void GroupAccountWhoseClosingBalanceIsZeroIsLeftOut()
        {
            // B5 reverses B1's cash, so CASH closes at 0 and DEBTORS rises to 305.
            Db.Bill("B5", "2026-04-10", 6, "CASH CASH CASH DEBTORS 0 100", "DEBTORS DEBTORS P1 CASH 100 0");

            Assert.Equal(new[] { "DEBTORS 305" }, Rows(accountDB.getAcGroupLedger("2026-04-10", "L1", "S1", "G1", "1=1", ""), "AcMastId", "BAL"));
        }

        [Fact]
        public void MultiAcGroupLedgerGivesTheChosenAccountsBalances()
        {
            // Across all locations SALES closes at -(250 + 55 + 60) = -365, and its count of 4
            // includes B0's line.
            Assert.Equal(new[] { "CASH 100 1", "SALES -365 4" }, Rows(accountDB.getMultiAcGroupLedger(
                "2026-04-10", "#ALL", "#ALL", "Account.AcMastId IN ('CASH', 'SALES')", ""), "AcMastId", "BAL", "RecNo"));
        }

        [Fact]
        public void GeneralLedgerGivesOpeningFiguresAndDailySums()
        {
            // Opening figures come from B1 alone: CASH dr 100, DEBTORS cr 100. Daily sums are 250
            // on the 5th and 40 + 15 on the 10th, and CASH still has a row with zero sums.
            Assert.Equal(new[]
                {
                    "CASH 100 100 0 2026-04-05 0 0 4",
                    "SALES 0 0 0 2026-04-05 0 250 4",
                    "SALES 0 0 0 2026-04-10 0 55 4",
                    "DEBTORS -100 0 100 2026-04-05 250 0 4",
                    "DEBTORS -100 0 100 2026-04-10 55 0 4",
                },
                Rows(accountDB.getGeneralLedger("2026-04-05", "2026-04-10", "L1", "S1", "1=1", "", true), "AcMastId", "OPBAL", "OPDR", "OPCR", "dt", "dr", "cr", "Dtm"));
        }

        [Fact]
        public void GeneralLedgerWithoutCashLeavesCashAccountsOut()
        {
            // Without cash, only the SALES and DEBTORS daily rows remain.
            Assert.Equal(new[] { "SALES", "SALES", "DEBTORS", "DEBTORS" }, Rows(GeneralLedger("L1", false), "AcMastId"));
        }

        [Fact]
        public void OpeningBalanceStartsAtTheYearStartAndClosingBalanceEndsAtToDate()
        {
            Func<string[]> closing = () => Rows(accountDB.getAcGroupLedger("2026-04-04", "L1", "S1", "G1", "1=1", ""), "AcMastId", "BAL");
            // Up to 4 April only B1 counts.
            Assert.Equal(new[] { "CASH 100", "DEBTORS -100" }, closing());

            // Settings is static; a March year start brings B0's 1000 in, and Db.Reset sets the
            // year start back for the next test.
            Common.Settings.locationInfo.yearStartDt = "2026-03-01";

            Assert.Equal(new[] { "CASH 100", "DEBTORS 900" }, closing());
            // Row 3 is DEBTORS's first daily row, whose opening is now 1000 - 100 = 900.
            Assert.Equal("DEBTORS 900", Rows(GeneralLedger("L1", true), "AcMastId", "OPBAL")[3]);
        }

        [Fact]
        public void LocationAndSectionFilterUnlessAll()
        {
            // B6 adds 7 at L1 in section S2.
            Db.BillAt("B6", "2026-04-10", 7, "L1", "S2", "DEBTORS DEBTORS P2 SALES 7 0");
            Func<string, string, string[]> bills = (locId, secId) => Sorted(Rows(accountDB.getAcLedger(
                "2026-04-10", "2026-04-10", locId, secId, "Voucher.AcMastId = 'DEBTORS'", ""), "BillMastId"));
            Func<string, string, string[]> closing = (locId, secId) => Rows(accountDB.getAcGroupLedger(
                "2026-04-10", locId, secId, "G1", "Account.AcMastId = 'DEBTORS'", ""), "AcMastId", "BAL");

            // #ALL lifts a filter: dropping the section admits B6, and dropping the location
            // admits B4.
            Assert.Equal(new[] { "B3", "B3", "B4", "B6" }, bills("#ALL", "#ALL"));
            Assert.Equal(new[] { "B3", "B3", "B6" }, bills("L1", "#ALL"));
            Assert.Equal(new[] { "B3", "B3", "B4" }, bills("#ALL", "S1"));
            // DEBTORS closes at 205 + 60 + 7 = 272 over all locations and at 205 + 7 = 212 at L1.
            Assert.Equal(new[] { "DEBTORS 272" }, closing("#ALL", "#ALL").Where(row => row.StartsWith("DEBTORS")));
            Assert.Equal(new[] { "DEBTORS 212" }, closing("L1", "#ALL").Where(row => row.StartsWith("DEBTORS")));
            // L2 holds only B4, so there is no CASH row and a single day of 60 on each side.
            Assert.Equal(new[] { "SALES 2026-04-10 0 60", "DEBTORS 2026-04-10 60 0" }, Rows(GeneralLedger("L2", true), "AcMastId", "dt", "dr", "cr"));
        }
    }
}
