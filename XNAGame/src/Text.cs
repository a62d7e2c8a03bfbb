/*
 * Holds a string together with the position, scale, rotation, tint and depth used to draw it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame
{
    public class Text
    {
        public string String;
        public Vector2 Pos;
        public Vector2 Scale;
        public float Rotation;
        public Color Color;
        public float Depth;

        /// <summary>
        /// Tint defaults to white and Depth to 0.
        /// </summary>
        public Text(string text, Vector2 position, Vector2 scale, float rotation)
        {
            String = text;
            Pos = position;
            Scale = scale;
            Rotation = rotation;
            Color = Color.White;
        }

        /// <summary>
        /// Empty string with zero scale until the caller fills it in.
        /// </summary>
        public Text()
        {
            String = string.Empty;
            Pos = new Vector2();
            Scale = new Vector2();
            Rotation = 0;
            Color = Color.White;
        }

        /// <summary>
        /// Copies every field, Depth included.
        /// </summary>
        public Text(Text text)
        {
            String = text.String;
            Pos = text.Pos;
            Scale = text.Scale;
            Rotation = text.Rotation;
            Color = text.Color;
            Depth = text.Depth;
        }
    }
}
