/*
 * Writes each Info, Warning or Error message to the system console with Console.WriteLine,
 * ignoring priority and context.
 */
using System;
using Object = UnityEngine.Object;

namespace Valtanix.FilteredLogger.Output
{
    /// <summary>
    /// Outputs log into system console.
    /// </summary>
	public class ConsoleOutput : ILoggerOutput
	{
	    public void Log(object message, uint priority, Severity severity, Object context)
	    {
	        Log(message, priority, severity);
	    }

	    public void Log(object message, uint priority, Severity severity)
	    {
	        // All three cases print the same way. Any other Severity value, such as a combination
	        // of flags, matches no case and prints nothing.
	        switch (severity)
	        {
	            case Severity.Info:
	                Console.WriteLine(message);
	                break;
	            case Severity.Warning:
	                Console.WriteLine(message);
	                break;
	            case Severity.Error:
	                Console.WriteLine(message);
	                break;
	        }
	    }
	}
}
