using System;

namespace DataAccess
{
    public class ConfigMastDB
    {
        /// <summary>
        /// The numeric setting configId of the user, as a boxed int; 0 when it is not configured.
        /// </summary>
        public object getConfigNByID(string configId, string userId)
        {
            object value = new DataBase().ExecuteScalar("SELECT ConfigN FROM ConfigMast WHERE ConfigId = @p0 AND UserId = @p1", configId, userId);
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }
    }
}
