// Stand-in: XNA 3.1 GameTime.ElapsedRealTime und GameTime.TotalRealTime, die MonoGame nicht hat.
// Als C# 14 Extension-Member; gemessen wird die Uhrzeit mit einer Stopwatch, einmal je Frame.
using System;
using System.Diagnostics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Echtzeit zu einer GameTime: ein neuer Frame ist eine GameTime, deren TotalGameTime sich seit
    /// der letzten Messung geändert hat; beide Werte antworten aus derselben Messung.
    /// </summary>
    public static class GameTimeRealTime
    {
        #region Felder
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static TimeSpan lastGameTime;               // TotalGameTime der letzten Messung
        private static TimeSpan elapsedRealTime;            // seit dem vorigen Frame
        private static TimeSpan totalRealTime;              // seit dem Start der Uhr
        #endregion
        //--------------------------------------------------------------------------------------------------
        extension(GameTime gameTime)
        {
            public TimeSpan ElapsedRealTime
            {
                get { Measure(gameTime); return elapsedRealTime; }
            }
            public TimeSpan TotalRealTime
            {
                get { Measure(gameTime); return totalRealTime; }
            }
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Stopwatch einmal je Frame lesen
        /// </summary>
        private static void Measure(GameTime gameTime)
        {
            if (gameTime.TotalGameTime == lastGameTime) { return; }
            lastGameTime = gameTime.TotalGameTime;
            TimeSpan now = clock.Elapsed;
            elapsedRealTime = now - totalRealTime;
            totalRealTime = now;
        }
        //--------------------------------------------------------------------------------------------------
    }
}
