using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace MMP1_Obnolia
{
    /// <summary>
    /// The separator is centered on the position, the title floats above it, its mirrored copy
    /// floats below it, and the logo sits to the left.
    /// </summary>
    internal class GameLogo : GameObject
    {
        #region Global variables

        private float titleMovement;

        // initial y position of the title
        private float titlePosY;

        // initial y position of the mirrored title
        private float mirroredTitlePosY;

        private float oscillation;

        private Texture2D separatorTexture;
        private Texture2D titleTexture;
        private Texture2D mirroredTitleTexture;
        private Texture2D logoTexture;

        private Rectangle separatorBox;
        private Rectangle titleBox;
        private Rectangle mirroredTitleBox;
        private Rectangle logoBox;

        #endregion Global variables

        /// <summary>
        /// Sets the start position of the title
        /// </summary>
        public GameLogo(BrandedByDeath game, Vector2 position, float scale) : base(game, position, scale)
        {
            // sets the amplitude of the wave for movement of the title
            oscillation = 5f;
        }

        /// <summary>
        /// Loads the texture of the title once and calculates its default position
        /// </summary>
        public override void LoadContent()
        {
            separatorTexture = game.Content.Load<Texture2D>("UI/Title_Separator");
            titleTexture = game.Content.Load<Texture2D>("UI/Title_Text");
            mirroredTitleTexture = game.Content.Load<Texture2D>("UI/Title_MirroredText");
            logoTexture = game.Content.Load<Texture2D>("UI/Game_Logo");

            // sets the boxes where the texture is rendered
            int separatorWidth = (int)(separatorTexture.Width * scale);
            int separatorHorizontalPos = (int)position.X - separatorWidth / 2;
            int separatorHeight = (int)(separatorTexture.Height * scale);
            int titleHeight = (int)(titleTexture.Height * scale);

            separatorBox = new Rectangle(separatorHorizontalPos, (int)position.Y - separatorHeight / 2, separatorWidth, separatorHeight);
            // The title ends two separator heights above the center line. The mirrored title
            // starts two separator heights below it, which leaves a gap on both sides for the
            // float movement.
            titleBox = new Rectangle(separatorHorizontalPos, (int)position.Y - titleHeight - separatorHeight * 2, separatorWidth, titleHeight);
            mirroredTitleBox = new Rectangle(separatorHorizontalPos, (int)position.Y + separatorHeight * 2, separatorWidth, titleHeight);

            // position of the title after movement; is used for the float values
            titlePosY = titleBox.Y;
            // The resting Y values are kept apart from the boxes, so each Update offsets from them
            // instead of adding to the last offset.
            mirroredTitlePosY = mirroredTitleBox.Y;

            int logoWidth = (int)(logoTexture.Width * scale);
            int logoHeight = (int)(logoTexture.Height * scale);

            // The logo sits 20 pixels left of the separator and is vertically centered on it. The
            // 20 is not multiplied by scale.
            logoBox = new Rectangle(separatorBox.X - logoWidth - 20, separatorBox.Y + separatorHeight / 2 - logoHeight / 2, logoWidth, logoHeight);
        }

        /// <summary>
        /// Updates the title position so that it glides up and down
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // makes the title glide up and down, amplitude of the wave can change depending on the situation
            titleMovement = MathF.Sin((float)gameTime.TotalGameTime.TotalSeconds) * oscillation + oscillation;

            // sin * amplitude + amplitude ranges from 0 to twice the amplitude, e.g. 0 to 10
            // pixels for 5. The title therefore only rises and the mirrored title only sinks from
            // their resting place, never toward the separator.
            titleBox.Y = (int)(titlePosY - titleMovement);
            mirroredTitleBox.Y = (int)(mirroredTitlePosY + titleMovement);
        }

        /// <summary>
        /// Draws the title
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(separatorTexture, separatorBox, Color.White);
            spriteBatch.Draw(titleTexture, titleBox, Color.White);
            spriteBatch.Draw(mirroredTitleTexture, mirroredTitleBox, Color.White);
            spriteBatch.Draw(logoTexture, logoBox, Color.White);
        }

        public override void OnResize(float scale)
        {
            ResizeRectangle(ref separatorBox, scale);
            ResizeRectangle(ref titleBox, scale);
            ResizeRectangle(ref mirroredTitleBox, scale);
            ResizeRectangle(ref logoBox, scale);
            // The amplitude and the resting Y values are scaled as well; otherwise the next Update
            // would put the boxes back at their old-size positions.
            oscillation *= scale;
            titlePosY *= scale;
            mirroredTitlePosY *= scale;
        }
    }
}
