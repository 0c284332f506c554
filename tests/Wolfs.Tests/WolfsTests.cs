/*
 * Loads the Wolfs plugin once through a shared xUnit class fixture, over a temporary config folder
 * whose file was written beforehand, then checks its sync setup, config file, prefabs, items,
 * recipes, rugs and spawns. Tests that depend on a language call Host.Start with it first, so
 * names follow the last call made; Spawns always restarts in English. The file and the loaded
 * manager are shared by every test, so a test that deletes or edits the file puts the same text
 * back before it ends.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using BepInEx;
using BepInEx.Configuration;
using ServerSync;
using UnityEngine;
using Wolfs;
using Xunit;

// A plugin loads once per game: the tests share it, loaded over a config file that its user had edited.
public class LoadedGame
{
    public readonly string ConfigFile;
    public readonly GameObject Manager;

    public LoadedGame()
    {
        // The config folder must be set before Host.Load and the file written before it too, so
        // that the plugin reads the edited values instead of creating defaults.
        Paths.ConfigPath = Directory.CreateTempSubdirectory().FullName;
        ConfigFile = Path.Combine(Paths.ConfigPath, "quaririx.Wolfs.cfg");
        // The file holds no descriptions; the lock test expects them to be added on load while the
        // edited false is kept, and 55 is the value the free wolf spawn test expects for
        // mar_wolffree2.
        File.WriteAllText(ConfigFile, "[General]\nForce Server Config = false\n\n[mar_wolffree2]\nSpawn chance = 55\n");
        Manager = Host.Load();
        Host.Start("English");
    }
}

public class WolfsTests(LoadedGame game) : IClassFixture<LoadedGame>
{
    /// <summary>
    /// Reads the plugin's private static ConfigSync by reflection; the null-forgiving operators
    /// turn a renamed field into an immediate exception.
    /// </summary>
    private static ConfigSync Sync => (ConfigSync)typeof(WolfsPlugin).GetField("ConfigSync", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

    [Fact]
    public void LoadKeepsTheFilesLockingEntryAndDestroySavesIt()
    {
        Assert.Equal(("quaririx.Wolfs", "Wolfs", "0.0.8", "0.0.8"), (Sync.Name, Sync.DisplayName, Sync.CurrentVersion, Sync.MinimumRequiredVersion));
        // The locked entry holds false from the prewritten file.
        Assert.Equal(false, Sync.lockedConfig!.BaseConfig.BoxedValue);
        Assert.Contains("[General]\n\n## Force Server Config [Synced with Server]\nForce Server Config = false\n", File.ReadAllText(game.ConfigFile));
        // Deleting the file before Destroy proves that destroying the manager writes it again;
        // other tests read the file afterwards, so it must exist once more.
        File.Delete(game.ConfigFile);
        UnityEngine.Object.Destroy(game.Manager);
        Assert.Contains("Force Server Config = false", File.ReadAllText(game.ConfigFile));
    }

    [Fact]
    public void EditingTheFileWhileLoadedChangesTheEntry()
    {
        ConfigEntryBase entry = Sync.lockedConfig!.BaseConfig;
        string text = File.ReadAllText(game.ConfigFile);
        File.WriteAllText(game.ConfigFile, text.Replace("Force Server Config = false", "Force Server Config = true"));
        // Polls for up to five seconds because the test makes no call that would bring the edited
        // value into the entry.
        Assert.True(SpinWait.SpinUntil(() => entry.BoxedValue is true, 5000));
        // Restores the original text so that later tests see false again.
        File.WriteAllText(game.ConfigFile, text);
        Assert.True(SpinWait.SpinUntil(() => entry.BoxedValue is false, 5000));
    }

    [Fact]
    public void EveryPrefabOfTheModIsInTheSceneOnce()
    {
        Host.Start("English");
        string[] colours = ["white", "black", "brown", "grey"];
        IEnumerable<string> names = ["mar_wolfatk1", "mar_wolfatk2", "mar_wolfatk3", "wolflacopro", "wolflaco",
            ..colours.Select(colour => "mar_hidewolf_" + colour), ..colours.Select(colour => "mar_rugwolf_" + colour),
            ..Enumerable.Range(1, 4).SelectMany(n => new[] { $"wolf_bomb{n}", $"mar_wolfcubrag{n}", $"mar_wolfrag{n}", $"wolf_pro{n}", $"mar_wolfcub{n}", $"mar_wolffree{n}", $"mar_wolf{n}" })];
        // Removing the game's own prefabs leaves only the mod's: 3 attacks, 2 rope items, 4 hides,
        // 4 rugs and 7 kinds for each of 1 to 4, which makes 41 names.
        Assert.Equal(names.Order(), ZNetScene.instance.m_prefabs.Except(GamePrefabs.All).Select(prefab => prefab.name).Order());
    }

    [Fact]
    public void RopeIsNamedInTheLanguageAndMadeAtTheWorkbench()
    {
        Host.Start("German");
        ItemDrop rope = Assert.Single(ObjectDB.instance.m_items, item => item.name == "wolflaco").GetComponent<ItemDrop>()!;
        Assert.Equal("Stück Seil", Localize(rope.m_itemData.m_shared.m_name));
        Assert.Equal("Stück Seil, mit dem die Wolfsjungen gefangen und gebunden wurden.", Localize(rope.m_itemData.m_shared.m_description));
        Recipe recipe = Assert.Single(ObjectDB.instance.m_recipes, recipe => recipe.m_item == rope);
        Assert.Equal(("piece_workbench", 1), (recipe.m_craftingStation!.gameObject.name, recipe.m_minStationLevel));
        // The resources are compared in order, DeerHide first.
        Assert.Equal(["DeerHide 2", "LeatherScraps 4"], recipe.m_resources.Select(resource => $"{resource.m_resItem!.gameObject.name} {resource.m_amount}"));
    }

    [Fact]
    public void CubsAndHidesAreNamedInTheLanguageWithNoRecipe()
    {
        Host.Start("Portuguese_Brazilian");
        string[] names = ["wolf_bomb1", "wolf_bomb4", "mar_hidewolf_white", "mar_hidewolf_black", "mar_hidewolf_brown", "mar_hidewolf_grey"];
        // wolf_bomb1 and wolf_bomb4 are expected to share one localized name.
        Assert.Equal(["Filhote de lobo capturado", "Filhote de lobo capturado", "Pele de lobo branco", "Pele de lobo Negro", "Pele de lobo Marrom", "Pele de lobo Cinza"],
            names.Select(name => Localize(ObjectDB.instance.GetItemPrefab(name)!.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_name)));
        Assert.DoesNotContain(ObjectDB.instance.m_recipes, recipe => names.Contains(recipe.m_item!.gameObject.name));
    }

    [Fact]
    public void ALanguageThePluginDoesNotGiveFallsBackToEnglish()
    {
        // A language the plugin has no text for must give the English strings.
        Host.Start("Klingon");
        ItemDrop.ItemData.SharedData rope = ObjectDB.instance.GetItemPrefab("wolflaco")!.GetComponent<ItemDrop>()!.m_itemData.m_shared;
        Assert.Equal(("Piece of rope", "Piece of rope used to capture and tie the wolf cubs."), (Localize(rope.m_name), Localize(rope.m_description)));
    }

    [Fact]
    public void RugsAreBuiltWithTheHammerAtTheWorkbenchFromTheirHide()
    {
        Host.Start("French");
        // Converting every piece on the hammer means the four rugs must be all of its build
        // pieces, in the order white, black, brown, grey.
        List<Piece> rugs = ObjectDB.instance.GetItemPrefab("Hammer")!.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces!.m_pieces.ConvertAll(prefab => prefab.GetComponent<Piece>()!);
        Assert.Equal(["Tapis en fourrure de loup blanc", "Tapis en peau de loup noir", "Tapis en peau de loup brun", "Tapis en peau de loup gris"], rugs.Select(rug => Localize(rug.m_name)));
        Assert.All(rugs, rug =>
        {
            Assert.Equal((Piece.PieceCategory.Furniture, "piece_workbench"), (rug.m_category, rug.m_craftingStation!.gameObject.name));
            Piece.Requirement hide = Assert.Single(rug.m_resources);
            // The hide is derived from the rug's name, so mar_rugwolf_white needs 5
            // mar_hidewolf_white, which are recovered when the rug is removed.
            Assert.Equal((rug.gameObject.name.Replace("rug", "hide"), 5, true), (hide.m_resItem!.gameObject.name, hide.m_amount, hide.m_recover));
        });
    }

    [Fact]
    public void FreeWolvesSpawnInTheirBiomesAsTheConfigFileSaysAndDropTheirCub()
    {
        List<SpawnSystem.SpawnData> spawns = Spawns(@"^mar_wolffree\d$");
        Assert.Equal([Heightmap.Biome.DeepNorth, Heightmap.Biome.Mistlands, Heightmap.Biome.Plains, Heightmap.Biome.BlackForest], spawns.Select(spawn => spawn.m_biome));
        // Only mar_wolffree2 takes the 55 from the file; the other three keep 20.
        Assert.Equal([20f, 55f, 20f, 20f], spawns.Select(spawn => spawn.m_spawnChance));
        Assert.All(spawns, spawn =>
        {
            Assert.Equal((Heightmap.BiomeArea.Everything, "", 2f, 1000f, true, true, true, true, 1, 1, 800f, 2), (spawn.m_biomeArea, spawn.m_requiredGlobalKey, spawn.m_minAltitude,
                spawn.m_maxAltitude, spawn.m_inForest, spawn.m_outsideForest, spawn.m_spawnAtDay, spawn.m_spawnAtNight, spawn.m_groupSizeMin, spawn.m_groupSizeMax, spawn.m_spawnInterval, spawn.m_maxSpawned));
            CharacterDrop.Drop cub = Assert.Single(spawn.m_prefab!.GetComponent<CharacterDrop>()!.m_drops);
            // The cub comes from the spawn name, so mar_wolffree3 must drop exactly one wolf_bomb3
            // every time.
            Assert.Equal((spawn.m_name.Replace("mar_wolffree", "wolf_bomb"), 1, 1, 1f), (cub.m_prefab!.name, cub.m_amountMin, cub.m_amountMax, cub.m_chance));
        });
        // Four keys for each of the four free wolves make 16 lines; Multiline lets ^ match at the
        // start of every line.
        Assert.Equal(16, Regex.Count(File.ReadAllText(game.ConfigFile), @"^(Biome|Spawn chance|Maximum|Check spawn interval) = ", RegexOptions.Multiline));
    }

    [Fact]
    public void TameWolvesNeverSpawnByThemselvesEatMeatAndDropTheirHide()
    {
        List<SpawnSystem.SpawnData> spawns = Spawns(@"^mar_wolf\d$");
        Assert.All(spawns, spawn =>
        {
            // A spawn chance of 0 means the tame wolves never spawn on their own.
            Assert.Equal((Heightmap.Biome.Meadows, 0f, 400f, 2), (spawn.m_biome, spawn.m_spawnChance, spawn.m_spawnInterval, spawn.m_maxSpawned));
            Assert.Equal(["RawMeat", "LoxMeat", "FishRaw", "NeckTail", "DeerMeat", "WolfMeat"], spawn.m_prefab!.GetComponent<MonsterAI>()!.m_consumeItems.Select(item => item.gameObject.name));
        });
        // Each tame wolf in turn drops its own colour's hide plus meat, so mar_wolf1 gives
        // mar_hidewolf_white 1-1 1, WolfMeat 1-1 1.
        Assert.Equal(new[] { "white", "black", "brown", "grey" }.Select(colour => $"mar_hidewolf_{colour} 1-1 1, WolfMeat 1-1 1"),
            spawns.Select(spawn => string.Join(", ", spawn.m_prefab!.GetComponent<CharacterDrop>()!.m_drops.Select(drop => $"{drop.m_prefab!.name} {drop.m_amountMin}-{drop.m_amountMax} {drop.m_chance}"))));
        Assert.DoesNotMatch(@"\[mar_wolf\d\]", File.ReadAllText(game.ConfigFile));
    }

    /// <summary>
    /// Restarts in English, flattens all spawners of all lists and keeps those whose name matches
    /// the pattern, in list order.
    /// </summary>
    private static List<SpawnSystem.SpawnData> Spawns(string name) =>
        Host.Start("English").m_spawnLists.SelectMany(list => list.m_spawners).Where(spawn => Regex.IsMatch(spawn.m_name, name)).ToList();

    private static string Localize(string text) => Localization.instance.Localize(text);

    [Fact]
    public void SpawnAreaWakesOnlyWithAValidZNetView()
    {
        // AddComponent runs Awake at once, so each SpawnArea sees only the ZNetView that was added
        // to its object before it.
        GameObject bare = new("spawner"), invalid = new("spawner"), valid = new("spawner");
        invalid.AddComponent<ZNetView>();
        ZNetView view = valid.AddComponent<ZNetView>();
        // Only this view is given a ZDO, which is what separates the valid object from the invalid
        // one.
        view.m_zdo = new();
        Assert.Null(bare.AddComponent<SpawnArea>().m_nview);
        Assert.Null(invalid.AddComponent<SpawnArea>().m_nview);
        Assert.Same(view, valid.AddComponent<SpawnArea>().m_nview);
    }
}
