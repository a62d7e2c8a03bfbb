using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Level;
using System;
using System.Collections.Generic;
using XNAGame.Animations;
using XNAGame.Architexture;
using XNAGame.Gameplay;

namespace XNAGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class SpellCircle : Game
    {
       


        #region Fields

        public Camera2D Camera = new Camera2D();
        public static SpellCircle Instance;
        public GraphicsDeviceManager Graphics;

        public AudioEngine AudioEngine;
        public SoundBank SoundBank;
        public WaveBank WaveBank;

        public SpriteBatch spriteBatch;
        public AssetManager assets;
        public GameStateManager GameStateManager;

        public Dictionary<string, SpriteFont> Fonts;

        public MineralProperties[,] MineralTypes = new MineralProperties[Levels, NumberOfMineralTypes];//real mineral types
        private Matrix viewMatrix;
        private Matrix projectMatrix;

        public string[] args;

        public Rectangle windowRect;

        public Input Input;
        #endregion

        public const float GridSquareSize = 1f;
        public const int NumberOfMineralTypes = 60;
        public const int Levels = 15;

        public enum AimingStyle
        {
            Keyboard,
            Mouse,
            NumAimingStyles
        }

        public AimingStyle CurrentAimingStyle = AimingStyle.Mouse;

        #region Initialization
        public SpellCircle()
        {
            Instance = this;
            Graphics = new GraphicsDeviceManager(this);
            AudioEngine = new AudioEngine(@"Content\XNAGameSounds.xgs");
            SoundBank = new SoundBank(AudioEngine, @"Content\Sound Bank.xsb");
            WaveBank = new WaveBank(AudioEngine, @"Content\Wave Bank.xwb");
            Fonts = new Dictionary<string, SpriteFont>();
            Input = new Input();
#if !DEBUG
            Graphics.IsFullScreen = true;
#endif

            Content.RootDirectory = "Content";
            InitializeMineralTypes();
            GameStateManager = new GameStateManager();
            IsMouseVisible = true;

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            GameStateManager.GameStates.Peek().Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            assets = new AssetManager();
            //Load the spritesheets you need
            Instance.assets.LoadSpriteSheet("Cursor");
            Instance.assets.LoadSpriteSheet("ButtonText");
            Instance.assets.LoadSpriteSheet("Portal");
            Instance.assets.LoadSpriteSheet("Confirmation");
            Instance.assets.LoadSpriteSheet("CreditsScreen");
            Instance.assets.LoadSpriteSheet("GameOver");
            Instance.assets.LoadSpriteSheet("HowToPlayScreen");
            Instance.assets.LoadSpriteSheet("OptionsScreen");
            Instance.assets.LoadSpriteSheet("TitleScreen");
            Instance.assets.LoadSpriteSheet("YouWin");
            Instance.assets.LoadSpriteSheet("PauseScreen");
            Instance.assets.LoadSpriteSheet("BlankTexture");
            Instance.assets.LoadSpriteSheet("Tileset");
            Instance.assets.LoadSpriteSheet("Wizard");
            Instance.assets.LoadSpriteSheet("Mineral");
            Instance.assets.LoadSpriteSheet("SpellCircle");
            Instance.assets.LoadSpriteSheet("Inventory");
            Instance.assets.LoadSpriteSheet("Wizard");
            Instance.assets.LoadSpriteSheet("LifeBar");
            Instance.assets.LoadSpriteSheet("PixelText");
            Instance.assets.LoadSpriteSheet("SnakeShade");
            Instance.assets.LoadSpriteSheet("SpiderShade");

            AddStaticAnimation("Cursor");
            AddStaticAnimation("StartGame");
            AddStaticAnimation("HowToPlay");
            AddStaticAnimation("Options");
            AddStaticAnimation("Credits");
            AddStaticAnimation("Quit");
            AddStaticAnimation("Yes");
            AddStaticAnimation("No");
            AddStaticAnimation("Resume");
            AddStaticAnimation("Back");
            AddStaticAnimation("Off");
            AddStaticAnimation("On");
            AddStaticAnimation("MainMenu");
            AddStaticAnimation("Keyboard");
            AddStaticAnimation("Mouse");
            AddStaticAnimation("Restart");
            AddStaticAnimation("Confirmation");
            AddStaticAnimation("CreditsScreen");
            AddStaticAnimation("GameOver");
            AddStaticAnimation("HowToPlayScreen");
            AddStaticAnimation("OptionsScreen");
            AddStaticAnimation("TitleScreen");
            AddStaticAnimation("YouWin");
            AddStaticAnimation("PauseScreen");
            AddStaticAnimation("Portal1");
            AddStaticAnimation("BlankTexture");
            AddStaticAnimation("GrassGGGG");
            AddStaticAnimation("DirtDDDD");
            AddStaticAnimation("GrassGGGD");
            AddStaticAnimation("GrassGGDG");
            AddStaticAnimation("GrassGGDD");
            AddStaticAnimation("GrassGDGG");
            AddStaticAnimation("GrassGDGD");
            AddStaticAnimation("GrassGDDG");
            AddStaticAnimation("GrassGDDD");
            AddStaticAnimation("GrassDGGG");
            AddStaticAnimation("GrassDGGD");
            AddStaticAnimation("GrassDGDG");
            AddStaticAnimation("GrassDGDD");
            AddStaticAnimation("GrassDDGG");
            AddStaticAnimation("GrassDDGD");
            AddStaticAnimation("GrassDDDG");
            AddStaticAnimation("GrassDDDD");
            AddStaticAnimation("GrassDUL");
            AddStaticAnimation("GrassDLL");
            AddStaticAnimation("GrassDLR");
            AddStaticAnimation("GrassDUR");
            AddStaticAnimation("Tree");
            AddStaticAnimation("SpellCircle");
            AddStaticAnimation("Inventory");
            AddStaticAnimation("LifeBar");
            AddStaticAnimation("LifeOutline");
            AddStaticAnimation("text_Life");

            //Register your animations
            Animation wizardUpAnim = Instance.assets.GetAnimation("WizardAnimationUp");
            wizardUpAnim.AddFrame(Instance.assets.GetFrame("WizardUp1"), 4);
            wizardUpAnim.AddFrame(Instance.assets.GetFrame("WizardUp2"), 4);

            Animation wizardDownAnim = Instance.assets.GetAnimation("WizardAnimationDown");
            wizardDownAnim.AddFrame(Instance.assets.GetFrame("WizardDown1"), 4);
            wizardDownAnim.AddFrame(Instance.assets.GetFrame("WizardDown2"), 4);

            Animation wizardRightAnim = Instance.assets.GetAnimation("WizardAnimationRight");
            wizardRightAnim.AddFrame(Instance.assets.GetFrame("WizardRight1"), 4);
            wizardRightAnim.AddFrame(Instance.assets.GetFrame("WizardRight2"), 4);

            Animation wizardLeftAnim = Instance.assets.GetAnimation("WizardAnimationLeft");
            wizardLeftAnim.AddFrame(Instance.assets.GetFrame("WizardLeft1"), 4);
            wizardLeftAnim.AddFrame(Instance.assets.GetFrame("WizardLeft2"), 4);

            Animation snakeShadeUp = Instance.assets.GetAnimation("SnakeShadeUp");
            snakeShadeUp.AddFrame(Instance.assets.GetFrame("SnakeShadeUp1"), 4);
            snakeShadeUp.AddFrame(Instance.assets.GetFrame("SnakeShadeUp2"), 4);
            snakeShadeUp.AddFrame(Instance.assets.GetFrame("SnakeShadeUp3"), 4);
            snakeShadeUp.AddFrame(Instance.assets.GetFrame("SnakeShadeUp4"), 4);

            Animation snakeShadeDown = Instance.assets.GetAnimation("SnakeShadeDown");
            snakeShadeDown.AddFrame(Instance.assets.GetFrame("SnakeShadeDown1"), 4);
            snakeShadeDown.AddFrame(Instance.assets.GetFrame("SnakeShadeDown2"), 4);
            snakeShadeDown.AddFrame(Instance.assets.GetFrame("SnakeShadeDown3"), 4);
            snakeShadeDown.AddFrame(Instance.assets.GetFrame("SnakeShadeDown4"), 4);

            Animation snakeShadeRight = Instance.assets.GetAnimation("SnakeShadeRight");
            snakeShadeRight.AddFrame(Instance.assets.GetFrame("SnakeShadeRight1"), 4);
            snakeShadeRight.AddFrame(Instance.assets.GetFrame("SnakeShadeRight2"), 4);
            snakeShadeRight.AddFrame(Instance.assets.GetFrame("SnakeShadeRight3"), 4);
            snakeShadeRight.AddFrame(Instance.assets.GetFrame("SnakeShadeRight4"), 4);

            Animation snakeShadeLeft = Instance.assets.GetAnimation("SnakeShadeLeft");
            snakeShadeLeft.AddFrame(Instance.assets.GetFrame("SnakeShadeLeft1"), 4);
            snakeShadeLeft.AddFrame(Instance.assets.GetFrame("SnakeShadeLeft2"), 4);
            snakeShadeLeft.AddFrame(Instance.assets.GetFrame("SnakeShadeLeft3"), 4);
            snakeShadeLeft.AddFrame(Instance.assets.GetFrame("SnakeShadeLeft4"), 4);

            Animation snakeShadeUpR = Instance.assets.GetAnimation("SnakeShadeUpRed");
            snakeShadeUpR.AddFrame(Instance.assets.GetFrame("SnakeShadeUpRed1"), 4);
            snakeShadeUpR.AddFrame(Instance.assets.GetFrame("SnakeShadeUpRed2"), 4);
            snakeShadeUpR.AddFrame(Instance.assets.GetFrame("SnakeShadeUpRed3"), 4);
            snakeShadeUpR.AddFrame(Instance.assets.GetFrame("SnakeShadeUpRed4"), 4);

            Animation snakeShadeDownR = Instance.assets.GetAnimation("SnakeShadeDownRed");
            snakeShadeDownR.AddFrame(Instance.assets.GetFrame("SnakeShadeDownRed1"), 4);
            snakeShadeDownR.AddFrame(Instance.assets.GetFrame("SnakeShadeDownRed2"), 4);
            snakeShadeDownR.AddFrame(Instance.assets.GetFrame("SnakeShadeDownRed3"), 4);
            snakeShadeDownR.AddFrame(Instance.assets.GetFrame("SnakeShadeDownRed4"), 4);

            Animation snakeShadeRightR = Instance.assets.GetAnimation("SnakeShadeRightRed");
            snakeShadeRightR.AddFrame(Instance.assets.GetFrame("SnakeShadeRightRed1"), 4);
            snakeShadeRightR.AddFrame(Instance.assets.GetFrame("SnakeShadeRightRed2"), 4);
            snakeShadeRightR.AddFrame(Instance.assets.GetFrame("SnakeShadeRightRed3"), 4);
            snakeShadeRightR.AddFrame(Instance.assets.GetFrame("SnakeShadeRightRed4"), 4);

            Animation snakeShadeLeftR = Instance.assets.GetAnimation("SnakeShadeLeftRed");
            snakeShadeLeftR.AddFrame(Instance.assets.GetFrame("SnakeShadeLeftRed1"), 4);
            snakeShadeLeftR.AddFrame(Instance.assets.GetFrame("SnakeShadeLeftRed2"), 4);
            snakeShadeLeftR.AddFrame(Instance.assets.GetFrame("SnakeShadeLeftRed3"), 4);
            snakeShadeLeftR.AddFrame(Instance.assets.GetFrame("SnakeShadeLeftRed4"), 4);

            Animation snakeShadeBody = Instance.assets.GetAnimation("SnakeShadeBody");
            snakeShadeBody.AddFrame(Instance.assets.GetFrame("SnakeBody1"), 4);
            snakeShadeBody.AddFrame(Instance.assets.GetFrame("SnakeBody2"), 4);
            snakeShadeBody.AddFrame(Instance.assets.GetFrame("SnakeBody3"), 4);
            snakeShadeBody.AddFrame(Instance.assets.GetFrame("SnakeBody4"), 4);

            Animation spiderShade = Instance.assets.GetAnimation("SpiderShade");
            spiderShade.AddFrame(Instance.assets.GetFrame("SpiderShade1"), 8);
            spiderShade.AddFrame(Instance.assets.GetFrame("SpiderShade2"), 8);



            //Load fonts
            Fonts.Add("GameFont", Content.Load<SpriteFont>("GameFont"));


            //Finally put the first state on the stack
            GameStateManager.GameStates.Push(new SplashScreenState());
            GameStateManager.GameStates.Peek().Load();
        }

        private void AddStaticAnimation(string animation)
        {
            Animation pointer = assets.GetAnimation(animation);
            pointer.AddFrame(Instance.assets.GetFrame(animation), 100);
        }

        public void InitializeMineralTypes()
        {
            Random rand = new Random(0);
            for (int level = 0; level < Levels; level++)
            {
                for (int type = 0; type < NumberOfMineralTypes; type++)
                {
                    MineralTypes[level, type] = new MineralProperties();

                    //Set fields
                    MineralProperties m = MineralTypes[level, type];
                    m.Color = new Color((float)rand.NextDouble(), (float)rand.NextDouble(), (float)rand.NextDouble()); //RGB of crystal
                    m.Life = 0.2f + level * 0.05f; //time until disappear
                    m.Name = ""; // name of crystal
                    m.RecursionDepth = rand.Next(1, 3); //up to this # of bullets will be generated each time a bullet hits, for a maximum of depth^breadth bullets
                    m.RecursionBreadth = rand.Next(1, 3); //number of bullets generated each time a bullet hits
                    m.Speed = RandomFloat.GetRandomFloat(.4f, .6f + level * .05f); //movement speed
                    m.RecursionSuccessRate = 1.0f;
                    m.SpreadAngle = RandomFloat.GetRandomFloat(15f, 90f);
                    m.Damage = level;
                    if (level > 2 && level < 5)
                    {
                        m.Homing = RandomFloat.GetRandomFloat(0f, 0.2f + .4f * level / Levels);
                    }
                    else if (level >= 5)
                    {
                        m.Homing = RandomFloat.GetRandomFloat(.1f, .5f + .5f * level / Levels);
                    }
                    m.Level = level;
                }
            }

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        #endregion

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //Back button quits game
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
            if (Instance.Input.IsKeyPressed(Keys.LeftAlt) || Instance.Input.IsKeyPressed(Keys.RightAlt))
            {
                if (Instance.Input.IsKeyTriggered(Keys.Enter))
                {
                    Graphics.ToggleFullScreen();
                }
            }
            Input.Update();
            base.Update(gameTime);

            // Update here
            GameStateManager.UpdateTop(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            this.GraphicsDevice.Clear(Color.Green);

            windowRect = Window.ClientBounds;

            projectMatrix = Camera.GetProjectionMatrix();
            viewMatrix = Camera.GetViewMatrix();

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp); //Point sampling enables pixelated graphics
            //Tell the state on top to draw
            GameStateManager.GameStates.Peek().Draw();

            spriteBatch.End();

            base.Draw(gameTime);
        }

        public void DrawSprite(Sprite sprite, Color color, float depth = 0)
        {
            if (sprite == null)
                return;

            Frame currentFrame = sprite.SpriteAnimation.GetCurrentFrame();

            Vector2 position = new Vector2();

            Vector2 cameraPositionAdjusted = new Vector2();

            cameraPositionAdjusted.X = (Camera.Position.X - (Camera.ProjectionPlaneWidth / 2));
            cameraPositionAdjusted.Y = (Camera.Position.Y - (Camera.ProjectionPlaneHeight / 2));

            position = (sprite.Pos - cameraPositionAdjusted);

            position.X = (position.X / Camera.ProjectionPlaneWidth) * windowRect.Width;
            position.Y = (position.Y / Camera.ProjectionPlaneHeight) * windowRect.Height;

            Vector2 scale = new Vector2();

            scale.X = (sprite.Scale.X / Camera.ProjectionPlaneWidth) * windowRect.Width;
            scale.Y = (sprite.Scale.Y / Camera.ProjectionPlaneHeight) * windowRect.Height;
            position.Y = windowRect.Height - position.Y;

            scale.X /= currentFrame.mSourceRect.Width; //Normalize the scale
            scale.Y /= currentFrame.mSourceRect.Height; //Normalize the scale
            
            

            spriteBatch.Draw(currentFrame.mTexture,
                position,
                currentFrame.mSourceRect,
                color,
                sprite.Rotation,
                new Vector2(currentFrame.mSourceRect.Width / 2f, currentFrame.mSourceRect.Height / 2f),
                scale,
                SpriteEffects.None,
                depth);
        }




        /// <summary>
        /// Draw a text that's not on screen space
        /// </summary>
        public void DrawText(Text text)
        {
            Vector2 position = new Vector2();

            Vector2 cameraPositionAdjusted = new Vector2();

            cameraPositionAdjusted.X = (Camera.Position.X - (Camera.ProjectionPlaneWidth / 2));
            cameraPositionAdjusted.Y = (Camera.Position.Y - (Camera.ProjectionPlaneHeight / 2));

            position = (text.Pos - cameraPositionAdjusted);

            position.X = (position.X / Camera.ProjectionPlaneWidth) * windowRect.Width;
            position.Y = (position.Y / Camera.ProjectionPlaneHeight) * windowRect.Height;

            Vector2 scale = new Vector2();

            scale.X = (text.Scale.X / Camera.ProjectionPlaneWidth) * windowRect.Width;
            scale.Y = (text.Scale.Y / Camera.ProjectionPlaneHeight) * windowRect.Height;
            position.Y = windowRect.Height - position.Y;

            // Centres the text on its position
            Vector2 textSize = Fonts["GameFont"].MeasureString(text.String);
            position.X -= textSize.X / 2;

            spriteBatch.DrawString(Fonts["GameFont"],
                text.String,
                position,
                text.Color,
                text.Rotation,
                Vector2.Zero,
                new Vector2(1, 1),
                SpriteEffects.None,
                0);
        }

        /// <summary>
        /// This function draws a text in screen space position, which means that (0,0) is in the 
        /// center of the screen and (0.5, 0.5) is in the top-right
        /// corner of the screen.
        /// </summary>
        public void DrawTextScreenSpace(Text text)
        {
            float width = text.Scale.X;
            float height = text.Scale.Y;

            Matrix matTranslate = Matrix.CreateTranslation(new Vector3(text.Pos, 0));
            Matrix matScale = Matrix.CreateScale(new Vector3(width, height, 1));

            Matrix finalWorldMatrix = matScale * matTranslate;
            Vector3 topLeft = new Vector3(-0.5f, 0.5f, 1);
            Vector3 topRight = new Vector3(0.5f, 0.5f, 1);
            Vector3 bottomLeft = new Vector3(-0.5f, -0.5f, 1);

            topLeft = Vector3.Transform(topLeft, finalWorldMatrix);
            topRight = Vector3.Transform(topRight, finalWorldMatrix);
            bottomLeft = Vector3.Transform(bottomLeft, finalWorldMatrix);

            Rectangle rect = new Rectangle();
            rect.X = (int)(topLeft.X * windowRect.Width) + windowRect.Width / 2;
            rect.Y = (int)(topLeft.Y * -1 * windowRect.Height) + windowRect.Height / 2;
            rect.Width = (int)((topRight.X - topLeft.X) * windowRect.Width);
            rect.Height = (int)((topLeft.Y - bottomLeft.Y) * windowRect.Height);

            spriteBatch.DrawString(Fonts["GameFont"],
                text.String,
                new Vector2(rect.X + (rect.Width * 0.75f), rect.Y + (rect.Height * 0.75f)),
                text.Color,
                text.Rotation,
                Vector2.Zero,
                new Vector2(1, 1),
                SpriteEffects.None,
                0);
        }

        // Use this to draw hud items
        public void DrawSpriteScreenSpace(Sprite sprite, Color color, float depth = 0)
        {
            if (sprite == null)
                return;

            float width = sprite.Scale.X;
            float height = sprite.Scale.Y;

            Matrix matTranslate = Matrix.CreateTranslation(new Vector3(sprite.Pos, depth));
            Matrix matScale = Matrix.CreateScale(new Vector3(width, height, 1));

            Matrix finalWorldMatrix = matScale * matTranslate;
            Vector3 topLeft = new Vector3(-0.5f, 0.5f, 1);
            Vector3 topRight = new Vector3(0.5f, 0.5f, 1);
            Vector3 bottomLeft = new Vector3(-0.5f, -0.5f, 1);

            topLeft = Vector3.Transform(topLeft, finalWorldMatrix);
            topRight = Vector3.Transform(topRight, finalWorldMatrix);
            bottomLeft = Vector3.Transform(bottomLeft, finalWorldMatrix);

            Rectangle rect = new Rectangle();
            rect.X = (int)(topLeft.X * windowRect.Width) + windowRect.Width / 2;
            rect.Y = (int)(topLeft.Y * -1 * windowRect.Height) + windowRect.Height / 2;
            rect.Width = (int)((topRight.X - topLeft.X) * windowRect.Width);
            rect.Height = (int)((topLeft.Y - bottomLeft.Y) * windowRect.Height);

            Frame frame = sprite.SpriteAnimation.GetCurrentFrame();
            spriteBatch.Draw(frame.mTexture,
                rect,
                frame.mSourceRect,
                color);
        }
        

    }
}
