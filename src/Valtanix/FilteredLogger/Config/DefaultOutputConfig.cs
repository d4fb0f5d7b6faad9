/*
 * Supplies the Logger's built-in fallback: output through UnityOutput, a severity filter taken
 * from the public typeFilter field, and no categories.
 */
using System;
using System.Collections.Generic;
using Valtanix.FilteredLogger.Output;

namespace Valtanix.FilteredLogger.Config
{
    /// <summary>
    /// Configuration for default logger.
    /// </summary>
	public class DefaultOutputConfig : ILoggerOutputConfig
	{
	    public List<CategoryConfig> Categories
	    {
	        // Null makes Logger skip category filtering for this config.
	        get { return null; }
	    }
		public Severity TypeFilter
	    {
	        get { return typeFilter; }
	    }
	    public Type OutputProviderType 
        {
            get { return outputProviderType; }
            set { outputProviderType = value; }
        }

	    private Type outputProviderType = typeof(UnityOutput);
		public Severity typeFilter = Severity.All;
	}
}
