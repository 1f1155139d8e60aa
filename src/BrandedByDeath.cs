using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Main game class that initializes the game, sets default resolution, sets default scene, and handles scene loading
    /// </summary>
    public class BrandedByDeath : Game
    {
        private readonly GraphicsDeviceManager graphics; //The graphics manager for changing presentation parameters (fullscreen mode, resolution...)
        /// <summary>
        /// Product of every fullscreen toggle factor; e.g. going from 540 to 1080 pixels high gives
        /// 2, and going back multiplies by 0.5 to return to 1.
        /// </summary>
        public float GameScale { get; private set; } = 1f; //A scaling factor depending on the default resolution and the current resolution that is used in the game
        private int defaultWidth;   //The default width of the window
        private int defaultHeight;  //The default height of the window

        public int DefaultWidth { get { return this.defaultWidth; } }
        public int DefaultHeight { get { return this.defaultHeight; } }

        /// <summary>
        /// Holds only the factor of the most recent toggle, while GameScale keeps the running
        /// product of all toggles.
        /// </summary>
        private float scale = 1f; //The local used scale for resizing gameObjects

        public int VolumePercent { get; set; } = 100;            //The game volume in percent 0-100%
        public bool IsFullscreen { get { return this.graphics.IsFullScreen; } }   //Indicates if the game is currently running in fullscreen mode

        private SpriteBatch spriteBatch;            //The monogame spritebatch renderer
        private Texture2D background;              //The background texture
        public GameScene CurrentScene { get { return this.curScene; } }  //The currently loaded game scene
        private GameScene curScene;                 //Indicates the currently loaded game scene
        private float backGroundOpacity;
        private Rectangle backgroundPlane;
        private const float FADE_SPEED = 0.1f;

        //Creates an instance of the game class
        public BrandedByDeath()
        {
            this.graphics = new GraphicsDeviceManager(this);
            this.Content.RootDirectory = "Content";
            this.IsMouseVisible = true;
        }

        /// <summary>
        /// Initializes the game by setting default resoltion, applying changes, loading the first scene and preparing the background drawing variables
        /// </summary>
        protected override void Initialize()
        {
            // For a 1920x1080 display this gives 960x540, exactly half the screen on each axis, so
            // scaling by height alone in ToggleFullscreen also fits the width.
            this.defaultWidth = this.GraphicsDevice.DisplayMode.Width / 2;     //Sets default width to half screen width
            this.defaultHeight = this.GraphicsDevice.DisplayMode.Height / 2;   //Sets default height to half screen height

            this.graphics.PreferredBackBufferWidth = this.defaultWidth;    //Applies default resolution width
            this.graphics.PreferredBackBufferHeight = this.defaultHeight;  //Applies default resolution height
            this.graphics.ApplyChanges();                               //Applies default grapices modification

            //Loads Title Screen as first scene
            this.curScene = new TitleScreen(this);

            // Scenes are initialized after the default size is set and applied, since they place
            // objects from DefaultWidth and DefaultHeight.
            this.curScene.Initialize();                 //Initializes the current scene

            // Starting at the scene's own opacity means the first scene shows no fade.
            this.backGroundOpacity = curScene.BackgroundOpacity;    //Sets the backgground opacity according to the scene
            this.backgroundPlane = new Rectangle { X = 0, Y = 0 }; //Prepares the background plane for drawing

            // base.Initialize triggers LoadContent, so curScene must already be set before this
            // call.
            base.Initialize();
        }

        /// <summary>
        /// Sets the background and loads the content of the current scene
        /// </summary>
        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(GraphicsDevice);       //Initializes the sprite batch renderer

            this.curScene.LoadContent();                              //Load the contents of the currently loaded scene
            this.background = Content.Load<Texture2D>("Sprites/Backgrounds/Colosseum_Default");    //Loads the default game background
        }

        /// <summary>
        /// Updates the game and its corresponding scene as well as checks if the ESC-Key is pressed for exitting the game
        /// </summary>
        /// <param name="gameTime">The monogame time manager</param>
        protected override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))  //Checks if the ESC button is pressed
            {
                Exit();                     //Exits the application
            }

            // Expects 0-100, e.g. 70 gives 0.7 for both music and effects. It is reapplied every
            // frame, so a change to VolumePercent takes effect on the next update.
            MediaPlayer.Volume = this.VolumePercent / 100f;  //Changes the background music volume according to the games volume percentage
            SoundEffect.MasterVolume = this.VolumePercent / 100f; //Changes the soundeffect volume according to the games volume percentage

            this.curScene.Update(gameTime);             //Updates the current scene
            // Exact float comparison works because BackgroundFade snaps to the target instead of
            // overshooting. Checked after the scene update, so a scene switched in this frame
            // starts fading at once.
            if (this.backGroundOpacity != this.curScene.BackgroundOpacity)
            {
                this.BackgroundFade(gameTime);          //Fades the background if the background opacity changes
            }

            base.Update(gameTime);                      //Updates the game
        }

        /// <summary>
        /// Sets the background texture and draws the corresponding scene to the screen
        /// </summary>
        /// <param name="gameTime">The monogame representation of the current game state</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);      //Clears all drawn textures on the screen

            //Sets the new width and height of the background plane to the one of the drawn window
            this.backgroundPlane.Width = this.Window.ClientBounds.Width;
            // Resized every frame so the background follows window size changes, including
            // fullscreen toggles.
            this.backgroundPlane.Height = this.Window.ClientBounds.Height;

            //Begins to draw sprites at a certain depth
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);

            //Draws the background as the background layer
            this.spriteBatch.Draw(this.background, this.backgroundPlane, Color.White * this.backGroundOpacity);

            // Deferred mode draws in call order, so the scene lands on top of the background drawn
            // just before.
            this.curScene.Draw(this.spriteBatch);   //Draws the scene objects on the current scene to the screen

            this.spriteBatch.End();                 //Ends drawing a sprite layer

            base.Draw(gameTime);                    //Draws the game to the screen
        }

        /// <summary>
        /// Toggles the fullscreen mode on and off at the default screen resolution
        /// </summary>
        public void ToggleFullscreen()
        {
            if (!this.graphics.IsFullScreen)   //Fullscreen mode is driven by screen resolution
            {
                // Computed before the back buffer height is overwritten; e.g. 1080 / 540 = 2.
                this.scale = (float)this.GraphicsDevice.DisplayMode.Height / this.graphics.PreferredBackBufferHeight;     //Gets the factor by which the game will be resized

                this.graphics.PreferredBackBufferWidth = this.GraphicsDevice.DisplayMode.Width;  //Sets the backbuffer to the screen resolution's width
                this.graphics.PreferredBackBufferHeight = this.GraphicsDevice.DisplayMode.Height;    //Sets the backbuffer to the screen resolution's height
                this.graphics.IsFullScreen = true; //Sets the fullscreen flag of the graphics device to true

                this.graphics.ApplyChanges();  //Applies the changes of the graphics device
            }
            else
            {
                // Inverse step, e.g. 540 / 1080 = 0.5, so a round trip leaves GameScale unchanged.
                this.scale = (float)this.defaultHeight / this.graphics.PreferredBackBufferHeight;

                this.graphics.PreferredBackBufferWidth = this.defaultWidth;    //Sets the width to the default resolution's width
                this.graphics.PreferredBackBufferHeight = this.defaultHeight;  //Sets the height to the default resolution's height
                this.graphics.IsFullScreen = false;    //Sets the fullscreen flag of the graphics device to false

                this.graphics.ApplyChanges();      //Applies the changes of the graphics device
            }
            // Only objects currently in the scene get OnResize; objects added later receive no
            // call here.
            this.GameScale *= scale;
            foreach (GameObject gameObject in this.curScene.GameObjects)
            {
                gameObject.OnResize(scale);
            }
        }

        /// <summary>
        /// Ends the current scene and loads another one | Opacity of the background depends on the scene that is loaded
        /// </summary>
        /// <param name="scene">The game scene to be loaded</param>
        public void LoadScene(GameScene scene)
        {
            // The new scene is initialized and loaded before it becomes current, so Update and
            // Draw never see it half-ready.
            this.UnloadContent();   //Unloads the content of the current game scene
            scene.Initialize();     //Initializes the gameObjects of the new scene
            scene.LoadContent();    //Loads the content of the new scene
            // backGroundOpacity is left as it was, so the next Update fades from the old scene's
            // opacity toward the new one.
            this.curScene = scene;  //Sets the current scene to the new one
        }

        /// <summary>
        /// Fades the background in or out to indicate a scene change
        /// </summary>
        /// <param name="gameTime"></param>
        private void BackgroundFade(GameTime gameTime)
        {
            // The rate is FADE_SPEED / 200 = 0.0005 per millisecond, so a full fade from 0 to 1
            // takes 2000 ms at any frame rate, about 0.0083 per 60 Hz frame.
            if (this.backGroundOpacity < this.curScene.BackgroundOpacity)
            {
                this.backGroundOpacity += FADE_SPEED * (float)gameTime.ElapsedGameTime.TotalMilliseconds / 200;
                // Clamping to the exact target lets the inequality check in Update end the fade.
                if (this.backGroundOpacity > this.curScene.BackgroundOpacity)
                {
                    this.backGroundOpacity = this.curScene.BackgroundOpacity;
                }
            }
            else if (this.backGroundOpacity > this.curScene.BackgroundOpacity)
            {
                this.backGroundOpacity -= FADE_SPEED * (float)gameTime.ElapsedGameTime.TotalMilliseconds / 200;
                if (this.backGroundOpacity < this.curScene.BackgroundOpacity)
                {
                    this.backGroundOpacity = this.curScene.BackgroundOpacity;
                }
            }
        }

    }
}
