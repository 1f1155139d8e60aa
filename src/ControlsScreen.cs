/*
 * Shows a full-window controls image with a single back button that returns to the title screen.
 * The scene asks for zero background opacity, so the game's own arena background fades out behind
 * it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MMP1_Obnolia
{
    internal class ControlsScreen : GameScene
    {
        private Texture2D background;
        private Rectangle backgroundPlane;

        public ControlsScreen(BrandedByDeath game) : base(game) { this.BackgroundOpacity = 0f; }

        public override void Initialize()
        {
            backgroundPlane = new Rectangle { X = 0, Y = 0 };
            float x = this.game.DefaultWidth / 2;
            Button backButton = new Button(game, "BACK", Vector2.Zero, width: 1f, height: 1f, opacity: 0.7f, scale: 0.5f);
            // Centers the button horizontally and lifts it by half its unscaled height plus 37
            // pixels from the bottom of the default resolution.
            backButton.Position = new Vector2(x, game.DefaultHeight - (backButton.DefaultSize.Y *0.5f) - 37);
            backButton.OnClick += BackButtonClick;
            this.GameObjects.Add(backButton);
        }

        public override void LoadContent()
        {
            this.background = this.game.Content.Load<Texture2D>("UI/Backgrounds/Controls_Screen");
            base.LoadContent();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            // The plane is sized to the viewport every frame so the image still fills the window
            // after a fullscreen toggle.
            backgroundPlane.Width = this.game.GraphicsDevice.Viewport.Width;
            backgroundPlane.Height = this.game.GraphicsDevice.Viewport.Height;
            spriteBatch.Draw(this.background, this.backgroundPlane, Color.White);

            // The base draw runs after the background so the button is drawn on top of it.
            base.Draw(spriteBatch);
        }

        private void BackButtonClick(object sender, EventArgs e)
        {
            this.game.LoadScene(new TitleScreen(game: this.game));
        }
    }
}
