using Object = UnityEngine.Object;

namespace Valtanix.FilteredLogger.Output
{
    /// <summary>
    /// Writes messages that passed the filters of its configs.
    /// </summary>
    public interface ILoggerOutput
    {
        /// <summary>
        /// Writes a message with the object it concerns.
        /// </summary>
        void Log(object message, uint priority, Severity severity, Object context);

        /// <summary>
        /// Writes a message.
        /// </summary>
        void Log(object message, uint priority, Severity severity);
    }
}
