/*
 * Tests FPScounter by feeding it hand-built GameTimes with fixed frame durations: one second at 50
 * FPS and then one at 100 FPS. They check the current, average, highest and lowest FPS and frame
 * times, as well as Reset and the ToString format codes. One test switches the counter to
 * wall-clock mode and paces frames with Thread.Sleep.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using GeoClipmapping.Components;
using Xunit;

namespace GeoClipmapping.Tests
{
    public class FPScounterTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the running game time starts at zero in
        /// every test and grows across calls to Run.
        /// </summary>
        private TimeSpan total = TimeSpan.Zero;

        private void Run(FPScounter counter, int frames, int milliseconds)
        {
            for (int i = 0; i < frames; i++)
            {
                // Total advances before each Update, so every GameTime carries the running total
                // alongside the same elapsed value.
                total += TimeSpan.FromMilliseconds(milliseconds);
                counter.Update(new GameTime(total, TimeSpan.FromMilliseconds(milliseconds)));
            }
        }

        // Eine Sekunde mit 50 FPS, dann eine mit 100 FPS
        private FPScounter RunTwoSeconds()
        {
            FPScounter counter = new FPScounter(TestGame.Instance);
            counter.Initialize();
            Run(counter, 50, 20);
            // 50 × 20 ms and 100 × 10 ms each make exactly one second, ending at game time 2 s.
            Run(counter, 100, 10);
            return counter;
        }

        [Fact]
        public void GameTime_MeasuresFpsAndFrameTimes()
        {
            FPScounter counter = RunTwoSeconds();
            Assert.Equal(150, counter.TotalFrames);
            // Current is the count of the last full second, 100. The average is 150 frames over 2
            // s, which is 75. The average frame time is 2000 / 150 ≈ 13.33 ms.
            Assert.Equal(100, counter.FPScurrent);
            Assert.Equal(75, counter.FPSaverage, 6);
            Assert.Equal(100, counter.FPShighest);
            Assert.Equal(50, counter.FPSlowest);
            Assert.Equal(10, counter.FrameTimeLast, 6);
            Assert.Equal(2000.0 / 150, counter.FrameTimeAverage, 6);
            Assert.Equal(10, counter.FrameTimeBest, 6);
            Assert.Equal(20, counter.FrameTimeWorst, 6);
        }

        [Fact]
        public void LowestFps_WaitsForFirstFullSecond()
        {
            FPScounter counter = new FPScounter(TestGame.Instance);
            counter.Initialize();
            Run(counter, 49, 20);
            // 49 × 20 ms = 0.98 s, so no second has completed yet and lowest keeps its start value
            // 999. Frame 50 reaches 1.0 s and sets it to 50.
            Assert.Equal(999, counter.FPSlowest);
            Run(counter, 2, 20);
            Assert.Equal(50, counter.FPSlowest);
        }

        [Fact]
        public void Reset_RestartsMeasurementsFromCurrentGameTime()
        {
            FPScounter counter = RunTwoSeconds();
            // After Reset, 25 frames of 20 ms must average 50 FPS and 20 ms. This means measuring
            // restarts at game time 2 s, not zero; otherwise 25 frames over 2.5 s would give 10
            // FPS.
            counter.Reset();
            Assert.Equal(0, counter.TotalFrames);
            Assert.Equal(0, counter.FPShighest);
            Assert.Equal(999, counter.FPSlowest);
            Assert.Equal(999, counter.FrameTimeBest);
            Assert.Equal(0, counter.FrameTimeWorst);
            Run(counter, 25, 20);
            Assert.Equal(50, counter.FPSaverage, 6);
            Assert.Equal(20, counter.FrameTimeAverage, 6);
            // Lowest becomes 100, the rate of the second that ended at 2 s, instead of staying at
            // 999.
            Assert.Equal(100, counter.FPSlowest);
        }

        [Fact]
        public void Realtime_MeasuresWallClockNotGameTime()
        {
            // The second argument true makes the counter time frames by the wall clock, as the
            // assertions below require.
            FPScounter counter = new FPScounter(TestGame.Instance, true);
            counter.Initialize();
            // Die Echtzeit des ersten Frames zählt ab der vorigen Messung: jetzt einmal messen
            _ = new GameTime(TimeSpan.FromDays(1), TimeSpan.Zero).ElapsedRealTime;
            int frames = 0;
            // Each frame takes about 100 ms of real time but only 1 ms of game time. FrameTimeLast
            // stays 0 until a full real second has passed, and the loop gives up after 30 frames.
            while (counter.FrameTimeLast == 0 && frames < 30)
            {
                Thread.Sleep(100);
                frames++;
                counter.Update(new GameTime(TimeSpan.FromMilliseconds(frames), TimeSpan.FromMilliseconds(1)));
            }
            // About 10 frames of 100 ms fill a second; the ranges allow for Sleep overshooting.
            Assert.InRange(frames, 5, 11);
            Assert.Equal(frames, counter.FPScurrent);
            Assert.InRange(counter.FrameTimeLast, 90, 200);
        }

        [Theory]
        [InlineData("fa", "FPS average 75.0")]
        [InlineData("fc", "FPS current 100.0")]
        [InlineData("fh", "FPS highest 100.0")]
        [InlineData("fl", "FPS lowest 50.0")]
        [InlineData("ta", "Frametime average 13.3ms")]
        [InlineData("tc", "Frametime current 10.0ms")]
        [InlineData("th", "Frametime highest 20.0ms")]
        [InlineData("tl", "Frametime lowest 10.0ms")]
        [InlineData("x", "Fps 100.0")]
        public void ToString_FormatCodes(string format, string expected)
        {
            // All values come from RunTwoSeconds and are shown with one decimal. For "ta", 2000 /
            // 150 = 13.33 gives 13.3 ms; "th" is the worst frame, 20 ms, and "tl" the best, 10 ms.
            Assert.Equal(expected, RunTwoSeconds().ToString(format, null));
        }

        [Fact]
        public void ToString_FpsStatsListsEveryValue_CustomFormatterWins()
        {
            FPScounter counter = RunTwoSeconds();
            // Real time varies between runs, so only the label after the game time is checked. The
            // double space in "lowest  " is part of the padded layout.
            string stats = counter.ToString("fps-stats", null);
            Assert.StartsWith("Frames total 150" + Environment.NewLine + "FPS average 75.0", stats);
            Assert.Contains("FPS lowest  50.0", stats);
            Assert.Contains("Frametime lowest  10.0ms", stats);
            Assert.Contains("Total Gametime 00:00:02" + Environment.NewLine + "Total Realtime ", stats);
            Assert.Equal("tag:fps-stats", counter.ToString("fps-stats", new TagFormatter()));
        }
    }
}
