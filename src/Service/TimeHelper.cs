/*
 * Waits for a given number of milliseconds by spinning and yielding, and returns the ticks that
 * actually elapsed.
 */
using System;
using System.Threading;

namespace GallaNix.Service
{
    public class TimeHelper
    {
        /// <summary>
        /// ThreadStatic gives each thread its own start time, so concurrent Delay calls do not
        /// overwrite each other's value.
        /// </summary>
        [ThreadStatic]
        private static DateTime time = DateTime.MinValue;
        /// <summary>
        /// 取当前时间到此刻的时间间隔
        /// </summary>
        /// <param name="milliseconds"> 毫秒值 </param>
        public static long Delay(int milliseconds)
        {
            time = DateTime.Now;
            do
            {
                long tick = DateTime.Now.Subtract(time).Ticks;
                // A tick is 100 ns, so 1 ms equals 10,000 ticks. For example, Delay(5) waits until
                // at least 50,000 ticks have passed and returns that count or more.
                if (tick >= milliseconds * 10000L)
                {
                    return tick;
                }
                // Sleep(0) gives up the time slice but keeps the thread polling rather than
                // blocking.
                Thread.Sleep(0);
            } while (true);
        }

    }
}
