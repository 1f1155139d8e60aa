/*
 * Base for drawable scene objects. It keeps a position and a scale that are already multiplied by
 * the game's GameScale, both at construction and on every Position assignment. Subclasses read the
 * protected fields directly and must rescale their own derived values in OnResize, where
 * ResizeRectangle helps.
 */
using Microsoft.Xna.Framework;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Abstract GameObject class, used by game components in an instance of a GameScene
    /// </summary>
    public abstract class GameObject : GameComponent
    {
        #region Global variables

        protected Vector2 position;
        public Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                // Callers pass unscaled coordinates, but the getter returns the scaled value. Code
                // that copies one object's Position into another's must divide by GameScale first,
                // as Player does.
                position = value * game.GameScale;
                positionChanged = true;
            }
        }
        protected float scale;
        public float Scale
        {
            get
            {
                return scale;
            }
        }

        protected bool positionChanged;

        #endregion Global variables

        protected GameObject(BrandedByDeath game, Vector2 position, float scale = 1f) : base(game)
        {
            this.position = position * game.GameScale;
            this.scale = scale * game.GameScale;
            positionChanged = false;
        }

        public abstract void OnResize(float scale);

        /// <summary>
        /// Resizes the given rectangle by the factor <paramref name="scale"/>
        /// </summary>
        internal void ResizeRectangle(ref Rectangle rectangle, float scale)
        {
            // Each field is truncated toward zero by the int cast, e.g. X 15 at scale 1.5 becomes
            // 22.
            rectangle.X = (int)(rectangle.X * scale);
            rectangle.Y = (int)(rectangle.Y * scale);
            rectangle.Width = (int)(rectangle.Width * scale);
            rectangle.Height = (int)(rectangle.Height * scale);
        }
    }
}
