using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Draws a texture twice: the full texture as a backdrop, then a horizontal crop of the same
    /// texture tinted with the fill color. FillPercent decides the crop width and is expected to
    /// stay in 0..100.
    /// </summary>
    internal class EnergyBar : GameObject
    {
        #region Global variables

        /// <summary>
        /// Defines the origin of the filling
        /// </summary>
        public enum FillOrigin
        {
            LEFT,
            RIGHT,
            CENTER
        }

        private readonly string healthBarContentString;
        private readonly float foregroundOpacity;
        private readonly float backgroundOpacity;

        // color of the fill bar
        private Color color;

        // for color blend
        private Color startColor;
        private Color endColor;
        private readonly bool colorBlend;

        // texture of the empty health bar
        private Texture2D emptyTexture;

        // dimensions of the health bar
        private float healthBarWidth;
        private float healthBarHeight;

        // how much of the healthbar is filled
        public int FillPercent
        {
            get;
            set;
        }

        // bool if the healthbar is empty
        public bool IsEmpty
        {
            get;
            private set;
        }

        /// <summary>
        /// drawing rectangle used for health
        /// </summary>
        private Rectangle fillRectangle;

        private Vector2 filledPosition;

        // where the fill starts from
        private readonly FillOrigin origin;

        /// <summary>
        /// returns the currently loaded Health bar texture
        /// </summary>
        public Texture2D Texture
        {
            get
            {
                // Loads on first access, so callers can read the texture size before LoadContent
                // has run.
                if (emptyTexture == null)
                {
                    LoadTexture();
                }

                return emptyTexture;
            }
        }

        #endregion Global variables

        public EnergyBar(BrandedByDeath game, Color color, string healthBarContentString, Vector2 position, FillOrigin origin, float scale = 1f, float foregroundOpacity = 1f, float backgroundOpacity = 1f) : base(game, position, scale)
        {
            FillPercent = 100;
            IsEmpty = false;

            colorBlend = false;
            this.color = color;
            this.healthBarContentString = healthBarContentString;
            this.foregroundOpacity = foregroundOpacity;
            this.backgroundOpacity = backgroundOpacity;
            this.origin = origin;
        }

        /// <summary>
        /// Overloaded constructor, is used for colorblend
        /// </summary>
        public EnergyBar(BrandedByDeath game, Color startColor, Color endColor, string healthBarContentString, Vector2 position, FillOrigin origin, float scale = 1f, float foregroundOpacity = 1f, float backgroundOpacity = 1f) : this(game, startColor, healthBarContentString, position, origin, scale, foregroundOpacity, backgroundOpacity)
        {
            // The chained constructor sets colorBlend to false first; this body runs afterwards
            // and switches blending on.
            colorBlend = true;
            color = startColor;
            this.startColor = startColor;
            this.endColor = endColor;
        }

        /// <summary>
        /// loads the texture of the health bar
        /// </summary>
        private void LoadTexture()
        {
            emptyTexture = game.Content.Load<Texture2D>(healthBarContentString);
        }

        /// <summary>
        /// Loads the content of the current healthbar, must be called after loading the texture to graphicsDevice
        /// </summary>
        public override void LoadContent()
        {
            if (emptyTexture == null)
            {
                LoadTexture();
            }

            // Width and height are in screen pixels; the fill rectangle below stays in texture
            // pixels and is scaled in Draw.
            healthBarWidth = emptyTexture.Width * scale;
            healthBarHeight = emptyTexture.Height * scale;

            // Until here the position is the bar's center; from here on it is its top-left corner.
            // Draw and OnResize use it in that form.
            position = new Vector2(position.X - healthBarWidth / 2f, position.Y - healthBarHeight / 2f);

            fillRectangle = new Rectangle(0, 0, emptyTexture.Width, emptyTexture.Height);

            filledPosition = new Vector2
            {
                Y = position.Y
            };
        }

        /// <summary>
        /// updates the drawing rectangle of the healthbar
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // calculates the draw rectangle of the healthbar according to its fill origin
            fillRectangle.Width = emptyTexture.Width * FillPercent / 100;

            // The crop width truncates, e.g. a 200-pixel texture at 33% gives 6600 / 100 = 66.
            // RIGHT anchors the crop to the right edge. CENTER splits the unfilled part evenly,
            // here (200 - 66) / 2 = 67.
            switch (origin)
            {
                case FillOrigin.LEFT:
                    fillRectangle.X = 0;
                    break;

                case FillOrigin.RIGHT:
                    fillRectangle.X = emptyTexture.Width - fillRectangle.Width;
                    break;

                case FillOrigin.CENTER:
                    fillRectangle.X = (emptyTexture.Width - fillRectangle.Width) / 2;
                    break;
            }

            if (colorBlend)
            {
                GetColorBlend();
            }

            // IsEmpty follows FillPercent here, so a direct assignment to FillPercent shows up in
            // IsEmpty after the next Update.
            if (FillPercent > 0)
            {
                IsEmpty = false;
            }
            else
            {
                IsEmpty = true;
            }
        }

        /// <summary>
        /// draws the healthbar
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The crop offset is in texture pixels and is scaled to screen space, e.g. x 67 at
            // scale 0.5 moves the fill 33.5 pixels right.
            filledPosition.X = position.X + fillRectangle.X * scale;
            // The backdrop is drawn first and the tinted crop over it, both with the same scale,
            // so the crop lines up with its own pixels in the backdrop.
            spriteBatch.Draw(emptyTexture, position, null, Color.White * backgroundOpacity, 0, Vector2.Zero, scale, SpriteEffects.None, 1f);
            spriteBatch.Draw(emptyTexture, filledPosition, fillRectangle, color * foregroundOpacity, 0, Vector2.Zero, scale, SpriteEffects.None, 1f);
        }

        public override void OnResize(float scale)
        {
            // filledPosition.X is rebuilt in every Draw, so only its Y has to be scaled here.
            this.scale *= scale;
            position.X *= scale;
            position.Y *= scale;
            filledPosition.Y *= scale;
        }

        public void ReduceFill(int percent)
        {
            FillPercent -= percent;
            // Clamps at zero and marks the bar empty at once, without waiting for Update.
            if (FillPercent < 0)
            {
                FillPercent = 0;
                IsEmpty = true;
            }
        }

        public void IncreaseFill(int percent)
        {
            FillPercent += percent;
            // Clears IsEmpty as soon as any fill returns, then caps the value at 100.
            if (FillPercent > 0 && IsEmpty)
            {
                IsEmpty = false;
            }
            if (FillPercent > 100)
            {
                FillPercent = 100;
            }
        }

        private void GetColorBlend()
        {
            // Linear blend: at 100% the color is startColor, at 0% it is endColor. With R 200 and
            // 100 at 25%, R = 200 * 0.25 + 100 * 0.75 = 125. Alpha is left as set at construction.
            float startPercent = FillPercent / 100f;
            float endPercent = 1f - startPercent;

            color.R = (byte)(startColor.R * startPercent + endColor.R * endPercent);
            color.G = (byte)(startColor.G * startPercent + endColor.G * endPercent);
            color.B = (byte)(startColor.B * startPercent + endColor.B * endPercent);
        }
    }
}
