using System;
using Object = UnityEngine.Object;

namespace Valtanix.FilteredLogger
{
    /// <summary>
    /// Wrapper class for formatted messages to be processed by Logger.
    /// </summary>
    public struct MessageArgs
    {
        /// <summary>
        /// Without arguments, the format is returned as is, so braces in it are never interpreted.
        /// </summary>
        private readonly string format;

        private readonly object arg1;
        private readonly object arg2;
        private readonly object arg3;

        /// <summary>
        /// 0 to 3 say how many of arg1..arg3 are in use; notAllocated says the parameters array is
        /// used instead.
        /// </summary>
        private readonly short argsCount;
        /// <summary>
        /// A count the fixed fields can never reach, so it cannot be mistaken for a field count.
        /// </summary>
        private const short notAllocated = short.MaxValue;

        private readonly object[] parameters;

        /// <summary>
        /// Create a format message with no arguments. Ignores arg-constructors and assumes format is final.
        /// </summary>
        public MessageArgs(string format)
        {
            this.format = format;
            argsCount = 0;
            arg1 = null;
            arg2 = null;
            arg3 = null;
            parameters = null;
        }

        /// <summary>
        /// Create a format message with a specific amount of arguments.
        /// </summary>
        public MessageArgs(string format, object[] parameters) : this(format)
        {
            // Marks the array path; parameters is passed straight to string.Format when the
            // message is built.
            argsCount = notAllocated;
            this.parameters = parameters;
        }

        /// <summary>
        /// Create a format message with 1 argument.
        /// </summary>
        public MessageArgs(string format, object arg1) : this(format)
        {
            argsCount = 1;
            this.arg1 = arg1;
        }

        /// <summary>
        /// Create a format message with 2 arguments.
        /// </summary>
        public MessageArgs(string format, object arg1, object arg2) : this(format, arg1)
        {
            // The chained constructor set the count to 1 first; this overwrites it.
            argsCount = 2;
            this.arg2 = arg2;
        }

        /// <summary>
        /// Create a format message with 3 arguments.
        /// </summary>
        public MessageArgs(string format, object arg1, object arg2, object arg3) : this(format, arg1, arg2)
        {
            argsCount = 3;
            this.arg3 = arg3;
        }

        /// <summary>
        /// Returns formatted message.
        /// This is a wrapper over format + args so its easier for Logger and Log to process formats.
        /// </summary>
        public string GetMessage()
        {
            // Runs once per accepting output, so formatting cost repeats for each output.
            switch (argsCount)
            {
                case 1:
                    return string.Format(format, arg1);
                case 2:
                    return string.Format(format, arg1, arg2);
                case 3:
                    return string.Format(format, arg1, arg2, arg3);
                case notAllocated:
                    return string.Format(format, parameters);
                default:
                    // Covers the no-argument constructor and a default struct, whose format is
                    // null.
                    return format;
            }
        }
    }
}
