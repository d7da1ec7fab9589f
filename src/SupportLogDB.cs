using System;
using System.Data;
using Common;

using Microsoft.Practices.EnterpriseLibrary.Data;

namespace DataAccess{
	public class SupportLogDB {
		/// <summary>
		/// This method will be used to post a machine's support log ledgers
		/// It'll check the modified table, and post accordingly.
		/// </summary>
		/// <param name="supportLogDS">Dataset consisting of a machine's support log</param>
		/// <param name="entry">EntryEnum</param>
		public bool post(SupportLogDS supportLogDS,EntryEnum entry){

			DataBase dataBase = new DataBase();
            IDbTransaction sqlTran = null;

			try{
                dataBase.prepareDsForUpdation(supportLogDS, "SupportLog", entry);
                using (IDbConnection conn = dataBase.GetConnection())
				{
				    // Both updates below share this transaction, so the support log rows and the
				    // head-office records are saved together or not at all.
				    sqlTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    if (entry == EntryEnum.Regular)
                    {
                        dataBase.UpdateDataset(supportLogDS, entry, sqlTran, "SupportLog", "SupportLogId");
                        dataBase.UpdateDataForHO(supportLogDS, entry, sqlTran, "SupportLog", "SupportLogId");
                        // Commit runs only after both updates succeed. An exception skips it.
                        sqlTran.Commit();
                    }
				}
			}
			catch(Exception exception){
				throw new DALException("Updataion failure",exception,supportLogDS);
			}
			finally{
                // The transaction is still null if preparing the dataset or opening the connection
                // failed.
                if (sqlTran != null)
                    sqlTran.Dispose();
			}
			// Failures throw a DALException; an entry other than Regular is not posted and gives false.
			return entry == EntryEnum.Regular;
		}
	}
}
