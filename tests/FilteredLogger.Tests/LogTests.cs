/*
 * Tests the static Log facade and the Logger class by sending Console output into a StringWriter
 * and comparing the captured lines with the expected text. Each test registers its configs through
 * Add, which records them so that Dispose can remove them and turn AutogenerateCategories back on,
 * leaving the shared static logger clean for the next test. With no config, messages go to
 * UnityEngine.Debug, whose lines start with "Debug.". Configs using ConsoleOutput write only the
 * bare message. Caller classes marked NoInlining supply the calling-place categories that the
 * rules match against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Valtanix.FilteredLogger;
using Valtanix.FilteredLogger.Config;
using Valtanix.FilteredLogger.Output;
using Xunit;

// Log holds one static logger and the console is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A caller outside any namespace, where a Unity script usually is.
/// </summary>
public class GlobalCaller
{
    /// <summary>
    /// NoInlining keeps Update as its own stack frame, so its message carries the category
    /// "GlobalCaller.Update" and not the category of the test method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        Log.Info("from GlobalCaller.Update");
    }
}

namespace FilteredLogger.Tests
{
    /// <summary>
    /// The test's own config, as a library's caller hands one in.
    /// </summary>
    public class TestConfig : ILoggerOutputConfig
    {
        /// <summary>
        /// Each instance gets a fresh list, so rules given to one config never show up in another.
        /// </summary>
        public List<CategoryConfig> Categories { get; set; } = new List<CategoryConfig>();
        public Severity TypeFilter { get; set; } = Severity.All;
        public Type OutputProviderType { get; set; } = typeof(ConsoleOutput);
    }

    /// <summary>
    /// A generic caller, whose category drops the arity suffix.
    /// </summary>
    public class GenericCaller<T>
    {
        /// <summary>
        /// NoInlining keeps Call as its own frame; its category is expected as
        /// "FilteredLogger.Tests.GenericCaller.Call", with no arity suffix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Call()
        {
            Log.Info("from GenericCaller.Call");
        }

        /// <summary>
        /// A plain type inside a generic one: its name has no arity suffix to drop.
        /// </summary>
        public class Nested
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Call()
            {
                Log.Info("from Nested.Call");
            }
        }
    }

    /// <summary>
    /// Counts its instances, to show that configs of one provider type share one output.
    /// </summary>
    public class CountingOutput : ILoggerOutput
    {
        /// <summary>
        /// Static, so the test resets it before adding configs and reads it after logging.
        /// </summary>
        public static int Created;

        public CountingOutput()
        {
            Created++;
        }

        public void Log(object message, uint priority, Severity severity, UnityEngine.Object context)
        {
            Log(message, priority, severity);
        }

        public void Log(object message, uint priority, Severity severity)
        {
            Console.WriteLine("counted: " + message);
        }
    }

    public class LogTests : IDisposable
    {
        private const string Here = "FilteredLogger.Tests.LogTests";

        /// <summary>
        /// Field initializers run before the constructor body, so this captures the real console
        /// before the constructor redirects it.
        /// </summary>
        private readonly TextWriter previousOut = Console.Out;
        private readonly StringWriter output = new StringWriter();
        private readonly List<ILoggerOutputConfig> added = new List<ILoggerOutputConfig>();

        public LogTests()
        {
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(previousOut);
            // Removes every config this test registered through Add, which brings the default
            // Unity console output back.
            foreach (var config in added)
            {
                Log.RemoveConfig(config);
            }
            Log.AutogenerateCategories = true;
        }

        private string[] Lines
        {
            // RemoveEmptyEntries drops the empty entry that the final newline would leave, so each
            // logged line maps to exactly one element.
            get { return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries); }
        }

        private static CategoryConfig Rule(string category, uint minimumPriority, Severity logTypeFilter = Severity.All)
        {
            return new CategoryConfig { category = category, minimumPriority = minimumPriority, logTypeFilter = logTypeFilter };
        }

        private TestConfig Add(params CategoryConfig[] rules)
        {
            return Add(new TestConfig { Categories = new List<CategoryConfig>(rules) });
        }

        private TestConfig Add(TestConfig config)
        {
            added.Add(config);
            Log.AddConfig(config);
            return config;
        }

        [Fact]
        public void LogMessage_WithoutConfig_ReachesUnityConsoleWithContext()
        {
            var context = new UnityEngine.Object();
            Log.Info("info");
            // A builder with priority 3 still reaches Debug.LogWarning when no config is set. The
            // context prints as "UnityEngine.Object" because that class does not override
            // ToString.
            Log.Warning(() => "built warning", 3);
            Log.Error("error", context);

            Assert.Equal(new[]
            {
                "Debug.Log: info",
                "Debug.LogWarning: built warning",
                "Debug.LogError: error (context: UnityEngine.Object)"
            }, Lines);
        }

        [Fact]
        public void LogFormat_FormatsFixedAndParamsArguments()
        {
            var context = new UnityEngine.Object();
            Log.InfoFormat("{0}", 1);
            // The priority comes first in WarningFormat, and the context comes first in
            // ErrorFormat.
            Log.WarningFormat(2, "{0}-{1}", 1, 2);
            Log.ErrorFormat(context, "{0}-{1}-{2}", 1, 2, 3);
            Log.InfoFormat("{0}{1}{2}{3}", 1, 2, 3, 4);

            Assert.Equal(new[]
            {
                "Debug.Log: 1",
                "Debug.LogWarning: 1-2",
                "Debug.LogError: 1-2-3 (context: UnityEngine.Object)",
                "Debug.Log: 1234"
            }, Lines);
        }

        [Fact]
        public void AddConfig_RoutesToConsoleOutput_RemoveConfigFallsBackToDefault()
        {
            var config = Add();
            Log.Info("to console");
            Log.RemoveConfig(config);
            Log.Info("to unity");

            // ConsoleOutput writes the message without the "Debug.Log: " prefix, which is what
            // tells the two routes apart.
            Assert.Equal(new[] { "to console", "Debug.Log: to unity" }, Lines);
        }

        [Fact]
        public void AddConfig_Twice_WarnsAndKeepsOneEntry()
        {
            var config = Add();
            // One RemoveConfig is enough to get back to the default output, so the second
            // AddConfig did not store a second entry.
            Log.AddConfig(config);
            Log.RemoveConfig(config);
            Log.Info("after one removal");

            Assert.Equal(new[] { "You are trying to load already loaded config.", "Debug.Log: after one removal" }, Lines);
        }

        [Fact]
        public void ConfigsOfOneProviderType_ShareOneOutput()
        {
            CountingOutput.Created = 0;
            // Both configs share one CountingOutput instance, yet the message is written twice,
            // once for each config.
            Add(new TestConfig { OutputProviderType = typeof(CountingOutput) });
            Add(new TestConfig { OutputProviderType = typeof(CountingOutput) });
            Log.Info("x");

            Assert.Equal(1, CountingOutput.Created);
            Assert.Equal(new[] { "counted: x", "counted: x" }, Lines);
        }

        [Fact]
        public void TypeFilter_DropsOtherSeverities_WithoutBuildingOrFormatting()
        {
            // TypeFilter is changed after registration, and the change still takes effect.
            Add().TypeFilter = Severity.Warning;
            bool built = false;
            Log.Info(() =>
            {
                built = true;
                return "built";
            });
            // With only one argument, "{5}" would throw a FormatException if it were formatted, so
            // passing here shows that a filtered message is never formatted.
            Log.ErrorFormat("{5}", 1);
            Log.Warning("warning");

            Assert.False(built);
            Assert.Equal(new[] { "warning" }, Lines);
        }

        [Fact]
        public void CategoryRules_DeepestMatchWins_UnmatchedCategoryPasses()
        {
            // The method rule (priority 0) is deeper than the "FilteredLogger" rule (priority 9),
            // so the test's own Info passes. GenericCaller's category only matches
            // "FilteredLogger", so it needs priority 9 and is dropped. GlobalCaller matches no
            // rule and passes.
            Add(Rule("FilteredLogger", 9), Rule(Here + "." + nameof(CategoryRules_DeepestMatchWins_UnmatchedCategoryPasses), 0));
            Log.Info("method rule");
            new GenericCaller<int>().Call();
            new GlobalCaller().Update();

            Assert.Equal(new[] { "method rule", "from GlobalCaller.Update" }, Lines);
        }

        [Fact]
        public void CategoryRule_NeedsItsSeverityAndMinimumPriority()
        {
            // Info at priority 5 fails the severity filter. Warning at 1 fails the minimum of 2.
            // Warning at 2 passes, so the minimum is inclusive.
            Add(Rule(Here, 2, Severity.Warning | Severity.Error));
            Log.Info("info", 5);
            Log.Warning("low", 1);
            Log.Warning("high", 2);

            Assert.Equal(new[] { "high" }, Lines);
        }

        [Fact]
        public void CategoriesFromStack_DropGenericArity_AndAreOffWhenTurnedOff()
        {
            // Both rules require priority 1, so while categories are generated the two priority-0
            // calls are dropped. Once generation is off, the same call matches no rule and passes.
            Add(Rule("FilteredLogger.Tests.GenericCaller.Call", 1), Rule("FilteredLogger.Tests.Nested.Call", 1));
            new GenericCaller<int>().Call();
            new GenericCaller<int>.Nested().Call();
            Log.AutogenerateCategories = false;
            new GenericCaller<int>().Call();

            Assert.Equal(new[] { "from GenericCaller.Call" }, Lines);
        }

        [Fact]
        public void CategoriesFromStack_OutsideNamespace_IncludeTypeAndMethod()
        {
            Add(Rule("GlobalCaller.Update", 1));
            new GlobalCaller().Update();

            // The rule needs priority 1, so the Info logged without a priority is dropped and
            // nothing is written.
            Assert.Empty(Lines);
        }

        [Fact]
        public void CanDisplayLog_AnswersForTheCallingPlace()
        {
            var config = Add(Rule(Here + "." + nameof(CanDisplayLog_AnswersForTheCallingPlace), 2));
            config.TypeFilter = Severity.Warning;

            // Without a priority, the method rule's minimum of 2 refuses the message. With
            // priority 2 a Warning passes, and an Info is refused by the config's TypeFilter.
            Assert.False(Log.CanDisplayLog(config, Severity.Warning));
            Assert.True(Log.CanDisplayLog(config, 2, Severity.Warning));
            Assert.False(Log.CanDisplayLog(config, 2, Severity.Info));
        }

        [Fact]
        public void EvaluateSeverityFilter_PacksSeverityBits()
        {
            // Info | Error is 1 | 4 = 5, and Warning alone is 2.
            Assert.Equal((int) (Severity.Info | Severity.Error), CategoryConfig.EvaluateSeverityFilter(true, false, true));
            Assert.Equal((int) Severity.Warning, CategoryConfig.EvaluateSeverityFilter(new[] { false, true, false }));
        }

        [Fact]
        public void OwnLogger_RoutesByItsOwnConfigs()
        {
            var logger = new Logger();
            // Rule(Here, 1) matches this test's category: "kept" at priority 1 passes, and
            // "dropped" at priority 0 is refused. This logger is never registered with Log, so
            // Log.Info still goes to the default output.
            logger.AddConfig(new TestConfig { Categories = { Rule(Here, 1) } });
            logger.Log("kept", 1, Severity.Info);
            logger.Log(() => "dropped", 0, Severity.Info);
            Log.Info("static");

            Assert.Equal(new[] { "kept", "Debug.Log: static" }, Lines);
        }
    }
}
