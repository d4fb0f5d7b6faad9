using System;

using UnityEngine;

namespace Valtanix.FilteredLogger.Config
{
    /// <summary>
    /// Configuration class for categories.
    /// </summary>
	[Serializable]
	public class CategoryConfig
	{
	    /// <summary>
	    /// Matched exactly against the generated or given categories, e.g. "Game.Ui" or
	    /// "Game.Ui.Menu.Open".
	    /// </summary>
	    public string category = string.Empty;
	    /// <summary>
	    /// Messages below this priority are dropped for matching messages; 0 lets all through.
	    /// </summary>
	    public uint minimumPriority;
		public Severity logTypeFilter = Severity.All;
	    public bool readOnlyCategory;
		/// <summary>
        /// Produces int packing Severity enum as severity config.
        /// </summary>
        /// <param name="logInfo"> Logs <see cref="Severity.Info"/>. </param>
        /// <param name="logWarning"> Logs <see cref="Severity.Warning"/>. </param>
        /// <param name="logError"> Logs <see cref="Severity.Error"/>. </param>
	    public static int EvaluateSeverityFilter(bool logInfo, bool logWarning, bool logError)
	    {
	        // Gives the combined Severity bit values as an int; false for all three gives 0, which
	        // filters every message.
	        int result = 0;
	        if (logInfo)
	        {
	            result |= (int) Severity.Info;
	        }

	        if (logWarning)
	        {
	            result |= (int) Severity.Warning;
	        }

	        if (logError)
	        {
	            result |= (int) Severity.Error;
	        }

	        return result;
	    }

        /// <summary>
        /// Produces int packing Severity enum as severity config.
        /// </summary>
        /// <param name="severityStates"> States for info, warning and error logging. </param>
	    public static int EvaluateSeverityFilter(bool[] severityStates)
	    {
	        // Needs at least three elements, in the order info, warning, error; a shorter array
	        // throws.
	        return EvaluateSeverityFilter(severityStates[0], severityStates[1], severityStates[2]);
	    }
	}
}
