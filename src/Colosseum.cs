/*
 * Runs the arena battle: Initialize places a player and a Troll, registers both as scene objects
 * and hands them to a DamageHandler. LoadContent creates the intro and loop battle theme instances
 * and registers them with the scene's sound list. Each Update lets the base scene update the
 * objects first and stops if that switched scenes. Otherwise it starts the intro once, switches to
 * the looping theme once the intro's length has passed, resolves hits, and on a won game stops all
 * sounds and loads a victory screen chosen by the player's remaining health.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace MMP1_Obnolia
{
    internal class Colosseum : GameScene
    {
        private DamageHandler damageHandler;
        private Player player;
        private Enemy enemy;
        private SoundEffect battleThemeIntro;
        private SoundEffect battleThemeLoop;
        private SoundEffectInstance themeIntroInstance;
        private SoundEffectInstance themeLoopInstance;
        private float introDuration;
        private float songStartTime;
        private bool introStarted;

        /// <summary>
        /// Creates a scene that loads the battle arena screen (Colosseum)
        /// </summary>
        /// <param name="game">An instance of the game class</param>
        public Colosseum(BrandedByDeath game) : base(game) { this.BackgroundOpacity = 1f; }

        /// <summary>
        /// Both combatants share a ground line at 77.5% of the default height and stand at 30% and
        /// 70% of the default width; with a 960x540 default this puts the player at (288, 418.5)
        /// and the enemy at (672, 418.5).
        /// </summary>
        public override void Initialize()
        {
            //Calculates the position of the player
            float playerPositionOnYAxis = this.game.DefaultHeight * 0.775f;
            float playerCenterSpawnDistance = this.game.DefaultWidth * 0.3f;

            //Calculates the position of the enemy
            float enemyCenterSpawnDistance = this.game.DefaultWidth * 0.7f;

            this.player = new Player(game, new Vector2(playerCenterSpawnDistance, playerPositionOnYAxis), 2.5f);
            this.enemy = new Troll(game, new Vector2(enemyCenterSpawnDistance, playerPositionOnYAxis), 1000, 30f, 2.5f);

            this.GameObjects.Add(this.enemy);
            this.GameObjects.Add(this.player);

            this.damageHandler = new DamageHandler(player: player, enemy: this.enemy);

            // Stops any song still playing from the previous scene, and clearing introStarted
            // makes the next Update start the battle theme.
            MediaPlayer.Stop();
            introStarted = false;

        }

        public override void LoadContent()
        {
            base.LoadContent();

            this.battleThemeIntro = game.Content.Load<SoundEffect>("Audio/boss_battle_#2_metal_opening");
            this.battleThemeLoop = game.Content.Load<SoundEffect>("Audio/boss_battle_#2_metal_loop");

            this.themeIntroInstance = this.battleThemeIntro.CreateInstance();
            this.themeLoopInstance = this.battleThemeLoop.CreateInstance();
            // Adding the instances to SoundEffects lets StopAllSoundEffects silence them when the
            // scene ends.
            SoundEffects.Add(this.themeIntroInstance);
            SoundEffects.Add(this.themeLoopInstance);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // The base update may already have loaded another scene; returning here keeps music
            // and damage logic from running for a scene that is no longer current.
            if (game.CurrentScene != this)
            {
                return;
            }
            if (!introStarted)
            {
                // The intro length and the start time are both in milliseconds of total game time,
                // so they can be compared directly below.
                introDuration = (float)battleThemeIntro.Duration.TotalMilliseconds;
                songStartTime = (float)gameTime.TotalGameTime.TotalMilliseconds;

                themeIntroInstance.Play();
                introStarted = true;
            }
            // Starte den Loop, sobald das Intro endet
            if ((float)gameTime.TotalGameTime.TotalMilliseconds - songStartTime >= introDuration)
            {
                themeLoopInstance.IsLooped = true;
                themeLoopInstance.Play();
            }

            this.damageHandler.Update();

            if (enemy.GameWon)
            {
                game.CurrentScene.StopAllSoundEffects();
                // A fill below 100 means the player took at least one hit, which chooses the first
                // victory text; only an untouched player gets the second.
                if (player.HealthBar.FillPercent < 100)
                {
                    game.LoadScene(new VictoryScreen(this.game, "UI/Victory_Text_1"));
                }
                else
                {
                    game.LoadScene(new VictoryScreen(this.game, "UI/Victory_Text_2"));
                }
            }
        }
    }
}
