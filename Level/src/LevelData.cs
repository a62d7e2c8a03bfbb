/*
 * Holds one 128 by 128 level as parallel per-cell layers for terrain, decorations, objects,
 * teleport paths and shade levels. The whole level is saved or loaded at once with
 * BinaryFormatter. The static colour and shape tables are indexed by enum value, and each table
 * has one entry per member of its enum. Loading goes through a binder that resolves only the types
 * it lists.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Level
{
    [Serializable]
    public enum DooDads
    {
        None,
        Log
    };

    [Serializable]
    public enum Terrain
    {
        None,
        Grass,
        Dirt
    };

    [Serializable]
    public enum Objects
    {
        None,
        PlayerSpawn,
        Shade,
        SnakeShade,
        SnakeBody,
        Teleporter,
        SpiderShade
    }

    [Serializable]
    public enum Shapes
    {
        Circle,
        Rectangle,
        Diamond,
        CircleWithDot,
        HalfDiamond,
    };

    [Serializable]
    public class LevelData
    {
		/// <summary>
		/// Every layer array is MapSize by MapSize and indexed [x, y].
		/// </summary>
		public const int MapSize = 128;
	public Terrain[,] Terrain;
        public DooDads[,] DooDads;
	public Objects[,] Objects;
	public string[,] TeleportPaths;
	public int[,] ShadeLevels;

        public static Color[] DooDadColors = { Color.Transparent, Color.Tan };
	public static Color[] TerrainColors = { Color.Transparent, Color.Green, Color.Brown };
	/// <summary>
	/// Example: Objects.Teleporter has value 5, so ObjectColors[5] is Aqua and ObjectShapes[5] is
	/// Diamond.
	/// </summary>
	public static Color[] ObjectColors = { Color.Transparent, Color.Chocolate, Color.Black, Color.Black, Color.Black, Color.Aqua, Color.Black };

        public static Shapes[] DooDadShapes = { Shapes.Circle, Shapes.Circle };
	public static Shapes[] TerrainShapes = { Shapes.Rectangle, Shapes.Rectangle, Shapes.Rectangle };
        public static Shapes[] ObjectShapes = { Shapes.Diamond, Shapes.Diamond, Shapes.Diamond, Shapes.CircleWithDot, Shapes.Circle, Shapes.Diamond, Shapes.HalfDiamond };

        /// <summary>
        /// Terrain starts as Grass everywhere. The other layers keep their defaults: None for the
        /// enum layers, null teleport paths and zero shade.
        /// </summary>
        public LevelData()
        {
            Terrain = new Terrain[MapSize, MapSize];
	    for(int x=0;x<MapSize;x++)
	    	for(int y=0;y<MapSize;y++)
	    		Terrain[x,y] = Level.Terrain.Grass;
            DooDads = new DooDads[MapSize, MapSize];
            Objects = new Objects[MapSize, MapSize];
            TeleportPaths = new string[MapSize, MapSize];
            ShadeLevels = new int[MapSize, MapSize];
            
        }

        /// <summary>
        /// FileMode.Create replaces any existing file at that path.
        /// </summary>
        public void SaveToFile(string filename)
        {
            Stream s = File.Open(filename, FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(s, this);
            s.Close();
        }

        /// <summary>
        /// Throws SerializationException if the file names a type outside the binder's list.
        /// </summary>
        public static LevelData LoadFromFile(string filename)
        {
            using Stream s = File.Open(filename, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new LevelDataBinder();
            LevelData ld = (LevelData)bf.Deserialize(s);
            s.Close();

            return ld;
        }

        private sealed class LevelDataBinder : SerializationBinder
        {
            private static readonly Type[] AllowedTypes =
            {
                typeof(LevelData),
                typeof(Level.Terrain), typeof(Level.Terrain[,]),
                typeof(Level.DooDads), typeof(Level.DooDads[,]),
                typeof(Level.Objects), typeof(Level.Objects[,]),
                typeof(string), typeof(string[,]),
                typeof(int), typeof(int[,])
            };

            /// <summary>
            /// Only the type name is compared, so the assembly recorded in the file does not affect
            /// which type is chosen.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in AllowedTypes)
                {
                    if (type.FullName == typeName)
                        return type;
                }

                throw new SerializationException("Unexpected type in level file: " + typeName);
            }
        }
    }
}
