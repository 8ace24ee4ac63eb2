/*
 * Holds a perspective camera's position, target and axes, and builds the view matrix, projection
 * matrix and view frustum from them. The property setters, rotation methods and distance methods
 * only change the stored vectors and scalars. View, projection and the frustum matrix are brought
 * up to date only by Refresh, so callers change state first and call Refresh afterwards. Reset
 * restores the defaults and calls Refresh itself. The rotation methods rebuild forward, right and
 * up from fixed world axes each time, so the angles passed in are absolute orientations, not
 * increments.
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

namespace GeoClipmapping
{
    public class Camera : IFormattable
    {
        #region Defaultwerte Felder
        /// <summary>
        /// Defaults applied by Reset: a 45° vertical field of view given in radians, a square
        /// aspect ratio, and clip planes at 1 and 1000 units.
        /// </summary>
        public const float DEF_FOV = MathHelper.PiOver4;    // 45°
        public const float DEF_ASPECT = 1.0f;               // 1/1
        public const float DEF_NEARPLANE = 1f;              // 1
        public const float DEF_FARPLANE = 1000f;            // 1000
        #endregion
        #region Memberfelder
        // Matrizen
        private Matrix view;
        private Matrix projection;
        /// <summary>
        /// Created once in Reset and afterwards only updated in place when Refresh assigns its
        /// Matrix, so a caller holding this reference sees the new planes.
        /// </summary>
        private BoundingFrustum viewFrustum;
        // Vektoren
        private Vector3 position;                 // Position der Kam
        private Vector3 target;                   // Target auf das die Cam schaut
        private Vector3 upVector;                 // UpVektor
        /// <summary>
        /// Unit direction from position to target. Refresh derives it from the two points, while
        /// the rotation methods set it directly from the rotation.
        /// </summary>
        private Vector3 forward;                  // Forwardvektor
        /// <summary>
        /// Refresh does not touch it. It changes only in Reset and the two rotation methods, so
        /// moving position or target alone leaves it as it was.
        /// </summary>
        private Vector3 right;                    // Rightvektor
        // Skalare
        private float fieldOfView;                // Sichtwinkel
        private float aspectRatio;                // Verhältnis b/h
        private float farplane;                 // Clippingdistanz
        private float nearplane;
        #endregion
        #region Felder mit Eigenschaften
        public Matrix View
        {
            get { return view; }
        }
        public Matrix Projection
        {
            get { return projection; }
        }
        public BoundingFrustum ViewFrustum
        {
            get { return viewFrustum; }
        }
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }
        public Vector3 Target
        {
            get { return target; }
            set { target = value; }
        }
        public Vector3 UpVector
        {
            get { return upVector; }
            set { upVector = value; }
        }
        public Vector3 Forward
        {
            get { return forward; }
        }
        public Vector3 Right
        {
            get { return right; }
        }
        public float FieldOfView
        {
            get { return fieldOfView; }
            set { fieldOfView = value; }
        }
        public float AspectRatio
        {
            get { return aspectRatio; }
            set { aspectRatio = value; }
        }
        public float Farplane
        {
            get { return farplane; }
            set { farplane = value; }
        }
        public float Nearplane
        {
            get { return nearplane; }
            set { nearplane = value; }
        }
        #endregion
        #region Default Readonly - Werte
        /// <summary>
        /// Instance field initializers run before the constructor body, so these values are already
        /// set when the constructor calls Reset. The default pose has position (0,0,10) looking at
        /// the origin, which gives forward (0,0,-1).
        /// </summary>
        public readonly Vector3 DEF_POSITION = Vector3.Backward * 10;
        public readonly Vector3 DEF_UPVECTOR = Vector3.Up;
        public readonly Vector3 DEF_RIGHTVEC = Vector3.Right;
        public readonly Vector3 DEF_TARGET = Vector3.Zero;
        #endregion
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Camera()
        {
            // Reset fills every default and also calls Refresh, so a new camera has usable view
            // and projection matrices right away.
            Reset();
        }
        //-------------------------------------------------------------------------------------------------- 
        /// <summary>
        /// Zurücksetzen auf Default
        /// </summary>
        public void Reset()
        {
            fieldOfView = DEF_FOV;
            aspectRatio = DEF_ASPECT;
            nearplane = DEF_NEARPLANE;
            farplane = DEF_FARPLANE;
            position = DEF_POSITION;
            upVector = DEF_UPVECTOR;
            right = DEF_RIGHTVEC;
            target = DEF_TARGET;
            // The frustum must exist before Refresh, because Refresh only assigns its Matrix. The
            // product used here is replaced by that call straight after.
            viewFrustum = new BoundingFrustum(view * projection);
            Refresh();
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Aktualisieren der internen Werte
        /// </summary>
        public void Refresh()
        {
            // Forward
            forward = target - position;
            // Refresh needs target and position to differ, since forward is normalized from their
            // difference.
            forward.Normalize();

            // View & Projektionsmatrix berechnen
            view = Matrix.CreateLookAt(position, target, upVector);
            // Projection is rebuilt on every call from the four scalar properties, so changing
            // FieldOfView, AspectRatio or the planes takes effect only here.
            projection = Matrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearplane, farplane);

            // Frustum anpassen
            viewFrustum.Matrix = view * projection;
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Rotation um Position (Free-Look)
        /// </summary>
        /// <param name="yaw">Radiant um die Hochachse (x)</param>
        /// <param name="pitch">Radiant um die Breitenachse (y)</param>
        /// <param name="roll">Radiant um die Tiefenachse (z)</param>
        public void SetRotationAroundPosition(float yaw, float pitch, float roll)
        {
            // Neue Rotationsmatrize anlegen & aktuelle Achsen drehen
            Matrix rotation = Matrix.CreateFromYawPitchRoll(yaw, pitch, roll);
            // neuen ForwardVector
            forward = Vector3.Transform(Vector3.Forward, rotation);
            // neuen RightVektor
            right = Vector3.Transform(Vector3.Right, rotation);
            // neuen UpVektor
            upVector = Vector3.Transform(Vector3.Up, rotation);
            // Neues Target
            float dist = Vector3.Distance(position, target);
            // Keeps the old position-target distance: with position (0,0,10), target at the origin
            // and all angles 0, dist is 10 and the target stays at (0,0,0). View and projection
            // stay unchanged until Refresh.
            target = position + (forward *dist);
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Rotation um Target (XYZ-Rotation-Look)
        /// </summary>
        /// <param name="yaw">Radiant um die Hochachse  (x)</param>
        /// <param name="pitch">Radiant um die Breitenachse (y)</param>
        /// <param name="roll">Radiant um die Tiefenachse (z)</param>
        public void SetRotationAroundTarget(float yaw, float pitch, float roll)
        {
            // Neue Rotationsmatrize anlegen & aktuelle Achsen drehen
            Matrix rotation = Matrix.CreateFromYawPitchRoll(yaw, pitch, roll);
            // neuen ForwardVector
            forward = Vector3.Transform(Vector3.Forward, rotation);
            // neuen RightVektor
            right = Vector3.Transform(Vector3.Right, rotation);
            // neuen UpVektor
            upVector = Vector3.Transform(Vector3.Up, rotation);
            // Neue Position
            float dist = Vector3.Distance(position, target);
            // Orbits the target: the target stays fixed and the position moves back along the new
            // forward by the old distance. As with the free-look variant, Refresh must follow.
            position = target - (forward * dist);
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Neue Distanz des Targets zur Add. Position (z.B. für ZoomIn/ZoomOut)
        /// </summary>
        /// <param name="distance"></param>
        public void SetDistanceFromPosition(float distance)
        {
            // Uses forward as last set by Refresh or a rotation. From (0,0,10) with forward
            // (0,0,-1), a distance of 5 moves the target to (0,0,5).
            target = position + forward * distance;
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Neue Distanz der Position zum Target
        /// </summary>
        /// <param name="distance"></param>
        public void SetDistanceFromTarget(float distance)
        {
            // Mirror of SetDistanceFromPosition: the target stays and the position is placed
            // distance units back along forward. For example, target at the origin, forward
            // (0,0,-1) and distance 20 give position (0,0,20).
            position = target - forward * distance;
        }
        //--------------------------------------------------------------------------------------------------
        public override string ToString()
        {
            return string.Format("Camera pos:{0} tar:{1}", position.ToString(), target.ToString());
        }
        //--------------------------------------------------------------------------------------------------
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // check CustomFormatter
            ICustomFormatter formatter;
            // A provider that supplies an ICustomFormatter for Camera takes over all formatting;
            // otherwise the built-in codes below apply.
            if (formatProvider != null)
            {
                formatter = formatProvider.GetFormat(GetType()) as ICustomFormatter;
                if (formatter != null) { return formatter.Format(format, this, formatProvider); }
            }
            // use Inner Methods
            StringBuilder sb = new StringBuilder();
            // "pt" prints position and target, "ptu" adds the up vector, and "nf" prints the clip
            // planes with two decimals. "n", "G", null and any other code fall back to the
            // one-line ToString.
            switch (format)
            {
                case "n":
                case "G":
                    return ToString();
                case "pt":
                    sb.AppendLine(String.Format("Position : {0}", position.ToString()));
                    sb.AppendLine(String.Format("Target   : {0}", target.ToString()));
                    break;
                case "ptu":
                    sb.AppendLine(String.Format("Position : {0}", position.ToString()));
                    sb.AppendLine(String.Format("Target   : {0}", target.ToString()));
                    sb.AppendLine(String.Format("Up       : {0}", upVector.ToString()));
                    break;
                case "nf":
                    sb.AppendLine(string.Format("Nearplane : {0:F2}", nearplane));
                    sb.AppendLine(string.Format("Farplane  : {0:F2}", farplane));
                    break;
                default:
                    return ToString();
            }
            return sb.ToString();
        }
        //--------------------------------------------------------------------------------------------------
    }
}
