using System;
using System.Linq;

namespace Utilities
{
    public class ConsoleCallHelper
    {
        /// -------------------------------------------------------------------------------------------------

        /// <summary>   The maximum priority. </summary>

        private const double m_maxPriority = 9.0;



        /// -------------------------------------------------------------------------------------------------

        /// <summary>   Priority from elapsed time. </summary>
        ///
        /// <param name="startTime">        Starting time. </param>
        /// <param name="maxToastTimeInMs"> Maximum time until the queue item goes to maximum priority. </param>
        /// <returns>   Priority from elapsed time  between 0 and 9 </returns>

        public static double PriorityFromElapsedTime(DateTime startTime, double maxToastTimeInMs)
        {
            // MinValue marks a call with no start time, which gets the lowest priority.
            if(startTime == DateTime.MinValue)
            {
                return 0.0;
            }

            //  Exceeds X seconds = max drawing priority of 9 
            //  Goes from 0 to X seconds
            var millisecondsWaiting = DateTimeOffset.UtcNow.Subtract(startTime).TotalMilliseconds;

            if (millisecondsWaiting >= maxToastTimeInMs)
            {
                return m_maxPriority;
            }

            // Scales linearly toward 9. For example, 15000 ms waited with a 30000 ms limit gives 9
            // × 0.5 = 4.5. A limit of 0 returns 9 at the check above.
            return m_maxPriority * (millisecondsWaiting / maxToastTimeInMs);
        }
    }
}
