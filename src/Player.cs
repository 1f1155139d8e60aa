/*
 * Drives the knight. Each Update polls keyboard and mouse and runs the action handlers in a fixed
 * order, then regenerates stamina and advances a single AnimatedSprite. Which action may start is
 * decided by ActionIsAllowed from curAction, actionCounter and whether a play-once sequence is
 * still running. The player owns a health bar, a stamina bar and a shield counter: it loads, draws
 * and resizes all three and updates the two bars. TakeDamage is the entry point for hits: a facing
 * block spends shield charges, otherwise health drops and may start the death animation, after
 * which Update loads DeathScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace MMP1_Obnolia
{
    internal class Player : GameObject, ICombatant
    {
        #region Global variables

        // enum for the player movement mode
        private enum PlayerAction
        {
            IDLE,
            RUN,
            ROLL,
            BLOCK,
            ATTACK,
            DEATH
        }

        /// <summary>
        /// Returns curHitbox, not hitbox, so it is Rectangle.Empty for as long as a roll lasts.
        /// </summary>
        public Rectangle Hitbox
        {
            get
            {
                return curHitbox;
            }
        }
        /// <summary>
        /// Set when an attack starts. It is cleared only when Attack runs while allowed and sees no
        /// new click, so it persists during the attack animation.
        /// </summary>
        public Rectangle AttackHitbox
        {
            get
            {
                return attackHitbox;
            }
        }
        public float AttackDamage
        {
            get;
        }
        public EnergyBar HealthBar
        {
            get;
        }

        // default size of the player hitbox
        private Rectangle hitbox;
        // current size of the player hitbox; is different during actions
        private Rectangle curHitbox;
        // hitbox of the player attacks
        private Rectangle attackHitbox;

        // Current playeranimation
        private AnimatedSprite playerAnimation;

        private Texture2D idleTexture;
        private Texture2D runTexture;
        private Texture2D rollTexture;
        private Texture2D blockTexture;
        /// <summary>
        /// Indexed by attackCounter (0 to 2), in step with ATTACK_FRAMES.
        /// </summary>
        private readonly Texture2D[] attackTexture;
        private Texture2D deathTexture;

        private readonly EnergyBar staminaBar;
        private readonly ShieldCounter shieldCounter;

        private readonly float maxHealth;
        private float curHealth;
        private readonly float maxStamina;
        private float curStamina;

        private readonly float staminaRegen;
        private readonly float rollCost;
        private bool shieldBroke;

        private Vector2 playerSize;
        private Vector2 attackSize;

        // current attack amount of the active attack chain
        private int attackCounter;

        // how many Keys are being pressed during one Update cycle
        private int actionCounter;

        // animation frames of each action
        private const int IDLE_FRAMES = 15;
        private const int RUN_FRAMES = 8;
        private const int ROLL_FRAMES = 11;
        private const int BLOCK_FRAMES = 7;
        private readonly int[] ATTACK_FRAMES;
        /// <summary>
        /// Length of the attack chain. Attack advances attackCounter only while it is below 2, so
        /// indices stay within these arrays.
        /// </summary>
        private const int NUM_OF_ATTACKS = 3;
        /// <summary>
        /// Time frame in seconds between two consecutive attacks
        /// </summary>
        private const float SECS_BETWEEN_ATTACKS = 0.5f;
        private const int DEATH_FRAMES = 12;

        // current action of the player
        private PlayerAction curAction;

        // speeds of the player actions
        private Dictionary<PlayerAction, float> animationSpeeds;

        // runspeed changes while the player moves, rollspeed is fixed.
        // Moving speeds right direction is positive, left negative
        private float curSpeed;
        private float runSpeed;
        private float rollSpeed;

        // mouse state to detect a button press instead of a button hold
        private MouseState currentMouseState;
        /// <summary>
        /// Receives currentMouseState before the new poll, so the two states span consecutive
        /// updates and Attack can detect a fresh press.
        /// </summary>
        private MouseState lastMouseState;

        // last time an attack was performed
        private double lastAttackTime;

        /// <summary>
        /// Drives sprite mirroring, the side on which the attack hitbox appears, and which side a
        /// block protects.
        /// </summary>
        private bool lookingLeft;

        // the player's target
        private Enemy enemy;

        #endregion Global variables

        public Player(BrandedByDeath game, Vector2 position, float scale = 1f) : base(game, position, scale)
        {
            // Speeds are pixels per millisecond and use this.scale, which already includes
            // GameScale. At an overall scale of 1, running covers 0.1 px/ms, or 100 px per second.
            runSpeed = 0.1f * this.scale;
            rollSpeed = 0.15f * this.scale;
            curAction = PlayerAction.IDLE;
            lookingLeft = false;

            // The fill colour blends from LightGreen at full health to OrangeRed at empty. The
            // position is in default coordinates.
            HealthBar = new EnergyBar(this.game, Color.LightGreen, Color.OrangeRed, "UI/Player_HealthBar", new Vector2(this.game.DefaultWidth / 2, 50), EnergyBar.FillOrigin.CENTER, 0.5f, 1f, 0.7f);
            staminaBar = new EnergyBar(this.game, Color.Yellow, "UI/Player_StaminaBar", Vector2.Zero, EnergyBar.FillOrigin.CENTER, 0.5f, 1f, 0.7f);
            // Stacks the stamina bar directly under the health bar. It adds half of each scaled
            // texture height to the health bar's scaled centre, then divides by GameScale because
            // the setter multiplies again. The Texture getter loads the texture lazily, so content
            // must be loadable during construction.
            staminaBar.Position = new Vector2(this.game.DefaultWidth / 2, (HealthBar.Position.Y + HealthBar.Texture.Height * HealthBar.Scale / 2f + staminaBar.Texture.Height * staminaBar.Scale / 2f) / this.game.GameScale);
            // Placed at the health bar's centre, unscaled for the same reason.
            shieldCounter = new ShieldCounter(this.game, HealthBar.Position / this.game.GameScale, 10, 0.5f, 0.6f);
            attackTexture = new Texture2D[NUM_OF_ATTACKS];
            ATTACK_FRAMES = new int[NUM_OF_ATTACKS] { 5, 5, 7 };
            attackCounter = 0;

            // changes the position so that the "standing point" of the player is where he was initially placed
            playerSize = new Vector2(16 * this.scale, 30 * this.scale);
            // Moves position up by half the sprite height so that the point passed in becomes the
            // feet. At scale 2 the height is 60 and y rises by 30.
            this.position.Y -= playerSize.Y / 2;

            // Centred on the adjusted position, so its bottom edge lies at the y value originally
            // passed in.
            hitbox = new Rectangle((int)(this.position.X - playerSize.X / 2), (int)(this.position.Y - playerSize.Y / 2), (int)playerSize.X, (int)playerSize.Y);
            curHitbox = hitbox;
            // 1.5 times the body width and half its height; a 16×30 hitbox gives a 24×15 attack
            // area.
            attackSize = new Vector2(hitbox.Width * 1.5f, hitbox.Height / 2f);

            AttackDamage = 10;

            maxHealth = 100;
            curHealth = maxHealth;
            maxStamina = 100;
            curStamina = maxStamina;
            staminaRegen = 10;
            shieldBroke = false;

            rollCost = 30;

            InitializeAnimationSpeeds();
        }

        /// <summary>
        /// playerAnimation is created here, so Update, Draw and OnResize need LoadContent to have
        /// run first.
        /// </summary>
        public override void LoadContent()
        {
            string path = "Sprites/Knight/";

            idleTexture = game.Content.Load<Texture2D>(path + "Knight_Idle");
            runTexture = game.Content.Load<Texture2D>(path + "Knight_Run");
            rollTexture = game.Content.Load<Texture2D>(path + "Knight_Roll");
            blockTexture = game.Content.Load<Texture2D>(path + "Knight_Shield");
            attackTexture[0] = game.Content.Load<Texture2D>(path + "Knight_Attack1");
            attackTexture[1] = game.Content.Load<Texture2D>(path + "Knight_Attack2");
            attackTexture[2] = game.Content.Load<Texture2D>(path + "Knight_Attack3");
            deathTexture = game.Content.Load<Texture2D>(path + "Knight_Death");

            playerAnimation = new AnimatedSprite(idleTexture, IDLE_FRAMES, animationSpeeds[PlayerAction.IDLE], scale);

            HealthBar.LoadContent();
            staminaBar.LoadContent();
            shieldCounter.LoadContent();
        }

        private void InitializeAnimationSpeeds()
        {
            // Update reads this table with curAction every frame, so each PlayerAction needs an
            // entry or the indexer throws KeyNotFoundException.
            animationSpeeds = new Dictionary<PlayerAction, float>()
            {
                { PlayerAction.IDLE, 0.3f },
                { PlayerAction.RUN, 0.3f },
                { PlayerAction.ROLL, 0.4f },
                { PlayerAction.BLOCK, 0.4f },
                { PlayerAction.ATTACK, 0.5f },
                { PlayerAction.DEATH, 0.3f }
            };
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // looks up the enemy once and keeps the reference
            if (enemy == null)
            {
                // Find returns the first Enemy in the scene, or null, in which case the search
                // repeats next update. TakeDamage reads enemy.Position while blocking, so it needs
                // the enemy to have been found.
                enemy = (Enemy)game.CurrentScene.GameObjects.Find(x => x is Enemy);
            }

            // Switches to the death screen only after the death sequence has finished; the rest of
            // this Update still runs.
            if (curAction == PlayerAction.DEATH && !playerAnimation.SequencePlaying)
            {
                game.CurrentScene.StopAllSoundEffects();
                game.LoadScene(new DeathScreen(game));
            }

            lastMouseState = currentMouseState;

            currentMouseState = Mouse.GetState();

            // checks input and adjusts speed etc.
            actionCounter = 0;
            // Order matters. Movement, Roll, Block and Attack each increment actionCounter when
            // they act on input, and Idle runs last so it applies only when nothing did. Roll
            // comes after Movement, so holding Space turns a run into a roll in the same update.
            Movement();
            Roll();
            Block();
            Attack();
            Idle();
            // Runs after the actions, so a sequence started this update already pauses
            // regeneration.
            RegenerateStamina();

            // updates the player animation
            playerAnimation.IsMirrored = lookingLeft;
            // Uses the action finally chosen in this update.
            playerAnimation.Speed = animationSpeeds[curAction];
            playerAnimation.Update();

            // Recomputes each bar's fill rectangle and, for the health bar, its blended colour
            // from the FillPercent set by TakeDamage, Heal or the stamina code.
            HealthBar.Update(gameTime);
            staminaBar.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // whenever the block animation played once,
            // this draws the last image instead
            if (curAction == PlayerAction.BLOCK && !playerAnimation.SequencePlaying)
            {
                // The block pose is held on its final frame for as long as curAction stays BLOCK
                // after the sequence ends.
                playerAnimation.ChangeTexture(blockTexture, BLOCK_FRAMES, false);
                playerAnimation.DrawLastFrame(spriteBatch, position);
            }

            // draw the death animation at last frame
            else if (curAction == PlayerAction.DEATH && !playerAnimation.SequencePlaying)
            {
                // Holds the final death frame between the end of the sequence and the scene
                // switch.
                playerAnimation.ChangeTexture(deathTexture, DEATH_FRAMES, false);
                playerAnimation.DrawLastFrame(spriteBatch, position);
            }
            else
            {
                playerAnimation.Draw(spriteBatch, position);
            }

            HealthBar.Draw(spriteBatch);
            staminaBar.Draw(spriteBatch);
            shieldCounter.Draw(spriteBatch);
        }

        /// <summary>
        /// Scales speeds, position, sprite scale, the base hitbox and the attack size by the ratio.
        /// curHitbox is rebuilt from hitbox by Roll on the next non-rolling update.
        /// </summary>
        public override void OnResize(float scale)
        {
            runSpeed *= scale;
            rollSpeed *= scale;
            position *= scale;
            playerAnimation.Scale *= scale;
            ResizeRectangle(ref hitbox, scale);
            attackSize *= scale;

            HealthBar.OnResize(scale);
            staminaBar.OnResize(scale);
            shieldCounter.OnResize(scale);
        }

        #region Actions

        private void RegenerateStamina()
        {
            if (curStamina < maxStamina && !playerAnimation.SequencePlaying)
            {
                // Regeneration is frame-time based and capped at maxStamina. At 10 per second, a
                // 16 ms frame adds 0.16. It pauses while any sequence plays: a roll, block, attack
                // or death.
                curStamina = Math.Min(curStamina + staminaRegen * (float)gameTime.ElapsedGameTime.TotalSeconds, maxStamina);
                UpdateStaminaBar();
            }
        }

        private void Idle()
        {
            if (!ActionIsAllowed(PlayerAction.IDLE))
            {
                return;
            }

            // Reached only when no sequence is playing and no handler counted input this update.
            playerAnimation.ChangeTexture(idleTexture, IDLE_FRAMES, false);
            curAction = PlayerAction.IDLE;
        }

        private void Movement()
        {
            if (!ActionIsAllowed(PlayerAction.RUN))
            {
                return;
            }

            // checks for left or right, not both
            if (Keyboard.GetState().IsKeyDown(Keys.D) ^ Keyboard.GetState().IsKeyDown(Keys.A))
            {
                // increases the action counter so that nothing is executed after this
                actionCounter++;
                // detect direction
                if (Keyboard.GetState().IsKeyDown(Keys.D))
                {
                    curSpeed = runSpeed;
                    lookingLeft = false;
                }
                else
                {
                    curSpeed = -runSpeed;
                    lookingLeft = true;
                }
                playerAnimation.ChangeTexture(runTexture, RUN_FRAMES, false);
                curAction = PlayerAction.RUN;
                MovePlayer();
            }
        }

        private void Roll()
        {
            // This runs before the permission check, so a roll in progress keeps moving at its
            // stored curSpeed on every update while its sequence plays. Any other action restores
            // the normal hitbox.
            if (curAction == PlayerAction.ROLL)
            {
                MovePlayer();
            }
            else
            {
                curHitbox = hitbox;
            }

            // drawing of the roll happens while ActionIsAllowed is false, therefore this is here
            if (!ActionIsAllowed(PlayerAction.ROLL))
            {
                return;
            }

            // checks for left or right, not both
            if (Keyboard.GetState().IsKeyDown(Keys.D) ^ Keyboard.GetState().IsKeyDown(Keys.A))
            {
                // starts the roll when space is pressed
                if (Keyboard.GetState().IsKeyDown(Keys.Space))
                {
                    actionCounter++;

                    if (!playerAnimation.SequencePlaying)
                    {
                        // Allowed only at 30 or more stamina, so this goes from 45 to 15, for
                        // example; Max keeps the value from going negative.
                        curStamina = Math.Max(curStamina - rollCost, 0);
                        UpdateStaminaBar();
                    }

                    // Sets SequencePlaying, which blocks the other actions until the roll
                    // animation ends.
                    playerAnimation.PlayOnce(rollTexture, ROLL_FRAMES, false);
                    curAction = PlayerAction.ROLL;

                    // sets the hitbox to zero
                    curHitbox = Rectangle.Empty;

                    // detect direction
                    if (Keyboard.GetState().IsKeyDown(Keys.D))
                    {
                        curSpeed = rollSpeed;
                        lookingLeft = false;
                    }
                    else
                    {
                        curSpeed = -rollSpeed;
                        lookingLeft = true;
                    }

                    // Moves immediately on the update where the roll starts.
                    MovePlayer();
                }
            }
        }

        private void Block()
        {
            // The counter shows full opacity while blocking and 0.6 otherwise. Once broken it
            // keeps the 0.3 set in TakeDamage.
            if (!shieldBroke)
            {
                if (curAction == PlayerAction.BLOCK)
                {
                    shieldCounter.Opacity = 1f;
                }
                else
                {
                    shieldCounter.Opacity = 0.6f;
                }
            }

            if (!ActionIsAllowed(PlayerAction.BLOCK))
            {
                return;
            }

            // A block needs the right button held, no attack or roll in progress, and an unbroken
            // shield. The sequence still plays to its end after the button is released.
            if (Mouse.GetState().RightButton.Equals(ButtonState.Pressed))
            {
                actionCounter++;
                if (curAction != PlayerAction.BLOCK)
                {
                    playerAnimation.PlayOnce(blockTexture, BLOCK_FRAMES, false);
                    curAction = PlayerAction.BLOCK;
                }
            }
        }

        private void Attack()
        {
            if (!ActionIsAllowed(PlayerAction.ATTACK))
            {
                return;
            }

            // checks for left attack button
            if (currentMouseState.LeftButton.Equals(ButtonState.Pressed))
            {
                // checks for a click instead of holding it
                if (lastMouseState.LeftButton.Equals(ButtonState.Released))
                {
                    actionCounter++;

                    // checks if the time since the last attack is in time range
                    if ((gameTime.TotalGameTime.TotalSeconds - lastAttackTime) < SECS_BETWEEN_ATTACKS && attackCounter < 2)
                    {
                        attackCounter++;
                    }
                    else
                    {
                        attackCounter = 0;
                    }

                    if (!lookingLeft)
                    {
                        // The area sits beside the body on the facing side and is centred
                        // vertically on position. At X 100, body width 16 and attack width 24, it
                        // spans 108 to 132 facing right and 68 to 92 facing left.
                        attackHitbox = new Rectangle((int)(position.X + hitbox.Width / 2f), (int)(position.Y - attackSize.Y / 2), (int)attackSize.X, (int)attackSize.Y);
                    }
                    else
                    {
                        attackHitbox = new Rectangle((int)(position.X - hitbox.Width / 2f - attackSize.X), (int)(position.Y - attackSize.Y / 2), (int)attackSize.X, (int)attackSize.Y);
                    }

                    playerAnimation.PlayOnce(attackTexture[attackCounter], ATTACK_FRAMES[attackCounter], false);

                    curAction = PlayerAction.ATTACK;

                    lastAttackTime = gameTime.TotalGameTime.TotalSeconds;
                    // Returns early so the new attack hitbox is kept for this update.
                    return;
                }
            }
            attackHitbox = Rectangle.Empty;
        }

        /// <summary>
        /// Checks if the given action is currently allowed
        /// </summary>
        private bool ActionIsAllowed(PlayerAction action)
        {
            // only used when the actual animation plays till the end
            if (playerAnimation.SequencePlaying && action != PlayerAction.DEATH)
            {
                return false;
            }
            switch (action)
            {
                case PlayerAction.IDLE:
                    if (actionCounter == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case PlayerAction.RUN:
                    if (curAction == PlayerAction.IDLE || curAction == PlayerAction.RUN)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case PlayerAction.ROLL:
                    if (curAction != PlayerAction.ATTACK && curAction != PlayerAction.BLOCK && curStamina >= rollCost)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case PlayerAction.BLOCK:
                    if (curAction != PlayerAction.ATTACK && curAction != PlayerAction.ROLL && !shieldBroke)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case PlayerAction.ATTACK:
                    if (curAction != PlayerAction.BLOCK && curAction != PlayerAction.ROLL)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case PlayerAction.DEATH:
                    // The bar check and the health check normally agree, because the bar rounds up
                    // and reads 0 only at exactly zero health.
                    if (HealthBar.IsEmpty || curHealth <= 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks if the window boundaries are respected
        /// </summary>
        private bool CanMove(int distance)
        {
            // Keeps position at least one body width from both edges of the window's client area,
            // in real pixels. With width 16, X 20 and distance -5, 20 - 16 - 5 = -1, so the move
            // is refused. A refused move swaps in the idle texture but leaves curAction unchanged.
            if (position.X - hitbox.Width + distance <= 0 || position.X + hitbox.Width + distance >= game.Window.ClientBounds.Width)
            {
                playerAnimation.ChangeTexture(idleTexture, IDLE_FRAMES, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the player according to his walking speed and the elapsed gametime
        /// </summary>
        private void MovePlayer()
        {
            // Truncated to whole pixels, so 0.1 px/ms over a 16.7 ms frame moves 1 pixel. hitbox
            // moves with position so the two stay aligned.
            int distance = (int)(curSpeed * gameTime.ElapsedGameTime.TotalMilliseconds);
            if (CanMove(distance))
            {
                position.X += distance;
                hitbox.X += distance;
            }
        }

        public void TakeDamage(float damage)
        {
            // blocks the attack instead of taking damage
            if (curAction == PlayerAction.BLOCK)
            {
                // A hit counts as blocked only when the player faces the enemy: facing left with
                // the enemy on the left, or facing right with the enemy on the right.
                if ((lookingLeft && position.X > enemy.Position.X) || (!lookingLeft && position.X < enemy.Position.X))
                {
                    shieldCounter.Decrease();
                    // When the counter reaches zero the shield breaks for good: BLOCK is never
                    // allowed again and the textures switch to shieldless versions.
                    if (shieldCounter.CounterAtZero)
                    {
                        shieldCounter.Opacity = 0.3f;
                        shieldBroke = true;
                        RemoveShield();
                    }
                    return;
                }
            }

            // Health is clamped at zero, mirrored to the bar, and Death then decides whether to
            // start the death sequence.
            curHealth -= damage;
            if (curHealth < 0)
            {
                curHealth = 0;
            }

            UpdateHealthBar();

            Death();
        }

        private void RemoveShield()
        {
            string path = "Sprites/Knight/";

            // Only future ChangeTexture or PlayOnce calls pick these up; the animation currently
            // playing keeps its texture.
            idleTexture = game.Content.Load<Texture2D>(path + "Knight_Idle_Shieldless");
            runTexture = game.Content.Load<Texture2D>(path + "Knight_Run_Shieldless");
            rollTexture = game.Content.Load<Texture2D>(path + "Knight_Roll_Shieldless");
            attackTexture[0] = game.Content.Load<Texture2D>(path + "Knight_Attack1_Shieldless");
            attackTexture[1] = game.Content.Load<Texture2D>(path + "Knight_Attack2_Shieldless");
            attackTexture[2] = game.Content.Load<Texture2D>(path + "Knight_Attack3_Shieldless");
            deathTexture = game.Content.Load<Texture2D>(path + "Knight_Death_Shieldless");
        }

        internal void Heal(float amount)
        {
            // Clamped at maxHealth, so overhealing is lost.
            curHealth += amount;
            if (curHealth > maxHealth)
            {
                curHealth = maxHealth;
            }
            UpdateHealthBar();
        }

        private void UpdateHealthBar()
        {
            // Rounds up, so any health above zero shows at least 1%: 0.4 health gives 1, and 33.3
            // gives 34.
            HealthBar.FillPercent = (int)Math.Ceiling(curHealth / maxHealth * 100);
        }

        private void UpdateStaminaBar()
        {
            // Rounds up like the health bar, so 70.16 stamina shows 71.
            staminaBar.FillPercent = (int)Math.Ceiling(curStamina / maxStamina * 100);
        }

        private void Death()
        {
            if (!ActionIsAllowed(PlayerAction.DEATH))
            {
                return;
            }

            // curAction DEATH stops all other actions and, once the sequence ends, makes Update
            // load DeathScreen.
            playerAnimation.PlayOnce(deathTexture, DEATH_FRAMES, true);
            curAction = PlayerAction.DEATH;
        }

        #endregion Actions
    }
}
