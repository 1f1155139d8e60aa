using Microsoft.Xna.Framework;

namespace MMP1_Obnolia
{
    /// <summary>
    /// An interface which should be used for enemies and the player to make collision calculations easier.
    /// </summary>
    internal interface ICombatant
    {
        Rectangle Hitbox { get; }
        /// <summary>
        /// Area this combatant's attack covers, kept apart from the Hitbox it is hit in.
        /// </summary>
        Rectangle AttackHitbox { get; }
        float AttackDamage { get; }

        void TakeDamage(float damage);
    }
}
