/*
 * Draws one texture centred on a given point, either fully opaque from the start or fading in from
 * transparent. The fade constructor chains to the plain one and then sets opacity to zero, and
 * Update raises opacity by the fade step each frame until it clamps at one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MMP1_Obnolia
{
    /// <summary>
    /// A class that handles UI elements which don't have any animations.
    /// </summary>
    internal class StaticInterfaceElement : GameObject
    {
        //Graphics
        private Texture2D elementTexture;

        //Opacity
        private float opacity;
        private readonly float fadeInSpeed;

        //String
        private readonly string texturePath;
        public StaticInterfaceElement(BrandedByDeath game, Vector2 position, string texturePath, float scale = 1f) : base(game, position, scale)
        {
            this.texturePath = texturePath;
            opacity = 1f;
        }
        /// <summary>
        /// With this overload, a step of 0.02 per Update reaches full opacity after about 50
        /// updates. The other constructor leaves the step at zero and opacity at one, so Update
        /// never changes the opacity.
        /// </summary>
        public StaticInterfaceElement(BrandedByDeath game, Vector2 position, string texturePath, float fadeInSpeed, float scale = 1f) : this(game, position, texturePath, scale)
        {
            this.fadeInSpeed = fadeInSpeed;
            opacity = 0f;
        }

        public override void LoadContent()
        {
            elementTexture = game.Content.Load<Texture2D>(texturePath);
            // Shifts the given centre to the top-left corner used by Draw; this needs the texture
            // size, so it happens here rather than in the constructor.
            position.X -= elementTexture.Width / 2 * scale;
            position.Y -= elementTexture.Height / 2 * scale;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (opacity < 1f)
            {
                opacity += fadeInSpeed;
            }
            if (opacity > 1f)
            {
                opacity = 1f;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(elementTexture, position, null, Color.White * opacity, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
        }
        public override void OnResize(float scale)
        {
            this.scale *= scale;
            position *= scale;
        }
    }
}
