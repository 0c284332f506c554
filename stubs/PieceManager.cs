// Replacement for the PieceManager library, written from Wolfs' calls: it loads each piece through ItemManager and, when
// the game wakes, puts it in the Hammer's piece table with its category, crafting station, resources and names.
using System.Reflection;
using System.Runtime.CompilerServices;
using HarmonyLib;
using ItemManager;
using UnityEngine;

namespace PieceManager
{
    /// <summary>
    /// Only Workbench exists here; PieceManager's enum also names the game's other stations.
    /// </summary>
    public enum CraftingTable
    {
        Workbench
    }

    /// <summary>
    /// Only Furniture exists here, and AddPieces maps it to Piece.PieceCategory by name;
    /// PieceManager's enum also holds the game's other build categories.
    /// </summary>
    public enum BuildPieceCategory
    {
        Furniture
    }

    public class BuildPiece
    {
        private static readonly List<BuildPiece> pieces = new();
        private readonly GameObject Prefab;
        public readonly LocalizeKey Name;
        public readonly LocalizeKey Description;
        public readonly CategorySetting Category = new();
        public readonly StationSetting Crafting = new();
        public readonly RequiredResourceList RequiredItems = new();

        static BuildPiece()
        {
            new Harmony("PieceManager").Patch(AccessTools.DeclaredMethod(typeof(ObjectDB), "Awake"), postfix: new(typeof(BuildPiece), nameof(AddPieces)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BuildPiece(string assetBundleFileName, string prefabName, string folderName)
        {
            Prefab = PrefabManager.RegisterPrefab(Assembly.GetCallingAssembly(), assetBundleFileName, prefabName, folderName);
            Name = new("piece_" + prefabName.ToLowerInvariant());
            Description = new(Name.Key + "_description");
            // the blank bundle's prefab has no Piece of its own
            Piece piece = Prefab.GetComponent<Piece>() ?? Prefab.AddComponent<Piece>();
            piece.m_name = "$" + Name.Key;
            piece.m_description = "$" + Description.Key;
            pieces.Add(this);
        }

        private static void AddPieces(ObjectDB __instance)
        {
            List<GameObject> hammerPieces = __instance.GetItemPrefab("Hammer")!.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces!.m_pieces;
            foreach (BuildPiece buildPiece in pieces)
            {
                Piece piece = buildPiece.Prefab.GetComponent<Piece>()!;
                piece.m_category = Enum.Parse<Piece.PieceCategory>(buildPiece.Category.category.ToString());
                piece.m_craftingStation = PrefabManager.Station(buildPiece.Crafting.table);
                piece.m_resources = buildPiece.RequiredItems.requirements
                    .Select(requirement => new Piece.Requirement { m_resItem = PrefabManager.Item(requirement.Item), m_amount = requirement.Amount, m_recover = requirement.Recover })
                    .ToArray();
                if (!hammerPieces.Contains(buildPiece.Prefab))
                {
                    hammerPieces.Add(buildPiece.Prefab);
                }
            }
        }
    }

    public class CategorySetting
    {
        internal BuildPieceCategory category;

        public void Set(BuildPieceCategory category) => this.category = category;
    }

    public class StationSetting
    {
        internal CraftingTable table;

        public void Set(CraftingTable table) => this.table = table;
    }

    public class RequiredResourceList
    {
        internal readonly List<(string Item, int Amount, bool Recover)> requirements = new();

        public void Add(string itemName, int amount, bool recover) => requirements.Add((itemName, amount, recover));
    }
}
