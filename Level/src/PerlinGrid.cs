/*
 * Builds a grid of summed value noise. Each octave hashes integer lattice points to pseudo-random
 * values and blends the four points around a cell with cosine interpolation.
 * GeneratePerlinNoiseGrid adds the octaves for each cell, and noiseFunction2D places the cell on
 * that octave's lattice and weights the result. interpolate does the blending, and noiseFunction
 * does the hashing with per-octave constants from the four tables.
 */
using System;
using System.Drawing;

namespace Level
{
    public class PerlinGrid
    {
        private const int MaxOctave = 10;
        /// <summary>
        /// Each table holds MaxOctave entries, one per octave, which noiseFunction indexes by
        /// octave.
        /// </summary>
        private int[] Primes5D = {
		12757,12919,15373,14207,14723,15467,15937,15881,15901,13921
		};
        private int[] Primes6D = {
		702007,702991,704117,713311,728113,736037,742201,750313,764021,776389
		};
        private int[] Primes10D1 = {
		1000000297,1000000321,1000000349,1000000363,1000000403,1000000409,1000000411,1000000427,1000000433,1000000439
		};
        private int[] Primes10D2 = {
		1000009277, 1000009279, 1000009289, 1000009301, 1000009321,1000009331,1000009363,1000009399,1000009403,1000009421
		};

        /// <summary>
        /// Sums up to MaxOctave octaves per cell; octaves above 10 count as 10, and
        /// octaves of zero or less give an all-zero grid.
        /// </summary>
        public float[,] GeneratePerlinNoiseGrid(int width, int height, int octaves,int seed)
        {
            float[,] grid = new float[width, height];
            octaves = Math.Min(octaves, MaxOctave);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    grid[x, y] = 0f;
                    
                    for (int octave = 0; octave < MaxOctave && octave < octaves; octave++)
                    {
                        grid[x, y] += noiseFunction2D(octave, x, y, width, height, octaves, seed);
                    }
                }
            }

            return grid;
        }

        /// <summary>
        /// Lattice spacing is about 2^octave cells and the weight is 1 / 2^(octaves - octave), so
        /// coarser octaves weigh more and the top octave gets 1/2. Example: width 128 and octave 3
        /// give cellWidth 16, so x = 5 maps to xf = 0.625, between lattice columns 0 and 1. When
        /// 2^octave exceeds width, cellWidth is 0 and every cell reads lattice point (0, 0).
        /// </summary>
        private float noiseFunction2D(int octave, int x, int y, int width, int height, int octaves, int seed)
        {
            double octaveDenominator = Math.Pow(2, (octaves - octave));
            int gridWidth = (int)Math.Pow(2, octave);
            float octaveNominator = 1.0f / (float)octaveDenominator;

            int cellWidth = width / gridWidth;
            int cellHeight = height / gridWidth;

            float xf = ((float)x * cellWidth / width);
            float yf = ((float)y * cellHeight / height);

            Point p1 = new Point((int)Math.Floor(xf), (int)Math.Floor(yf));
            Point p2 = new Point((int)Math.Ceiling(xf), (int)Math.Floor(yf));
            Point p3 = new Point((int)Math.Floor(xf), (int)Math.Ceiling(yf));
            Point p4 = new Point((int)Math.Ceiling(xf), (int)Math.Ceiling(yf));

            // The lattice index is x + y * width offset by seed, so a different seed feeds
            // different hash inputs for the same point.
            float z1 = noiseFunction(octave, p1.X + p1.Y * width + seed);
            float z2 = noiseFunction(octave, p2.X + p2.Y * width + seed);
            float z3 = noiseFunction(octave, p3.X + p3.Y * width + seed);
            float z4 = noiseFunction(octave, p4.X + p4.Y * width + seed);

            float i1;
            float i2;
            float t;

            // When xf or yf is a whole number, Floor and Ceiling agree. These branches then use
            // the corner value directly, which avoids dividing by zero.
            if (p1.X == p2.X)
            {
                i1 = z1;
            }
            else
            {
                t = (xf - p1.X) / (p2.X - p1.X);
                i1 = interpolate(z1, z2, t);
            }

            if (p3.X == p4.X)
            {
                i2 = z3;
            }
            else
            {
                t = (xf - p3.X) / (p4.X - p3.X);
                i2 = interpolate(z3, z4, t);
            }

            if (p1.Y == p3.Y)
                return octaveNominator * i1;

            t = (yf - p1.Y) / (p3.Y - p1.Y);
            return octaveNominator * interpolate(i1, i2, t);
        }

        /// <summary>
        /// Cosine blend: t = 0 gives a, t = 1 gives b, and t = 0.5 gives their mean, with a flat
        /// slope at both ends.
        /// </summary>
        private float interpolate(float a, float b, float t)
        {
            float f = t * (float)Math.PI;
            float f2 = (1f - (float)Math.Cos(f)) / 2f;
            return a * (1f - f2) + b * f2;
        }

        /// <summary>
        /// int arithmetic wraps on overflow in the default unchecked context. Masking with
        /// 0x7fffffff keeps the quotient non-negative, so the result is at most 1. The same octave
        /// and x always give the same value.
        /// </summary>
        private float noiseFunction(int octave, int x)
        {
            if (octave >= MaxOctave)
                return 0f;

            x = (x << 13) ^ x;

            return (1f - (float)(((x * (x * x * Primes5D[octave] + Primes6D[octave]) + Primes10D1[octave]) & 0x7fffffff) / (float)Primes10D2[octave]));
        }
    }
}
