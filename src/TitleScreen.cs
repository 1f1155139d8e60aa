/*
 * Builds the main menu: a logo, four buttons stacked below the screen centre and a small help
 * button. Each click handler either switches scene through game.LoadScene or exits, and the layout
 * uses the game's default width and height. LoadContent starts the looping title music only when
 * nothing is playing, and the play handler stops it before loading the arena scene. The credits
 * handler writes a text file from a Credits object and hands it to the operating system to open.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace MMP1_Obnolia
{
    /// <summary>
    /// The title screen handler.
    /// </summary>
    internal class TitleScreen : GameScene
    {
        //Audio.
        private Song titleScreenBGM;

        private Button exitButton;

        public TitleScreen(BrandedByDeath game) : base(game)
        {
            BackgroundOpacity = 0.3f;
        }
        public override void Initialize()
        {
            float buttonHorizontalCenter = game.DefaultWidth / 2, buttonVerticalCenter = game.DefaultHeight / 2;

            // Rows are spaced by the play button's default height, truncated to an int, plus 10,
            // and start at the vertical centre; the logo goes halfway between the top and that
            // centre.
            Button playButton = new Button(game, "PLAY", new Vector2(buttonHorizontalCenter,
                buttonVerticalCenter), 0.5f, 0.5f, 0.7f, 1f, "UI/Button"),
                optionsButton = new Button(game, "OPTIONS", new Vector2(buttonHorizontalCenter,
                buttonVerticalCenter + (int)playButton.DefaultSize.Y + 10), 1f, 1f, 0.7f, 0.5f, "UI/Button"),
                creditsButton = new Button(game, "CREDITS", new Vector2(buttonHorizontalCenter,
                buttonVerticalCenter + ((int)playButton.DefaultSize.Y + 10) * 2), 1f, 1f, 0.7f, 0.5f, "UI/Button");

            // Y of the fourth row, shared by the exit button and the help button so that they line
            // up.
            float lastRowY = buttonVerticalCenter + ((int)playButton.DefaultSize.Y + 10) * 3;

            exitButton = new Button(game, "EXIT", new Vector2(buttonHorizontalCenter,
                lastRowY), 1f, 1f, 0.7f, 0.5f, "UI/Button");

            // The help button's X is as far from the right edge as its row is from the bottom
            // edge.
            Button controlsButton = new Button(game, "?", new Vector2(game.DefaultWidth - (game.DefaultHeight - lastRowY),
                lastRowY), 1f, 1f, 0.7f, 0.5f, "UI/Button_Small");

            playButton.OnClick += PlayButtonClick;
            optionsButton.OnClick += OptionsButtonClick;
            creditsButton.OnClick += CreditsButtonClick;
            exitButton.OnClick += ExitButtonClick;
            controlsButton.OnClick += ControlsButtonClick;

            GameObjects.Add(new GameLogo(game, new Vector2(buttonHorizontalCenter, buttonVerticalCenter / 2), 0.5f));
            GameObjects.Add(playButton);
            GameObjects.Add(optionsButton);
            GameObjects.Add(creditsButton);
            GameObjects.Add(exitButton);
            GameObjects.Add(controlsButton);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            titleScreenBGM = game.Content.Load<Song>("Audio/Death_Is_Just_Another_Path");
            // Checking the state keeps a song that is already playing running without a restart
            // when this scene is reloaded; scenes that stopped the player get the title song
            // started again here.
            if(MediaPlayer.State == MediaState.Stopped)
            {
                MediaPlayer.Play(titleScreenBGM);
                MediaPlayer.IsRepeating = true;
            }
        }
        /// <summary>
        /// Starts the game.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlayButtonClick(object sender, EventArgs e)
        {
            MediaPlayer.Stop();
            game.LoadScene(new Colosseum(game));
        }

        /// <summary>
        /// Opens the options menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptionsButtonClick(object sender, EventArgs e)
        {
            game.LoadScene(new OptionScreen(game));
        }

        private void CreditsButtonClick(object sender, EventArgs e)
        {
            // An earlier click left the file read-only and hidden, and File.Delete refuses
            // read-only files, so the attributes are reset before deleting.
            if (File.Exists("Credits.txt"))
            {
                File.SetAttributes("Credits.txt", FileAttributes.Normal);
                File.Delete("Credits.txt");
            }

            using (FileStream fs = File.Create("Credits.txt"))
            {
                Credits content = new Credits();
                byte[] note = new UTF8Encoding(true).GetBytes(content.ToString());
                fs.Write(note);
                // The file is marked read-only and hidden right after writing, while the stream is
                // still open.
                File.SetAttributes("Credits.txt", FileAttributes.Hidden | FileAttributes.ReadOnly);
            }

            ProcessStartInfo psInfo = new ProcessStartInfo();
            psInfo.FileName = "Credits.txt";
            // Shell execution lets the operating system open the text file with its associated
            // program instead of trying to run it as an executable.
            psInfo.UseShellExecute = true;

            Process.Start(psInfo);
        }

        /// <summary>
        /// Closes the game.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitButtonClick(object sender, EventArgs e)
        {
            game.Exit();
        }

        private void ControlsButtonClick(object sender, EventArgs e)
        {
            game.LoadScene(new ControlsScreen(game));
        }

    }
}
