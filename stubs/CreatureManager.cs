// Replacement for the CreatureManager library, written from Wolfs' calls: it loads each creature through ItemManager and,
// when the game wakes, gives the prefab its drops and food and the spawn system its spawn; where configuration is enabled,
// the spawn's biome, chance, maximum and interval come from the plugin's config file, in a section named after the prefab.
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;
using ItemManager;
using UnityEngine;

namespace CreatureManager
{
    public enum SpawnArea
    {
        Everywhere = Heightmap.BiomeArea.Everything
    }

    /// <summary>
    /// Only None exists here, so m_requiredGlobalKey is always empty; CreatureManager's GlobalKey
    /// also lists the game's global keys.
    /// </summary>
    public enum GlobalKey
    {
        None
    }

    /// <summary>
    /// Only Both exists here, so m_inForest and m_outsideForest are always true; CreatureManager's
    /// Forest also has Yes and No.
    /// </summary>
    public enum Forest
    {
        Both
    }

    /// <summary>
    /// Only Always exists here, so every spawn is set for day and night alike; CreatureManager's
    /// SpawnTime also has Day and Night.
    /// </summary>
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
        private static readonly List<Creature> creatures = new();
        private readonly GameObject Prefab;
        private readonly ConfigFile config;
        private ConfigEntry<Heightmap.Biome>? biome;
        private ConfigEntry<float>? spawnChance;
        private ConfigEntry<int>? maximum;
        private ConfigEntry<int>? checkSpawnInterval;
        public Heightmap.Biome Biome;
        public SpawnArea SpecificSpawnArea;
        public GlobalKey RequiredGlobalKey;
        public Range RequiredAltitude = new(0, 1000);
        public Forest ForestSpawn;
        public float SpawnChance;
        public Range GroupSize = new(1, 1);
        public int CheckSpawnInterval;
        public SpawnTime SpecificSpawnTime;
        public int Maximum;
        public bool ConfigurationEnabled;
        public string? FoodItems;
        public readonly DropList Drops = new();

        static Creature()
        {
            Harmony harmony = new("CreatureManager");
            harmony.Patch(AccessTools.DeclaredMethod(typeof(ObjectDB), "Awake"), postfix: new(typeof(Creature), nameof(SetupPrefabs)));
            harmony.Patch(AccessTools.DeclaredMethod(typeof(SpawnSystem), "Awake"), postfix: new(typeof(Creature), nameof(AddSpawns)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Creature(string assetBundleFileName, string prefabName, string folderName)
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            Prefab = PrefabManager.RegisterPrefab(assembly, assetBundleFileName, prefabName, folderName);
            config = Chainloader.PluginInfos.Values.First(plugin => plugin.Instance.GetType().Assembly == assembly).Instance.Config;
            creatures.Add(this);
        }

        private static void SetupPrefabs()
        {
            foreach (Creature creature in creatures)
            {
                // the blank bundle's prefab has no CharacterDrop or MonsterAI of its own
                GameObject prefab = creature.Prefab;
                (prefab.GetComponent<CharacterDrop>() ?? prefab.AddComponent<CharacterDrop>()).m_drops = creature.Drops.drops.Select(drop => new CharacterDrop.Drop
                {
                    m_prefab = ZNetScene.instance.GetPrefab(drop.Key),
                    m_amountMin = (int)drop.Value.Amount.min,
                    m_amountMax = (int)drop.Value.Amount.max,
                    m_chance = drop.Value.DropChance / 100
                }).ToList();
                if (creature.FoodItems != null)
                {
                    (prefab.GetComponent<MonsterAI>() ?? prefab.AddComponent<MonsterAI>()).m_consumeItems =
                        creature.FoodItems.Split(',').Select(item => PrefabManager.Item(item.Trim())).ToList();
                }
            }
        }

        private static void AddSpawns(SpawnSystem __instance)
        {
            SpawnSystemList spawnList = new GameObject("CreatureManager spawns").AddComponent<SpawnSystemList>();
            spawnList.m_spawners = creatures.ConvertAll(creature => creature.SpawnData());
            __instance.m_spawnLists.Add(spawnList);
        }

        private SpawnSystem.SpawnData SpawnData()
        {
            if (ConfigurationEnabled && biome == null)
            {
                biome = config.Bind(Prefab.name, "Biome", Biome, new ConfigDescription("Biome the creature spawns in."));
                spawnChance = config.Bind(Prefab.name, "Spawn chance", SpawnChance, new ConfigDescription("Chance in percent to spawn at each check."));
                maximum = config.Bind(Prefab.name, "Maximum", Maximum, new ConfigDescription("Most of this creature around at once."));
                checkSpawnInterval = config.Bind(Prefab.name, "Check spawn interval", CheckSpawnInterval, new ConfigDescription("Seconds between checks."));
            }
            return new()
            {
                m_name = Prefab.name,
                m_prefab = Prefab,
                m_biome = biome?.Value ?? Biome,
                m_biomeArea = (Heightmap.BiomeArea)SpecificSpawnArea,
                m_maxSpawned = maximum?.Value ?? Maximum,
                m_spawnInterval = checkSpawnInterval?.Value ?? CheckSpawnInterval,
                m_spawnChance = spawnChance?.Value ?? SpawnChance,
                m_requiredGlobalKey = RequiredGlobalKey == GlobalKey.None ? "" : RequiredGlobalKey.ToString(),
                m_groupSizeMin = (int)GroupSize.min,
                m_groupSizeMax = (int)GroupSize.max,
                m_spawnAtDay = SpecificSpawnTime == SpawnTime.Always,
                m_spawnAtNight = SpecificSpawnTime == SpawnTime.Always,
                m_minAltitude = RequiredAltitude.min,
                m_maxAltitude = RequiredAltitude.max,
                m_inForest = ForestSpawn == Forest.Both,
                m_outsideForest = ForestSpawn == Forest.Both
            };
        }
    }

    public class DropList
    {
        internal readonly Dictionary<string, Drop> drops = new();

        public Drop this[string prefabName] => drops.TryGetValue(prefabName, out Drop? drop) ? drop : drops[prefabName] = new();
    }

    public class Drop
    {
        public Range Amount = new(1, 1);
        public float DropChance = 100;
    }
}
