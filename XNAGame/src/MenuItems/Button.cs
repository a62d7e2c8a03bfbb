/*
 * A clickable screen-space menu button drawn as two sprites: a background that shows the normal or
 * hover frame, and over it a label animation named by the constructor argument. Each Update resets
 * the background to normal and hit-tests the mouse against a box centred on Position. A fresh
 * left-button press inside the box runs OnClick and plays OnClickSound, and OnMouseOver runs while
 * the pointer stays inside. The first construction adds frames to the shared button animations.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using XNAGame.Animations;

namespace XNAGame.MenuItems
{
    public class Button : ScreenObject
    {
        public delegate void MouseAction();

        /// <summary>
        /// While this is null, clicks are not checked at all.
        /// </summary>
        public MouseAction OnClick;
        /// <summary>
        /// Defaults to OnMouseOverDefault; a replacement that does not switch the background loses
        /// the hover highlight.
        /// </summary>
        public MouseAction OnMouseOver;
        public string OnClickSound = string.Empty;

        private Sprite ButtonSprite;

        private static bool HasBeenCalled = false;

        Microsoft.Xna.Framework.Audio.Cue ClickSound;

        public Button(string animationName)
        {
            if (!HasBeenCalled)
            {
                SpellCircle.Instance.assets.LoadSpriteSheet("Button");

                Animation buttonAnim = SpellCircle.Instance.assets.GetAnimation("ButtonPressed");
                buttonAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("ButtonPressed"), 4);

                buttonAnim = SpellCircle.Instance.assets.GetAnimation("ButtonNormal");
                buttonAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("ButtonNormal"), 4);

                buttonAnim = SpellCircle.Instance.assets.GetAnimation("ButtonMouseOver");
                buttonAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("ButtonMouseOver"), 4);

                HasBeenCalled = true;
            }
            ObjectSprite = new Sprite();
            ObjectSprite.SpriteAnimation = new AnimationPlayer();
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation(animationName));


            ButtonSprite = new Sprite();
            ButtonSprite.SpriteAnimation = new AnimationPlayer();
            ButtonSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ButtonNormal"));

            Color = Color.White;
            Position = new Vector2(0, 0);
            Scale = new Vector2(.3f, .06f);
            OnMouseOver = OnMouseOverDefault;
        }

        public override void Update(float frameTime)
        {

            // Reset each frame so the hover frame set later by OnMouseOver lasts only while the
            // pointer stays inside.
            ButtonSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ButtonNormal"));

            bool mouseIsInButton = false;

            Vector2 MouseCoords = GetMouseCoordsScreenSpace();

            // Strict edges around a box centred on Position: at (.35, -.47) with scale (.3, .06),
            // the pointer must lie in x (.2, .5) and y (-.5, -.44).
            if (MouseCoords.X > Position.X - Scale.X / 2 && MouseCoords.X < Position.X + (Scale.X / 2)
                && MouseCoords.Y > Position.Y - Scale.Y / 2 && MouseCoords.Y < Position.Y + Scale.Y / 2)
            {
                mouseIsInButton = true;
            }
            

            if (OnClick != null)
            {
                if (mouseIsInButton)
                {
                    // Fires once per press, on the frame the left button goes down.
                    if (SpellCircle.Instance.Input.IsMouseButtonTriggered(MouseButton.Left))
                    {
                        OnClick();
                        // An empty cue name plays nothing.
                        if (OnClickSound.Length != 0)
                        {
                            ClickSound = SpellCircle.Instance.SoundBank.GetCue(OnClickSound);
                            ClickSound.Play();
                        }
                    }
                }
            }

            if (OnMouseOver != null)
            {
                if (mouseIsInButton)
                {
                    OnMouseOver();
                }
            }

            // The background follows Position and Scale after the handlers run, so changes made in
            // them show this frame.
            ButtonSprite.Pos = Position;
            ButtonSprite.Scale = Scale;


            base.Update(frameTime);
        }

        public override void Draw()
        {
            // Background first, then the label over it, both in the same tint.
            SpellCircle.Instance.DrawSpriteScreenSpace(ButtonSprite, Color);
            SpellCircle.Instance.DrawSpriteScreenSpace(ObjectSprite, Color);
        }

        public void OnMouseOverDefault()
        {
            ButtonSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ButtonMouseOver"));
        }
    }
}
