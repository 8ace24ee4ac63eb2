/*
 * Game component that measures frame rate and frame time from the GameTime it receives each
 * Update, using either game time or real time. Update counts frames into a one-second window. When
 * at least 1000 ms have accumulated, the window's frame count becomes the current FPS, its mean
 * duration becomes the last frame time, and the window restarts. Averages come from total elapsed
 * time minus the base stored by Reset, while best, worst, highest and lowest are running extremes
 * that start from sentinel values. The IFormattable implementation turns any of these values into
 * text.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GeoClipmapping.Components
{
    public class FPScounter : GameComponent, IFormattable
    {
        #region Felder
        /// <summary>
        /// Frames counted since Initialize or the last Reset. Update increments it before dividing
        /// by it, so it is at least 1 there.
        /// </summary>
        private long totalFrames;
        // FPS       
        private double currentFPS;
        private double averageFPS;
        private double highestFPS;
        private double lowestFPS;
        /// <summary>
        /// Milliseconds and frames gathered in the current one-second window. Neither Initialize
        /// nor Reset clears them.
        /// </summary>
        private double fpsTimer;
        private double fpsCounter;
        // Frametime
        private double lastFrameTime;
        private double averageFrameTime;
        private double bestFrameTime;
        private double worstFrameTime;
        // Reset-Times
        private double resetTimeMS;
        private double resetTimeS;
        // GameTime
        private GameTime gameTime;
        /// <summary>
        /// When true, every measurement uses the real-time fields of GameTime instead of the
        /// game-time fields.
        /// </summary>
        private bool useRealtime = false;
        private TimeSpan lastframeElapsedTime;
        private TimeSpan lastframeTotalTime;
        #endregion
        #region Felder mit Eigenschaften
        public long TotalFrames
        {
            get { return totalFrames; }
        }
        public double FPScurrent
        {
            get { return currentFPS; }
        }
        public double FPSaverage
        {
            get { return averageFPS; }
        }
        public double FPShighest
        {
            get { return highestFPS; }
        }
        public double FPSlowest
        {
            get { return lowestFPS; }
        }
        public double FrameTimeLast       // in ms
        {
            get { return lastFrameTime; }
        }
        public double FrameTimeAverage    // in ms
        {
            get { return averageFrameTime; }
        }
        public double FrameTimeBest       // in ms
        {
            get { return bestFrameTime; }
        }
        public double FrameTimeWorst      // in ms            
        {
            get { return worstFrameTime; }
        }
        public bool UseRealtime
        {
            get { return useRealtime; }
            set { useRealtime = value; }
        }
        #endregion
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// </summary>
        public FPScounter(Game game) : base(game)
        {
            gameTime = new GameTime();
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// </summary>
        public FPScounter(Game game,bool useRealtime) : base(game)
        {
            gameTime = new GameTime();
            this.useRealtime = useRealtime;
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Initialisiert alle Variablen
        /// </summary>
        public override void Initialize()
        {
            // FPS
            totalFrames = 0;
            averageFPS = 0;
            highestFPS = 0;
            // 999 is a sentinel above any expected value, so the first real measurement replaces
            // it; bestFrameTime works the same way.
            lowestFPS = 999;
            // FrameTime
            averageFrameTime = 0;
            bestFrameTime = 999;
            worstFrameTime = 0;
            // ignore 0 in next frame
            currentFPS = 1;
            // ResetTime
            resetTimeMS = 0;
            resetTimeS = 0;
            // next
            base.Initialize();
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// next...
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Stored only for the stats text; the measurements below use the clock selected by
            // useRealtime.
            this.gameTime = gameTime;
            // Realtime oder GameTime für FPS
            if (useRealtime)
            {
                lastframeElapsedTime = gameTime.ElapsedRealTime;
                lastframeTotalTime = gameTime.TotalRealTime;
                // Both branches fill the same three values, so everything after this point works
                // the same whichever clock is chosen.
                fpsTimer += gameTime.ElapsedRealTime.TotalMilliseconds;
            }
            else
            {
                lastframeElapsedTime = gameTime.ElapsedGameTime;
                lastframeTotalTime = gameTime.TotalGameTime;
                fpsTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            // update frame
            totalFrames++;
            // Counting before the averages below keeps totalFrames non-zero there. averageFPS is
            // frames divided by seconds since the Reset base, e.g. 600 frames 10 s after a Reset
            // at 30 s gives 60.
            fpsCounter++;
            // FPS current
            if (fpsTimer >= 1000)
            {
                // Closes the window once it reaches a second: 60 frames in 1002 ms give currentFPS
                // 60 and lastFrameTime 1002/60 ≈ 16.7 ms. The 2 ms above 1000 are dropped when the
                // timer is reset.
                currentFPS = fpsCounter;                                // FPS akutal
                lastFrameTime = fpsTimer / currentFPS;                  // Frametime letzter Frame          
                fpsTimer = 0;                                           // Counter reset
                fpsCounter = 0;                                         // Counter reset
            }
            // FPS average
            averageFPS = totalFrames / (lastframeTotalTime.TotalSeconds-resetTimeS);
            // highest FPS
            if (currentFPS > highestFPS && !Double.IsInfinity(currentFPS))
            {
                // Until the first window closes, currentFPS holds the 1 set by Initialize, so the
                // first Update already raises highestFPS to 1.
                highestFPS = currentFPS;
            }
            // lowest FPS
            else if (currentFPS < lowestFPS && lastFrameTime != 0)
            {
                // Runs only when no new highest was set this frame, and only once a window has
                // produced a non-zero lastFrameTime, which keeps the placeholder 1 out of the
                // minimum.
                lowestFPS = currentFPS;
            }
            // Average Time
            averageFrameTime = (lastframeTotalTime.TotalMilliseconds-resetTimeMS) / totalFrames;
            // best FrameTime
            if (lastFrameTime < bestFrameTime && lastFrameTime != 0)
            {
                // lastFrameTime is 0 until the first window closes, and this check keeps that 0
                // from becoming the best time. Worst is updated only on frames where best was not.
                bestFrameTime = lastFrameTime;
            }
            // worst FrameTime
            else if (lastFrameTime > worstFrameTime)
            {
                worstFrameTime = lastFrameTime;
            }
            
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Reset alle Messungen
        /// </summary>
        public void Reset()
        {
            // FPS
            totalFrames = 0;
            averageFPS = 0;
            highestFPS = 0;
            lowestFPS = 999;
            // FrameTime
            averageFrameTime = 0;
            bestFrameTime = 999;
            worstFrameTime = 0;
            // ResetTime
            resetTimeMS += lastframeTotalTime.TotalMilliseconds-resetTimeMS;
            resetTimeS += lastframeTotalTime.TotalSeconds - resetTimeS;
        }
        //--------------------------------------------------------------------------------------------------
        public override string ToString()
        {
            return string.Format("Fps {0:F1}", currentFPS);
        }
        //--------------------------------------------------------------------------------------------------
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // check CustomFormatter
            ICustomFormatter formatter;
            if (formatProvider != null)
            {
                // As in Camera, a provider's ICustomFormatter for this type overrides the codes
                // below.
                formatter = formatProvider.GetFormat(base.GetType()) as ICustomFormatter;
                if (formatter != null) { return formatter.Format(format, this, formatProvider); }
            }
            // use Inner Methods
            StringBuilder sb;
            // Two-letter codes pick one value: f means FPS and t means frame time, followed by a,
            // c, h or l for average, current, highest or lowest. For frame time, h and l map to
            // the worst and best durations. "fps-stats" gives a multi-line report, and anything
            // else, including null, gives the short form.
            switch (format)
            {
                case "fa": return string.Format("FPS average {0:F1}", averageFPS);
                case "fc": return string.Format("FPS current {0:F1}", currentFPS);
                case "fh": return string.Format("FPS highest {0:F1}", highestFPS);
                case "fl": return string.Format("FPS lowest {0:F1}", lowestFPS);
                case "ta": return string.Format("Frametime average {0:F1}ms", averageFrameTime);
                case "tc": return string.Format("Frametime current {0:F1}ms", lastFrameTime);
                case "th": return string.Format("Frametime highest {0:F1}ms", worstFrameTime);
                case "tl": return string.Format("Frametime lowest {0:F1}ms", bestFrameTime);
                case "n":
                case "G":
                    return ToString();
                case "fps-stats":
                    {
                        sb = new StringBuilder();
                        sb.AppendLine(string.Format("Frames total {0}", totalFrames));
                        sb.AppendLine(string.Format("FPS average {0:F1}", averageFPS));
                        sb.AppendLine(string.Format("FPS current {0:F1}", currentFPS));
                        sb.AppendLine(string.Format("FPS highest {0:F1}", highestFPS));
                        sb.AppendLine(string.Format("FPS lowest  {0:F1}", lowestFPS));
                        sb.AppendLine(string.Format("Frametime average {0:F1}ms", averageFrameTime));
                        sb.AppendLine(string.Format("Frametime current {0:F1}ms", lastFrameTime));
                        sb.AppendLine(string.Format("Frametime highest {0:F1}ms", worstFrameTime));
                        sb.AppendLine(string.Format("Frametime lowest  {0:F1}ms", bestFrameTime));
                        sb.AppendLine(string.Format("Total Gametime {0}", gameTime.TotalGameTime));
                        sb.AppendLine(string.Format("Total Realtime {0}", gameTime.TotalRealTime));
                        return sb.ToString();
                    }
                default:
                    return ToString();
            }
        }
        //--------------------------------------------------------------------------------------------------
    }
}
