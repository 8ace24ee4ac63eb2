/*
 * Starts the game: creates one GeoClipmappingGame, runs its loop with Run, then disposes it when
 * Run returns.
 */
using System;

namespace GeoClipmapping
{
    static class Program
    {
        /// <summary>
        /// Einstiegspunkt der Anwendung
        /// </summary>
        static void Main(string[] args)
        {
            using (GeoClipmappingGame game = new GeoClipmappingGame())
            {
                game.Run();
            }
        }
    }
}
