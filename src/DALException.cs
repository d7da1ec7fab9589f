using System;
using System.Data;

namespace DataAccess
{
    /// <summary>
    /// A failure of the data-access layer; keeps the dataset that failed.
    /// </summary>
    public class DALException : Exception
    {
        public DataSet DataSet { get; }

        public DALException(string message, Exception innerException, DataSet dataSet) : base(message, innerException)
        {
            DataSet = dataSet;
        }
    }
}
