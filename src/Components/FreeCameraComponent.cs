/*
 * Game component that flies its own Camera from the keyboard, the mouse and the first gamepad.
 * Each Update reads the input and moves position and target by the same offset, which keeps the
 * view direction. It then accumulates yaw and pitch in degrees from right-button mouse drags or
 * the right stick, applies them with SetRotationAroundPosition and calls Refresh. Movement uses
 * the forward vector left by the previous frame's rotation. Speeds are per second and scaled by
 * elapsed game time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace GeoClipmapping.Components
{
    public class FreeCameraComponent : GameComponent
    {
        #region Felder
        /// <summary>
        /// Created here and exposed through the Camera property; this component does not add it to
        /// the game's services.
        /// </summary>
        private Camera camera;                      // CameraService
        /// <summary>
        /// Absolute angles in degrees accumulated over all frames, converted to radians only when
        /// passed to the camera. Yaw has no bounds.
        /// </summary>
        private float yaw, pitch;                   // Winkel nach der Mausbewegung
        private float rotatespeed = 10f;            // Speed der Rotation
        private float movespeed   = 10f;            // Speed der Bewegung
        /// <summary>
        /// Previous and current mouse state; their difference gives the drag delta.
        /// </summary>
        private MouseState newMouse, oldMouse;      // aktueller Maus-State
        private KeyboardState newKeys, oldKeys;     // aktueller Keyboard-State
        private GamePadState newPad, oldPad;        // aktueller Gamepad-State
        #endregion
        #region Felder mit Eigenschaften
        public Camera Camera
        {
            get { return camera; }
        }
        public float MovementSpeed
        {
            get { return movespeed; }
            set { movespeed = value; }
        }
        public float RotateSpeed
        {
            get { return rotatespeed; }
            set { rotatespeed = value; }
        }
        #endregion
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// </summary>
        public FreeCameraComponent(Game game) : base(game)
        {
            camera = new Camera();
            yaw = 0;
            pitch = 0;
            newMouse = new MouseState();
            oldMouse = newMouse;
            newKeys = new KeyboardState();
            oldKeys = newKeys;
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Update der Kameraposition
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Rechts-Vektor
            Vector3 right = Vector3.Normalize(Vector3.Cross(camera.UpVector, camera.Forward));
            // Gameabhängige Geschwindigkeiten anpassen
            float gamemovespeed = MovementSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Per-second speeds times elapsed seconds: at 10 units/s and a 1/60 s frame, each step
            // moves about 0.17 units.
            float gamerotationspeed = RotateSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Eingaben holen
            oldMouse = newMouse;
            // Polled every Update, so the old/new pair always spans exactly one frame.
            newMouse = Mouse.GetState();
            oldKeys = newKeys;
            newKeys = Keyboard.GetState();
            oldPad = newPad;
            newPad = GamePad.GetState(PlayerIndex.One);
            #region Geschwindigkeit der Bewegung erhöhen?
            // Shift takes precedence over the trigger, so holding both gives only the triple
            // speed.
            if (newKeys.IsKeyDown(Keys.LeftShift))
            {
                gamemovespeed *= 3;
            }
            // Gamepad
            else if (newPad.IsButtonDown(Buttons.LeftTrigger))
            {
                // Trigger pressure (0 to 1) scales the boost, so a half-pressed trigger gives 1.5
                // times speed rather than 3; a light press never drops below normal speed.
                gamemovespeed *= MathHelper.Max(1f, newPad.Triggers.Left * 3f);
            }
            #endregion
            #region Pos/Target nach vorn & hinten Bewegen
            if (newKeys.IsKeyDown(Keys.W) || newPad.IsButtonDown(Buttons.LeftThumbstickUp))
            {
                // Moving position and target by the same vector keeps their distance and
                // direction, so the rotation applied later keeps the target at the same range.
                camera.Position += camera.Forward * gamemovespeed;
                camera.Target += camera.Forward * gamemovespeed;
            }
            if (newKeys.IsKeyDown(Keys.S) || newPad.IsButtonDown(Buttons.LeftThumbstickDown))
            {
                camera.Position -= camera.Forward * gamemovespeed;
                camera.Target -= camera.Forward * gamemovespeed;
            }
            #endregion
            #region Pos/Target links & rechts Strafen          
            // right is Up × Forward, which for the default axes is (0,1,0) × (0,0,-1) = (-1,0,0),
            // the camera's left side. That is why A adds it to move left and D subtracts it.
            if (newKeys.IsKeyDown(Keys.A) || newPad.IsButtonDown(Buttons.LeftThumbstickLeft) || newKeys.IsKeyDown(Keys.Left) || newPad.IsButtonDown(Buttons.DPadLeft))
            {
                camera.Position += right * gamemovespeed;
                camera.Target += right * gamemovespeed;
            }
            if (newKeys.IsKeyDown(Keys.D) || newPad.IsButtonDown(Buttons.LeftThumbstickRight) || newKeys.IsKeyDown(Keys.Right) || newPad.IsButtonDown(Buttons.DPadRight))
            {
                camera.Position -= right * gamemovespeed;
                camera.Target -= right * gamemovespeed;
            }
            #endregion
            #region Pos/Target höher & tiefer bewegen
            // Vertical moves follow the camera's up vector, which tilts with pitch, not the world
            // Y axis.
            if (newKeys.IsKeyDown(Keys.E) || newPad.IsButtonDown(Buttons.RightShoulder))
            {
                camera.Position += camera.UpVector * gamemovespeed;
                camera.Target += camera.UpVector * gamemovespeed;
            }
            if (newKeys.IsKeyDown(Keys.Q) || newPad.IsButtonDown(Buttons.RightTrigger))
            {
                camera.Position -= camera.UpVector * gamemovespeed;
                camera.Target -= camera.UpVector * gamemovespeed;
            }
            #endregion
            #region Translation nach vorn & hinten
            if (newKeys.IsKeyDown(Keys.Up) || newPad.IsButtonDown(Buttons.DPadUp))
            {
                Vector3 fwd = camera.Forward;
                // Flattening onto the XZ plane moves level with the ground; the pitch clamp below
                // keeps the view off straight up or down, so the flattened vector never vanishes.
                fwd.Y = 0;
                fwd.Normalize();
                camera.Position += fwd * gamemovespeed;
                camera.Target += fwd * gamemovespeed;
            }
            if (newKeys.IsKeyDown(Keys.Down) || newPad.IsButtonDown(Buttons.DPadDown))
            {
                Vector3 fwd = camera.Forward;
                fwd.Y = 0;
                fwd.Normalize();
                camera.Position -= fwd * gamemovespeed;
                camera.Target -= fwd * gamemovespeed;
            }
            #endregion
            #region DeltaMaus
            Vector2 deltaMouse = Vector2.Zero;
            if (newMouse.RightButton == ButtonState.Pressed)
            {
                // Old minus new: dragging 10 pixels right and 10 up gives (-10, 10), which is then
                // scaled by rotation speed times elapsed seconds into degrees.
                deltaMouse = new Vector2(oldMouse.X - newMouse.X, oldMouse.Y - newMouse.Y);
                deltaMouse *= gamerotationspeed;
            }
            // The stick value of this frame overrides the mouse delta whenever it is non-zero.
            if (newPad.ThumbSticks.Right != Vector2.Zero)
            {
                // Negated so that pushing the stick right turns the same way as dragging the mouse
                // right.
                deltaMouse = -newPad.ThumbSticks.Right;
                deltaMouse *= gamerotationspeed;
            }
            #endregion
            #region Yaw-Pitch: Orientierung berechnen
            // Yaw
            if (deltaMouse.X != 0)
            {
                yaw += deltaMouse.X;
            }
            if (deltaMouse.Y != 0)
            {
                pitch += deltaMouse.Y;
                // Pitch is kept in degrees here and converted to radians below, so the ±89 clamp
                // stops the view from flipping over the top and keeps a level direction for the
                // arrow keys.
                pitch = MathHelper.Clamp(pitch, -89, 89);
            }
            #endregion
            // Kamera aktualisieren
            camera.SetRotationAroundPosition(MathHelper.ToRadians(yaw), MathHelper.ToRadians(pitch), 0);
            // SetRotationAroundPosition only sets vectors. Refresh must follow to rebuild forward,
            // view, projection and the frustum for this frame.
            camera.Refresh();
            // next....
            base.Update(gameTime);
        }
    }
}
