/*
 * Tests StreamUtils.Copy with a progress handler, and ReadFully with a stream that is too short.
 * Each handler decides through ContinueRunning whether the copy goes on, so the recorded events
 * show where copying stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProgressEventArgs = ICSharpCode.SharpZipLib.Core.ProgressEventArgs;
using RALVAZA.Tools.ZipLib.Core;
using Xunit;

namespace ZHTJ.Tests.Tools
{
    public class StreamUtilsTests
    {
        /// <summary>
        /// Random with seed 7 yields the same 10000 bytes on every call, so runs are repeatable.
        /// </summary>
        static byte[] Source()
        {
            byte[] data = new byte[10000];
            new Random(7).NextBytes(data);
            return data;
        }

        [Fact]
        public void CopyWithProgressCopiesAllAndReportsFromZeroToTheTarget()
        {
            byte[] data = Source();
            MemoryStream target = new MemoryStream();
            List<ProgressEventArgs> events = new List<ProgressEventArgs>();
            // 每次读都报告；报告到目标后不再继续（报告会把 copying 设回 ContinueRunning）
            StreamUtils.Copy(new MemoryStream(data), target, new byte[4096], (s, e) => { events.Add(e); e.ContinueRunning = e.Processed < e.Target; }, TimeSpan.FromTicks(-1), this, "task.dat");
            Assert.Equal(data, target.ToArray());
            // The first event reports 0 of 10000; the last reports all 10000 under the given name,
            // and only one event reaches 10000.
            Assert.Equal(0, events[0].Processed);
            Assert.Equal(10000, events[0].Target);
            Assert.Equal(10000, events[events.Count - 1].Processed);
            Assert.Equal("task.dat", events[events.Count - 1].Name);
            Assert.Single(events, e => e.Processed == 10000);
        }

        [Fact]
        public void ATimedReportCanStopTheCopyAndAFinalReportFollows()
        {
            MemoryStream target = new MemoryStream();
            List<long> processed = new List<long>();
            StreamUtils.Copy(new MemoryStream(Source()), target, new byte[4096], (s, e) =>
            {
                processed.Add(e.Processed);
                // Trace: 0 at the start, then 4096 after the first full buffer, which clears
                // ContinueRunning, then a final report still at 4096; only that one buffer reaches
                // the target.
                e.ContinueRunning = e.Processed < 4096;
            }, TimeSpan.FromTicks(-1), this, "task.dat");
            Assert.Equal(4096, target.Length);
            Assert.Equal(new long[] { 0, 4096, 4096 }, processed.ToArray());
        }

        [Fact]
        public void ReadFullyThrowsWhenTheStreamEndsEarly()
        {
            byte[] buffer = new byte[20];
            StreamUtils.ReadFully(new MemoryStream(Source(), 0, 20), buffer);
            // A 10-byte stream cannot fill the 20-byte buffer.
            Assert.Throws<EndOfStreamException>(() => StreamUtils.ReadFully(new MemoryStream(new byte[10]), buffer));
        }
    }
}
