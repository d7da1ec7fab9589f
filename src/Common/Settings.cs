namespace Common
{
    /// <summary>
    /// Settings that the caller sets before it asks for reports; the SQL splices them in.
    /// </summary>
    public static class Settings
    {
        /// <summary>Table hint appended after a table name.</summary>
        public static string dbNoLockString = " WITH (NOLOCK) ";
        /// <summary>Prefix of the database's own functions.</summary>
        public static string dbFuncPfix = "dbo.";
        public static LocationInfo locationInfo = new LocationInfo();
        public static GeneralSetting generalSetting = new GeneralSetting();
    }

    public class LocationInfo
    {
        /// <summary>Start date of the financial year (yyyy-MM-dd).</summary>
        public string yearStartDt;
    }

    public class GeneralSetting
    {
        /// <summary>The second-language code matched against AcSubK.LANG.</summary>
        public string lang;
    }
}
