// Replacement for the ItemManager library, written from Wolfs' calls: it loads prefabs from the calling plugin's embedded
// bundle and, when the game wakes, gives it the prefabs, the items, their names in its language and their recipes.
using System.Reflection;
using System.Runtime.CompilerServices;
using HarmonyLib;
using UnityEngine;

namespace ItemManager
{
    /// <summary>
    /// Only Workbench exists here, and Station turns it into the prefab name piece_workbench;
    /// ItemManager's enum also covers the game's other stations.
    /// </summary>
    public enum CraftingTable
    {
        Workbench
    }

    public static class PrefabManager
    {
        private static readonly Dictionary<string, AssetBundle> bundles = new();
        private static readonly List<GameObject> prefabs = new();
        internal static readonly List<LocalizeKey> keys = new();

        static PrefabManager()
        {
            Harmony harmony = new("ItemManager");
            harmony.Patch(AccessTools.DeclaredMethod(typeof(ZNetScene), "Awake"), postfix: new(typeof(PrefabManager), nameof(AddPrefabs)));
            harmony.Patch(AccessTools.DeclaredMethod(typeof(ObjectDB), "Awake"), postfix: new(typeof(PrefabManager), nameof(AddItems)));
            harmony.Patch(AccessTools.DeclaredMethod(typeof(Localization), "SetupLanguage"), postfix: new(typeof(PrefabManager), nameof(AddWords)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameObject RegisterPrefab(string assetBundleFileName, string prefabName, string folderName) =>
            RegisterPrefab(Assembly.GetCallingAssembly(), assetBundleFileName, prefabName, folderName);

        internal static GameObject RegisterPrefab(Assembly assembly, string assetBundleFileName, string prefabName, string folderName)
        {
            if (!bundles.TryGetValue(assetBundleFileName, out AssetBundle? bundle))
            {
                string resource = assembly.GetManifestResourceNames().Single(name => name.EndsWith($"{folderName}.{assetBundleFileName}"));
                bundles[assetBundleFileName] = bundle = AssetBundle.LoadFromStream(assembly.GetManifestResourceStream(resource)!);
            }
            GameObject prefab = bundle.LoadAsset<GameObject>(prefabName);
            prefabs.Add(prefab);
            return prefab;
        }

        internal static ItemDrop Item(string name) => ZNetScene.instance.GetPrefab(name)!.GetComponent<ItemDrop>()!;

        internal static CraftingStation Station(Enum table) =>
            ZNetScene.instance.GetPrefab("piece_" + table.ToString().ToLowerInvariant())!.GetComponent<CraftingStation>()!;

        private static void AddPrefabs(ZNetScene __instance) => __instance.m_prefabs.AddRange(prefabs);

        private static void AddItems(ObjectDB __instance)
        {
            foreach (ItemManager.Item item in ItemManager.Item.items)
            {
                __instance.m_items.Add(item.Prefab);
                __instance.m_recipes.AddRange(item.Crafting.stations.Select(station => new Recipe
                {
                    m_item = item.Prefab.GetComponent<ItemDrop>(),
                    m_craftingStation = Station(station.Table),
                    m_minStationLevel = station.Level,
                    m_resources = item.RequiredItems.requirements.Select(requirement => new Piece.Requirement { m_resItem = Item(requirement.Item), m_amount = requirement.Amount }).ToArray()
                }));
            }
        }

        private static void AddWords(Localization __instance, string language)
        {
            foreach (LocalizeKey key in keys)
            {
                __instance.AddWord(key.Key, key.texts.GetValueOrDefault(language) ?? key.texts["English"]);
            }
        }
    }

    public class LocalizeKey
    {
        internal readonly string Key;
        internal readonly Dictionary<string, string> texts = new();

        internal LocalizeKey(string key)
        {
            Key = key;
            PrefabManager.keys.Add(this);
        }

        public LocalizeKey English(string text) => Add(text);
        public LocalizeKey German(string text) => Add(text);
        public LocalizeKey French(string text) => Add(text);
        public LocalizeKey Spanish(string text) => Add(text);
        public LocalizeKey Italian(string text) => Add(text);
        public LocalizeKey Russian(string text) => Add(text);
        public LocalizeKey Chinese(string text) => Add(text);
        public LocalizeKey Portuguese_Brazilian(string text) => Add(text);

        private LocalizeKey Add(string text, [CallerMemberName] string language = "")
        {
            texts[language] = text;
            return this;
        }
    }

    public class Item
    {
        internal static readonly List<Item> items = new();
        internal readonly GameObject Prefab;
        public readonly LocalizeKey Name;
        public readonly LocalizeKey Description;
        public readonly CraftingStationList Crafting = new();
        public readonly RequiredResourceList RequiredItems = new();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Item(string assetBundleFileName, string prefabName, string folderName)
        {
            Prefab = PrefabManager.RegisterPrefab(Assembly.GetCallingAssembly(), assetBundleFileName, prefabName, folderName);
            Name = new("item_" + prefabName.ToLowerInvariant());
            Description = new(Name.Key + "_description");
            // the blank bundle's prefab has no ItemDrop of its own
            ItemDrop.ItemData.SharedData shared = (Prefab.GetComponent<ItemDrop>() ?? Prefab.AddComponent<ItemDrop>()).m_itemData.m_shared;
            shared.m_name = "$" + Name.Key;
            shared.m_description = "$" + Description.Key;
            items.Add(this);
        }
    }

    public class CraftingStationList
    {
        internal readonly List<(CraftingTable Table, int Level)> stations = new();

        public void Add(CraftingTable table, int level) => stations.Add((table, level));
    }

    public class RequiredResourceList
    {
        internal readonly List<(string Item, int Amount)> requirements = new();

        // quality 0 asks for the item at any quality, which is all the game's requirement knows
        public void Add(string itemName, int amount, int quality) => requirements.Add((itemName, amount));
    }
}
