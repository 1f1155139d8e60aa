/*
 * Runs the troll boss: it walks toward the player, swings when in range, backs away, waits out a
 * cooldown and repeats until its health is gone. Update rebuilds the attack hitbox first. Then,
 * only while no one-shot animation plays and the troll is alive, it runs Idle, RotateToPlayer,
 * MoveTowardsPlayer, Attack and BackOff in that order; each checks ActionIsAllowed, so curSpeed,
 * attackOnCooldown and waitingForCooldown decide which step takes effect. Idle and BackOff share
 * startTime as their timer. TakeDamage can interrupt with a stagger or death animation, and Draw
 * sets GameWon once the death animation has finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace MMP1_Obnolia
{
    /// <summary>
    /// A class that represents the troll.
    /// </summary>
    internal class Troll : Enemy
    {
        /// <summary>
        /// The current action picks which entry of animationSpeeds applies each frame and which
        /// steps ActionIsAllowed lets through.
        /// </summary>
        private enum TrollAction
        {
            IDLE,
            MOVE,
            ATTACK,
            TAKE_DAMAGE,
            DEATH,
        }

        //Current action
        private TrollAction curAction;

        private Player player;
        //Animations
        private AnimatedSprite trollAnimation;

        //Graphics
        private Texture2D idleTexture;
        private Texture2D takeDamageTexture;
        private Texture2D deathTexture;
        private Texture2D walkTexture;
        private Texture2D attackTexture;

        //Dictionary which holds all animation speed multipliers for the troll
        private Dictionary<TrollAction, float> animationSpeeds;

        //Amount of frames per animation
        private const int IDLE_FRAMES = 10;
        private const int TAKE_DAMAGE_FRAMES = 3;
        private const int DEATH_FRAMES = 7;
        private const int WALK_FRAMES = 8;
        private const int ATTACK_FRAMES = 10;

        /// <summary>
        /// Frame of the attack animation on which UpdateAttackHitbox places the damaging box.
        /// </summary>
        private const int hitDamageFrame = 7;

        //Floats
        //Base speed
        private float speed;

        //Vector2
        //Attack size
        private Vector2 attackSize;

        //Current speed
        private float curSpeed;

        //Boolean so the attack gets delayed if the player is too close.
        private bool attackOnCooldown;

        /// <summary>
        /// Largest horizontal distance one back-off may cover, measured from startPosX; scaled by
        /// OnResize.
        /// </summary>
        private float backOffDistance = 150f;
        /// <summary>
        /// X where the current back-off began; it is set only when a back-off starts.
        /// </summary>
        private float startPosX;

        //Boolean
        private bool waitingForCooldown;

        //Float
        private float startTime;
        /// <summary>
        /// In seconds: backOffTime caps how long a back-off may last, and attackCooldown is how
        /// long the troll then stands idle.
        /// </summary>
        private const float backOffTime = 3f;
        private const float attackCooldown = 2f;

        //Attack range
        private float attackRange;

        public Troll(BrandedByDeath game, Vector2 position, float maxHealth, float attackDamage, float scale = 1f) : base(game, position, maxHealth, attackDamage, scale)
        {
            // The body is a square; raising the position by half its size moves the spawn point
            // from the feet to the body centre, and the hitbox is built around that centre.
            EnemySize = new Vector2(54 * this.scale);
            this.position.Y -= EnemySize.Y / 2;

            Hitbox = new Rectangle((int)(this.position.X - EnemySize.X / 2), (int)(this.position.Y - EnemySize.Y / 2), (int)EnemySize.X, (int)EnemySize.Y);
            // Speed is in pixels per millisecond, since Move multiplies it by the elapsed
            // milliseconds: at scale 1 and a 16.7 ms frame the troll moves about 0.5 pixels per
            // frame.
            speed = 0.03f * this.scale;
            attackRange = 80f * this.scale;
            // The swing reaches attackRange ahead of the troll and is twice as tall as its body;
            // Update later widens it by half the player's hitbox width.
            attackSize = new Vector2(attackRange, hitbox.Height * 2);

            InitializeAnimationSpeeds();
        }

        private void InitializeAnimationSpeeds()
        {
            //Initialize all animation speeds for each action - based on the original sprite animation speed.

            animationSpeeds = new Dictionary<TrollAction, float>()
            {
                { TrollAction.IDLE, 0.1f },
                { TrollAction.MOVE, 0.06f },
                { TrollAction.ATTACK, 0.2f },
                { TrollAction.TAKE_DAMAGE, 0.2f },
                { TrollAction.DEATH, 0.1f }
            };
        }

        public override void LoadContent()
        {
            base.LoadContent();
            //Load the graphics.
            string folderPath = "Sprites/FantasyTroll/";

            //Folder path is the base path, the second parameter is the path of each graphic file.
            idleTexture = game.Content.Load<Texture2D>(folderPath + "Troll_Idle");
            takeDamageTexture = game.Content.Load<Texture2D>(folderPath + "Troll_TakeHit");
            deathTexture = game.Content.Load<Texture2D>(folderPath + "Troll_Death");
            walkTexture = game.Content.Load<Texture2D>(folderPath + "Troll_Walk");
            attackTexture = game.Content.Load<Texture2D>(folderPath + "Troll_Attack1");

            // Starts mirrored, which RotateToPlayer and UpdateAttackHitbox treat as facing left.
            trollAnimation = new AnimatedSprite(idleTexture, IDLE_FRAMES, animationSpeeds[TrollAction.IDLE], scale)
            {
                IsMirrored = true
            };

            curAction = TrollAction.IDLE;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Stored so the helper methods, which take no parameters, can read frame timings.
            this.gameTime = gameTime;

            if (player == null)
            {
                // The player is searched for once, as the first scene object whose exact type is
                // Player, so the width is added to attackSize only once rather than every frame.
                player = (Player)game.CurrentScene.GameObjects.Find(x => x.GetType().Equals(typeof(Player)));
                attackSize.X += player.Hitbox.Width / 2;
            }

            // Runs before the guarded block so that the frame on which an attack animation ends is
            // caught, setting the cooldown before Attack could start another swing.
            UpdateAttackHitbox();

            //If the animation is playing, nothing else can be updated
            if (!trollAnimation.SequencePlaying && curAction != TrollAction.DEATH && player != null)
            {
                Idle();
                RotateToPlayer();
                MoveTowardsPlayer();
                Attack();
                BackOff();
            }

            // Set every frame because curAction may have changed in the steps above.
            trollAnimation.Speed = animationSpeeds[curAction];
            trollAnimation.Update();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // After the death animation stops, only its last frame is drawn, and GameWon is set on
            // every draw from then on.
            if (curAction == TrollAction.DEATH && !trollAnimation.SequencePlaying)
            {
                trollAnimation.ChangeTexture(deathTexture, DEATH_FRAMES, false);
                trollAnimation.DrawLastFrame(spriteBatch, position);
                GameWon = true;
            }
            else
            {
                trollAnimation.Draw(spriteBatch, position);
            }
        }

        public override void OnResize(float scale)
        {
            base.OnResize(scale);
            // All pixel-based values are multiplied by the same factor, so distances and speeds
            // keep matching the rescaled sprite.
            trollAnimation.Scale *= scale;
            speed *= scale;
            curSpeed *= scale;
            attackSize *= scale;
            backOffDistance *= scale;
            attackRange *= scale;
        }

        public override void TakeDamage(float damage)
        {
            base.TakeDamage(damage);
            // Base TakeDamage has already applied the damage. Because ActionIsAllowed returns
            // false while any sequence plays, a hit during an attack or an earlier stagger starts
            // no new stagger unless it kills.
            if (!ActionIsAllowed(TrollAction.TAKE_DAMAGE) && !IsDead())
                return;

            if (!IsDead())
            {
                trollAnimation.PlayOnce(takeDamageTexture, TAKE_DAMAGE_FRAMES, false);
                curAction = TrollAction.TAKE_DAMAGE;
            }
            else
                Death();
        }

        private void Death()
        {
            // Only proceeds when the health bar is empty or health is at or below zero.
            if (!ActionIsAllowed(TrollAction.DEATH))
                return;

            //Reset animation if the troll was staggering backwards while attacking
            if (trollAnimation.IsReversed)
                trollAnimation.IsReversed = false;

            //Stop the animation which might be playing and play the death animation
            trollAnimation.StopAnimationSequence();
            trollAnimation.PlayOnce(deathTexture, DEATH_FRAMES, true);

            curAction = TrollAction.DEATH;
            // Both boxes become zero-size rectangles, so neither overlaps anything once the troll
            // is dead.
            AttackHitbox = Rectangle.Empty;
            Hitbox = Rectangle.Empty;
        }

        private void Idle()
        {
            //If the current action is already set as idle, and the enemy isn't waiting for an attack cooldown, there's no need to update it further.
            if (!ActionIsAllowed(TrollAction.IDLE))
                return;

            trollAnimation.ChangeTexture(idleTexture, IDLE_FRAMES, false);
            curAction = TrollAction.IDLE;

            // Reached once BackOff has ended with curSpeed at zero. The first call records the
            // start time; a later call clears both flags after attackCooldown seconds, which lets
            // MoveTowardsPlayer run in that same frame.
            if (attackOnCooldown)
            {
                if (!waitingForCooldown)
                {
                    waitingForCooldown = true;
                    startTime = (float)gameTime.TotalGameTime.TotalSeconds;
                }
                else
                {
                    if ((float)gameTime.TotalGameTime.TotalSeconds - startTime >= attackCooldown)
                    {
                        waitingForCooldown = false;
                        attackOnCooldown = false;
                    }
                }
            }
        }

        private bool PlayerIsLeft()
        {
            if (player == null)
                return false; //Technically should never be null but just to be safe...

            // An equal X counts as left.
            if (player.Position.X <= position.X)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RotateToPlayer()
        {
            //There's no need to update the rotation if the boss is currently backing off while playing its attack animation. For certain rotations it might look weird.
            if (waitingForCooldown)
                return;

            if (PlayerIsLeft())
            {
                trollAnimation.IsMirrored = true;
            }
            else
            {
                trollAnimation.IsMirrored = false;
            }
        }

        private void Move(float moveSpeed)
        {
            //If the current action is already set as walking, there's no need to update it further.
            if (!ActionIsAllowed(TrollAction.MOVE))
                return;

            float distance;

            if (PlayerIsLeft())
            {
                // The sign flips when the player is to the left, so a positive moveSpeed closes in
                // and the negative one passed by BackOff moves away.
                distance = -moveSpeed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            else
            {
                distance = moveSpeed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }

            position.X += distance;
            UpdateHitbox();

            // ChangeTexture is called on every moving frame; while BackOff has IsReversed set, the
            // walk plays backwards.
            trollAnimation.ChangeTexture(walkTexture, WALK_FRAMES, false);
            curAction = TrollAction.MOVE;
        }

        private void MoveTowardsPlayer()
        {
            if (!attackOnCooldown)
            {
                // curSpeed is stored first because ActionIsAllowed(MOVE) checks curSpeed, not the
                // argument.
                curSpeed = speed;
                Move(curSpeed);
            }
        }

        private void BackOff()
        {
            if (attackOnCooldown)
            {
                // Only the first frame of a back-off records the start X and time;
                // waitingForCooldown keeps this from restarting while the troll idles.
                if (!trollAnimation.IsReversed && !waitingForCooldown)
                {
                    startPosX = position.X;
                    startTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    trollAnimation.IsReversed = true;
                }

                curSpeed = -speed;

                if (Math.Abs(startPosX - position.X) < backOffDistance)
                {
                    // CanMove is given the step in the direction Move will actually go: curSpeed
                    // is negative, so it is negated when the player is to the left.
                    if (CanMove(PlayerIsLeft() ? -curSpeed : curSpeed) && trollAnimation.IsReversed)
                    {
                        // When backOffTime runs out first, the cooldown ends at once and curSpeed
                        // stays non-zero, so the troll walks forward on the next frame without
                        // idling.
                        if ((float)(gameTime.TotalGameTime.TotalSeconds - startTime) < backOffTime)
                            Move(curSpeed);
                        else
                        {
                            trollAnimation.IsReversed = false;
                            attackOnCooldown = false;
                        }
                        return;
                    }
                }

                // Reached when the back-off distance is covered or the edge check fails; a
                // curSpeed of zero lets Idle run on the next frame and start the attackCooldown
                // wait.
                trollAnimation.IsReversed = false;
                curSpeed = 0f;
            }
        }

        private void UpdateHitbox()
        {
            // Only X is updated, because the troll moves only horizontally.
            hitbox.X = (int)(position.X - hitbox.Width / 2);
        }

        private void Attack()
        {
            if (!ActionIsAllowed(TrollAction.ATTACK))
                return;

            // Range is measured between the centre X values only.
            if (Math.Abs(position.X - player.Position.X) <= attackRange)
            {
                trollAnimation.PlayOnce(attackTexture, ATTACK_FRAMES, false);
                curAction = TrollAction.ATTACK;
            }
        }

        /// <summary>
        /// Updates the attack hitbox position if the troll is attacking.
        /// </summary>
        private void UpdateAttackHitbox()
        {
            if (curAction == TrollAction.ATTACK)
            {
                //Attack hitbox should only be updated on a specific frame to make the timing work out perfectly
                if (trollAnimation.CurrentFrame == hitDamageFrame)
                {
                    // The bottom of the swing lines up with the bottom of the body box: at scale
                    // 1, with a 54-pixel hitbox and a 108-pixel attack height, its top sits 81
                    // pixels above position.Y.
                    int attackHitboxY = (int)(position.Y + hitbox.Height / 2 - attackSize.Y);
                    //Update attack hitbox
                    if (trollAnimation.IsMirrored)
                        attackHitbox = new Rectangle((int)(position.X - attackSize.X), attackHitboxY, (int)attackSize.X, (int)attackSize.Y);
                    else
                        attackHitbox = new Rectangle((int)position.X, attackHitboxY, (int)attackSize.X, (int)attackSize.Y);
                }

                // When the attack sequence ends, the box is removed and the cooldown begins, which
                // blocks Attack and MoveTowardsPlayer and starts BackOff.
                if (!trollAnimation.SequencePlaying)
                {
                    attackOnCooldown = true;
                    attackHitbox = Rectangle.Empty;
                }
            }
        }

        #region Method overloads
        private bool ActionIsAllowed(TrollAction action)
        {
            //If the animation sequence is playing, the only action that should be allowed is dying
            if (trollAnimation.SequencePlaying && action != TrollAction.DEATH)
                return false;

            // IDLE and MOVE are chosen by curSpeed alone, so exactly one of them passes in any
            // frame where no sequence plays.
            switch (action)
            {
                case TrollAction.IDLE:
                    if (curSpeed == 0f)
                        return true;
                    break;

                case TrollAction.MOVE:
                    if (curSpeed != 0f)
                        return true;
                    break;

                case TrollAction.TAKE_DAMAGE:
                    //This is also allowed during attack animations
                    return true;

                case TrollAction.ATTACK:
                    if (!attackOnCooldown)
                        return true;
                    break;

                case TrollAction.DEATH:
                    if (healthBar.IsEmpty || curHealth <= 0)
                        return true;
                    break;

                default:
                    return false;
            }

            return false;
        }

        private bool CanMove(float distance)
        {
            // The per-millisecond speed becomes this frame's step. The check pads by a full hitbox
            // width on each side and tests both window edges, returning false if either would be
            // crossed.
            distance *= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (position.X - hitbox.Width + distance <= 0 || position.X + hitbox.Width + distance >= game.Window.ClientBounds.Width)
                return false;
            else
                return true;
        }
        #endregion
    }
}
