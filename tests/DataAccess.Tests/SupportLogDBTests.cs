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

            Assert.True(new SupportLogDB().post(log, EntryEnum.Regular));

            string newKey = (string)unkeyed["SupportLogId"];
            Assert.NotEqual("", newKey);
            Assert.Equal("printer jam", Db.Scalar("SELECT Remarks FROM SupportLog WHERE SupportLogId = 'K1'").ToString());
            Assert.Equal("till-2", Db.Scalar("SELECT MachineName FROM SupportLog WHERE SupportLogId = '" + newKey + "'").ToString());
            Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM HOUpdate WHERE TableName = 'SupportLog' AND Action = 'I' AND KeyValue IN ('K1', '" + newKey + "')"));
            Assert.False(log.HasChanges());
        }

        [Fact]
        public void PostOfAnExistingKeyThrowsAndSavesNothing()
        {
            Db.Scalar("INSERT INTO SupportLog (SupportLogId, MachineName) VALUES ('K1', 'till-1')");
            SupportLogDS log = new SupportLogDS();
            log.Tables["SupportLog"].Rows.Add("K2", "till-2", DateTime.Now, "first");
            log.Tables["SupportLog"].Rows.Add("K1", "till-1", DateTime.Now, "again");

            DALException error = Assert.Throws<DALException>(() => new SupportLogDB().post(log, EntryEnum.Regular));

            Assert.Same(log, error.DataSet);
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM SupportLog"));
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM HOUpdate"));
        }
    }
}
