using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace MMP1_Obnolia
{
    /// <summary>
    /// A scene owns a list of objects. Their order in the list is the load, update and draw order,
    /// so later objects are drawn over earlier ones.
    /// </summary>
    public abstract class GameScene : GameComponent
    {
        // background visibility for scenes that have no background at all
        public float BackgroundOpacity { get; set; }
        public List<GameObject> GameObjects { get; set; }
        public List<SoundEffectInstance> SoundEffects { get; set; }

        protected GameScene(BrandedByDeath game) : base(game)
        {
            GameObjects = new List<GameObject>();
            SoundEffects = new List<SoundEffectInstance>();

            BackgroundOpacity = 1f;
        }

        /// <summary>
        /// A prerequisite for every scene is that it needs some initial objects
        /// These first have to be declared and then added to the GameObjects-List in here
        /// </summary>
        public abstract void Initialize();

        public override void LoadContent()
        {
            // GameObjects must not change while these loops run, because enumerating a List throws
            // InvalidOperationException after a modification.
            foreach (GameObject g in GameObjects)
            {
                g.LoadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            foreach (GameObject g in GameObjects)
            {
                g.Update(gameTime);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            foreach (GameObject g in GameObjects)
            {
                g.Draw(spriteBatch);
            }
        }

        public void StopAllSoundEffects()
        {
            foreach (SoundEffectInstance s in SoundEffects)
            {
                // Looping is switched off as well as stopping, so a later Play on the same
                // instance runs only once.
                s.IsLooped = false;
                s.Stop();
            }
        }
    }
}
