/*
 * Exercises the wired-up game and FreeCameraComponent against one shared game with a window, so
 * tests run one after another. The checks cover the camera service that the terrain needs, the
 * window title after one frame, and the exception when the service is absent. They also check how
 * held keys move the camera over half a second, with keyboard state injected by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GeoClipmapping.Components;
using Xunit;

// Ein Spiel mit Fenster für alle Tests: nacheinander, nicht parallel
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GeoClipmapping.Tests
{
    public static class TestGame
    {
        /// <summary>
        /// Built on first use of TestGame and shared by every test class; its constructor registers
        /// the Camera service.
        /// </summary>
        public static readonly GeoClipmappingGame Instance = new GeoClipmappingGame();

        public static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Allows a distance of up to 1e-4 for rounding in rotations and normalization.
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, $"expected {expected}, got {actual}");
        }
    }

    public class GameTests
    {
        [Fact]
        public void RunOneFrame_ServesFreeCameraToTerrain_AndShowsFpsAndCameraInTitle()
        {
            GeoClipmappingGame game = TestGame.Instance;
            // One frame runs Update and Draw, so GameTests relies on GeoClipmappingGame.Update
            // having written the title.
            game.RunOneFrame();
            Camera camera = game.Components.OfType<FreeCameraComponent>().Single().Camera;
            Assert.Same(camera, game.Services.GetService(typeof(Camera)));
            Assert.Single(game.Components.OfType<TerrainComponent>());
            Assert.StartsWith("Fps ", game.Window.Title);
            // The title is the FPS text, a space, then the camera text.
            Assert.EndsWith(camera.ToString(), game.Window.Title);
        }

        [Fact]
        public void TerrainInitialize_WithoutCameraService_Throws()
        {
            GeoClipmappingGame game = TestGame.Instance;
            object camera = game.Services.GetService(typeof(Camera));
            // The service is removed to provoke the failure and restored in finally, so later
            // tests on the shared game still find it.
            game.Services.RemoveService(typeof(Camera));
            try
            {
                var error = Assert.Throws<InvalidOperationException>(() => new TerrainComponent(game).Initialize());
                Assert.Equal("Cameraservice not found.", error.Message);
            }
            finally
            {
                game.Services.AddService(typeof(Camera), camera);
            }
        }
    }

    public class FreeCameraTests
    {
        // MonoGame füllt den Tastaturzustand aus Fensterereignissen; der Test setzt die Tastenliste
        // der Klasse Keyboard über ihre interne Methode SetKeys (per Reflection).
        private static void Press(params Keys[] keys)
        {
            // SetKeys is static and non-public, hence the null target and the NonPublic | Static
            // binding flags.
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        private static FreeCameraComponent UpdateHalfSecond(Vector3 target, params Keys[] keys)
        {
            FreeCameraComponent component = new FreeCameraComponent(TestGame.Instance);
            // Refresh makes the camera's derived vectors match the new target before Update moves
            // it.
            component.Camera.Target = target;
            component.Camera.Refresh();
            Press(keys);
            try
            {
                component.Update(new GameTime(TimeSpan.FromSeconds(0.5), TimeSpan.FromSeconds(0.5)));
            }
            finally
            {
                // Releasing every key keeps the pressed state from leaking into later tests.
                Press();
            }
            return component;
        }

        [Fact]
        public void HoldingW_MovesPositionAndTargetAlongForwardAtMovementSpeed()
        {
            // Forward from (0,0,10) to the origin is (0,0,-1); half a second moving 5 units, a
            // speed of 10 per second, shifts both points by -5 in Z.
            FreeCameraComponent component = UpdateHalfSecond(Vector3.Zero, Keys.W);
            TestGame.AssertNear(new Vector3(0, 0, 5), component.Camera.Position);
            TestGame.AssertNear(new Vector3(0, 0, -5), component.Camera.Target);
        }

        // Kamera bei (0,0,10) schaut schräg nach oben auf (0,10,0)
        [Theory]
        [InlineData(-5f, 0f, 0f, Keys.A)]
        [InlineData(5f, 0f, 0f, Keys.D)]
        [InlineData(0f, 5f, 0f, Keys.E)]
        [InlineData(0f, -5f, 0f, Keys.Q)]
        [InlineData(0f, 0f, -5f, Keys.Up)]
        [InlineData(0f, 0f, 5f, Keys.Down)]
        [InlineData(0f, 0f, -15f, Keys.LeftShift, Keys.Up)]
        public void Keys_MoveAlongTheirAxis(float x, float y, float z, params Keys[] keys)
        {
            // The position starts at (0,0,10), so the expected Z is 10 plus the offset. Up and
            // Down move along Z even though the camera looks upward, and LeftShift triples the
            // step from -5 to -15.
            FreeCameraComponent component = UpdateHalfSecond(new Vector3(0, 10, 0), keys);
            TestGame.AssertNear(new Vector3(x, y, 10 + z), component.Camera.Position);
        }
    }
}
