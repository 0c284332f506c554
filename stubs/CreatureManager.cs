// Replacement for the CreatureManager library, written from Wolfs' calls.
namespace CreatureManager
{
    public enum SpawnArea
    {
        Everywhere
    }

    public enum GlobalKey
    {
        None
    }

    public enum Forest
    {
        Both
    }

    public enum SpawnTime
    {
        Always
    }

    public class Range
    {
        public float min;
        public float max;

        public Range(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public class Creature
    {
        public Heightmap.Biome Biome;
        public SpawnArea SpecificSpawnArea;
        public GlobalKey RequiredGlobalKey;
        public Range RequiredAltitude = new(5, 1000);
        public Forest ForestSpawn;
        public float SpawnChance = 10;
        public Range GroupSize = new(1, 1);
        public int CheckSpawnInterval = 600;
        public SpawnTime SpecificSpawnTime;
        public int Maximum = 1;
        public bool ConfigurationEnabled = true;
        public string FoodItems = "";
        public readonly DropList Drops = new();

        public Creature(string assetBundleFileName, string prefabName, string folderName)
        {
        }
    }

    public class DropList
    {
        private readonly Dictionary<string, Drop> drops = new();

        public Drop this[string prefabName] => drops.TryGetValue(prefabName, out Drop? drop) ? drop : drops[prefabName] = new();
    }

    public class Drop
    {
        public Range Amount = new(1, 1);
        public float DropChance = 100;
    }
}
