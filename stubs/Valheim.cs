// Stand-in for Valheim, the game: its own names, the fields the libraries write, and the game's own prefabs that Wolfs
// names (items, the Hammer with its piece table, the workbench), which ZNetScene and ObjectDB hold when they wake.
using UnityEngine;

public class Heightmap
{
    /// <summary>
    /// Only the biomes Wolfs names exist here; the game's enum also has Swamp, Mountain, AshLands
    /// and Ocean, among others.
    /// </summary>
    public enum Biome
    {
        Meadows = 1,
        BlackForest = 8,
        Plains = 16,
        DeepNorth = 64,
        Mistlands = 512
    }

    public enum BiomeArea
    {
        Everything = 3
    }
}

public class ZDO
{
    public int m_prefab;

    public int GetPrefab() => m_prefab;
}

public class ZDOMan
{
    public static ZDOMan instance = null!;
    public List<ZDO>[] m_objectsBySector = [];
}

public class ZNetView : MonoBehaviour
{
    public ZDO? m_zdo;

    public bool IsValid() => m_zdo != null;

    public ZDO GetZDO() => m_zdo!;
}

public class SpawnArea : MonoBehaviour
{
    public ZNetView? m_nview;

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        _ = m_nview!.GetZDO().GetPrefab();
    }
}

public static class GamePrefabs
{
    public static readonly List<GameObject> All = Create();

    private static List<GameObject> Create()
    {
        List<GameObject> prefabs = new();
        foreach (string name in new[] { "DeerHide", "LeatherScraps", "RawMeat", "LoxMeat", "FishRaw", "NeckTail", "DeerMeat", "WolfMeat", "Hammer" })
        {
            prefabs.Add(new(name));
            prefabs[^1].AddComponent<ItemDrop>();
        }
        prefabs[^1].GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces = new GameObject("_HammerPieceTable").AddComponent<PieceTable>();
        prefabs.Add(new("piece_workbench"));
        prefabs[^1].AddComponent<CraftingStation>();
        return prefabs;
    }
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance = null!;
    public List<GameObject> m_prefabs = new();

    private void Awake()
    {
        instance = this;
        m_prefabs.AddRange(GamePrefabs.All);
    }

    /// <summary>
    /// This stub searches m_prefabs on each call, so prefabs added after Awake are found; the game
    /// instead looks names up in a table it fills during Awake.
    /// </summary>
    public GameObject? GetPrefab(string name) => m_prefabs.Find(prefab => prefab.name == name);
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance = null!;
    public List<GameObject> m_items = new();
    public List<Recipe> m_recipes = new();

    private void Awake()
    {
        instance = this;
        m_items.AddRange(GamePrefabs.All.Where(prefab => prefab.GetComponent<ItemDrop>() != null));
    }

    public GameObject? GetItemPrefab(string name) => m_items.Find(item => item.name == name);
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new();

    public class ItemData
    {
        public SharedData m_shared = new();

        public class SharedData
        {
            public string m_name = "";
            public string m_description = "";
            public PieceTable? m_buildPieces;
        }
    }
}

public class Recipe : UnityEngine.Object
{
    public ItemDrop? m_item;
    public CraftingStation? m_craftingStation;
    public int m_minStationLevel = 1;
    public Piece.Requirement[] m_resources = [];
}

public class CraftingStation : MonoBehaviour
{
}

public class Piece : MonoBehaviour
{
    public string m_name = "";
    public string m_description = "";
    public PieceCategory m_category;
    public CraftingStation? m_craftingStation;
    public Requirement[] m_resources = [];

    public enum PieceCategory
    {
        Furniture
    }

    public class Requirement
    {
        public ItemDrop? m_resItem;
        public int m_amount = 1;
        public bool m_recover = true;
    }
}

public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new();
}

public class Localization
{
    public static Localization instance { get; } = new();
    private readonly Dictionary<string, string> m_translations = new();

    // The game reads its own words for the language here; the libraries add theirs after it.
    public void SetupLanguage(string language)
    {
        m_translations.Clear();
    }

    public void AddWord(string key, string value) => m_translations[key] = value;

    /// <summary>
    /// Only a text that is one whole $key is translated here, while the game's Localize replaces
    /// each $word inside a longer text.
    /// </summary>
    public string Localize(string text) => text.StartsWith('$') && m_translations.TryGetValue(text[1..], out string? word) ? word : text;
}

public class SpawnSystem : MonoBehaviour
{
    public List<SpawnSystemList> m_spawnLists = new();

    // The game gathers its zone's spawn lists here; the libraries add theirs after it.
    private void Awake()
    {
    }

    public class SpawnData
    {
        public string m_name = "";
        public GameObject? m_prefab;
        public Heightmap.Biome m_biome;
        public Heightmap.BiomeArea m_biomeArea;
        public int m_maxSpawned;
        public float m_spawnInterval;
        public float m_spawnChance;
        public string m_requiredGlobalKey = "";
        public int m_groupSizeMin;
        public int m_groupSizeMax;
        public bool m_spawnAtNight;
        public bool m_spawnAtDay;
        public float m_minAltitude;
        public float m_maxAltitude;
        public bool m_inForest;
        public bool m_outsideForest;
    }
}

public class SpawnSystemList : MonoBehaviour
{
    public List<SpawnSystem.SpawnData> m_spawners = new();
}

public class CharacterDrop : MonoBehaviour
{
    public List<Drop> m_drops = new();

    public class Drop
    {
        public GameObject? m_prefab;
        public int m_amountMin = 1;
        public int m_amountMax = 1;
        public float m_chance = 1;
    }
}

public class MonsterAI : MonoBehaviour
{
    public List<ItemDrop> m_consumeItems = new();
}
