/*
 * Registers wolf-themed content with the mod loader. At startup it binds a config entry that
 * ConfigSync uses as its server lock. It then declares four numbered sets of content, all loaded
 * from the mar_wolf bundle. Each set has a captured-cub item, a free creature in its own biome
 * that drops that item, a Meadows creature with a food list that drops a coloured hide and meat,
 * the hide item, and a furniture rug built from five hides, plus extra plain prefabs. Once all of
 * that is declared, it starts a file watcher that reloads the config when the file changes, and
 * then applies Harmony patches, one of which can skip spawn-area initialisation. Two static
 * helpers count world objects by prefab hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using ServerSync;
using UnityEngine;

namespace Wolfs
{
    /// <summary>
    /// BepInEx finds this class through the attribute and creates it as a Unity component. The same
    /// GUID names the Harmony instance, the ConfigSync channel and the config file, so changing it
    /// changes all three at once.
    /// </summary>
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    public class WolfsPlugin : BaseUnityPlugin
    {
        internal const string ModName = "Wolfs";
        /// <summary>
        /// ModVersion feeds the plugin attribute and both ConfigSync version fields, so changing it
        /// also changes the minimum version ConfigSync accepts.
        /// </summary>
        internal const string ModVersion = "0.0.8";
        internal const string Author = "quaririx";
        private const string ModGUID = Author + "." + ModName;
        /// <summary>
        /// ConfigFileName is the GUID plus .cfg. It is the watcher's filter. Joined to BepInEx's
        /// config folder with the platform separator, it also gives ConfigFileFullPath, which
        /// ReadConfigValues checks before reloading.
        /// </summary>
        private static string ConfigFileName = ModGUID + ".cfg";
        private static string ConfigFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + ConfigFileName;
        /// <summary>
        /// One Harmony instance keyed by the GUID. Awake calls PatchAll on it last, which applies
        /// every [HarmonyPatch] class in this assembly, including the nested SpawnArea_Awake_Patch.
        /// </summary>
        private readonly Harmony _harmony = new(ModGUID);

        /// <summary>
        /// One static sync object for the whole plugin, and every entry bound through config() is
        /// added to it. CurrentVersion and MinimumRequiredVersion are both ModVersion, so the
        /// minimum version it accepts equals this build's own.
        /// </summary>
        private static readonly ConfigSync ConfigSync = new(ModGUID)
            { DisplayName = ModName, CurrentVersion = ModVersion, MinimumRequiredVersion = ModVersion };

        /// <summary>
        /// Null until Awake binds it; once bound it defaults to true and is registered as
        /// ConfigSync's locking entry.
        /// </summary>
        private static ConfigEntry<bool>? _serverConfigLocked;

        /// <summary>
        /// The order of steps matters. The config entry is bound first and all content is declared
        /// next. The watcher starts after that, so no reload can fire during the declarations.
        /// Harmony patches are applied only after every registration call above has returned.
        /// </summary>
        public void Awake()
        {
            // The string overload wraps the description, and synchronizedSetting defaults to true.
            // The stored text therefore becomes "Force Server Config [Synced with Server]", and
            // the entry is added to ConfigSync as a synced entry.
            _serverConfigLocked = config("General", "Force Server Config", true,
                "Force Server Config");
            // The returned handle is discarded. The call's effect is to register this entry as
            // ConfigSync's locking entry.
            _ = ConfigSync.AddLockingConfigEntry(_serverConfigLocked);


// Attack prefabs are registered as plain prefabs, not as items or creatures, so they get no name,
// recipe or spawn data. Like everything else in this method, they come from the mar_wolf bundle
// and the assets folder.
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfatk1", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfatk2", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfatk3", "assets");


//----------------------------------------
// Item Piece of rope
//----------------------------------------

var ropeItem1 = new ItemManager.Item("mar_wolf", "wolflaco", "assets");

//Name
ropeItem1.Name.Portuguese_Brazilian("Pedaço de corda");
ropeItem1.Name.Chinese("一根绳子");
ropeItem1.Name.English("Piece of rope");
ropeItem1.Name.French("Morceau de corde");
ropeItem1.Name.German("Stück Seil");
ropeItem1.Name.Italian("Pezzo di corda");
ropeItem1.Name.Russian("Кусок веревки");
ropeItem1.Name.Spanish("Pedazo de cuerda");

//Description
ropeItem1.Description.Portuguese_Brazilian("Pedaço de corda usada para capturar e amarrar os filhotes de lobo.");
ropeItem1.Description.Chinese("一根绳子用来捕捉和绑住狼崽。");
ropeItem1.Description.English("Piece of rope used to capture and tie the wolf cubs.");
ropeItem1.Description.French("Morceau de corde utilisé pour capturer et attacher les louveteaux.");
ropeItem1.Description.German("Stück Seil, mit dem die Wolfsjungen gefangen und gebunden wurden.");
ropeItem1.Description.Italian("Pezzo di corda usato per catturare e legare i cuccioli di lupo.");
ropeItem1.Description.Russian("Кусок веревки используется для захвата и привязки волчат.");
ropeItem1.Description.Spanish("Pieza de cuerda utilizada para capturar y atar a los cachorros de lobo.");

//Crafting
ropeItem1.Crafting.Add(ItemManager.CraftingTable.Workbench,1);
// Ingredients are referenced by prefab-name strings, which the compiler cannot check. With the
// workbench setting above, 2 DeerHide plus 4 LeatherScraps make one rope; both ingredients pass 0
// as the third argument.
ropeItem1.RequiredItems.Add("DeerHide", 2, 0);
ropeItem1.RequiredItems.Add("LeatherScraps", 4, 0);


//----------------------------------------
// Chain
//----------------------------------------

ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "wolflacopro", "assets");

//----------------------------------------
// Item Captured wolf cub Level 1
//----------------------------------------

var capturedCub1 = new ItemManager.Item("mar_wolf", "wolf_bomb1", "assets");

//Name
capturedCub1.Name.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub1.Name.Chinese("被俘虏的狼崽");
capturedCub1.Name.English("Captured wolf cub");
capturedCub1.Name.French("Louveteau capturé");
capturedCub1.Name.German("Gefangenes Wolfsjunges");
capturedCub1.Name.Italian("Cucciolo di lupo catturato");
capturedCub1.Name.Russian("Пойманный волчонок");
capturedCub1.Name.Spanish("Cachorro de lobo capturado");

//Description
capturedCub1.Description.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub1.Description.Chinese("被俘虏的狼崽");
capturedCub1.Description.English("Captured wolf cub");
capturedCub1.Description.French("Louveteau capturé");
capturedCub1.Description.German("Gefangenes Wolfsjunges");
capturedCub1.Description.Italian("Cucciolo di lupo catturato");
capturedCub1.Description.Russian("Пойманный волчонок");
capturedCub1.Description.Spanish("Cachorro de lobo capturado");

// Each numbered set registers three extra prefabs whose names carry the same number as wolf_bombN,
// mar_wolffreeN and mar_wolfN. They get no item or creature setup here, so they exist only under
// these exact names.
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcubrag1", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfrag1", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "wolf_pro1", "assets");

//----------------------------------------
// Free Wolf Level 1
//----------------------------------------
var freeWolf1 = new CreatureManager.Creature("mar_wolf", "mar_wolffree1", "assets");
// Within this method, each free wolf is the only source of its set's captured-cub item. Set 1 uses
// DeepNorth, set 2 Mistlands, set 3 Plains and set 4 BlackForest, and the other free-wolf settings
// are identical across sets.
freeWolf1.Biome = Heightmap.Biome.DeepNorth;
freeWolf1.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
freeWolf1.RequiredGlobalKey = CreatureManager.GlobalKey.None;
// All eight creatures declared in this method use the same altitude range of 2 to 1000 and allow
// both forest states.
freeWolf1.RequiredAltitude = new CreatureManager.Range(2, 1000);
freeWolf1.ForestSpawn = CreatureManager.Forest.Both;
// Worked numbers: with SpawnChance 20, GroupSize 1 to 1 and Maximum 2, each check at interval 800
// has a 20 percent chance to add a single wolf, and the cap is two.
freeWolf1.SpawnChance = 20f;
freeWolf1.GroupSize = new CreatureManager.Range(1, 1);
freeWolf1.CheckSpawnInterval = 800;
freeWolf1.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
freeWolf1.Maximum = 2;
freeWolf1.ConfigurationEnabled = true;
// Both drop lines index Drops with the same name, so they configure one entry. Amount 1 to 1 at
// DropChance 100 means every kill yields exactly one wolf_bomb1.
freeWolf1.Drops["wolf_bomb1"].Amount = new CreatureManager.Range(1, 1);
freeWolf1.Drops["wolf_bomb1"].DropChance = 100f;

//••••••
// Mob Wolf Level 1
//••••••

var mobWolf1 = new CreatureManager.Creature("mar_wolf", "mar_wolf1", "assets");
// All four Meadows wolves share this setup and differ only in prefab name and hide drop. FoodItems
// is one comma-separated string of item prefab names, not a collection.
mobWolf1.Biome = Heightmap.Biome.Meadows;
mobWolf1.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
mobWolf1.RequiredGlobalKey = CreatureManager.GlobalKey.None;
mobWolf1.RequiredAltitude = new CreatureManager.Range(2, 1000);
mobWolf1.ForestSpawn = CreatureManager.Forest.Both;
mobWolf1.FoodItems = "RawMeat, LoxMeat, FishRaw, NeckTail, DeerMeat, WolfMeat";
// SpawnChance is 0 here against 20 for the free wolves, and ConfigurationEnabled is false. The
// spawn entry still carries a biome, an interval of 400 and a maximum of 2, but its chance value
// is zero.
mobWolf1.SpawnChance = 0;
mobWolf1.GroupSize = new CreatureManager.Range(1, 1);
mobWolf1.CheckSpawnInterval = 400;
mobWolf1.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
mobWolf1.Maximum = 2;
mobWolf1.ConfigurationEnabled = false;
// The drop names mar_hidewolf_white, which is declared a few statements further down. The link is
// only this string, so renaming that item means changing this key as well.
mobWolf1.Drops["mar_hidewolf_white"].Amount = new CreatureManager.Range(1, 1);
mobWolf1.Drops["mar_hidewolf_white"].DropChance = 100f;
// Each kill gives one hide and one WolfMeat, both at 100 percent. Five kills of this wolf
// therefore supply exactly one rug of the matching colour.
mobWolf1.Drops["WolfMeat"].Amount = new CreatureManager.Range(1, 1);
mobWolf1.Drops["WolfMeat"].DropChance = 100f;

// The cub prefab for this set is registered as a plain prefab with no spawn or drop data, unlike
// mar_wolffree1 and mar_wolf1.
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcub1", "assets");

//----------------------------------------
// Item Wolf skin white
//----------------------------------------

var whitewolf = new ItemManager.Item("mar_wolf", "mar_hidewolf_white", "assets");

//Name
whitewolf.Name.Portuguese_Brazilian("Pele de lobo branco");
whitewolf.Name.Chinese("白狼皮");
whitewolf.Name.English("White wolf skin");
whitewolf.Name.French("Peau de loup blanc");
whitewolf.Name.German("Weißes Wolfsfell");
whitewolf.Name.Italian("Pelle di lupo bianca");
whitewolf.Name.Russian("Белая волчья шкура");
whitewolf.Name.Spanish("Piel de lobo blanco");

//Description
whitewolf.Description.Portuguese_Brazilian("Pele de lobo branco");
whitewolf.Description.Chinese("白狼皮");
whitewolf.Description.English("White wolf skin");
whitewolf.Description.French("Peau de loup blanc");
whitewolf.Description.German("Weißes Wolfsfell");
whitewolf.Description.Italian("Pelle di lupo bianca");
whitewolf.Description.Russian("Белая волчья шкура");
whitewolf.Description.Spanish("Piel de lobo blanco");

//----------------------------------------
// White Wolf rug
//----------------------------------------

var rugwolf1 = new PieceManager.BuildPiece("mar_wolf", "mar_rugwolf_white", "assets");
// Rugs go in the Furniture build category and are built at a workbench. All four colours use these
// same two settings.
rugwolf1.Category.Set(PieceManager.BuildPieceCategory.Furniture);
rugwolf1.Crafting.Set(PieceManager.CraftingTable.Workbench);
//Name
rugwolf1.Name.Portuguese_Brazilian("Tapete de Pele de lobo branco");
rugwolf1.Name.Chinese("白狼毛皮地毯");
rugwolf1.Name.English("White Wolf Fur Rug");
rugwolf1.Name.French("Tapis en fourrure de loup blanc");
rugwolf1.Name.German("Weißer Wolfsteppich");
rugwolf1.Name.Italian("Tappeto in pelliccia di lupo bianco");
rugwolf1.Name.Russian("Ковер из меха белого волка");
rugwolf1.Name.Spanish("Alfombra de piel de lobo blanco");
//Description
rugwolf1.Description.Portuguese_Brazilian("Tapete de Pele de lobo branco");
rugwolf1.Description.Chinese("白狼毛皮地毯");
rugwolf1.Description.English("White Wolf Fur Rug");
rugwolf1.Description.French("Tapis en fourrure de loup blanc");
rugwolf1.Description.German("Weißer Wolfsteppich");
rugwolf1.Description.Italian("Tappeto in pelliccia di lupo bianco");
rugwolf1.Description.Russian("Ковер из меха белого волка");
rugwolf1.Description.Spanish("Alfombra de piel de lobo blanco");
// Five white hides per rug, matching the one white hide per kill from mar_wolf1. All four rugs
// pass true as the third argument.
rugwolf1.RequiredItems.Add("mar_hidewolf_white", 5, true);


//----------------------------------------
// Item Captured wolf cub Level 2
//----------------------------------------

var capturedCub2 = new ItemManager.Item("mar_wolf", "wolf_bomb2", "assets");

//Name
capturedCub2.Name.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub2.Name.Chinese("被俘虏的狼崽");
capturedCub2.Name.English("Captured wolf cub");
capturedCub2.Name.French("Louveteau capturé");
capturedCub2.Name.German("Gefangenes Wolfsjunges");
capturedCub2.Name.Italian("Cucciolo di lupo catturato");
capturedCub2.Name.Russian("Пойманный волчонок");
capturedCub2.Name.Spanish("Cachorro de lobo capturado");

//Description
capturedCub2.Description.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub2.Description.Chinese("被俘虏的狼崽");
capturedCub2.Description.English("Captured wolf cub");
capturedCub2.Description.French("Louveteau capturé");
capturedCub2.Description.German("Gefangenes Wolfsjunges");
capturedCub2.Description.Italian("Cucciolo di lupo catturato");
capturedCub2.Description.Russian("Пойманный волчонок");
capturedCub2.Description.Spanish("Cachorro de lobo capturado");

// Set 2 repeats set 1's pattern with suffix 2: plain prefabs, a free wolf dropping wolf_bomb2, and
// a Meadows wolf dropping black hides.
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcubrag2", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfrag2", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "wolf_pro2", "assets");

//----------------------------------------
// Free Wolf Level 2
//----------------------------------------
var freeWolf2 = new CreatureManager.Creature("mar_wolf", "mar_wolffree2", "assets");
// The only free-wolf setting that differs from set 1 is the biome, Mistlands here instead of
// DeepNorth.
freeWolf2.Biome = Heightmap.Biome.Mistlands;
freeWolf2.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
freeWolf2.RequiredGlobalKey = CreatureManager.GlobalKey.None;
freeWolf2.RequiredAltitude = new CreatureManager.Range(2, 1000);
freeWolf2.ForestSpawn = CreatureManager.Forest.Both;
freeWolf2.SpawnChance = 20f;
freeWolf2.GroupSize = new CreatureManager.Range(1, 1);
freeWolf2.CheckSpawnInterval = 800;
freeWolf2.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
freeWolf2.Maximum = 2;
freeWolf2.ConfigurationEnabled = true;
freeWolf2.Drops["wolf_bomb2"].Amount = new CreatureManager.Range(1, 1);
freeWolf2.Drops["wolf_bomb2"].DropChance = 100f;

//••••••
// Mob Wolf Level 2
//••••••

var mobWolf2 = new CreatureManager.Creature("mar_wolf", "mar_wolf2", "assets");
mobWolf2.Biome = Heightmap.Biome.Meadows;
mobWolf2.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
mobWolf2.RequiredGlobalKey = CreatureManager.GlobalKey.None;
mobWolf2.RequiredAltitude = new CreatureManager.Range(2, 1000);
mobWolf2.ForestSpawn = CreatureManager.Forest.Both;
mobWolf2.FoodItems = "RawMeat, LoxMeat, FishRaw, NeckTail, DeerMeat, WolfMeat";
mobWolf2.SpawnChance = 0;
mobWolf2.GroupSize = new CreatureManager.Range(1, 1);
mobWolf2.CheckSpawnInterval = 400;
mobWolf2.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
mobWolf2.Maximum = 2;
mobWolf2.ConfigurationEnabled = false;
// Black hides come only from mar_wolf2 in this method and are consumed by rugwolf2 below, five per
// rug.
mobWolf2.Drops["mar_hidewolf_black"].Amount = new CreatureManager.Range(1, 1);
mobWolf2.Drops["mar_hidewolf_black"].DropChance = 100f;
mobWolf2.Drops["WolfMeat"].Amount = new CreatureManager.Range(1, 1);
mobWolf2.Drops["WolfMeat"].DropChance = 100f;

ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcub2", "assets");

//----------------------------------------
// Item Wolf skin Black
//----------------------------------------

var blackwolf = new ItemManager.Item("mar_wolf", "mar_hidewolf_black", "assets");

//Name
blackwolf.Name.Portuguese_Brazilian("Pele de lobo Negro");
blackwolf.Name.Chinese("黑狼皮");
blackwolf.Name.English("Black wolf skin");
blackwolf.Name.French("Peau de loup noir");
blackwolf.Name.German("Schwarzes Wolfsfell");
blackwolf.Name.Italian("Pelle di lupo nera");
blackwolf.Name.Russian("Черная волчья шкура");
blackwolf.Name.Spanish("Piel de lobo negro");

//Description
blackwolf.Description.Portuguese_Brazilian("Pele de lobo Negro");
blackwolf.Description.Chinese("黑狼皮");
blackwolf.Description.English("Black wolf skin");
blackwolf.Description.French("Peau de loup noir");
blackwolf.Description.German("Schwarzes Wolfsfell");
blackwolf.Description.Italian("Pelle di lupo nera");
blackwolf.Description.Russian("Черная волчья шкура");
blackwolf.Description.Spanish("Piel de lobo negro");

//----------------------------------------
// Black Wolf rug
//----------------------------------------

var rugwolf2 = new PieceManager.BuildPiece("mar_wolf", "mar_rugwolf_black", "assets");
rugwolf2.Category.Set(PieceManager.BuildPieceCategory.Furniture);
rugwolf2.Crafting.Set(PieceManager.CraftingTable.Workbench);
//Name
rugwolf2.Name.Portuguese_Brazilian("Tapete de Pele de lobo Negro");
rugwolf2.Name.Chinese("黑狼皮肤地毯");
rugwolf2.Name.English("Black Wolf Skin Rug");
rugwolf2.Name.French("Tapis en peau de loup noir");
rugwolf2.Name.German("Schwarzer Wolf Skin Teppich");
rugwolf2.Name.Italian("Tappeto Pelle di Lupo Nero");
rugwolf2.Name.Russian("Черный коврик из волчьей кожи");
rugwolf2.Name.Spanish("Alfombra de piel de lobo negro");
//Description
rugwolf2.Description.Portuguese_Brazilian("Tapete de Pele de lobo Negro");
rugwolf2.Description.Chinese("黑狼皮肤地毯");
rugwolf2.Description.English("Black Wolf Skin Rug");
rugwolf2.Description.French("Tapis en peau de loup noir");
rugwolf2.Description.German("Schwarzer Wolf Skin Teppich");
rugwolf2.Description.Italian("Tappeto Pelle di Lupo Nero");
rugwolf2.Description.Russian("Черный коврик из волчьей кожи");
rugwolf2.Description.Spanish("Alfombra de piel de lobo negro");
// Five black hides per rug; the hide name here must match the drop key on mar_wolf2.
rugwolf2.RequiredItems.Add("mar_hidewolf_black", 5, true);

//----------------------------------------
// Item Captured wolf cub Level 3
//----------------------------------------

var capturedCub3 = new ItemManager.Item("mar_wolf", "wolf_bomb3", "assets");

//Name
capturedCub3.Name.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub3.Name.Chinese("被俘虏的狼崽");
capturedCub3.Name.English("Captured wolf cub");
capturedCub3.Name.French("Louveteau capturé");
capturedCub3.Name.German("Gefangenes Wolfsjunges");
capturedCub3.Name.Italian("Cucciolo di lupo catturato");
capturedCub3.Name.Russian("Пойманный волчонок");
capturedCub3.Name.Spanish("Cachorro de lobo capturado");

//Description
capturedCub3.Description.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub3.Description.Chinese("被俘虏的狼崽");
capturedCub3.Description.English("Captured wolf cub");
capturedCub3.Description.French("Louveteau capturé");
capturedCub3.Description.German("Gefangenes Wolfsjunges");
capturedCub3.Description.Italian("Cucciolo di lupo catturato");
capturedCub3.Description.Russian("Пойманный волчонок");
capturedCub3.Description.Spanish("Cachorro de lobo capturado");

ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcubrag3", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfrag3", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "wolf_pro3", "assets");

//----------------------------------------
// Free Wolf Level 3
//----------------------------------------
var freeWolf3 = new CreatureManager.Creature("mar_wolf", "mar_wolffree3", "assets");
// Set 3's free wolf spawns in Plains and drops wolf_bomb3; its other values match the other free
// wolves.
freeWolf3.Biome = Heightmap.Biome.Plains;
freeWolf3.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
freeWolf3.RequiredGlobalKey = CreatureManager.GlobalKey.None;
freeWolf3.RequiredAltitude = new CreatureManager.Range(2, 1000);
freeWolf3.ForestSpawn = CreatureManager.Forest.Both;
freeWolf3.SpawnChance = 20f;
freeWolf3.GroupSize = new CreatureManager.Range(1, 1);
freeWolf3.CheckSpawnInterval = 800;
freeWolf3.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
freeWolf3.Maximum = 2;
freeWolf3.ConfigurationEnabled = true;
freeWolf3.Drops["wolf_bomb3"].Amount = new CreatureManager.Range(1, 1);
freeWolf3.Drops["wolf_bomb3"].DropChance = 100f;

//••••••
// Mob Wolf Level 3
//••••••

var mobWolf3 = new CreatureManager.Creature("mar_wolf", "mar_wolf3", "assets");
mobWolf3.Biome = Heightmap.Biome.Meadows;
mobWolf3.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
mobWolf3.RequiredGlobalKey = CreatureManager.GlobalKey.None;
mobWolf3.RequiredAltitude = new CreatureManager.Range(2, 1000);
mobWolf3.ForestSpawn = CreatureManager.Forest.Both;
mobWolf3.FoodItems = "RawMeat, LoxMeat, FishRaw, NeckTail, DeerMeat, WolfMeat";
mobWolf3.SpawnChance = 0;
mobWolf3.GroupSize = new CreatureManager.Range(1, 1);
mobWolf3.CheckSpawnInterval = 400;
mobWolf3.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
mobWolf3.Maximum = 2;
mobWolf3.ConfigurationEnabled = false;
// Brown hides come from mar_wolf3 and are spent by rugwolf3 below, five per rug.
mobWolf3.Drops["mar_hidewolf_brown"].Amount = new CreatureManager.Range(1, 1);
mobWolf3.Drops["mar_hidewolf_brown"].DropChance = 100f;
mobWolf3.Drops["WolfMeat"].Amount = new CreatureManager.Range(1, 1);
mobWolf3.Drops["WolfMeat"].DropChance = 100f;

ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcub3", "assets");

//----------------------------------------
// Item Wolf skin brown
//----------------------------------------

var brownwolf = new ItemManager.Item("mar_wolf", "mar_hidewolf_brown", "assets");

//Name
brownwolf.Name.Portuguese_Brazilian("Pele de lobo Marrom");
brownwolf.Name.Chinese("狼皮棕色");
brownwolf.Name.English("Wolf skin Brown");
brownwolf.Name.French("Peau de loup Brun");
brownwolf.Name.German("Wolfshaut Braun");
brownwolf.Name.Italian("Pelle di lupo Marrone");
brownwolf.Name.Russian("Волчья кожа Коричневая");
brownwolf.Name.Spanish("Piel de lobo marrón");

//Description
brownwolf.Description.Portuguese_Brazilian("Pele de lobo Marrom");
brownwolf.Description.Chinese("狼皮棕色");
brownwolf.Description.English("Wolf skin Brown");
brownwolf.Description.French("Peau de loup Brun");
brownwolf.Description.German("Wolfshaut Braun");
brownwolf.Description.Italian("Pelle di lupo Marrone");
brownwolf.Description.Russian("Волчья кожа Коричневая");
brownwolf.Description.Spanish("Piel de lobo marrón");

//----------------------------------------
// Brown Wolf rug
//----------------------------------------

var rugwolf3 = new PieceManager.BuildPiece("mar_wolf", "mar_rugwolf_brown", "assets");
rugwolf3.Category.Set(PieceManager.BuildPieceCategory.Furniture);
rugwolf3.Crafting.Set(PieceManager.CraftingTable.Workbench);
//Name
rugwolf3.Name.Portuguese_Brazilian("Tapete de Pele de lobo marrom");
rugwolf3.Name.Chinese("棕狼皮肤地毯");
rugwolf3.Name.English("Brown Wolf Skin Rug");
rugwolf3.Name.French("Tapis en peau de loup brun");
rugwolf3.Name.German("Brauner Wolfsfellteppich");
rugwolf3.Name.Italian("Tappeto Pelle di Lupo Marrone");
rugwolf3.Name.Russian("Коричневый ковер из волчьей кожи");
rugwolf3.Name.Spanish("Alfombra de piel de lobo marrón");
//Description
rugwolf3.Description.Portuguese_Brazilian("Tapete de Pele de lobo marrom");
rugwolf3.Description.Chinese("棕狼皮肤地毯");
rugwolf3.Description.English("Brown Wolf Skin Rug");
rugwolf3.Description.French("Tapis en peau de loup brun");
rugwolf3.Description.German("Brauner Wolfsfellteppich");
rugwolf3.Description.Italian("Tappeto Pelle di Lupo Marrone");
rugwolf3.Description.Russian("Коричневый ковер из волчьей кожи");
rugwolf3.Description.Spanish("Alfombra de piel de lobo marrón");
// Five brown hides per rug, matching the drop key on mar_wolf3.
rugwolf3.RequiredItems.Add("mar_hidewolf_brown", 5, true);

//----------------------------------------
// Item Captured wolf cub Level 4
//----------------------------------------

var capturedCub4 = new ItemManager.Item("mar_wolf", "wolf_bomb4", "assets");

//Name
capturedCub4.Name.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub4.Name.Chinese("被俘虏的狼崽");
capturedCub4.Name.English("Captured wolf cub");
capturedCub4.Name.French("Louveteau capturé");
capturedCub4.Name.German("Gefangenes Wolfsjunges");
capturedCub4.Name.Italian("Cucciolo di lupo catturato");
capturedCub4.Name.Russian("Пойманный волчонок");
capturedCub4.Name.Spanish("Cachorro de lobo capturado");

//Description
capturedCub4.Description.Portuguese_Brazilian("Filhote de lobo capturado");
capturedCub4.Description.Chinese("被俘虏的狼崽");
capturedCub4.Description.English("Captured wolf cub");
capturedCub4.Description.French("Louveteau capturé");
capturedCub4.Description.German("Gefangenes Wolfsjunges");
capturedCub4.Description.Italian("Cucciolo di lupo catturato");
capturedCub4.Description.Russian("Пойманный волчонок");
capturedCub4.Description.Spanish("Cachorro de lobo capturado");

ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcubrag4", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfrag4", "assets");
ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "wolf_pro4", "assets");

//----------------------------------------
// Free Wolf Level 4
//----------------------------------------
var freeWolf4 = new CreatureManager.Creature("mar_wolf", "mar_wolffree4", "assets");
// Set 4's free wolf spawns in BlackForest and drops wolf_bomb4; its other values match the other
// free wolves.
freeWolf4.Biome = Heightmap.Biome.BlackForest;
freeWolf4.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
freeWolf4.RequiredGlobalKey = CreatureManager.GlobalKey.None;
freeWolf4.RequiredAltitude = new CreatureManager.Range(2, 1000);
freeWolf4.ForestSpawn = CreatureManager.Forest.Both;
freeWolf4.SpawnChance = 20f;
freeWolf4.GroupSize = new CreatureManager.Range(1, 1);
freeWolf4.CheckSpawnInterval = 800;
freeWolf4.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
freeWolf4.Maximum = 2;
freeWolf4.ConfigurationEnabled = true;
freeWolf4.Drops["wolf_bomb4"].Amount = new CreatureManager.Range(1, 1);
freeWolf4.Drops["wolf_bomb4"].DropChance = 100f;

//••••••
// Mob Wolf Level 4
//••••••

var mobWolf4 = new CreatureManager.Creature("mar_wolf", "mar_wolf4", "assets");
mobWolf4.Biome = Heightmap.Biome.Meadows;
mobWolf4.SpecificSpawnArea = CreatureManager.SpawnArea.Everywhere;
mobWolf4.RequiredGlobalKey = CreatureManager.GlobalKey.None;
mobWolf4.RequiredAltitude = new CreatureManager.Range(2, 1000);
mobWolf4.ForestSpawn = CreatureManager.Forest.Both;
mobWolf4.FoodItems = "RawMeat, LoxMeat, FishRaw, NeckTail, DeerMeat, WolfMeat";
mobWolf4.SpawnChance = 0;
mobWolf4.GroupSize = new CreatureManager.Range(1, 1);
mobWolf4.CheckSpawnInterval = 400;
mobWolf4.SpecificSpawnTime = CreatureManager.SpawnTime.Always;
mobWolf4.Maximum = 2;
mobWolf4.ConfigurationEnabled = false;
// Grey hides come from mar_wolf4 and are spent by rugwolf4 below, five per rug.
mobWolf4.Drops["mar_hidewolf_grey"].Amount = new CreatureManager.Range(1, 1);
mobWolf4.Drops["mar_hidewolf_grey"].DropChance = 100f;
mobWolf4.Drops["WolfMeat"].Amount = new CreatureManager.Range(1, 1);
mobWolf4.Drops["WolfMeat"].DropChance = 100f;

ItemManager.PrefabManager.RegisterPrefab("mar_wolf", "mar_wolfcub4", "assets");

//----------------------------------------
// Item Wolf skin Grey
//----------------------------------------

var greywolf = new ItemManager.Item("mar_wolf", "mar_hidewolf_grey", "assets");

//Name
greywolf.Name.Portuguese_Brazilian("Pele de lobo Cinza");
greywolf.Name.Chinese("狼皮灰");
greywolf.Name.English("Wolf skin Gray");
greywolf.Name.French("Peau de loup Gris");
greywolf.Name.German("Wolfshaut Grau");
greywolf.Name.Italian("Pelle di lupo Grigio");
greywolf.Name.Russian("Волчья кожа Серая");
greywolf.Name.Spanish("Piel de lobo gris");

//Description
greywolf.Description.Portuguese_Brazilian("Pele de lobo Cinza");
greywolf.Description.Chinese("狼皮灰");
greywolf.Description.English("Wolf skin Gray");
greywolf.Description.French("Peau de loup Gris");
greywolf.Description.German("Wolfshaut Grau");
greywolf.Description.Italian("Pelle di lupo Grigio");
greywolf.Description.Russian("Волчья кожа Серая");
greywolf.Description.Spanish("Piel de lobo gris");

//----------------------------------------
// Grey Wolf rug
//----------------------------------------

var rugwolf4 = new PieceManager.BuildPiece("mar_wolf", "mar_rugwolf_grey", "assets");
rugwolf4.Category.Set(PieceManager.BuildPieceCategory.Furniture);
rugwolf4.Crafting.Set(PieceManager.CraftingTable.Workbench);
//Name
rugwolf4.Name.Portuguese_Brazilian("Tapete de Pele de lobo Cinza");
rugwolf4.Name.Chinese("灰狼皮肤地毯");
rugwolf4.Name.English("Grey Wolf Skin Rug");
rugwolf4.Name.French("Tapis en peau de loup gris");
rugwolf4.Name.German("Grauer Wolfsfellteppich");
rugwolf4.Name.Italian("Tappeto Pelle di Lupo Grigio");
rugwolf4.Name.Russian("Серый коврик из волчьей кожи");
rugwolf4.Name.Spanish("Alfombra de piel de lobo gris");
//Description
rugwolf4.Description.Portuguese_Brazilian("Tapete de Pele de lobo Cinza");
rugwolf4.Description.Chinese("灰狼皮肤地毯");
rugwolf4.Description.English("Grey Wolf Skin Rug");
rugwolf4.Description.French("Tapis en peau de loup gris");
rugwolf4.Description.German("Grauer Wolfsfellteppich");
rugwolf4.Description.Italian("Tappeto Pelle di Lupo Grigio");
rugwolf4.Description.Russian("Серый коврик из волчьей кожи");
rugwolf4.Description.Spanish("Alfombra de piel de lobo gris");
// Five grey hides per rug, matching the drop key on mar_wolf4.
rugwolf4.RequiredItems.Add("mar_hidewolf_grey", 5, true);


// The watcher does not exist until this call, so no config reload can happen while the
// declarations above run.
SetupWatcher();


// PatchAll scans this assembly for [HarmonyPatch] classes. That lets the private nested
// SpawnArea_Awake_Patch be found without being named here.
_harmony.PatchAll();
            
        }

        /// <summary>
        /// Unity calls this when the plugin object is destroyed. Save writes the current in-memory
        /// values to the config file, so values changed at runtime are kept on disk.
        /// </summary>
        private void OnDestroy()
        {
            Config.Save();
        }

        /// <summary>
        /// Watches BepInEx's config folder for this plugin's exact file name, so edits made while
        /// the game runs are read back in.
        /// </summary>
        private void SetupWatcher()
        {
            FileSystemWatcher watcher = new(BepInEx.Paths.ConfigPath, ConfigFileName);
            watcher.Changed += ReadConfigValues;
            watcher.Created += ReadConfigValues;
            watcher.Renamed += ReadConfigValues;
            // With subdirectories included, a same-named file in a subfolder also raises events.
            // ReadConfigValues always reloads the top-level file, so such an event only causes an
            // extra reload of it.
            watcher.IncludeSubdirectories = true;
            // Events are marshalled through BepInEx's synchronizing object, so ReadConfigValues
            // runs on Unity's main thread rather than on the watcher's own thread.
            watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
            // Nothing is raised until this flag is set, which is why the handlers and options are
            // all attached first.
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Handles Changed, Created and Renamed events the same way. If the file does not exist at
        /// that moment, the method returns without reloading and in-memory values stay as they
        /// were.
        /// </summary>
        private void ReadConfigValues(object sender, FileSystemEventArgs e)
        {
            if (!File.Exists(ConfigFileFullPath)) return;
            // Reload rereads the whole file into every entry bound on Config, not only the entry
            // that changed.
            Config.Reload();
        }

        /// <summary>
        /// Binds one entry in three steps. It tags the description with its sync state, binds the
        /// entry on the plugin's Config, and then adds it to ConfigSync with the sync flag
        /// recorded. For example, synchronizedSetting false yields text ending in [Not Synced with
        /// Server] and SynchronizedConfig false.
        /// </summary>
        ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description,
            bool synchronizedSetting = true)
        {
            // The suffix is applied by building a new ConfigDescription that keeps the original
            // acceptable values and tags unchanged.
            ConfigDescription extendedDescription =
                new(
                    description.Description +
                    (synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
                    description.AcceptableValues, description.Tags);
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

            // Every entry bound here is added to ConfigSync, even when synchronizedSetting is
            // false. The flag set on the next line decides whether it is synced or kept local.
            SyncedConfigEntry<T> syncedConfigEntry = ConfigSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

            return configEntry;
        }

        /// <summary>
        /// A plain string becomes a ConfigDescription with no acceptable-value range and no tags,
        /// and then goes through the full overload above.
        /// </summary>
        ConfigEntry<T> config<T>(string group, string name, T value, string description,
            bool synchronizedSetting = true) =>
            config(group, name, value, new ConfigDescription(description), synchronizedSetting);

        private class ConfigurationManagerAttributes
        {
            public bool? Browsable = false;
        }

        [HarmonyPatch(typeof(SpawnArea), "Awake")]
        private static class SpawnArea_Awake_Patch
        {
            /// <summary>
            /// A bool-returning Harmony prefix decides whether the original SpawnArea.Awake runs.
            /// It returns true only when the object has a ZNetView and that view is valid. If the
            /// component is missing, the pattern match fails; if the view is invalid, IsValid
            /// fails. In both cases false is returned and the game's own Awake is skipped.
            /// </summary>
            private static bool Prefix(SpawnArea __instance)
            {
                return __instance.GetComponent<ZNetView>() is { } thisNetView && thisNetView.IsValid();
            }
        }

        /// <summary>
        /// Walks every list in ZDOMan.instance.m_objectsBySector and counts ZDOs whose prefab hash
        /// equals prefabHash. For example, three matches spread over two sectors return 3, and no
        /// match returns 0. Callers pass a hash, not a prefab name. ZDOMan.instance must be set or
        /// the loop throws, and the cost grows with the total number of ZDOs.
        /// </summary>
        static int
            GetZDO(int prefabHash)
        {
            int count = 0;
            foreach (List<ZDO> zdoList in ZDOMan.instance.m_objectsBySector)
            {
                if (zdoList == null) continue; //if the list is missing continue to next instance.
                for (int index = 0; index < zdoList.Count; ++index)
                {
                    ZDO zdo = zdoList[index];

                    //zDos are objects that are stored in the game, this code will check all objects and see if they are the ones we want.
                    if (zdo.GetPrefab() == prefabHash)
                        ++count; //We add up 1 making count=count+1;
                }
            }

            return count;
        }

        /// <summary>
        /// Uses the same sector walk and hash comparison as GetZDO, so both return the same count
        /// for the same hash.
        /// </summary>
        static int GetPrefabCount(int prefabHash)
        {
            int count = 0;
            foreach (List<ZDO> zdoList in ZDOMan.instance.m_objectsBySector)
            {
                // Null sector entries are skipped; empty lists contribute nothing to the count.
                if (zdoList == null) continue;
                for (int index = 0; index < zdoList.Count; ++index)
                {
                    ZDO zdo = zdoList[index];
                    if (zdo.GetPrefab() == prefabHash)
                        ++count;
                }
            }

            return count;
        }
    }
}
