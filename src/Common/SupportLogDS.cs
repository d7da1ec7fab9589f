using System;
using System.Data;

namespace Common
{
    /// <summary>
    /// A machine's support log: table SupportLog, keyed on SupportLogId. Rows added without a key
    /// get one each when they are posted, so the key is not enforced while rows are added.
    /// </summary>
    public class SupportLogDS : DataSet
    {
        public SupportLogDS() : base("SupportLogDS")
        {
            DataTable table = Tables.Add("SupportLog");
            DataColumn key = table.Columns.Add("SupportLogId", typeof(string));
            table.Columns.Add("MachineName", typeof(string));
            table.Columns.Add("LogDt", typeof(DateTime));
            table.Columns.Add("Remarks", typeof(string));
            table.PrimaryKey = new DataColumn[] { key };
            EnforceConstraints = false;
        }
    }
}
