/*
 * Shows a victory image that fades in at the centre, plays the victory song and offers a button
 * back to the title screen. The caller supplies the image path.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using System;

namespace MMP1_Obnolia
{
    /// <summary>
    /// A scene for the victory screen, which is shown once the player defeats all the bosses.
    /// </summary>
    internal class VictoryScreen : GameScene
    {

        //Audio.
        private Song victoryScreenBGM;

        //String.
        private readonly string victoryTextPath;
        public VictoryScreen(BrandedByDeath game, string victoryTextPath) : base(game)
        {
            BackgroundOpacity = 0.3f;
            this.victoryTextPath = victoryTextPath;
        }

        public override void Initialize()
        {
            float buttonHorizontalCenter = game.DefaultWidth / 2f;

            Button backToMainMenuButton = new Button(game, "MAIN MENU", new Vector2(buttonHorizontalCenter,
                game.DefaultHeight - 180), 1f, 1f, 0.7f, 0.5f, "UI/Button");

            backToMainMenuButton.OnClick += MenuButtonClick;

            // A fade step of 0.02 per update makes the image fully visible after about 50 updates.
            GameObjects.Add(new StaticInterfaceElement(game, new Vector2(game.DefaultWidth / 2, game.DefaultHeight / 2), victoryTextPath, 0.02f, 0.5f));
            GameObjects.Add(backToMainMenuButton);
        }
        public override void LoadContent()
        {
            base.LoadContent();
            victoryScreenBGM = game.Content.Load<Song>("Audio/Cant_Stop_Winning");

            // Played without checking the player's state, so it replaces whatever song was
            // running.
            MediaPlayer.Play(victoryScreenBGM);
        }

        private void MenuButtonClick(object sender, EventArgs e)
        {
            // Stopping here lets TitleScreen.LoadContent, which starts its song only when the
            // player is stopped, begin the title music again.
            MediaPlayer.Stop();
            game.LoadScene(new TitleScreen(game));
        }
    }
}
