/*
 * Scales one shared Random's NextDouble, in [0, 1), to a float in [min, max).
 */
using System;
namespace XNAGame
{
    class RandomFloat
    {
        public static Random rand = new Random();
        public static float GetRandomFloat(float min, float max)
        {
            float result = (float)rand.NextDouble();
            result = result * (max - min) + min;
            return result;
        }
    }
}
