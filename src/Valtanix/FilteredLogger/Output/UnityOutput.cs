/*
 * Writes messages to the Unity console with Debug.Log, Debug.LogWarning or Debug.LogError by
 * severity, attaching context when one is given.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Valtanix.FilteredLogger.Output
{
    /// <summary>
    /// Outputs log into Unity console.
    /// </summary>
	public class UnityOutput : ILoggerOutput
	{
	    public void Log(object message, uint priority, Severity severity, Object context)
	    {
	        // UnityEngine.Object's equality treats a destroyed object as null, so such a context
	        // also falls back to the context-free overload.
	        if (context == null)
	        {
	            Log(message, priority, severity);
	            return;
	        }
	            
	        switch (severity)
	        {
	            case Severity.Info:
	                Debug.Log(message, context);
	                break;
	            case Severity.Warning:
	                Debug.LogWarning(message, context);
	                break;
	            case Severity.Error:
	                Debug.LogError(message, context);
		            break;
	        }
	    }

	    public void Log(object message, uint priority, Severity severity)
	    {
	        // A Severity value that matches none of the three cases, such as combined flags,
	        // writes nothing.
	        switch (severity)
	        {
	            case Severity.Info:
	                Debug.Log(message);
	                break;
	            case Severity.Warning:
	                Debug.LogWarning(message);
	                break;
	            case Severity.Error:
	                Debug.LogError(message);
		            break;
	        }
	    }
	}
}
