using System;

namespace DataAccess
{
    public class LocDB
    {
        /// <summary>
        /// The IsCore flag (1 or 0) of the location; 0 for a location that Loc does not hold.
        /// </summary>
        public int getIsCore(string locId)
        {
            object value = new DataBase().ExecuteScalar("SELECT IsCore FROM Loc WHERE LocId = @p0", locId);
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }
    }
}
