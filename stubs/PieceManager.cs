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
        public readonly LocalizeKey Name;
        public readonly LocalizeKey Description;
        public readonly PieceCategoryList Category = new();
        public readonly CraftingStationList Crafting = new();
        public readonly RequiredResourceList RequiredItems = new();

        public BuildPiece(string assetBundleFileName, string prefabName, string folderName)
        {
            Name = new("piece_" + prefabName.ToLowerInvariant());
            Description = new(Name.Key + "_description");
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

    public class RequiredResourceList
    {
        public void Add(string itemName, int amount, bool recover)
        {
        }
    }
}
