/*
 * A draggable volume slider: a bar centred on the given position, a regulator on it, an icon to
 * its left and the percentage to its right. LoadContent lays everything out from
 * game.VolumePercent. Update then lets the mouse drag the regulator and writes the regulator's
 * position back into game.VolumePercent every frame, so while the slider is active the regulator
 * rectangle is the source of the value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace MMP1_Obnolia
{
    /// <summary>
    /// A class that handles the UI for the volume controller for the settings screen.
    /// </summary>
    internal class VolumeController : GameObject
    {
        //Graphics
        private Texture2D volumeBarTexture;
        private Texture2D volumeRegulatorTexture;
        private Texture2D volumeIconTexture;
        private SpriteFont volumePercentageFont;

        //Rectangles
        private Rectangle volumeBarRectangle;
        private Rectangle volumeRegulatorRectangle;

        //Mouse state
        private MouseState currentMouseState;

        /// <summary>
        /// A 1x1 rectangle that follows the cursor, so Rectangle.Intersects can serve as a
        /// point-in-regulator test.
        /// </summary>
        private Rectangle mouseRectangle;

        //Vectors
        private Vector2 volumeIconPosition;
        private Vector2 volumePercentagePosition;

        //String
        private string percentageString;

        //Boolean
        private bool mouseHoldingRegulator;
        /// <summary>
        /// The percentage string is built here because InitializePositions measures it to centre
        /// the text vertically.
        /// </summary>
        public VolumeController(BrandedByDeath game, Vector2 position, float scale = 1f) : base(game, position, scale)
        {
            percentageString = string.Format("{0}%", game.VolumePercent);
            mouseRectangle = new Rectangle
            {
                Width = 1,
                Height = 1
            };
        }

        public override void LoadContent()
        {
            volumeBarTexture = game.Content.Load<Texture2D>("UI/Volume_Bar");
            volumeRegulatorTexture = game.Content.Load<Texture2D>("UI/Volume_DragSphere");
            volumeIconTexture = game.Content.Load<Texture2D>("UI/Volume_Icon");
            volumePercentageFont = game.Content.Load<SpriteFont>("Fonts/Frostbite");

            InitializePositions();
        }

        private void InitializePositions()
        {
            volumeBarRectangle = new Rectangle((int)(position.X - volumeBarTexture.Width * scale / 2), (int)(position.Y - volumeBarTexture.Height * scale / 2),
                (int)(volumeBarTexture.Width * scale), (int)(volumeBarTexture.Height * scale));

            // The regulator's centre is placed at the volume's fraction of the bar: with the bar
            // at X 100 and 200 wide, a 20-pixel regulator and 50%, X is 100 - 10 + 100 = 190,
            // which centres it on 200.
            volumeRegulatorRectangle = new Rectangle((int)MathF.Ceiling(volumeBarRectangle.X - volumeRegulatorTexture.Width * scale / 2 + volumeBarRectangle.Width * game.VolumePercent / 100f),
                (int)(position.Y - volumeRegulatorTexture.Height * scale / 2), (int)(volumeRegulatorTexture.Width * scale), (int)(volumeRegulatorTexture.Height * scale));

            // The icon sits left of the bar with a 15-pixel gap, and the text sits 30 pixels right
            // of the bar; both gaps are scaled by game.GameScale.
            volumeIconPosition = new Vector2(volumeBarRectangle.X - volumeIconTexture.Width * scale - 15 * game.GameScale, position.Y - volumeIconTexture.Height * scale / 2);
            volumePercentagePosition = new Vector2(volumeBarRectangle.X + volumeBarRectangle.Width + 30 * game.GameScale, position.Y - volumePercentageFont.MeasureString(percentageString).Y * scale / 2);
        }

        public override void Update(GameTime gameTime)
        {
            //Get current mouse state.
            currentMouseState = Mouse.GetState();

            // Mouse coordinates are relative to the window's client area, the same space as the
            // rectangles laid out here.
            mouseRectangle.X = currentMouseState.X;
            mouseRectangle.Y = currentMouseState.Y;

            float cursorOffset = volumeRegulatorTexture.Width * scale / 2;

            // A drag starts only when the button is pressed while the cursor is over the
            // regulator. From then on mouseHoldingRegulator keeps the drag going, even if the
            // cursor leaves the regulator, until the button is released.
            if (mouseRectangle.Intersects(volumeRegulatorRectangle))
            {
                //Check for mouse click.
                if (currentMouseState.LeftButton.Equals(ButtonState.Pressed))
                {
                    mouseHoldingRegulator = true;
                }
            }
            if (mouseHoldingRegulator)
            {
                if (currentMouseState.LeftButton.Equals(ButtonState.Released))
                {
                    mouseHoldingRegulator = false;
                }
                else
                {
                    //Handle mouse drag movement.

                    if (currentMouseState.X < volumeBarRectangle.X) //If the mouse is too far left...
                    {
                        // The cursor X is clamped to the bar's span and used as the regulator's
                        // centre, then shifted left by half its width to get the left edge.
                        volumeRegulatorRectangle.X = volumeBarRectangle.X;
                    }
                    else if (currentMouseState.X > volumeBarRectangle.X + volumeBarRectangle.Width) //If the mouse is too far right...
                    {
                        volumeRegulatorRectangle.X = volumeBarRectangle.X + volumeBarRectangle.Width;
                    }
                    else //It's within the visible volume range
                    {
                        volumeRegulatorRectangle.X = currentMouseState.X;
                    }
                    volumeRegulatorRectangle.X -= (int)cursorOffset;
                }
            }

            // Converts the left edge back to the centre's offset from the bar's left: a regulator
            // X of 190, an offset of 10 and a bar X of 100 give 100, and 100 / 200 * 100 is 50%.
            float regulatorPosition = volumeRegulatorRectangle.X + cursorOffset // == Left edge.
                - volumeBarRectangle.X;  //Difference between the value above and stable left edge.

            // Truncated to an int and written on every Update, whether or not a drag is in
            // progress.
            game.VolumePercent = (int)(regulatorPosition / volumeBarRectangle.Width * 100f);
            percentageString = string.Format("{0}%", game.VolumePercent);
        }

        /// <summary>
        /// The bar and regulator are drawn into their rectangles, which already hold the scaled
        /// size, so they take no scale argument; the icon and text use scale.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Draw volume bar.
            spriteBatch.Draw(volumeBarTexture, volumeBarRectangle, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);

            //Draw volume regulator.
            spriteBatch.Draw(volumeRegulatorTexture, volumeRegulatorRectangle, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);

            //Draw volume icon.
            spriteBatch.Draw(volumeIconTexture, volumeIconPosition, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);

            //Draw percentage text.
            spriteBatch.DrawString(volumePercentageFont, percentageString, volumePercentagePosition, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
        }

        public override void OnResize(float scale)
        {
            this.scale *= scale;
            // Passed by ref because Rectangle is a struct, so the helper can change the stored
            // fields.
            ResizeRectangle(ref volumeBarRectangle, scale);
            ResizeRectangle(ref volumeRegulatorRectangle, scale);
            volumeIconPosition *= scale;
            volumePercentagePosition *= scale;
        }
    }
}
