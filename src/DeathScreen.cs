using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Class that initializes and allows to restart the previous battle
    /// </summary>
    class DeathScreen : GameScene
    {
        /// <summary>
        /// Stores the scene's type, not the instance, so a retry builds a fresh scene. The
        /// constructor must run while the failed scene is still CurrentScene, or this would capture
        /// the wrong type.
        /// </summary>
        private readonly Type previousScene;
        private Song deathScreenBGM;

        /// <summary>
        /// Initializes the DeathScreen Scene with the previously loaded scene as well as gives the ability to restart the previous scene
        /// </summary>
        /// <param name="game">An instance of the game class</param>
        public DeathScreen(BrandedByDeath game) : base(game)
        {
            //Assigns the scene before the death screen was loaded
            this.previousScene = game.CurrentScene.GetType();
            this.BackgroundOpacity = 0.3f;
        }

        public override void Initialize()
        {
            float centerX = game.DefaultWidth / 2f;
            Button menuButton = new Button(game, "MAIN MENU", new Vector2(centerX, game.DefaultHeight - 100), opacity: 0.7f, scale: 0.5f);
            // Puts "TRY AGAIN" one button height plus a 10 px gap above "MAIN MENU".
            float startButtonPositionY = game.DefaultHeight - (menuButton.DefaultSize.Y + 10)  - 100;
            Button resetButton = new Button(game, "TRY AGAIN", new Vector2(centerX, startButtonPositionY), opacity: 0.7f, scale: 0.5f);
            resetButton.OnClick += RestartButtonClick;
            menuButton.OnClick += MenuButtonClick;
            this.GameObjects.Add(new StaticInterfaceElement(this.game, new Vector2(game.DefaultWidth / 2, game.DefaultHeight / 2), "UI/Death_Text", fadeInSpeed: 0.02f, scale: 0.5f));
            this.GameObjects.Add(resetButton);
            this.GameObjects.Add(menuButton);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            this.deathScreenBGM = this.game.Content.Load<Song>("Audio/At_What_Cost");

            MediaPlayer.Play(this.deathScreenBGM);
            // The death song plays once and is not repeated.
            MediaPlayer.IsRepeating = false;
        }

        private void RestartButtonClick(object sender, EventArgs e)
        {
            MediaPlayer.Stop();
            // Requires a public constructor that takes only the game, as Colosseum has. Otherwise
            // Activator throws.
            this.game.LoadScene((GameScene)Activator.CreateInstance(previousScene, game));
        }

        private void MenuButtonClick(object sender, EventArgs e)
        {
            MediaPlayer.Stop();
            this.game.LoadScene(new TitleScreen(game: this.game));
        }
    }
}
