/*
 * Checks the building blocks the jobs rely on, each against a fresh game from Play. It covers how
 * an EnergyBar sizes, colours and clamps its fill, and how the shield counter counts blocked hits
 * down and breaks. It also covers how an AnimatedSprite plays one-time sequences and falls back to
 * its earlier texture afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MMP1_Obnolia.Tests
{
    /// <summary>The rules that the jobs rest on: energy bars, the shield counter and one-time animations.</summary>
    public class RuleTests
    {
        [Fact]
        public void EnergyBarFillsFromItsOriginBlendsItsColourAndEmpties()
        {
            using BrandedByDeath game = Play.Start();
            // Half-empty bars of each origin: the fill is half the texture wide and starts at 0,
            // half or a quarter of the width for LEFT, RIGHT and CENTER; a 200-wide texture gives
            // x 0, 100 and 50.
            foreach ((EnergyBar.FillOrigin origin, int left) in new[] { (EnergyBar.FillOrigin.LEFT, 0), (EnergyBar.FillOrigin.RIGHT, 2), (EnergyBar.FillOrigin.CENTER, 1) })
            {
                EnergyBar bar = new EnergyBar(game, Color.White, Color.Black, "UI/Player_HealthBar", Vector2.Zero, origin);
                bar.LoadContent();
                bar.ReduceFill(50);
                bar.Update(new GameTime());
                int half = bar.Texture.Width / 2;
                Assert.Equal(new Rectangle(left * half / 2, 0, half, bar.Texture.Height), Play.Get<Rectangle>(bar, "fillRectangle"));
                // At half fill the colour lies halfway between white, the full colour, and black,
                // the empty colour.
                Assert.Equal(new Color(127, 127, 127), Play.Get<Color>(bar, "color"));
            }

            EnergyBar stamina = new EnergyBar(game, Color.Yellow, "UI/Player_StaminaBar", Vector2.Zero, EnergyBar.FillOrigin.CENTER);
            // Changes beyond 100 clamp the fill to 0 or 100, and IsEmpty follows the fill.
            stamina.ReduceFill(150);
            Assert.Equal(0, stamina.FillPercent);
            Assert.True(stamina.IsEmpty);
            stamina.IncreaseFill(150);
            Assert.Equal(100, stamina.FillPercent);
            Assert.False(stamina.IsEmpty);
        }

        [Fact]
        public void BlockedHitsCountTheShieldDownInRomanNumeralsToASlashAndThenTheShieldBreaks()
        {
            using BrandedByDeath game = Play.StartBattle();
            Player player = game.Find<Player>();
            ShieldCounter shield = Play.Get<ShieldCounter>(player, "shieldCounter");

            // Holding the right mouse button raises the shield. Each 30-damage hit behind it moves
            // X down one numeral without costing health. The tenth leaves a slash and breaks the
            // shield, after which the knight idles shieldless.
            Play.Pointer("mousedown 3");
            game.Frames(2);
            Assert.Equal(1f, shield.Opacity);
            foreach (string numeral in new[] { "IX", "VIII", "VII", "VI", "V", "IV", "III", "II", "I", "/" })
            {
                Assert.False(shield.CounterAtZero);
                player.TakeDamage(30);
                Assert.Equal(numeral, Play.Get<string>(shield, "text"));
            }
            Play.Pointer("mouseup 3");

            Assert.True(shield.CounterAtZero);
            Assert.Equal(100, player.HealthBar.FillPercent);
            Assert.Same(game.Content.Load<Texture2D>("Sprites/Knight/Knight_Idle_Shieldless"), Play.Get<Texture2D>(player, "idleTexture"));
        }

        [Fact]
        public void OneTimeSequenceIsInterruptedOnlyByForceAndReturnsToTheTextureBeforeItForwardAndReversed()
        {
            using BrandedByDeath game = Play.Start();
            Texture2D idle = game.Content.Load<Texture2D>("Sprites/Knight/Knight_Idle");
            Texture2D roll = game.Content.Load<Texture2D>("Sprites/Knight/Knight_Roll");
            Texture2D death = game.Content.Load<Texture2D>("Sprites/Knight/Knight_Death");
            foreach (bool reversed in new[] { false, true })
            {
                AnimatedSprite sprite = new AnimatedSprite(idle, 15) { IsReversed = reversed };
                // ChangeTexture cannot cut into a one-time roll. When the roll ends, the sprite
                // returns to its earlier texture and frame count, in either direction.
                sprite.PlayOnce(roll, 11);
                sprite.ChangeTexture(idle, 15);
                Assert.Same(roll, sprite.Texture);

                PlayToTheEnd(sprite);
                Assert.False(sprite.SequencePlaying);
                Assert.Same(idle, sprite.Texture);
                Assert.Equal(15, sprite.Frames);

                sprite.PlayOnce(roll, 11);
                // Passing true forces the death sequence over the roll, yet it still ends on idle,
                // the texture from before the roll.
                sprite.PlayOnce(death, 12, true);
                Assert.Same(death, sprite.Texture);
                PlayToTheEnd(sprite);
                Assert.Same(idle, sprite.Texture);
            }

            // Stops as soon as the sequence ends, or after at most 100 updates.
            static void PlayToTheEnd(AnimatedSprite sprite)
            {
                for (int update = 0; update < 100 && sprite.SequencePlaying; update++)
                {
                    sprite.Update();
                }
            }
        }
    }
}
