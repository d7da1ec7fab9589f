using System;
using System.Data;

namespace Common
{
    /// <summary>
    /// A machine's support log: table SupportLog, keyed on SupportLogId. A row added without a key
    /// gets one when it is posted.
    /// </summary>
    public class SupportLogDS : DataSet
    {
        public SupportLogDS() : base("SupportLogDS")
        {
            DataTable table = Tables.Add("SupportLog");
            DataColumn key = table.Columns.Add("SupportLogId", typeof(string));
            key.DefaultValue = string.Empty;
            table.Columns.Add("MachineName", typeof(string));
            table.Columns.Add("LogDt", typeof(DateTime));
            table.Columns.Add("Remarks", typeof(string));
            table.PrimaryKey = new DataColumn[] { key };
        }
    }
}
