using Microsoft.Xna.Framework;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Applies at most one damage per continuous overlap of an attack hitbox with a target hitbox,
    /// tracked separately for each direction.
    /// </summary>
    class DamageHandler
    {
        private readonly ICombatant player;
        private readonly ICombatant enemy;
        private bool playerDamageApplied;
        private bool enemyDamageApplied;

        public DamageHandler(Player player, Enemy enemy)
        {
            this.player = player;
            this.enemy = enemy;
            this.playerDamageApplied = false;
            this.enemyDamageApplied = false;
        }

        public void Update()
        {
            // Player hits resolve first, but both directions are checked each frame, so a mutual
            // hit damages both. Each flag is named for its target: enemyDamageApplied tracks the
            // player's swing.
            this.HandleDamage(attacker: this.player, target: this.enemy, ref enemyDamageApplied);
            this.HandleDamage(attacker: this.enemy, target: this.player, ref playerDamageApplied);
        }

        /// <summary>
        /// Method to perform the damage calculation for the given attacker. The parameter passing of the damage state is required for preventing unwated multiple damage calculation for the same attack!
        /// </summary>
        /// <param name="attacker">The combatant performing the attack</param>
        /// <param name="target">The combatant that receives damage</param>
        /// <param name="damageApplied">The current damage state of the attacker to prevent multiple damage calculations!</param>
        private void HandleDamage(ICombatant attacker, ICombatant target, ref bool damageApplied)
        {
            if (attacker.AttackHitbox.Intersects(target.Hitbox))//Checks for hitbox intersection if the attacker is hitting
            {
                // E.g. a swing that overlaps for five frames deals damage only once.
                if (!damageApplied)//Does not apply damage if the swing has already caused damage!
                {

                    target.TakeDamage(attacker.AttackDamage); //Performs the damage calculation 
                    damageApplied = true;
                }
            }
            else
            {
                // A single frame without overlap re-arms the flag, so the next overlap counts as a
                // new hit.
                damageApplied = false;//Without intersection any backswing needs to be able to cause damage
            }
        }
    }
}
