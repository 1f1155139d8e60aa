using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Clickable UI element whose click box and text position are rebuilt when its position
    /// changes. Hovering raises it to full opacity, and a release over it raises OnClick.
    /// </summary>
    public class Button : GameObject
    {
        public string Text { get { return this.text; } set { this.text = value; this.UpdateTextPosition(); } }
        /// <summary>
        /// Undoes the fullscreen scaling; e.g. a 200 pixel wide click box at GameScale 2 reports
        /// 100.
        /// </summary>
        public Vector2 DefaultSize { get { return new Vector2(this.clickBox.Width, this.clickBox.Height) / this.game.GameScale; } }
        public event EventHandler OnClick;  //An event that is raised when the button is clicked

        private Texture2D buttonTexture;    //The texture of the button
        private SpriteFont font;            //The font of the text inside of the button
        private Vector2 textPosition;       //The position of the text relative to the button
        private Vector2 size;               //The size of the button (not the texture size)
        private Rectangle clickBox;         //The hitbox of the button
        private readonly string textureString;  //String representation of the texture path relatively to the executable
        private string text;                //The text to be drawn inside the button
        private readonly float noHoverOpacity;            //The opacity of the button when the mouse isn't hovering over it
        private float curOpacity;           //The opacity of the button

        private MouseState currentMouseState; //The mouse state of the current frame
        private Rectangle mouseBox;         //The one pixel representation of the mouse cursor position
        private MouseState lastMouseState;    //The mouse state of the last drawn frame

        /// <summary>
        /// Initializes a button at a given position with optional size, opacity, scale and textureString
        /// </summary>
        /// <param name="game">An instance of the game class  | NOT WITHIN THIS NAMESPACE | use class name as type</param>
        /// <param name="text">The text to be drawn inside of the button</param>
        /// <param name="position">The position of the button</param>
        /// <param name="width"> The width of the button</param>
        /// <param name="height"> The height (including text) of the button</param>
        /// <param name="opacity">The opacity of the button in its resting position</param>
        /// <param name="scale">The scale by which the button gets drawn</param>
        /// <param name="textureString">The name of the texture if it isn't the default one</param>
        public Button(BrandedByDeath game, string text, Vector2 position, float width = 1.0f, float height = 1.0f, float opacity = 1f, float scale = 1.0f, string textureString = "UI/Button") : base(game: game, position: position, scale: scale)
        {
            this.text = text;                       //Sets the text on the button
            // size multiplies the texture dimensions in LoadButton and is the text scale in Draw;
            // e.g. width 1 with scale 0.5 gives half the texture width.
            this.size = new Vector2(width, height) * this.scale;  //Creates the button size vector
            this.textureString = textureString;     //Sets the default texture
            // Resting opacity is clamped to 0..1, e.g. 1.5 becomes 1 and -0.2 becomes 0.
            if (opacity < 0f)
            {
                //Minimum resting opacity 0%
                this.noHoverOpacity = 0;
            }
            else if (opacity > 1)
            {
                //Maximum resting opacity 100%
                this.noHoverOpacity = 1f;
            }
            else
            {
                this.noHoverOpacity = opacity;
            }
            // Must be at least 1x1, because Rectangle.Intersects never reports overlap for a
            // zero-size rectangle.
            this.mouseBox = new Rectangle { Width = 1, Height = 1 };   //Sets the mouse position rectangle to a single pixel

            // Called in the constructor so clickBox and DefaultSize are valid right after
            // construction; ControlsScreen reads DefaultSize before any LoadContent.
            this.LoadButton(); //Loads the clickbox and the rest of the button
        }

        /// <summary>
        /// Used to load the button font and position the text on it in the middle
        /// </summary>
        public override void LoadContent()
        {
            this.font = this.game.Content.Load<SpriteFont>("Fonts/WarPriest"); //Loads the default game font
            this.UpdateTextPosition(); //Repositions the text relative to the center of the button
        }

        /// <summary>
        /// Updates the position of the text relative to the center of the button
        /// </summary>
        private void UpdateTextPosition()
        {
            // Centers the text in the box; e.g. box X 100, width 200, text 80 wide at GameScale 1
            // gives 100 + 100 - 20 = 180. The integer halving of the width drops an odd pixel.
            float x = this.clickBox.X + this.clickBox.Width / 2 - this.font.MeasureString(this.text).X * this.game.GameScale / 4;
            float y = this.clickBox.Y + this.clickBox.Height / 2 - this.font.MeasureString(this.text).Y * this.game.GameScale / 4;
            this.textPosition = new Vector2(x, y);
        }

        /// <summary>
        /// Loads a new texture for the button if a new position is set. If the texture is already loaded, an update will be performed
        /// </summary>
        private void LoadButton()
        {
            // The texture loads only once; later calls just rebuild clickBox from the current
            // position.
            if (this.buttonTexture == null)
            {
                this.buttonTexture = this.game.Content.Load<Texture2D>(this.textureString);   //Loads default button texture
            }
            int width = (int)(this.buttonTexture.Width * this.size.X);   //Sets the button width relative to the sizing factor
            int height = (int)(this.buttonTexture.Height * this.size.Y); //Sets the button height relative to the sizing factor
            // The box is centered on position; e.g. a 300x100 texture at size 0.5 gives 150x50,
            // and at (480, 270) the box starts at (405, 245).
            this.clickBox = new Rectangle((int)this.position.X - width / 2, (int)this.position.Y - height / 2, width, height); //Creates and sets the button click rectangle relative to its center

        }

        /// <summary>
        /// Updates the button on a position change, as well as checks if it is clicked or hovered on by the mouse
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            if (this.positionChanged) //Performs an update if a different position is set
            {
                this.LoadButton();
                this.UpdateTextPosition();
                // Cleared only after the box and text are rebuilt, so a position set mid-frame is
                // picked up next Update.
                this.positionChanged = false;
            }

            // The previous state must be shifted out before reading the new one, or the release
            // edge below is never seen.
            this.lastMouseState = this.currentMouseState;  //Sets the last mouse state to the one of the last frame
            this.currentMouseState = Mouse.GetState();    //Sets the mouse state of the current frame

            this.mouseBox.X = this.currentMouseState.X;   //Sets the mouse cursor rectangle's x position to the one of the mouse
            this.mouseBox.Y = this.currentMouseState.Y;   //Sets the mouse cursor rectangle's y position to the one of the mouse

            if (this.mouseBox.Intersects(this.clickBox))  //Returns true if the mouse cursor intersects with the button
            {
                this.curOpacity = 1f;               //Sets the opacity of the button to 100% if hovered on

                // Fires on the frame the left button goes from pressed to released while the
                // cursor is over the box; the press may have started elsewhere. On the first
                // update lastMouseState is the default, released, so no click can fire.
                if (lastMouseState.LeftButton == ButtonState.Pressed && currentMouseState.LeftButton == ButtonState.Released)
                {
                    //Returns true if the left mouse button is clicked on the button
                    this.OnClick?.Invoke(this, new EventArgs());   //Raises the click event of the button
                }
            }
            else
            {
                this.curOpacity = this.noHoverOpacity;    //Sets the opacity to its resting value if it isn't hovered on
            }
        }

        /// <summary>
        /// Draws the button texture and the text inside of it
        /// </summary>
        /// <param name="spriteBatch">The monogame spritebatch renderer</param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            Color color = Color.White * this.curOpacity;           //Sets the button color field to contain the opacity of the button

            spriteBatch.Draw(this.buttonTexture, this.clickBox, color);    //Draws button texture on the current clickbox and with the opacity of the button

            // The text shares the texture's color, so it fades with it, and uses size.Y as its
            // scale; the depth 1f has no effect in Deferred sort mode.
            spriteBatch.DrawString(this.font, this.text, this.textPosition, color, 0, Vector2.Zero, this.size.Y, SpriteEffects.None, 1f); //Draws the text of the button
        }

        /// <summary>
        /// Resizes the button based on a scale factor according to the one from resizing the window
        /// </summary>
        /// <param name="scale">The scale factor</param>
        public override void OnResize(float scale)
        {
            // Every stored dimension is multiplied by the same factor so the text keeps its place
            // relative to the box; e.g. a factor of 2 doubles both.
            this.ResizeRectangle(ref this.clickBox, scale);             //Resizes the clickbox of the button
            this.textPosition.X *= scale;   //Resizes the text position on the x-axis according to the scale factor = relatively smaller size on screen
            this.textPosition.Y *= scale;   //Resizes the text position on the y-axis according to the scale factor = relatively smaller size on screen
            this.size.X *= scale;           //Resizes the button width according to the scale factor = relatively smaller size on screen
            this.size.Y *= scale;           //Resizes the button height according to the scale factor = relatively smaller size on screen
        }
    }
}
