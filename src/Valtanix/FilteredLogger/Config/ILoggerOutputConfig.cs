using System;
using System.Collections.Generic;

namespace Valtanix.FilteredLogger.Config
{
    /// <summary>
    /// Configuration of one output: which messages reach it and which output type writes them.
    /// </summary>
    public interface ILoggerOutputConfig
    {
        /// <summary>
        /// Category rules; null or empty lets every category through.
        /// </summary>
        List<CategoryConfig> Categories { get; }

        /// <summary>
        /// Severities this output accepts.
        /// </summary>
        Severity TypeFilter { get; }

        /// <summary>
        /// Type of the output, an <see cref="Output.ILoggerOutput"/> with a parameterless constructor.
        /// </summary>
        Type OutputProviderType { get; }
    }
}
