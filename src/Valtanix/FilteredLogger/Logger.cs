using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Valtanix.FilteredLogger.Config;
using Valtanix.FilteredLogger.Output;
using UnityEngine;

namespace Valtanix.FilteredLogger
{
    /// <summary>
    /// Logger class responsible for logging into output.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Class for grouping output provider with its config.
        /// </summary>
        private class OutputConfiguration
        {
            /// <summary>
            /// Config this pair was built from; RemoveConfig and the public CanDisplayLog look it
            /// up by reference equality.
            /// </summary>
            internal ILoggerOutputConfig config;
            /// <summary>
            /// Configs with the same OutputProviderType share one output instance, so removing one
            /// config leaves the output in use by the others.
            /// </summary>
            internal ILoggerOutput output;
            /// <summary>
            /// Categories ordered by dot count, deepest first, so the first one found in a
            /// message's categories is the most specific match.
            /// </summary>
            public List<CategoryConfig> sortedCategories = new List<CategoryConfig>();
        }

        /// <summary>
        /// Each entry is checked and written independently, so one message can reach several
        /// outputs, and reach a shared output more than once.
        /// </summary>
        private readonly List<OutputConfiguration>
            outputConfigurations = new List<OutputConfiguration>(); // List of configurations

        /// <summary>
        /// Default priority of a log. Use this when you want to determine the log is unimportant.
        /// </summary>
        public const uint DefaultPriority = 0;

        /// <summary>
        /// If true logger will try to autogenerate log categories from stack trace.
        /// </summary>
        public static bool AutogenerateCategories
        {
            get { return autogenerateCategories; }
            set { autogenerateCategories = value; }
        }

        /// <summary>
        /// Static, so the setting is shared by every Logger instance, not only the one behind Log.
        /// </summary>
        private static bool autogenerateCategories = true;

        private const string LogClassName = "Log";
        /// <summary>
        /// Full name of this class, compared against stack frames so the logger's own methods are
        /// never taken as the caller.
        /// </summary>
        private readonly string loggerClassName;

        /// <summary>
        /// Used only while no config has been added; an empty list passed to ProcessConfig means it
        /// never collides with a registered config.
        /// </summary>
        private readonly OutputConfiguration defaultOutputConfiguration;

        /// <summary>
        /// Constructor for Logger.
        /// </summary>
        public Logger()
        {
            defaultOutputConfiguration =
                ProcessConfig(new DefaultOutputConfig(), new List<OutputConfiguration>());
            loggerClassName = typeof(Logger).FullName;
        }

        #region Config

        /// <summary>
        /// Registers config in a logger.
        /// </summary>
        /// <param name="config"> Config to be registered. </param>
        public void AddConfig(ILoggerOutputConfig config)
        {
            // Returns null when this exact config is already registered, so adding twice keeps a
            // single entry.
            var outputConfiguration = ProcessConfig(config, outputConfigurations);

            if (outputConfiguration != null)
            {
                outputConfigurations.Add(outputConfiguration);
            }
        }

        /// <summary>
        /// Removes config from a logger.
        /// </summary>
        /// <param name="config"> Config to be removed. </param>
        public void RemoveConfig(ILoggerOutputConfig config)
        {
            // Matches by reference, so an equal but distinct config instance is not removed.
            var outputConfiguration = outputConfigurations.FirstOrDefault(arg => arg.config == config);

            if (outputConfiguration != null)
            {
                outputConfigurations.Remove(outputConfiguration);
            }
        }

        #endregion

        #region Filtering

        /// <summary>
        /// Verifies output will pass given configuration.
        /// </summary>
        /// <param name="outputConfig"> Configuration containing output givem. </param>
        /// <param name="priority"> Priority of message. </param>
        /// <param name="severity"> Type of message. </param>
        /// <param name="categories"> Categories of message.
        /// If none and Logger.AutogenerateCategories is set to true its procedurally generated from callstack.</param>
        public bool CanDisplayLog(ILoggerOutputConfig outputConfig, uint priority, Severity severity,
            ref string[] categories)
        {
            // An unregistered config gives null here, and the private overload treats null as
            // allowed, so the answer is true.
            var outputConfiguration = outputConfigurations.FirstOrDefault(oc => oc.config == outputConfig);
            return CanDisplayLog(outputConfiguration, priority, severity, ref categories);
        }

        /// <summary>
        /// Verifies given outputConfiguration for eligibility to test param conditions.
        /// </summary>
        /// <param name="outputConfiguration"> OutputConfiguration to verify </param>
        /// <param name="priority"> Priority of message. </param>
        /// <param name="severity"> Type of message. </param>
        /// <param name="categories"> Categories of message. 
        /// If none and Logger.AutogenerateCategories is set to true its procedurally generated from callstack.</param>
        /// <returns> True/False based on configuration settings.</returns>
        private bool CanDisplayLog(OutputConfiguration outputConfiguration, uint priority, Severity severity,
            ref string[] categories)
        {
            // No configuration means no filter to apply, so everything passes.
            if (outputConfiguration == null)
            {
                return true;
            }

            // Severity is a flag set: a message passes only if its bit is in the output's
            // TypeFilter. The severity check runs first so a rejected message never pays for a
            // stack walk.
            if ((outputConfiguration.config.TypeFilter & severity) == 0)
            {
                return false;
            }

            // The array is filled through ref, so the Log loops reuse one stack walk for every
            // output instead of repeating it.
            if (autogenerateCategories && categories == null)
            {
                GenerateCategoriesFromStack(ref categories);
            }

            // Messages without categories cannot be filtered by category and pass on severity
            // alone.
            if (categories == null || categories.Length == 0)
            {
                return true;
            }

            // An output with no category rules passes everything that got through the severity
            // check.
            if (outputConfiguration.config.Categories == null || outputConfiguration.config.Categories.Count == 0)
            {
                return true;
            }

            // A ref parameter cannot be captured by a lambda, so a local copy is used.
            var tempCategories = categories;
            // Exact string match only; "Game.Ui" does not match a rule "Game.Ui.Menu". Because of
            // the sort, the deepest matching rule wins.
            var matchingCategory = outputConfiguration.sortedCategories.FirstOrDefault(x =>
                tempCategories.Contains(x.category));

            // Categories with no rule for this output are shown.
            if (matchingCategory == null)
            {
                return true;
            }

            // The matching rule needs both its severity bit and a priority at least its minimum;
            // e.g. minimumPriority 2 drops priority 0 and 1 and keeps 2.
            if ((matchingCategory.logTypeFilter & severity) != 0 && matchingCategory.minimumPriority <= priority)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Generates categories from call stack.
        /// Builds categories from namespace, class and method of the calling method.
        /// Excludes from implementation "Log" and "Logger" classes for better autogenerate behaviour.
        /// </summary>
        /// <param name="categories"> String array ref for output. </param>
        private void GenerateCategoriesFromStack(ref string[] categories)
        {
            // Built here, so frame 0 is this method; frames are walked up to the first method
            // outside Log and Logger.
            var stack = new StackTrace();

            // Try to find method that called us.
            int frameIdx = 0;
            while (frameIdx < stack.FrameCount)
            {
                var frame = stack.GetFrame(frameIdx);
                if (frame != null)
                {
                    var currentMethod = frame.GetMethod();
                    if (currentMethod != null 
                        && currentMethod.DeclaringType != null 
                        && currentMethod.DeclaringType.FullName != null
                        && !currentMethod.DeclaringType.FullName.Equals(LogClassName)
                        && !currentMethod.DeclaringType.FullName.Equals(loggerClassName))
                    {
                        break;
                    }
                }

                frameIdx++;
            }

            // Every frame belonged to the logger, so categories are left unchanged.
            if (frameIdx >= stack.FrameCount)
            {
                return;
            }

            var method = stack.GetFrame(frameIdx).GetMethod();
            if (method == null)
            {
                return;
            }

            var declaringType = method.DeclaringType;
            if (declaringType == null)
            {
                return;
            }
            
            var fullCategoryName = method.Name;
            var typeName = declaringType.Name;
            // Drops the arity suffix from generic type names, e.g. "List`1" becomes "List"; a plain
            // type nested in a generic one has none.
            int arityStart = typeName.IndexOf('`');
            if (arityStart >= 0)
            {
                fullCategoryName = typeName.Substring(0, arityStart) + '.' + fullCategoryName;
            }
            else
            {
                fullCategoryName = typeName + '.' + fullCategoryName;
            }

            string namespaceName = declaringType.Namespace;
            int categoriesCount = 1;
            if (!string.IsNullOrEmpty(namespaceName))
            {
                fullCategoryName = namespaceName + '.' + fullCategoryName;
            }

            // Every dot adds one prefix level, so without a namespace Type and Type.Method are
            // produced.
            for (int i = 0; i < fullCategoryName.Length; i++)
            {
                if (fullCategoryName[i] == '.')
                {
                    categoriesCount++;
                }
            }

            // Prefixes grow one segment at a time, e.g. "A.B.C.M" gives "A", "A.B", "A.B.C",
            // "A.B.C.M".
            var extractedCategories = new string[categoriesCount];
            int scopeStart = 0;
            for (int i = 0; i < extractedCategories.Length; i++)
            {
                int scopeEnd = fullCategoryName.IndexOf('.', scopeStart);
                if (scopeEnd < 0)
                {
                    scopeEnd = fullCategoryName.Length;
                }

                extractedCategories[i] = fullCategoryName.Substring(0, scopeEnd);
                // The next search starts just past the dot that ended this prefix.
                scopeStart = extractedCategories[i].Length + 1;
            }

            if (categories == null)
            {
                categories = extractedCategories;
            }
            else
            {
                // Caller-supplied categories are kept and the generated ones are appended after
                // them.
                int categoriesLength = categories.Length;
                Array.Resize(ref categories, categories.Length + extractedCategories.Length);
                Array.Copy(extractedCategories, 0, categories, categoriesLength, extractedCategories.Length);
            }
        }

        #endregion

        #region Log 

        /// <summary>
        /// Logging method with priority, context and message type with object message.
        /// </summary>
        /// <param name="message"> Message for log. </param>
        /// <param name="priority"> Priority of a log. </param>
        /// <param name="severity"> Type of a log. </param>
        /// <param name="context"> Context of a log 
        /// (if available projects to Debug.Log(msg, context), otherwise to Debug.Log(msg)). </param>
        public void Log(object message, uint priority, Severity severity, UnityEngine.Object context)
        {
            string[] categories = null;
            // With no registered configs the default output is used, so logging works before any
            // setup.
            if (outputConfigurations == null || outputConfigurations.Count == 0)
            {
                if (CanDisplayLog(defaultOutputConfiguration, priority, severity, ref categories))
                {
                    defaultOutputConfiguration.output.Log(message, priority, severity, context);
                }
                return;
            }

            for (int i = 0; i < outputConfigurations.Count; i++)
            {
                if (CanDisplayLog(outputConfigurations[i], priority, severity, 
                    ref categories))
                {
                    outputConfigurations[i].output.Log(message, priority, severity, context);
                }
            }
        }

        /// <summary>
        /// Logging method with priority and message type with object message.
        /// </summary>
        /// <param name="message"> Message for log. </param>
        /// <param name="priority"> Priority of a log. </param>
        /// <param name="severity"> Type of a log. </param>
        public void Log(object message, uint priority, Severity severity)
        {
            string[] categories = null;
            if (outputConfigurations == null || outputConfigurations.Count == 0)
            {
                if (CanDisplayLog(defaultOutputConfiguration, priority, severity, ref categories))
                {
                    defaultOutputConfiguration.output.Log(message, priority, severity);
                }

                return;
            }

            for (int i = 0; i < outputConfigurations.Count; i++)
            {
                if (CanDisplayLog(outputConfigurations[i], priority, severity,
                    ref categories))
                {
                    outputConfigurations[i].output.Log(message, priority, severity);
                }
            }
        }

        /// <summary>
        /// Logging method with priority, context and message type with generic message.
        /// </summary>
        /// <param name="messageBuilder"> Message generator function for log. </param>
        /// <param name="priority"> Priority of a log. </param>
        /// <param name="severity"> Type of a log. </param>
        /// <param name="context"> Context of a log
        /// (if available projects to Debug.Log(msg, context), otherwise to Debug.Log(msg)). </param>
        public void Log(Func<string> messageBuilder, uint priority, Severity severity, UnityEngine.Object context)
        {
            string[] categories = null;
            if (outputConfigurations == null || outputConfigurations.Count == 0)
            {
                if (CanDisplayLog(defaultOutputConfiguration, priority, severity, ref categories))
                {
                    // The builder runs only once the message is known to pass, so filtered
                    // messages cost no string building.
                    defaultOutputConfiguration.output.Log(messageBuilder.Invoke(), priority, 
                        severity, context);
                }

                return;
            }

            for (int i = 0; i < outputConfigurations.Count; i++)
            {
                if (CanDisplayLog(outputConfigurations[i], priority, severity,
                    ref categories))
                {
                    // The builder runs again for each output that accepts the message.
                    outputConfigurations[i].output.Log(messageBuilder.Invoke(), priority, severity, context);
                }
            }
        }

        /// <summary>
        /// Logging method with priority and message type with generic message.
        /// </summary>
        /// <param name="messageBuilder"> Message generator function for log. </param>
        /// <param name="priority"> Priority of a log. </param>
        /// <param name="severity"> Type of a log. </param>
        public void Log(Func<string> messageBuilder, uint priority, Severity severity)
        {
            string[] categories = null;
            if (outputConfigurations == null || outputConfigurations.Count == 0)
            {
                if (CanDisplayLog(defaultOutputConfiguration, priority, severity, ref categories))
                {
                    defaultOutputConfiguration.output.Log(messageBuilder.Invoke(), priority, severity);
                }

                return;
            }

            for (int i = 0; i < outputConfigurations.Count; i++)
            {
                if (CanDisplayLog(outputConfigurations[i], priority, severity, ref categories))
                {
                    outputConfigurations[i].output.Log(messageBuilder.Invoke(), priority, severity);
                }
            }
        }

        /// <summary>
        /// Logging method with priority, context and message type with MessageArgs.
        /// </summary>
        /// <param name="messageArgs"> Message generator class for log. </param>
        /// <param name="priority"> Priority of a log. </param>
        /// <param name="severity"> Type of Severity of a log. </param>
        /// <param name="context"> Context of a log
        /// (if available projects to Debug.Log(msg, context), otherwise to Debug.Log(msg)). </param>
        public void LogFormat(ref MessageArgs messageArgs, uint priority, Severity severity, UnityEngine.Object context)
        {
            string[] categories = null;
            if (outputConfigurations == null || outputConfigurations.Count == 0)
            {
                if (CanDisplayLog(defaultOutputConfiguration, priority, severity, ref categories))
                {
                    defaultOutputConfiguration.output.Log(messageArgs.GetMessage(), priority, severity, context);
                }

                return;
            }

            for (int i = 0; i < outputConfigurations.Count; i++)
            {
                if (CanDisplayLog(outputConfigurations[i], priority, severity, ref categories))
                {
                    // Formatting happens per accepting output, not once per call.
                    outputConfigurations[i].output.Log(messageArgs.GetMessage(), priority, severity, context);
                }
            }
        }

        /// <summary>
        /// Logging method with priority, context and message type with MessageArgs.
        /// </summary>
        /// <param name="messageArgs"> Message generator class for log. </param>
        /// <param name="priority"> Priority of a log. </param>
        /// <param name="severity"> Type of severity of a log. </param>
        public void LogFormat(ref MessageArgs messageArgs, uint priority, Severity severity)
        {
            string[] categories = null;
            if (outputConfigurations == null || outputConfigurations.Count == 0)
            {
                if (CanDisplayLog(defaultOutputConfiguration, priority, severity, ref categories))
                {
                    defaultOutputConfiguration.output.Log(messageArgs.GetMessage(), priority, severity);
                }

                return;
            }

            for (int i = 0; i < outputConfigurations.Count; i++)
            {
                if (CanDisplayLog(outputConfigurations[i], priority, severity, ref categories))
                {
                    outputConfigurations[i].output.Log(messageArgs.GetMessage(), priority, severity);
                }
            }
        }

        #endregion

        /// <summary>
        /// Transforms config into OutputConfiguration and finds or creates valid output pair to it.
        /// </summary>
        /// <param name="config"> Config to be added. </param>
        /// <param name="outputConfigs"> List of loaded configs. </param>
        /// <returns> OutputConfiguration that is to be added.</returns>
        private static OutputConfiguration ProcessConfig(ILoggerOutputConfig config,
            IList<OutputConfiguration> outputConfigs)
        {
            // Duplicate registration is refused with a warning and null, which AddConfig skips.
            if (outputConfigs.Any(x => x.config == config))
            {
                global::Log.Warning("You are trying to load already loaded config.");
                return null;
            }

            var outputConfiguration = new OutputConfiguration {config = config};

            // Find Output matching the same type.
            ILoggerOutput outputReference = null;
            for (int i = 0; i < outputConfigs.Count; i++)
            {
                if (outputConfigs[i].config.OutputProviderType == config.OutputProviderType)
                {
                    outputReference = outputConfigs[i].output;
                    break;
                }
            }

            // A new provider needs a public parameterless constructor and must implement
            // ILoggerOutput; otherwise this is null and logging to it will throw.
            outputConfiguration.output = outputReference == null
                ? Activator.CreateInstance(config.OutputProviderType) as ILoggerOutput
                : outputReference;

            // Sort categories to allow for output filtering based on category name whereas longer ones are first.
            outputConfiguration.sortedCategories = config.Categories != null 
                ? config.Categories.OrderByDescending(arg => arg.category.Split('.').Length).ToList() 
                : new List<CategoryConfig>();

            return outputConfiguration;
        }
    }
}
