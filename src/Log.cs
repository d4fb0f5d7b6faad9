/*
 * Forwards every static call to one shared Logger instance, which checks each registered output
 * config and writes the message to the outputs whose filters pass, or to a built-in Unity console
 * output when none is registered. The Info, Warning and Error families differ only in the Severity
 * they pass, and overloads without a priority use Logger.DefaultPriority, which is 0. Messages
 * come in three forms: a ready object, a Func<string> built only when some output accepts the log,
 * or a format string whose arguments are packed into MessageArgs and formatted only after
 * filtering. Configs added through AddConfig stay registered until removed and affect every later
 * call.
 */
using System;
using Valtanix.FilteredLogger;
using Valtanix.FilteredLogger.Config;
using Object = UnityEngine.Object;

/// <summary>
/// Static entry point for logging through a shared filtered logger.
/// </summary>
public static class Log
{
    /// <summary>
    /// Created on first use of Log. Its constructor builds the fallback output configuration from
    /// DefaultOutputConfig, which writes through UnityOutput with no category filtering. That setup
    /// runs against an empty list, so its duplicate-config warning cannot fire and call back into
    /// Log while this field is being initialized.
    /// </summary>
    private static readonly Logger Logger = new Logger();

    /// <summary>
    /// If true logger will try to autogenerate log categories from stack trace.
    /// </summary>
    public static bool AutogenerateCategories
    {
        // AutogenerateCategories is static on Logger, so this toggle applies to every Logger
        // instance, not only this one, and it starts as true. When it is on, a call that passes no
        // categories gets them from the first stack frame outside Log and Logger. For example,
        // method Update of class Player in namespace Game yields Game, Game.Player and
        // Game.Player.Update.
        get { return Logger.AutogenerateCategories; }
        set { Logger.AutogenerateCategories = value; }
    }

    #region Config

    /// <summary>
    /// A config whose reference is already registered is not added again, and a warning is logged
    /// through this same class instead. Configs with the same OutputProviderType share one output
    /// instance, created with Activator.CreateInstance for the first such config. Its Categories
    /// are sorted by dot count, deepest first, so when both Game and Game.Player are configured,
    /// Game.Player is the one matched.
    /// </summary>
    public static void AddConfig(ILoggerOutputConfig config)
    {
        Logger.AddConfig(config);
    }

    /// <summary>
    /// Matches by reference, and an unknown config is ignored. After the last config is removed,
    /// logs go back to the built-in Unity console output.
    /// </summary>
    public static void RemoveConfig(ILoggerOutputConfig config)
    {
        Logger.RemoveConfig(config);
    }

    /// <summary>
    /// Uses priority 0, so a matching category of this config with a minimumPriority above 0 makes
    /// this return false.
    /// </summary>
    public static bool CanDisplayLog(ILoggerOutputConfig outputConfig, Severity severity)
    {
        return CanDisplayLog(outputConfig, Logger.DefaultPriority, severity);
    }

    /// <summary>
    /// Returns true for a config that is not currently registered, because the Logger finds no
    /// registration to filter with. Otherwise the severity must be in the config's TypeFilter. If a
    /// category matches, the severity must also be in that category's logTypeFilter, and its
    /// minimumPriority must be at most priority.
    /// </summary>
    public static bool CanDisplayLog(ILoggerOutputConfig outputConfig, uint priority, Severity severity)
    {
        // Left null so that, when autogeneration is on, categories are built from the stack. The
        // Log and Logger frames are skipped, so the categories name the method that called
        // CanDisplayLog.
        string[] categories = null;
        return Logger.CanDisplayLog(outputConfig, priority, severity, ref categories);
    }

    #endregion

    #region Info

    /// <summary>
    /// Example: a category Game.Player with minimumPriority 2 blocks Info(msg, 1) when it is called
    /// from Game.Player.Update, since 2 &gt; 1, but lets Info(msg, 2) through. A log whose
    /// categories match no configured category passes. The message object is handed unchanged to
    /// each accepting output.
    /// </summary>
    public static void Info(object message, uint priority)
    {
        Logger.Log(message, priority, Severity.Info);
    }

    /// <summary>
    /// With priority 0, the log gets through a matching category only if that category's
    /// minimumPriority is 0.
    /// </summary>
    public static void Info(object message)
    {
        Info(message, Logger.DefaultPriority);
    }

    /// <summary>
    /// context is a UnityEngine.Object handed to the output. UnityOutput attaches it to the console
    /// entry, and ConsoleOutput drops it.
    /// </summary>
    public static void Info(object message, uint priority, Object context)
    {
        Logger.Log(message, priority, Severity.Info, context);
    }

    public static void Info(object message, Object context)
    {
        Info(message, Logger.DefaultPriority, context);
    }

    /// <summary>
    /// messageBuilder is invoked only after an output passes filtering, and once for each passing
    /// output. With two accepting outputs it runs twice, and when nothing accepts the log it never
    /// runs.
    /// </summary>
    public static void Info(Func<string> messageBuilder, uint priority)
    {
        Logger.Log(messageBuilder, priority, Severity.Info);
    }

    public static void Info(Func<string> messageBuilder)
    {
        Info(messageBuilder, Logger.DefaultPriority);
    }

    public static void Info(Func<string> messageBuilder, uint priority, Object context)
    {
        Logger.Log(messageBuilder, priority, Severity.Info, context);
    }

    public static void Info(Func<string> messageBuilder, Object context)
    {
        Info(messageBuilder, Logger.DefaultPriority, context);
    }

    #endregion

    #region Warning

    /// <summary>
    /// Same flow as Info with Severity.Warning. An output config whose TypeFilter lacks the Warning
    /// flag skips the log before any category check.
    /// </summary>
    public static void Warning(object message, uint priority)
    {
        Logger.Log(message, priority, Severity.Warning);
    }

    public static void Warning(object message)
    {
        Warning(message, Logger.DefaultPriority);
    }

    public static void Warning(object message, uint priority, Object context)
    {
        Logger.Log(message, priority, Severity.Warning, context);
    }

    public static void Warning(object message, Object context)
    {
        Warning(message, Logger.DefaultPriority, context);
    }

    public static void Warning(Func<string> messageBuilder, uint priority)
    {
        Logger.Log(messageBuilder, priority, Severity.Warning);
    }

    public static void Warning(Func<string> messageBuilder)
    {
        Warning(messageBuilder, Logger.DefaultPriority);
    }

    public static void Warning(Func<string> messageBuilder, uint priority, Object context)
    {
        Logger.Log(messageBuilder, priority, Severity.Warning, context);
    }

    public static void Warning(Func<string> messageBuilder, Object context)
    {
        Warning(messageBuilder, Logger.DefaultPriority, context);
    }

    #endregion

    #region Error

    /// <summary>
    /// Same flow as Info with Severity.Error, which UnityOutput writes with Debug.LogError.
    /// </summary>
    public static void Error(object message, uint priority)
    {
        Logger.Log(message, priority, Severity.Error);
    }

    public static void Error(object message)
    {
        Error(message, Logger.DefaultPriority);
    }

    public static void Error(object message, uint priority, Object context)
    {
        Logger.Log(message, priority, Severity.Error, context);
    }

    public static void Error(object message, Object context)
    {
        Error(message, Logger.DefaultPriority, context);
    }

    public static void Error(Func<string> messageBuilder, uint priority)
    {
        Logger.Log(messageBuilder, priority, Severity.Error);
    }

    public static void Error(Func<string> messageBuilder)
    {
        Error(messageBuilder, Logger.DefaultPriority);
    }

    public static void Error(Func<string> messageBuilder, uint priority, Object context)
    {
        Logger.Log(messageBuilder, priority, Severity.Error, context);
    }

    public static void Error(Func<string> messageBuilder, Object context)
    {
        Error(messageBuilder, Logger.DefaultPriority, context);
    }

    #endregion

    #region InfoFormat

    /// <summary>
    /// The params overload keeps the caller's array in MessageArgs. string.Format runs inside
    /// Logger only for an output that passes filtering, once per such output, so a bad format
    /// string throws only at that point.
    /// </summary>
    public static void InfoFormat(uint priority, string format, params object[] args)
    {
        var messageArgs = new MessageArgs(format, args);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info);
    }

    public static void InfoFormat(string format, params object[] args)
    {
        InfoFormat(Logger.DefaultPriority, format, args);
    }

    /// <summary>
    /// The fixed overloads for one to three arguments are chosen over the params form, so no
    /// argument array is created. MessageArgs keeps the values in fields and picks the matching
    /// string.Format overload.
    /// </summary>
    public static void InfoFormat(uint priority, string format, object arg1)
    {
        var messageArgs = new MessageArgs(format, arg1);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info);
    }

    public static void InfoFormat(string format, object arg1)
    {
        InfoFormat(Logger.DefaultPriority, format, arg1);
    }

    public static void InfoFormat(uint priority, string format, object arg1, object arg2)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info);
    }

    public static void InfoFormat(string format, object arg1, object arg2)
    {
        InfoFormat(Logger.DefaultPriority, format, arg1, arg2);
    }

    public static void InfoFormat(uint priority, string format, object arg1, object arg2, object arg3)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2, arg3);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info);
    }

    public static void InfoFormat(string format, object arg1, object arg2, object arg3)
    {
        InfoFormat(Logger.DefaultPriority, format, arg1, arg2, arg3);
    }

    /// <summary>
    /// The context-taking forms put context first and pass it to each accepting output along with
    /// the formatted text.
    /// </summary>
    public static void InfoFormat(uint priority, Object context, string format, params object[] args)
    {
        var messageArgs = new MessageArgs(format, args);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info, context);
    }

    public static void InfoFormat(Object context, string format, params object[] args)
    {
        InfoFormat(Logger.DefaultPriority, context, format, args);
    }

    public static void InfoFormat(uint priority, Object context, string format, object arg1)
    {
        var messageArgs = new MessageArgs(format, arg1);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info, context);
    }

    public static void InfoFormat(Object context, string format, object arg1)
    {
        InfoFormat(Logger.DefaultPriority, context, format, arg1);
    }

    public static void InfoFormat(uint priority, Object context, string format, object arg1, object arg2)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info, context);
    }

    public static void InfoFormat(Object context, string format, object arg1, object arg2)
    {
        InfoFormat(Logger.DefaultPriority, context, format, arg1, arg2);
    }

    public static void InfoFormat(uint priority, Object context, string format, object arg1, object arg2,
        object arg3)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2, arg3);
        Logger.LogFormat(ref messageArgs, priority, Severity.Info, context);
    }

    public static void InfoFormat(Object context, string format, object arg1, object arg2, object arg3)
    {
        InfoFormat(Logger.DefaultPriority, context, format, arg1, arg2, arg3);
    }

    #endregion

    #region WarningFormat

    /// <summary>
    /// Warning version of the InfoFormat family: filtering and formatting work the same, and only
    /// the Severity differs.
    /// </summary>
    public static void WarningFormat(uint priority, string format, params object[] args)
    {
        var messageArgs = new MessageArgs(format, args);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning);
    }

    public static void WarningFormat(string format, params object[] args)
    {
        WarningFormat(Logger.DefaultPriority, format, args);
    }

    public static void WarningFormat(uint priority, string format, object arg1)
    {
        var messageArgs = new MessageArgs(format, arg1);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning);
    }

    public static void WarningFormat(string format, object arg1)
    {
        WarningFormat(Logger.DefaultPriority, format, arg1);
    }

    public static void WarningFormat(uint priority, string format, object arg1, object arg2)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning);
    }

    public static void WarningFormat(string format, object arg1, object arg2)
    {
        WarningFormat(Logger.DefaultPriority, format, arg1, arg2);
    }

    public static void WarningFormat(uint priority, string format, object arg1, object arg2, object arg3)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2, arg3);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning);
    }

    public static void WarningFormat(string format, object arg1, object arg2, object arg3)
    {
        WarningFormat(Logger.DefaultPriority, format, arg1, arg2, arg3);
    }

    public static void WarningFormat(uint priority, Object context, string format, params object[] args)
    {
        var messageArgs = new MessageArgs(format, args);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning, context);
    }

    public static void WarningFormat(Object context, string format, params object[] args)
    {
        WarningFormat(Logger.DefaultPriority, context, format, args);
    }

    public static void WarningFormat(uint priority, Object context, string format, object arg1)
    {
        var messageArgs = new MessageArgs(format, arg1);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning, context);
    }

    public static void WarningFormat(Object context, string format, object arg1)
    {
        WarningFormat(Logger.DefaultPriority, context, format, arg1);
    }

    public static void WarningFormat(uint priority, Object context, string format, object arg1, object arg2)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning, context);
    }

    public static void WarningFormat(Object context, string format, object arg1, object arg2)
    {
        WarningFormat(Logger.DefaultPriority, context, format, arg1, arg2);
    }

    public static void WarningFormat(uint priority, Object context, string format, object arg1, object arg2,
        object arg3)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2, arg3);
        Logger.LogFormat(ref messageArgs, priority, Severity.Warning, context);
    }

    public static void WarningFormat(Object context, string format, object arg1, object arg2, object arg3)
    {
        WarningFormat(Logger.DefaultPriority, context, format, arg1, arg2, arg3);
    }

    #endregion

    #region ErrorFormat

    /// <summary>
    /// Error version of the InfoFormat family, passing Severity.Error through the same filtering
    /// and formatting.
    /// </summary>
    public static void ErrorFormat(uint priority, string format, params object[] args)
    {
        var messageArgs = new MessageArgs(format, args);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error);
    }

    public static void ErrorFormat(string format, params object[] args)
    {
        ErrorFormat(Logger.DefaultPriority, format, args);
    }

    public static void ErrorFormat(uint priority, string format, object arg1)
    {
        var messageArgs = new MessageArgs(format, arg1);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error);
    }

    public static void ErrorFormat(string format, object arg1)
    {
        ErrorFormat(Logger.DefaultPriority, format, arg1);
    }

    public static void ErrorFormat(uint priority, string format, object arg1, object arg2)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error);
    }

    public static void ErrorFormat(string format, object arg1, object arg2)
    {
        ErrorFormat(Logger.DefaultPriority, format, arg1, arg2);
    }

    public static void ErrorFormat(uint priority, string format, object arg1, object arg2, object arg3)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2, arg3);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error);
    }

    public static void ErrorFormat(string format, object arg1, object arg2, object arg3)
    {
        ErrorFormat(Logger.DefaultPriority, format, arg1, arg2, arg3);
    }

    public static void ErrorFormat(uint priority, Object context, string format, params object[] args)
    {
        var messageArgs = new MessageArgs(format, args);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error, context);
    }

    public static void ErrorFormat(Object context, string format, params object[] args)
    {
        ErrorFormat(Logger.DefaultPriority, context, format, args);
    }

    public static void ErrorFormat(uint priority, Object context, string format, object arg1)
    {
        var messageArgs = new MessageArgs(format, arg1);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error, context);
    }

    public static void ErrorFormat(Object context, string format, object arg1)
    {
        ErrorFormat(Logger.DefaultPriority, context, format, arg1);
    }

    public static void ErrorFormat(uint priority, Object context, string format, object arg1, object arg2)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error, context);
    }

    public static void ErrorFormat(Object context, string format, object arg1, object arg2)
    {
        ErrorFormat(Logger.DefaultPriority, context, format, arg1, arg2);
    }

    /// <summary>
    /// The three-argument form with context is the largest fixed-arity overload, so four or more
    /// arguments fall to the params overload.
    /// </summary>
    public static void ErrorFormat(uint priority, Object context, string format, object arg1, object arg2,
        object arg3)
    {
        var messageArgs = new MessageArgs(format, arg1, arg2, arg3);
        Logger.LogFormat(ref messageArgs, priority, Severity.Error, context);
    }

    public static void ErrorFormat(Object context, string format, object arg1, object arg2, object arg3)
    {
        ErrorFormat(Logger.DefaultPriority, context, format, arg1, arg2, arg3);
    }

    #endregion
}
