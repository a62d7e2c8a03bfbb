/*
 * Loads sprite-sheet textures through the game's content manager and turns each line of a matching
 * text file into a named Frame on that sheet. Textures are cached by file name and frames by frame
 * name, so frame names must be unique across all sheets. Animations are created empty on first
 * request and filled by whoever asks first, so every later request for that name gets the same
 * shared object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace XNAGame
{
    using XNAGame.Animations;

    public class AssetManager
    {
        Dictionary<string, Texture2D> mTextures;
        Dictionary<string, Frame> mFrames;
        Dictionary<string, Animation> Animations;

        public AssetManager()
        {
            mFrames = new Dictionary<string, Frame>();
            mTextures = new Dictionary<string, Texture2D>();
            Animations = new Dictionary<string, Animation>();
        }

        /// <summary>
        /// A second call with the same filename returns early; the texture is cached before its
        /// data file is parsed, so a parse failure still leaves the sheet counted as loaded.
        /// </summary>
        public void LoadSpriteSheet(String filename)
        {
            // Check if we've loaded this one already.
            if (mTextures.ContainsKey(filename))
            {
                return;
            }

            Texture2D spriteSheet = SpellCircle.Instance.Content.Load<Texture2D>(filename);
            mTextures.Add(filename, spriteSheet);

            // Load the animation data file

            using System.IO.StreamReader file = new System.IO.StreamReader(TitleContainer.OpenStream("Content\\" + filename + ".txt"));
            while (!file.EndOfStream)
            {
                string strFrameData = file.ReadLine();

                // Each line is space separated: name, a field this code does not read, then X, Y,
                // width and height, so "Run a 64 0 32 32" gives Rectangle(64, 0, 32, 32); blank or
                // short lines throw.
                string[] frameData = strFrameData.Split(' ');

                string frameName = frameData[0];

                // Integer Data
                Rectangle spriteSource = Rectangle.Empty;
                spriteSource.X = int.Parse(frameData[2]);
                spriteSource.Y = int.Parse(frameData[3]);
                spriteSource.Width = int.Parse(frameData[4]);
                spriteSource.Height = int.Parse(frameData[5]);
                
                // Add throws if a frame of that name was already loaded from any sheet.
                mFrames.Add(frameName, Frame.Create(spriteSheet, spriteSource));
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when no loaded sheet defined this frame.
        /// </summary>
        public Frame GetFrame(string frameName)
        {
            return mFrames[frameName];
        }

        /// <summary>
        /// Get-or-create: an unknown name returns a new empty Animation that stays registered under
        /// that name.
        /// </summary>
        public Animation GetAnimation(string animationName)
        {
            if (Animations.ContainsKey(animationName))
            {
                return Animations[animationName];
            }
            else
            {
                Animation newAnim = new Animation();
                Animations.Add(animationName, newAnim);
                return newAnim;
            }
        }
    }
}
