/*
 * Draws a shield icon with a border and a Roman-numeral count centred on it, and counts down from
 * a starting value that the owner lowers through Decrease. The constructor builds the first
 * numeral and a text scale that shrinks with the numeral's length. LoadContent needs the textures
 * and font to turn the given centre point into draw corners, and Decrease reuses them to re-centre
 * each new numeral. CounterAtZero flips once the count reaches zero, and OnResize multiplies
 * positions and scales by the factor, so the layout scales about the screen origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace MMP1_Obnolia
{
    /// <summary>
    /// A class that handles the UI for the Player's shield counter.
    /// </summary>
    internal class ShieldCounter : GameObject
    {
        //Graphics.
        private Texture2D iconTexture;
        private Texture2D borderTexture;
        private SpriteFont font;

        //Opacity of the icon.
        private float opacity;

        //Integers.
        private int curCount;

        //Text.
        private string text;

        //Vector2.
        private Vector2 textPosition;

        //Float.
        private float textScale;
        /// <summary>
        /// Set by Decrease on the step that brings the count to zero; nothing here clears it again.
        /// </summary>
        public bool CounterAtZero { get; private set; }

        public float Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                opacity = value;
            }
        }
        public ShieldCounter(BrandedByDeath game, Vector2 position, int maxCount, float scale = 1f, float opacity = 1f) : base(game, position, scale)
        {
            this.opacity = opacity;
            curCount = maxCount;
            text = NumberToRoman(maxCount);
            CounterAtZero = false;
            textPosition = new Vector2();
            // Longer numerals shrink so they still fit on the icon: with scale 1, "III" (length 3)
            // gives 1 / 3^0.3, about 0.72, while a one-character numeral keeps the full scale.
            textScale = this.scale / MathF.Pow(text.Length, 0.3f);
        }

        public override void LoadContent()
        {
            iconTexture = game.Content.Load<Texture2D>("UI/Shield_Icon");
            borderTexture = game.Content.Load<Texture2D>("UI/Shield_Border");
            font = game.Content.Load<SpriteFont>("Fonts/WarPriest");

            // Turns the centre point passed to the constructor into the top-left corner the draw
            // calls expect; the halving is integer division, done before the scale is applied.
            position.X -= iconTexture.Width / 2 * scale;
            position.Y -= iconTexture.Height / 2 * scale;
            textPosition.X = position.X + iconTexture.Width / 2 * scale - font.MeasureString(text).X * textScale / 2;
            textPosition.Y = position.Y + iconTexture.Height / 2 * scale - font.MeasureString(text).Y * textScale / 2;
            // The icon and border are pushed down by 10 scaled pixels after the text was centred,
            // so the numeral sits slightly above the icon's middle.
            position.Y += 10 * scale;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Only the icon fades with Opacity; the border and the numeral are always drawn fully
            // opaque.
            spriteBatch.Draw(iconTexture, position, null, Color.White * opacity, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
            spriteBatch.Draw(borderTexture, position, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
            spriteBatch.DrawString(font, text, textPosition, Color.White, 0f, Vector2.Zero, textScale, SpriteEffects.None, 1f);
        }

        public override void OnResize(float scale)
        {
            this.scale *= scale;
            textScale *= scale;
            position *= scale;
            textPosition *= scale;
        }

        /// <summary>
        /// Decreases the counter.
        /// </summary>
        public void Decrease()
        {
            // Once the count is at zero, further calls do nothing, so it never goes negative.
            if (curCount > 0)
            {
                curCount--;
                text = NumberToRoman(curCount);
                UpdateTextPosition();
                if (curCount == 0)
                {
                    CounterAtZero = true;
                }
            }
        }

        private void UpdateTextPosition()
        {
            textScale = scale / MathF.Pow(text.Length, 0.3f);
            textPosition.X = position.X + iconTexture.Width / 2 * scale - font.MeasureString(text).X * textScale / 2;
            // Subtracting 10 * scale undoes the downward shift from LoadContent, so each new
            // numeral is centred where the first one was. It needs LoadContent to have run first,
            // because it reads the icon texture and the font.
            textPosition.Y = position.Y - 10 * scale + iconTexture.Height / 2 * scale - font.MeasureString(text).Y * textScale / 2;
        }

        private string NumberToRoman(int number)
        {
            string result = "";
            if (number == 0)
                result = "/";
            // Greedy conversion for 1 to 99: each pass takes the largest value that fits, so 49
            // becomes "XL" then "IX", giving "XLIX". Zero yields "/", and values outside that
            // range leave the result empty.
            while (number > 0 && number < 100)
            {
                if (number >= 90)
                {
                    result += "XC";
                    number -= 90;
                }
                else if (number >= 50)
                {
                    result += "L";
                    number -= 50;
                }
                else if (number >= 40)
                {
                    result += "XL";
                    number -= 40;
                }
                else if (number >= 10)
                {
                    result += "X";
                    number -= 10;
                }
                else if (number >= 9)
                {
                    result += "IX";
                    number -= 9;
                }
                else if (number >= 5)
                {
                    result += "V";
                    number -= 5;
                }
                else if (number >= 4)
                {
                    result += "IV";
                    number -= 4;
                }
                else if (number >= 1)
                {
                    result += "I";
                    number -= 1;
                }
            }
            return result;
        }
    }
}
