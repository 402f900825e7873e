/*
 * Checks that the logging extensions on strings and exceptions write each level's message to a
 * per-day text file under a bracketed level tag. It also checks that TimeHelper.Delay blocks for
 * at least the requested time. Both tests run independently and share no state.
 */
using System;
using System.Diagnostics;
using System.IO;
using GallaNix.Extensions;
using GallaNix.Service;
using Xunit;

namespace GallaNix.Tests
{
    public class LogTimeTests
    {
        [Fact]
        public void WritesEachLevelToDailyFile()
        {
            // The "N" format gives 32 hex digits with no hyphens, so this run's lines can be told
            // apart from earlier runs appending to the same daily file.
            string marker = Guid.NewGuid().ToString("N");
            ("info " + marker).LogInfo();
            ("debug " + marker).LogDebug();
            ("warning " + marker).LogWarning();
            ("error " + marker).LogError();
            new InvalidOperationException("fatal " + marker).LogFatal();

            // The path is a Windows one: on Linux it names a file beside the working directory.
            string file = Directory.GetCurrentDirectory() + $"\\Logs\\Log{DateTime.Now:yyyyMMdd}.txt";
            // FileShare.ReadWrite lets the file open even if the logger still holds it for
            // writing.
            using var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            string text = new StreamReader(stream).ReadToEnd();
            Assert.Contains($"【INF】【info {marker}】", text);
            Assert.Contains($"【DBG】【debug {marker}】", text);
            Assert.Contains($"【WRN】【warning {marker}】", text);
            Assert.Contains($"【ERR】【error {marker}】", text);
            Assert.Contains($"【FTL】【fatal {marker}】", text);
        }

        [Fact]
        public void DelayWaitsAtLeastTheMillisecondsAsked()
        {
            var watch = Stopwatch.StartNew();
            long ticks = TimeHelper.Delay(30);
            Assert.True(watch.ElapsedMilliseconds >= 30);
            // The returned value is taken as ticks of 100 ns, so 30 ms must be at least 30 ×
            // 10,000 = 300,000.
            Assert.True(ticks >= 30 * 10000);
        }
    }
}
