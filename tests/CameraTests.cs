/*
 * Unit tests for Camera. They check that property setters change the matrices only after Refresh,
 * and that Reset restores the defaults. They also cover rotations and distances along the view
 * direction, ToString format codes, and a custom formatter replacing the built-in text. Each test
 * builds its own Camera, so no state carries over between tests.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace GeoClipmapping.Tests
{
    // Formatter, der über jeden eingebauten Formatcode gewinnt
    public class TagFormatter : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// GetFormat returns this for any requested type, so the Camera's ToString is handed this
        /// object as its ICustomFormatter; Format ignores arg and yields "tag:" plus the code,
        /// which shows whether the formatter was used.
        /// </summary>
        public object GetFormat(Type formatType) { return this; }
        public string Format(string format, object arg, IFormatProvider formatProvider) { return "tag:" + format; }
    }

    public class CameraTests
    {
        private static readonly string NL = Environment.NewLine;

        [Fact]
        public void Refresh_DerivesViewProjectionAndFrustum_SettersWaitForRefresh()
        {
            Camera camera = new Camera();
            camera.Position = new Vector3(3, 4, 5);
            camera.Target = new Vector3(1, 0, 0);
            camera.FieldOfView = MathHelper.PiOver2;
            camera.AspectRatio = 2f;
            camera.Nearplane = 0.5f;
            camera.Farplane = 50f;
            // Still the default look-at from (0,0,10) to the origin: none of the setters above
            // rebuilds the view.
            Assert.Equal(Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up), camera.View);

            camera.Refresh();
            Matrix view = Matrix.CreateLookAt(new Vector3(3, 4, 5), new Vector3(1, 0, 0), Vector3.Up);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, 2f, 0.5f, 50f);
            Assert.Equal(view, camera.View);
            Assert.Equal(projection, camera.Projection);
            // The frustum is expected to come from view times projection, in that order.
            Assert.Equal(view * projection, camera.ViewFrustum.Matrix);
            // Forward is target minus position, normalized: (1,0,0) - (3,4,5) = (-2,-4,-5).
            TestGame.AssertNear(Vector3.Normalize(new Vector3(-2, -4, -5)), camera.Forward);

            camera.Reset();
            Assert.Equal(Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up), camera.View);
            // The defaults are position (0,0,10), target at the origin, field of view pi/4, aspect
            // 1, near 1 and far 1000.
            Assert.Equal(Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1f, 1f, 1000f), camera.Projection);
        }

        [Fact]
        public void Refresh_NearplaneNotBelowFarplane_Throws()
        {
            Camera camera = new Camera();
            // Setting the value alone must not throw; only Refresh, which builds the projection,
            // is expected to raise an ArgumentException or a derived type.
            camera.Nearplane = camera.Farplane;
            Assert.ThrowsAny<ArgumentException>(() => camera.Refresh());
        }

        [Fact]
        public void Rotations_SwingTargetOrPosition_AndResetRestoresRight()
        {
            Camera camera = new Camera();
            Assert.Equal(Vector3.Right, camera.Right);

            // A quarter turn about the position swings the target 10 units from straight ahead
            // (-Z) to -X, giving (-10,0,10). Right then becomes (-1,0,0) × (0,1,0) = (0,0,-1),
            // which is Vector3.Forward.
            camera.SetRotationAroundPosition(MathHelper.PiOver2, 0, 0);
            TestGame.AssertNear(new Vector3(0, 0, 10), camera.Position);
            TestGame.AssertNear(new Vector3(-10, 0, 10), camera.Target);
            TestGame.AssertNear(Vector3.Forward, camera.Right);

            camera.Reset();
            Assert.Equal(Vector3.Right, camera.Right);
            // Turning about the target keeps the origin fixed and swings the position from
            // (0,0,10) to (10,0,0).
            camera.SetRotationAroundTarget(MathHelper.PiOver2, 0, 0);
            TestGame.AssertNear(Vector3.Zero, camera.Target);
            TestGame.AssertNear(new Vector3(10, 0, 0), camera.Position);
        }

        [Fact]
        public void Distances_MoveAlongForward()
        {
            Camera camera = new Camera();
            // The target is placed 4 units ahead of (0,0,10) along (0,0,-1), giving (0,0,6); then
            // the position is placed 2 units behind that target, giving (0,0,8).
            camera.SetDistanceFromPosition(4);
            TestGame.AssertNear(new Vector3(0, 0, 6), camera.Target);
            camera.SetDistanceFromTarget(2);
            TestGame.AssertNear(new Vector3(0, 0, 8), camera.Position);
        }

        /// <summary>
        /// "n", "G" and "x" all give the one-line form; "pt", "ptu" and "nf" give one labelled line
        /// per value, with near and far at two decimals.
        /// </summary>
        [Theory]
        [InlineData("n", "Camera pos:{X:0 Y:0 Z:10} tar:{X:0 Y:0 Z:0}")]
        [InlineData("G", "Camera pos:{X:0 Y:0 Z:10} tar:{X:0 Y:0 Z:0}")]
        [InlineData("x", "Camera pos:{X:0 Y:0 Z:10} tar:{X:0 Y:0 Z:0}")]
        [InlineData("pt", "Position : {X:0 Y:0 Z:10}|Target   : {X:0 Y:0 Z:0}|")]
        [InlineData("ptu", "Position : {X:0 Y:0 Z:10}|Target   : {X:0 Y:0 Z:0}|Up       : {X:0 Y:1 Z:0}|")]
        [InlineData("nf", "Nearplane : 1.00|Farplane  : 1000.00|")]
        public void ToString_FormatCodes(string format, string expected)
        {
            Camera camera = new Camera();
            // A null provider means the built-in text; each '|' in the expected text stands for a
            // newline.
            Assert.Equal(expected.Replace("|", NL), camera.ToString(format, null));
        }

        [Fact]
        public void ToString_CustomFormatterWins()
        {
            // The formatter's result replaces the built-in text even for a code the Camera knows.
            Assert.Equal("tag:pt", new Camera().ToString("pt", new TagFormatter()));
        }
    }
}
