using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Valtanix.FilteredLogger;
using Valtanix.FilteredLogger.Config;
using Valtanix.FilteredLogger.Output;

namespace FilteredLoggerExample
{
    /// <summary>
    /// The example's own config: the system console, with rules on this namespace, type and method.
    /// </summary>
    public class ExampleConfig : ILoggerOutputConfig
    {
        public List<CategoryConfig> Categories { get; set; } = new List<CategoryConfig>();
        public Severity TypeFilter { get; set; } = Severity.All;
        public Type OutputProviderType { get; set; } = typeof(ConsoleOutput);
    }

    /// <summary>
    /// Shows each thing the library does once.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Before any config: the default output, the Unity console (here its stand-in).
            Log.Info("Default output: plain message");
            Log.Warning("Default output: with a context", new UnityEngine.Object());
            Log.Error(() => "Default output: from a message builder");
            Log.InfoFormat("Default output: formatted {0} + {1} = {2}", 1, 2, 3);

            // Messages from Main: Info and Warning pass; other Program methods need priority 2.
            var config = new ExampleConfig
            {
                Categories =
                {
                    new CategoryConfig { category = "FilteredLoggerExample" },
                    new CategoryConfig { category = "FilteredLoggerExample.Program", minimumPriority = 2 },
                    new CategoryConfig
                    {
                        category = "FilteredLoggerExample.Program.Main",
                        logTypeFilter = Severity.Info | Severity.Warning
                    }
                }
            };
            Log.AddConfig(config);
            Log.Info("Console output: Info from Main passes");
            Log.Error("Never shown: Main's rule drops Error");
            LoadLevel();

            // Adding the same config again logs a warning and keeps one entry.
            Log.AddConfig(config);
            Log.InfoFormat("CanDisplayLog for an Error from Main: {0}", Log.CanDisplayLog(config, Severity.Error));
            Log.InfoFormat("EvaluateSeverityFilter(info, error) = {0}, ([warning]) = {1}",
                CategoryConfig.EvaluateSeverityFilter(true, false, true),
                CategoryConfig.EvaluateSeverityFilter(new[] { false, true, false }));

            // A logger of one's own, routed by its own configs only.
            var logger = new Logger();
            logger.AddConfig(new ExampleConfig { TypeFilter = Severity.Error });
            logger.Log("Own logger: Error passes its Error-only config", 0, Severity.Error);
            logger.Log("Never shown: the own logger drops Info", 0, Severity.Info);

            Log.RemoveConfig(config);
            Log.Info("Default output again after RemoveConfig");
        }

        /// <summary>
        /// Not inlined, so its messages carry its own category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadLevel()
        {
            Log.Info("Never shown: the Program rule drops priority 1", 1);
            Log.Info("Console output: priority 2 from LoadLevel passes", 2);
        }
    }
}
