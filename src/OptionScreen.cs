/*
 * Builds the options menu around the centre of the default resolution: a logo, a volume
 * controller, a window-mode button and a back button, with BackgroundOpacity set to zero. Button
 * clicks reach handlers that toggle fullscreen and relabel the button, or replace the scene with a
 * new TitleScreen.
 */
using System;
using Microsoft.Xna.Framework;

namespace MMP1_Obnolia
{
    internal class OptionScreen : GameScene
    {
        private Button windowModeButton;
        private string windowModeButtonText;

        public OptionScreen(BrandedByDeath game) : base(game)
        {
            BackgroundOpacity = 0f;
        }

        public override void Initialize()
        {
            float centerHorizontal = game.DefaultWidth / 2;
            float centerVertical = game.DefaultHeight / 2;
            // The lower centre is three quarters of the height, and the volume controller sits at
            // (3 × centre + lower) / 4. With height 720, centre 360 and lower 540 give 405.
            float centerVerticalLower = centerVertical * 1.5f;

            windowModeButtonText = "FULLSCREEN";
            windowModeButton = new Button(game, windowModeButtonText, new Vector2(centerHorizontal, centerVerticalLower), 0.625f, 0.5f, 0.7f, 1f, "UI/Button");
            // Placed one default button height plus 10 below the window-mode button.
            Button backButton = new Button(game, "BACK", new Vector2(centerHorizontal, centerVerticalLower + windowModeButton.DefaultSize.Y + 10), 0.625f, 0.5f, 0.7f, 1f, "UI/Button");

            windowModeButton.OnClick += WindowModeButtonClick;
            backButton.OnClick += BackButtonClick;

            GameObjects.Add(new GameLogo(game, new Vector2(centerHorizontal, centerVertical / 2), 0.5f));
            GameObjects.Add(new VolumeController(game, new Vector2(centerHorizontal, (3 * centerVertical + centerVerticalLower) / 4), 0.5f));
            GameObjects.Add(windowModeButton);
            GameObjects.Add(backButton);
        }

        private void WindowModeButtonClick(object sender, EventArgs e)
        {
            // The label is read from IsFullscreen after toggling, so it names the mode the next
            // click switches to.
            game.ToggleFullscreen();

            // if the current window mode is fullscreen
            if (game.IsFullscreen)
            {
                windowModeButton.Text = "WINDOWED";
            }
            else
            {
                windowModeButton.Text = "FULLSCREEN";
            }
        }

        private void BackButtonClick(object sender, EventArgs e)
        {
            game.LoadScene(new TitleScreen(game));
        }
    }
}
