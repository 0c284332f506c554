// The host's part and no more: BepInEx creates the plugin, the game wakes its objects in the language of the first
// argument, then this prints what the game holds from the mod and quits, as the game does.
using BepInEx;
using UnityEngine;
using Wolfs;

public static class Host
{
    /// <summary>
    /// Creates the config folder before the plugin is added, because a BaseUnityPlugin creates its
    /// ConfigFile in its constructor, and that writes the file at once when it does not exist;
    /// StreamWriter does not create folders.
    /// </summary>
    public static GameObject Load()
    {
        Directory.CreateDirectory(Paths.ConfigPath);
        GameObject manager = new("BepInEx_Manager");
        manager.AddComponent<WolfsPlugin>();
        return manager;
    }

    public static SpawnSystem Start(string language)
    {
        // Order matters here. ObjectDB's postfixes look prefabs up through ZNetScene.instance, so
        // the scene must wake first, and SpawnSystem wakes last, after the language is set.
        new GameObject("_NetScene").AddComponent<ZNetScene>();
        new GameObject("_GameMain").AddComponent<ObjectDB>();
        Localization.instance.SetupLanguage(language);
        return new GameObject("_ZoneCtrl").AddComponent<SpawnSystem>();
    }

    public static void Main(string[] args)
    {
        GameObject manager = Load();
        SpawnSystem spawnSystem = Start(args.FirstOrDefault() ?? "English");
        Localization words = Localization.instance;
        // Except compares by reference, and ObjectDB starts from the very GamePrefabs.All objects,
        // so only the prefabs the mod added remain; each one is assumed to carry an ItemDrop.
        foreach (ItemDrop item in ObjectDB.instance.m_items.Except(GamePrefabs.All).Select(prefab => prefab.GetComponent<ItemDrop>()!))
        {
            // Only the first recipe for the item is printed, even when it has one per station.
            Recipe? recipe = ObjectDB.instance.m_recipes.Find(recipe => recipe.m_item == item);
            Console.WriteLine($"item {item.gameObject.name}: {words.Localize(item.m_itemData.m_shared.m_name)}, " + (recipe == null
                ? "no recipe"
                : $"recipe at {recipe.m_craftingStation!.gameObject.name} level {recipe.m_minStationLevel} from {Resources(recipe.m_resources)}"));
        }
        foreach (Piece piece in ObjectDB.instance.GetItemPrefab("Hammer")!.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces!.m_pieces.Select(prefab => prefab.GetComponent<Piece>()!))
        {
            Console.WriteLine($"piece {piece.gameObject.name}: {words.Localize(piece.m_name)}, {piece.m_category}, {piece.m_craftingStation!.gameObject.name}, " +
                Resources(piece.m_resources) + (piece.m_resources.All(resource => resource.m_recover) ? ", recovered" : ""));
        }
        foreach (SpawnSystem.SpawnData spawn in spawnSystem.m_spawnLists.SelectMany(list => list.m_spawners))
        {
            // m_chance is a fraction, so 0.5 prints as 50%.
            IEnumerable<string> drops = spawn.m_prefab!.GetComponent<CharacterDrop>()!.m_drops.Select(drop => $"{drop.m_prefab!.name} {drop.m_amountMin}-{drop.m_amountMax} at {drop.m_chance:0%}");
            // A creature without a MonsterAI prints an empty food list.
            IEnumerable<string> food = spawn.m_prefab.GetComponent<MonsterAI>()?.m_consumeItems.Select(item => item.gameObject.name) ?? [];
            Console.WriteLine($"spawn {spawn.m_name}: {spawn.m_biome}, chance {spawn.m_spawnChance}, at most {spawn.m_maxSpawned}, " +
                $"interval {spawn.m_spawnInterval}, drops {string.Join(", ", drops)}; eats {string.Join(", ", food)}");
        }
        UnityEngine.Object.Destroy(manager);
    }

    private static string Resources(Piece.Requirement[] resources) =>
        string.Join(", ", resources.Select(resource => $"{resource.m_resItem!.gameObject.name} {resource.m_amount}"));
}
