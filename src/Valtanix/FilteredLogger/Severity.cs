using System;

namespace Valtanix.FilteredLogger
{
    /// <summary>
    /// Severity of a log message; one bit each, so filters combine them.
    /// </summary>
    [Flags]
    public enum Severity
    {
        Info = 1,
        Warning = 2,
        Error = 4,
        All = Info | Warning | Error
    }
}
