/*
 * Plays each job of the game end to end through the helpers in Play. Every test starts a fresh
 * BrandedByDeath and reaches a scene by invoking button click handlers or running frames. It holds
 * keys and mouse buttons as a player would, then checks scenes, songs, sound states and private
 * fields read by reflection. FramesUntil runs one frame at a time until a condition holds and
 * fails after 900 frames, so timing-dependent steps wait for the game instead of counting frames.
 * Tests run one at a time, since they share the keyboard, pointer, media player, PATH and working
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace MMP1_Obnolia.Tests
{
    /// <summary>One test for each job in JOBS.md, through the real game.</summary>
    public class JobTests
    {
        [Fact]
        public void StartOpensTheTitleScreenWithItsButtonsLogoAndSong()
        {
            using BrandedByDeath game = Play.Start();

            Assert.IsType<TitleScreen>(game.CurrentScene);
            // The buttons must appear in exactly this order in the scene's object list; "?" is the
            // one that opens the controls screen.
            Assert.Equal(new[] { "PLAY", "OPTIONS", "CREDITS", "EXIT", "?" }, game.CurrentScene.GameObjects.OfType<Button>().Select(b => b.Text));
            Assert.Single(game.CurrentScene.GameObjects.OfType<GameLogo>());
            Assert.Equal(0.3f, game.CurrentScene.BackgroundOpacity);
            // Play.Start stops the media player first, so an active, playing song here was started
            // by the title screen itself.
            Assert.Same(game.Content.Load<Song>("Audio/Death_Is_Just_Another_Path"), MediaPlayer.Queue.ActiveSong);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void PlayStartsTheBattleWithBothFightersAndTheThemeIntroThenItsLoop()
        {
            using BrandedByDeath game = Play.StartBattle();
            Colosseum battle = Assert.IsType<Colosseum>(game.CurrentScene);

            // Both fighters begin at full health, and the knight's shield counter starts at X.
            Assert.Equal(100, game.Find<Player>().HealthBar.FillPercent);
            Assert.Equal(100, Play.Get<EnergyBar>(game.Find<Troll>(), "healthBar").FillPercent);
            Assert.Equal("X", Play.Get<string>(Play.Get<ShieldCounter>(game.Find<Player>(), "shieldCounter"), "text"));
            // Sound 0 is the theme's intro and sound 1 its loop, which must stay stopped at first
            // and then start, looped, later on.
            Assert.Equal(SoundState.Playing, battle.SoundEffects[0].State);
            Assert.Equal(SoundState.Stopped, battle.SoundEffects[1].State);
            game.FramesUntil(() => battle.SoundEffects[1].State == SoundState.Playing);
            Assert.True(battle.SoundEffects[1].IsLooped);
        }

        [Fact]
        public void KnightRollsWithoutHitboxRegainsStaminaRunsAndLandsChainedAttacks()
        {
            using BrandedByDeath game = Play.StartBattle();
            Player player = game.Find<Player>();
            Troll troll = game.Find<Troll>();
            EnergyBar stamina = Play.Get<EnergyBar>(player, "staminaBar");
            AnimatedSprite animation = Play.Get<AnimatedSprite>(player, "playerAnimation");

            // D and Space are held for a single frame to start a roll to the right, then released
            // so only that frame's input counts.
            Play.Keys(Keys.D, Keys.Space);
            game.RunOneFrame();
            Play.Keys();
            // Mid-roll the knight has no hitbox and the roll has cost 30 of 100 stamina, leaving
            // 70; the waits below fail if the hitbox never returns or stamina never regrows.
            Assert.Equal(Rectangle.Empty, player.Hitbox);
            Assert.Equal(70, stamina.FillPercent);
            game.FramesUntil(() => player.Hitbox != Rectangle.Empty);
            game.FramesUntil(() => stamina.FillPercent > 70);

            // Holding D runs the knight right until it is less than 30 units short of the troll,
            // close enough to land attacks.
            Play.Keys(Keys.D);
            game.FramesUntil(() => troll.Position.X - player.Position.X < 30);
            Play.Keys();
            for (int attack = 0; attack < 2; attack++)
            {
                // Each click waits for the previous attack's hitbox to clear; the texture after
                // click n must be attackTexture[n], so the second click chains into the second
                // attack.
                game.FramesUntil(() => player.AttackHitbox == Rectangle.Empty);
                Play.Pointer("mousedown 1");
                game.RunOneFrame();
                Play.Pointer("mouseup 1");
                Assert.Same(Play.Get<Texture2D[]>(player, "attackTexture")[attack], animation.Texture);
            }
            // Together the two attacks bring the troll from 100 to 98.
            Assert.Equal(98, Play.Get<EnergyBar>(troll, "healthBar").FillPercent);
        }

        [Fact]
        public void TrollWalksUpHitsOncePerSwingBacksOffStaggersWhenHitAndDiesEvenMidSwing()
        {
            using BrandedByDeath game = Play.StartBattle();
            Player player = game.Find<Player>();
            Troll troll = game.Find<Troll>();
            float start = troll.Position.X;

            // The troll must have walked left toward the knight before its first swing puts out a
            // hitbox.
            game.FramesUntil(() => troll.AttackHitbox != Rectangle.Empty);
            Assert.True(troll.Position.X < start);
            game.FramesUntil(() => troll.AttackHitbox == Rectangle.Empty);
            // However many frames the hitbox stays out, the knight loses only 30 of 100 health,
            // one hit per swing.
            Assert.Equal(70, player.HealthBar.FillPercent);
            float struck = troll.Position.X;
            // After striking, the troll backs off to the right.
            game.FramesUntil(() => troll.Position.X > struck);

            // The hurt texture is checked with no frame run in between, so TakeDamage itself
            // switches the animation.
            troll.TakeDamage(player.AttackDamage);
            Assert.Same(Play.Get<Texture2D>(troll, "takeDamageTexture"), Play.Get<AnimatedSprite>(troll, "trollAnimation").Texture);

            // Killing the troll while its swing is out must still lead to the victory screen.
            game.FramesUntil(() => troll.AttackHitbox != Rectangle.Empty);
            troll.TakeDamage(1000);
            game.FramesUntil(() => game.CurrentScene is VictoryScreen);
        }

        [Theory]
        [InlineData(false, "UI/Victory_Text_2")]
        [InlineData(true, "UI/Victory_Text_1")]
        public void TrollDeathLoadsTheVictoryScreenWhoseMainMenuReturnsToTheTitle(bool hurt, string victoryText)
        {
            using BrandedByDeath game = Play.StartBattle();
            // A hit of 10 is enough to pick the other text: an unhurt knight gets Victory_Text_2,
            // a hurt one Victory_Text_1.
            if (hurt)
            {
                game.Find<Player>().TakeDamage(10);
            }

            game.Find<Troll>().TakeDamage(1000);
            game.FramesUntil(() => game.CurrentScene is VictoryScreen);
            Assert.Equal(victoryText, Play.Get<string>(game.CurrentScene, "victoryTextPath"));
            Assert.Same(game.Content.Load<Song>("Audio/Cant_Stop_Winning"), MediaPlayer.Queue.ActiveSong);

            // Click invokes the button's OnClick handler directly, so the scene changes without a
            // frame being run.
            game.Click("MAIN MENU");
            Assert.IsType<TitleScreen>(game.CurrentScene);
        }

        [Fact]
        public void KnightDeathPastTheIntroSilencesTheBattleAndTheDeathScreenOffersTryAgainAndMainMenu()
        {
            using BrandedByDeath game = Play.StartBattle();
            Colosseum battle = (Colosseum)game.CurrentScene;
            // Dying only after the loop has started shows that the loop, and not just the intro,
            // gets stopped.
            game.FramesUntil(() => battle.SoundEffects[1].State == SoundState.Playing);

            game.Find<Player>().TakeDamage(100);
            game.FramesUntil(() => game.CurrentScene is DeathScreen);
            // Three frames into the death screen, the interface element's opacity must lie
            // strictly between 0.01 and 0.99, neither hidden nor fully shown.
            game.Frames(3);
            Assert.All(battle.SoundEffects, sound => Assert.Equal(SoundState.Stopped, sound.State));
            Assert.Same(game.Content.Load<Song>("Audio/At_What_Cost"), MediaPlayer.Queue.ActiveSong);
            float opacity = Play.Get<float>(game.Find<StaticInterfaceElement>(), "opacity");
            Assert.InRange(opacity, 0.01f, 0.99f);

            game.Click("TRY AGAIN");
            // TRY AGAIN must build a new Colosseum instead of reusing the old one; a second death
            // then checks MAIN MENU.
            Assert.NotSame(battle, Assert.IsType<Colosseum>(game.CurrentScene));
            game.RunOneFrame();
            game.Find<Player>().TakeDamage(100);
            game.FramesUntil(() => game.CurrentScene is DeathScreen);
            game.Click("MAIN MENU");
            Assert.IsType<TitleScreen>(game.CurrentScene);
        }

        [Fact]
        public void OptionsSliderSetsTheVolumeAndTheWindowModeButtonTogglesAndRescales()
        {
            using BrandedByDeath game = Play.Start();
            game.Click("OPTIONS");
            Assert.IsType<OptionScreen>(game.CurrentScene);
            VolumeController volume = game.Find<VolumeController>();
            Rectangle bar = Play.Get<Rectangle>(volume, "volumeBarRectangle");
            Rectangle knob = Play.Get<Rectangle>(volume, "volumeRegulatorRectangle");

            // The drag goes through the X server: the pointer is placed on the knob, pressed,
            // moved to the bar's centre at the same height and released, with frames between steps
            // so press, drag and release are seen separately.
            Mouse.SetPosition(knob.Center.X, knob.Center.Y);
            Play.Pointer("mousedown 1");
            game.Frames(2);
            Mouse.SetPosition(bar.Center.X, knob.Center.Y);
            game.Frames(2);
            Play.Pointer("mouseup 1");
            game.Frames(2);
            Assert.InRange(game.VolumePercent, 49, 51);
            // The percentage drives MediaPlayer.Volume on a 0 to 1 scale (50 gives 0.5), and the
            // label is the number plus a percent sign.
            Assert.Equal(game.VolumePercent / 100f, MediaPlayer.Volume);
            Assert.Equal(game.VolumePercent + "%", Play.Get<string>(volume, "percentageString"));

            Button back = game.Button("BACK");
            // The back button's click box doubles in width in fullscreen and returns to its
            // windowed width afterwards, with GameScale back at 1.
            int width = Play.Get<Rectangle>(back, "clickBox").Width;
            game.Click("FULLSCREEN");
            Assert.True(game.IsFullscreen);
            Assert.Equal(2 * width, Play.Get<Rectangle>(back, "clickBox").Width);
            game.Click("WINDOWED");
            Assert.False(game.IsFullscreen);
            Assert.Equal(width, Play.Get<Rectangle>(back, "clickBox").Width);
            Assert.Equal(1f, game.GameScale);

            game.Click("BACK");
            Assert.IsType<TitleScreen>(game.CurrentScene);
        }

        [Fact]
        public void CreditsReplacesCreditsTxtWithAReadOnlyCopyOfTheCreditsAndOpensIt()
        {
            // A read-only Credits.txt holding other text must still be replaced, and the new file
            // left read-only.
            File.WriteAllText("Credits.txt", "an old file");
            File.SetAttributes("Credits.txt", FileAttributes.ReadOnly);
            using BrandedByDeath game = Play.Start();
            // A temporary xdg-open script, put first on PATH, writes the argument it gets to the
            // file opened; PATH is restored right after the click.
            string opener = Directory.CreateTempSubdirectory().FullName, opened = Path.Combine(opener, "opened");
            File.WriteAllText(Path.Combine(opener, "xdg-open"), $"#!/bin/sh\necho \"$1\" > {opened}\n");
            File.SetUnixFileMode(Path.Combine(opener, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", opener + ":" + path);

            game.Click("CREDITS");
            Environment.SetEnvironmentVariable("PATH", path);
            Assert.Equal(new Credits().ToString(), File.ReadAllText("Credits.txt"));
            Assert.True(File.GetAttributes("Credits.txt").HasFlag(FileAttributes.ReadOnly));
            // Frames are run until the script has recorded Credits.txt, allowing the opener to run
            // after the click returns.
            game.FramesUntil(() => File.Exists(opened) && File.ReadAllText(opened) == "Credits.txt\n");
        }

        [Fact]
        public void ControlsButtonShowsTheControlsPictureAndBackReturnsToTheTitle()
        {
            using BrandedByDeath game = Play.Start();
            game.Click("?");
            Assert.IsType<ControlsScreen>(game.CurrentScene);
            Assert.NotNull(Play.Get<Texture2D>(game.CurrentScene, "background"));

            game.RunOneFrame();
            game.Click("BACK");
            Assert.IsType<TitleScreen>(game.CurrentScene);
        }

        [Fact]
        public void ExitButtonAndEscapeKeyCloseTheGame()
        {
            // Each way of closing gets its own fresh game; clicking EXIT and holding Escape must
            // each raise Exiting within the next frame.
            foreach (Action<BrandedByDeath> close in new Action<BrandedByDeath>[] { game => game.Click("EXIT"), game => Play.Keys(Keys.Escape) })
            {
                using BrandedByDeath game = Play.Start();
                bool exiting = false;
                game.Exiting += (sender, e) => exiting = true;
                close(game);
                game.RunOneFrame();
                Assert.True(exiting);
            }
        }
    }
}
