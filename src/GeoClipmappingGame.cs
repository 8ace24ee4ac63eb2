using Microsoft.Xna.Framework;
using GeoClipmapping.Components;

namespace GeoClipmapping
{
    /// <summary>
    /// Das Spiel: FreeCamera als Camera-Service, Terrain und FPS-Zähler; der Fenstertitel zeigt
    /// FPS und Kamera.
    /// </summary>
    public class GeoClipmappingGame : Game
    {
        #region Felder
        private GraphicsDeviceManager graphics;
        private FreeCameraComponent freeCamera;
        private FPScounter fpsCounter;
        #endregion
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// </summary>
        public GeoClipmappingGame()
        {
            graphics = new GraphicsDeviceManager(this);
            freeCamera = new FreeCameraComponent(this);
            fpsCounter = new FPScounter(this);
            // Camera-Service vor der Initialisierung der Komponenten anmelden
            Services.AddService(typeof(Camera), freeCamera.Camera);
            Components.Add(freeCamera);
            Components.Add(new TerrainComponent(this));
            Components.Add(fpsCounter);
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Komponenten aktualisieren, dann FPS und Kamera in den Fenstertitel
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Window.Title = fpsCounter.ToString() + " " + freeCamera.Camera.ToString();
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Bildschirm löschen, dann zeichnen die Komponenten
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }
        //--------------------------------------------------------------------------------------------------
    }
}
