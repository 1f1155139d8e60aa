using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MMP1_Obnolia
{
    /// <summary>
    /// Plays a sprite sheet laid out as one horizontal strip of Frames equal-width columns. It
    /// advances by Speed on every Update call, not by elapsed time. At Speed 0.1, each frame lasts
    /// about 10 updates, so a 10-frame loop takes about 100 updates.
    /// </summary>
    internal class AnimatedSprite
    {
        public Texture2D Texture { get; private set; }
        public Color Color { get; set; }
        public int Frames { get; private set; }
        public float Speed { get; set; }
        public float Scale { get; set; }
        public bool IsMirrored { get; set; }
        public bool SequencePlaying { get; private set; }
        public bool IsReversed { get; set; }
        public int CurrentFrame { get { return currentFrame; } }

        //Texture information that is needed when an animation sequence is interrupted
        private Texture2D lastTexture;
        private int lastFrames;

        //Current frame and counter for frame interpolation
        private int currentFrame;
        private float frameCounter;

        //Frame pointer for drawing of current sprite
        private (Rectangle rec, Vector2 origin) curFrame;

        /// <summary>
        /// Constructor for an object of the AniamtedSprite class
        /// </summary>
        /// <param name="texture">The animated sprite texture</param>
        /// <param name="frames">The amount of frames of the animation</param>
        /// <param name="updateSpeed">The speed at which the animation is displayed, (0.0f, 1.0f] where 0.0f is NO speed and 1.0f is 1:1 speed</param>
        /// <param name="scale">The scale by which the animated sprite is displayed</param>
        public AnimatedSprite(Texture2D texture, int frames, float updateSpeed = 1f, float scale = 1f)
        {
            //Fields (at creation):
            this.Texture = texture;     //The animated sprite texture
            this.Frames = frames;       //The amount of frames of the animation

            // Only the constructor clamps to [0, 1], and the public Speed setter does not. Update
            // still moves at most one frame per call, because the counter is resynced to the frame
            // index after each step.
            if (updateSpeed >= 1f)
            {
                this.Speed = 1f;
            }
            else if (updateSpeed <= 0f)
            {
                this.Speed = 0f;
            }
            else this.Speed = updateSpeed;   //The speed of the animation between 0.0f (exclusive) and 1.0f

            this.Scale = scale;         //The scale of the animated sprite
            this.IsMirrored = false;    //The sprite is NOT mirrored by default
            this.IsReversed = false;    //The sprite animation is NOT reversed by default
            this.Color = Color.White;   //The color of the sprite is white by default

            //Fields (internal):
            this.currentFrame = 0;      //The first frame of the animation
            this.frameCounter = 0f;     //The float counter representation of the current frame

            //Frame pointer for drawing of current sprite
            this.curFrame.rec = new Rectangle { Y = 0 };
            this.curFrame.origin = new Vector2();
        }

        /// <summary>
        /// Method that updates the appearance of the animated sprite
        /// <para>Must be called every frame to ensure animated behavior</para>
        /// </summary>
        public void Update()
        {
            if (!this.IsReversed)                        //Animation is running in default order
            {
                this.frameCounter += this.Speed;               //Increments the frame counter by the frame speed
                // Truncation means the next frame starts only once the counter crosses the next
                // whole number. Float accumulation can make that take one update more than
                // 1/Speed.
                if ((int)this.frameCounter > this.currentFrame)      //Checks if the frame counter equals the next frame
                {
                    this.currentFrame++;                            //Advances one frame in the animation sequence
                    // Resyncing throws away the fractional overshoot, so every frame lasts the
                    // same number of updates.
                    this.frameCounter = this.currentFrame;          //Syncs the frame counter with the current frame
                }
                // The index reaches Frames only briefly and wraps to 0 in the same call, so Draw
                // sees only 0..Frames-1 when it follows Update.
                if (this.currentFrame == this.Frames)               //Checks if the animation has reached the end of animation frames
                {
                    this.currentFrame = 0;       //Resets currentFrame to the first frame
                    this.frameCounter = 0f;     //Resets frameCounter to zero

                    // A one-shot ends on its first wrap and restores the texture saved by
                    // PlayOnce. SequencePlaying is cleared first so the non-forced ChangeTexture
                    // is not blocked by it.
                    if (this.SequencePlaying)                            //Checks if the current animation is a one-time sequence
                    {
                        this.SequencePlaying = false;                           //Ends the animation sequence
                                                                                //Changes the texture back to the one before the interrupting animation sequence
                        this.ChangeTexture(this.lastTexture, this.lastFrames, false);
                    }
                }
            }
            else     //Animation is running in reversed order
            {
                this.frameCounter -= this.Speed;               //Decrements the frame counter by the frame speed
                // Stepping happens only once the counter drops below currentFrame - 1. From 9.0 at
                // Speed 0.1, it must fall under 8.0 before frame 8 shows, so timing matches the
                // forward direction.
                if ((int)this.frameCounter < this.currentFrame - 1)  //Checks if the frame counter equals the next frame
                {
                    this.currentFrame--;                            //Reverses one frame in the animation sequence
                    this.frameCounter = this.currentFrame;          //Syncs the frame counter with the current frame
                }
                // In reverse, frame 0 is never displayed, because reaching it jumps straight to
                // Frames-1. A reversed loop therefore shows Frames-1 down to 1.
                if (this.currentFrame == 0)                      //Checks if the animation has reached the beginning of frames
                {
                    this.currentFrame = this.Frames - 1;     //Resets currentFrame to the last frame
                    this.frameCounter = this.Frames - 1;     //Resets frameCounter to the amount of frames

                    if (this.SequencePlaying) //Checks if the current animation is a one-time sequence
                    {
                        this.SequencePlaying = false; //Ends the animation sequence
                                                      //Changes the texture back to the one before the interrupting animation sequence
                        this.ChangeTexture(this.lastTexture, this.lastFrames, false);
                    }
                }
            }

        }

        /// <summary>
        /// Generic drawing method for an animated sprite
        /// </summary>
        /// <param name="spriteBatch">The monogame sprite renderer</param>
        /// <param name="location">The vector representation of the gameObject position</param>
        public void Draw(SpriteBatch spriteBatch, Vector2 location)
        {
            //Gets the width and height of one frame in the animation
            int frameWidth = this.Texture.Width / this.Frames;
            // Frames must be non-zero, or the division above throws. Integer division drops any
            // remainder: 965 px over 10 frames gives 96 px columns, and the last 5 px are never
            // drawn.
            int frameHeight = this.Texture.Height;

            //Update the drawing position of the animation frame pointer
            this.curFrame.rec.X = frameWidth * this.currentFrame;
            this.curFrame.rec.Width = frameWidth;
            this.curFrame.rec.Height = frameHeight;

            //Changes the origin of the texture to the center for easier positioning
            this.curFrame.origin.X = frameWidth / 2;
            // Integer halves round down, for example 55 / 2 = 27, so odd frame sizes centre half a
            // pixel off.
            this.curFrame.origin.Y = frameHeight / 2;

            //Draws the sprite to the screen
            spriteBatch.Draw(this.Texture, location, this.curFrame.rec, this.Color, 0f, this.curFrame.origin, this.Scale, this.IsMirrored ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 1f);
        }

        /// <summary>
        /// Changes the animation sprite sheet as well as the amount of frames of the animation
        /// </summary>
        /// <param name="texture">The new animation sprite sheet texture</param>
        /// <param name="frames">The amount of frames of the new animation texture</param>
        /// <param name="forceChange">Changes the texture even if the animated sprite is currently playing a reverting animation sequence</param>
        public void ChangeTexture(Texture2D texture, int frames, bool forceChange = false)
        {
            if (!forceChange) //Other animations are not able to interrupt an animation sequence
            {
                // Without this equality check, callers that request the same texture on every
                // update (Troll.Idle and Troll.Move) would reset the animation to its first frame
                // each time. A same-texture call with a different frame count is ignored as well.
                if (this.SequencePlaying || this.Texture.Equals(texture))      //Checks if the current animation is a one-time sequence
                {
                    return;           //Returns early and does not change the animation sprite as well as the amount of frames
                }
            }
            this.Texture = texture;           //Changes the animation texture
            this.Frames = frames;             //Changes the amount of animation frames of the texture
                                              //Reset frame counters if animation is in default order
            if (!IsReversed)
            {
                // The start point depends on direction. A reversed animation begins at its last
                // frame so that Update can count down from it.
                this.currentFrame = 0;            //Resets the current animation frame to the first one
                this.frameCounter = 0f;           //Resets the float counter representation
            }else //Reset frame counters if animation is reversed
            {
                // The counter starts at Frames-1 as well, matching the index so the first reversed
                // step takes a full frame's time.
                this.currentFrame = this.Frames - 1;            //Resets the current animation frame to the last one
                this.frameCounter = this.Frames - 1;           //Resets the float counter representation
            }

        }

        /// <summary>
        /// Plays a one-time animaton sequence of a given spritesheet and frames
        /// <para>After this animation sequence is completed, the animated sprite returns to the last texture and animation, that was playing before</para>
        /// </summary>
        /// <param name="texture">The texture of the animation sequence to be played</param>
        /// <param name="frames">The amount of animation frames of the animation sequence to be played</param>
        /// <param name="forceChange">Changes the texture even if the animated sprite is currently playing an animation sequence</param>
        public void PlayOnce(Texture2D texture, int frames, bool forceChange = false)
        {
            // Without forceChange, a running one-shot cannot be replaced by another.
            if (!forceChange && this.SequencePlaying) return;        //Returns early if an animation sequence is already being played

            // The return texture is saved only when no one-shot is running. A forced interruption
            // therefore returns to the animation from before the first one-shot, not to the
            // interrupted one.
            if (!this.SequencePlaying)                  //Keeps the texture from before an interrupted animation sequence
            {
                this.lastTexture = this.Texture;            //Saves the current texture in a variable to be reverted to after the animation sequence
                this.lastFrames = this.Frames;              //Saves the current amount of frames in a variable to be reverted to after the animation sequence
            }
            // If texture is already the current one, ChangeTexture returns without resetting. The
            // running animation is then still flagged as a one-shot and ends at its next wrap.
            this.ChangeTexture(texture, frames, forceChange);    //Changes the animation texture to the one of the one-time animation sequence
            this.SequencePlaying = true;                          //Sets the one-time animation sequence boolean to true
        }

        /// <summary>
        /// Draws the last frame of the the animation spritesheet to the screen at a given location
        /// </summary>
        /// <param name="spriteBatch">The monogame sprite renderer</param>
        /// <param name="location">The vector representation of the gameObject position</param>
        public void DrawLastFrame(SpriteBatch spriteBatch, Vector2 location)
        {
            //Gets the width of one frame in the animation
            int frameWidth = this.Texture.Width / this.Frames;

            //Update the drawing position of the animation frame pointer
            this.curFrame.rec.X = this.Texture.Width - frameWidth;
            // The last column is measured from the right edge: 700 px over 7 frames puts it at x =
            // 600. currentFrame and the counters are left untouched.
            this.curFrame.rec.Width = frameWidth;
            this.curFrame.rec.Height = this.Texture.Height;

            //Change the texture origin to the center for easier positioning
            this.curFrame.origin.X = frameWidth / 2;
            this.curFrame.origin.Y = this.Texture.Height / 2;

            //Draws the last sprite frame to the screen
            spriteBatch.Draw(this.Texture, location, this.curFrame.rec, this.Color, 0f, this.curFrame.origin, this.Scale, this.IsMirrored ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 1f);
        }

        /// <summary>
        /// Terminates the current animation sequence without incrementing, reseting or decrementing the frame counters
        /// </summary>
        public void StopAnimationSequence()
        {
            // Only the flag is cleared, so the one-shot's texture stays and keeps looping until
            // something changes it. The saved texture is not restored here.
            if (this.SequencePlaying) this.SequencePlaying = false;
        }

    }
}
