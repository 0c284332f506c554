// Replacement for the ItemManager library, written from Wolfs' calls.
using UnityEngine;

namespace ItemManager
{
    public enum CraftingTable
    {
        Workbench
    }

    public static class PrefabManager
    {
        public static GameObject RegisterPrefab(string assetBundleFileName, string prefabName, string folderName) => new(prefabName);
    }

    public class LocalizeKey
    {
        public LocalizeKey English(string text) => this;
        public LocalizeKey German(string text) => this;
        public LocalizeKey French(string text) => this;
        public LocalizeKey Spanish(string text) => this;
        public LocalizeKey Italian(string text) => this;
        public LocalizeKey Russian(string text) => this;
        public LocalizeKey Chinese(string text) => this;
        public LocalizeKey Portuguese_Brazilian(string text) => this;
    }

    public class Item
    {
        public readonly LocalizeKey Name = new();
        public readonly LocalizeKey Description = new();
        public readonly CraftingStationList Crafting = new();
        public readonly RequiredResourcesList RequiredItems = new();

        public Item(string assetBundleFileName, string prefabName, string folderName)
        {
        }
    }

    public class CraftingStationList
    {
        public void Add(CraftingTable table, int level)
        {
        }
    }

    public class RequiredResourcesList
    {
        public void Add(string itemName, int amount, int quality)
        {
        }
    }
}
