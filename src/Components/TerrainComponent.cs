/*
 * Drawable game component that fetches the shared Camera from the game's service container during
 * Initialize. It otherwise passes LoadContent, Update and Draw straight to the base class.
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
    public class TerrainComponent : DrawableGameComponent
    {
        #region Fields
        /// <summary>
        /// Looked up in Initialize and null until then.
        /// </summary>
        private Camera camera; // Cameraservice
        #endregion
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// </summary>
        public TerrainComponent(Game game) : base(game) { }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Initialisierung
        /// </summary>
        public override void Initialize()
        {
            // check Camera-Service
            camera = Game.Services.GetService(typeof(Camera)) as Camera;
            // Fails early when no Camera was added to Game.Services before initialization.
            // Throwing before base.Initialize also means the base class never goes on to call
            // LoadContent.
            if (camera == null)
            {
                throw new InvalidOperationException("Cameraservice not found.");
            }
            // Init
            base.Initialize();
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Laden aller zum Spiel gehörenden Ressourcen
        /// </summary>
        protected override void LoadContent()
        {
            // Content Laden
            base.LoadContent();
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Hier passiert alles....
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Hier wird gezeichnet....
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
