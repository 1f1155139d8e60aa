/*
 * Abstract base for opponents that owns their hitboxes, health and a red health bar drawn at the
 * bottom center of the screen. Damage lowers the health and updates the bar's fill percent, and
 * resizing scales position, hitboxes, size and bar together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MMP1_Obnolia
{
    internal abstract class Enemy : GameObject, ICombatant
    {
        protected Rectangle hitbox;
        protected Rectangle attackHitbox;
        protected readonly EnergyBar healthBar;
        protected readonly float maxHealth;
        protected float curHealth;


        public Rectangle Hitbox { get { return hitbox; } protected set { hitbox = value; } }
        public Rectangle AttackHitbox { get { return attackHitbox; } protected set { attackHitbox = value; } }
        public float AttackDamage { get; }
        /// <summary>
        /// Only derived classes can set this flag, which the arena reads to end the battle.
        /// </summary>
        public bool GameWon { get; protected set; }

        protected Vector2 EnemySize { get; set; }

        public Enemy(BrandedByDeath game, Vector2 position, float maxHealth, float attackDamage, float scale = 1f) : base(game, position, scale)
        {
            // The bar sits 40 pixels above the bottom of the default resolution and fills from its
            // left origin.
            this.healthBar = new EnergyBar(this.game, color: Color.Red, healthBarContentString: "UI/Enemy_HealthBar", new Vector2(game.DefaultWidth / 2, game.DefaultHeight - 40), origin: EnergyBar.FillOrigin.LEFT, scale: 0.5f, foregroundOpacity: 0.7f);
            this.maxHealth = maxHealth;
            this.curHealth = maxHealth;
            this.AttackDamage = attackDamage;
            this.GameWon = false;
        }

        public override void LoadContent()
        {
            this.healthBar.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            this.healthBar.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            this.healthBar.Draw(spriteBatch);
        }

        public override void OnResize(float scale)
        {
            // Scales everything position-related by the same factor so hit detection stays
            // consistent with the drawn sprite.
            this.position *= scale;
            this.ResizeRectangle(ref hitbox, scale);
            this.ResizeRectangle(ref attackHitbox, scale);
            this.EnemySize *= scale;
            this.healthBar.OnResize(scale);
        }

        public virtual void TakeDamage(float damage)
        {
            this.curHealth -= damage;
            // Health is clamped at zero so the bar never receives a negative percent.
            if (this.curHealth < 0f)
            {
                this.curHealth = 0f;
            }
            // The percent is truncated: with 1000 max health, 995 remaining gives 99.5 and is
            // stored as 99.
            this.healthBar.FillPercent = (int)(this.curHealth / this.maxHealth * 100f);
        }

        protected bool IsDead()
        {
            // Either an empty bar or non-positive health counts as dead.
            if (this.healthBar.IsEmpty || this.curHealth <= 0f)
            {
                return true;
            }
            return false;
        }

    }
}
