using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Abstrakte Spiel-Komponentenklasse
    /// </summary>
    public abstract class GameComponent
    {
        /// <summary>
        /// Our reference to BrandedByDeath
        /// </summary>
        protected BrandedByDeath game;

        /// <summary>
        /// The gametime
        /// </summary>
        protected GameTime gameTime;

        /// <summary>
        /// When a sprite is added to graphicsDevice, it has to be loaded here
        /// </summary>
        public abstract void LoadContent();

        /// <summary>
        /// Draws the current object
        /// </summary>
        public abstract void Draw(SpriteBatch spriteBatch);

        /// <summary>
        /// Initializes a GameComponent
        /// </summary>
        /// <param name="game">Pass game here</param>
        protected GameComponent(BrandedByDeath game)
        {
            // The game reference lets every component reach content loading and shared settings.
            this.game = game;
        }

        public virtual void Update(GameTime gameTime)
        {
            // Stores the frame time so that helpers without a GameTime parameter can read it.
            // Overrides that skip base.Update leave this field unset.
            this.gameTime = gameTime;
        }
    }
}
