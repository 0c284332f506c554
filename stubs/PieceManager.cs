// Replacement for the PieceManager library, written from Wolfs' calls.
using ItemManager;

namespace PieceManager
{
    public enum CraftingTable
    {
        Workbench
    }

    public enum BuildPieceCategory
    {
        Furniture
    }

    public class BuildPiece
    {
        public readonly LocalizeKey Name = new();
        public readonly LocalizeKey Description = new();
        public readonly PieceCategoryList Category = new();
        public readonly CraftingStationList Crafting = new();
        public readonly RequiredResourcesList RequiredItems = new();

        public BuildPiece(string assetBundleFileName, string prefabName, string folderName)
        {
        }
    }

    public class PieceCategoryList
    {
        public void Set(BuildPieceCategory category)
        {
        }
    }

    public class CraftingStationList
    {
        public void Set(CraftingTable table)
        {
        }
    }

    public class RequiredResourcesList
    {
        public void Add(string itemName, int amount, bool recover)
        {
        }
    }
}
