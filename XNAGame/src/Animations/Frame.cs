/*
 * Holds a texture and the rectangle inside it to draw; Create fills both in one call, as
 * AssetManager does for each parsed frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Animations
{
    public class Frame
    {
        public Rectangle    mSourceRect;
        public Texture2D    mTexture;

        public static Frame Create(Texture2D texture, Rectangle rect)
        {
            Frame newFrame = new Frame();
            newFrame.mTexture = texture;
            newFrame.mSourceRect = rect;

            return newFrame;
        }
    }
}
