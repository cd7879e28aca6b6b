/*
 * Turns a DateTime into the number of milliseconds since 1970-01-01, rounded to a whole number but
 * returned as a double.
 */
using System;

namespace FenbeTec
{
    static class Time
    {
        #region Methods
        /// <summary>
        /// Get timestamp with MilliSeconds
        /// </summary>
        /// <param name="now">time parameter</param>
        /// <returns>milliseconds since 1970-01-01, rounded to a whole number</returns>
        public static double GetTimestamp(DateTime now)
		{
			// The epoch's Kind is Unspecified and Subtract ignores Kind, so a local time gives
			// local milliseconds, not UTC.
			DateTime epoch = new DateTime(1970, 1, 1);
			double timestamp = now.Subtract(epoch).TotalMilliseconds;
			// Convert.ToInt64 rounds halves to even: 1.5 ms becomes 2, and 2.5 ms also becomes 2.
			timestamp = Convert.ToInt64(timestamp);
			return timestamp ;
		}
        #endregion
    }
}
