namespace com.Quabenor.Common.Debugging.Logging
{
    /// <summary>
    /// Log categories shared by several classes.
    /// </summary>
    public static class LoggerCategories
    {
        public const string DATAMETRICS = "DATAMETRICS";
        public const string PYON = "PYON";
    }
}
