/*
 * Tests how SupportLogDB.post saves a SupportLogDS. A regular post writes every row, gives unkeyed
 * rows distinct generated keys, adds one 'I' HOUpdate record per row and clears the dataset's
 * pending changes. A post with another entry value returns false and writes nothing. A key already
 * in the table raises DALException, and nothing from that post is kept.
 */
using System;
using System.Data;
using Common;
using Xunit;

namespace DataAccess.Tests
{
    public class SupportLogDBTests
    {
        public SupportLogDBTests()
        {
            // xUnit creates a new instance for each test, so this reset runs before every test and
            // keeps one test's rows out of the next.
            Db.Reset();
        }

        [Fact]
        public void PostSavesEntriesAndTheirHeadOfficeRecords()
        {
            SupportLogDS log = new SupportLogDS();
            log.Tables["SupportLog"].Rows.Add("K1", "till-1", new DateTime(2026, 4, 1, 9, 30, 0), "printer jam");
            DataRow unkeyed = log.Tables["SupportLog"].NewRow();
            unkeyed["MachineName"] = "till-2";
            unkeyed["Remarks"] = "paper low";
            log.Tables["SupportLog"].Rows.Add(unkeyed);
            // A second unkeyed row shows that generated keys differ from each other.
            DataRow secondUnkeyed = log.Tables["SupportLog"].NewRow();
            secondUnkeyed["MachineName"] = "till-3";
            log.Tables["SupportLog"].Rows.Add(secondUnkeyed);

            Assert.True(new SupportLogDB().post(log, EntryEnum.Regular));

            string newKey = (string)unkeyed["SupportLogId"];
            string secondKey = (string)secondUnkeyed["SupportLogId"];
            Assert.NotEqual("", newKey);
            Assert.NotEqual(newKey, secondKey);
            Assert.Equal("printer jam", Db.Scalar("SELECT Remarks FROM SupportLog WHERE SupportLogId = 'K1'").ToString());
            Assert.Equal("till-2", Db.Scalar("SELECT MachineName FROM SupportLog WHERE SupportLogId = '" + newKey + "'").ToString());
            Assert.Equal("till-3", Db.Scalar("SELECT MachineName FROM SupportLog WHERE SupportLogId = '" + secondKey + "'").ToString());
            // The expected value is 3L, not 3, because Equal compares against the boxed scalar, so
            // the count must come back as a long.
            Assert.Equal(3L, Db.Scalar("SELECT COUNT(*) FROM HOUpdate WHERE TableName = 'SupportLog' AND Action = 'I' AND KeyValue IN ('K1', '" + newKey + "', '" + secondKey + "')"));
            // False here means post accepted the dataset's changes after saving.
            Assert.False(log.HasChanges());
        }

        [Fact]
        public void PostOfAnotherEntryThanRegularSavesNothingAndReportsIt()
        {
            SupportLogDS log = new SupportLogDS();
            log.Tables["SupportLog"].Rows.Add("K1", "till-1", DateTime.Now, "printer jam");

            Assert.False(new SupportLogDB().post(log, (EntryEnum)1));

            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM SupportLog"));
            // The rows stay pending because nothing was written.
            Assert.True(log.HasChanges());
        }

        [Fact]
        public void PostOfAnExistingKeyThrowsAndSavesNothing()
        {
            Db.Scalar("INSERT INTO SupportLog (SupportLogId, MachineName) VALUES ('K1', 'till-1')");
            SupportLogDS log = new SupportLogDS();
            log.Tables["SupportLog"].Rows.Add("K2", "till-2", DateTime.Now, "first");
            // K2 comes before the duplicate K1, so the counts below show K2 and its HOUpdate
            // record were not kept either.
            log.Tables["SupportLog"].Rows.Add("K1", "till-1", DateTime.Now, "again");

            DALException error = Assert.Throws<DALException>(() => new SupportLogDB().post(log, EntryEnum.Regular));

            Assert.Same(log, error.DataSet);
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM SupportLog"));
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM HOUpdate"));
        }
    }
}
