using System.Reflection;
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
        Paths.ConfigPath = Directory.CreateTempSubdirectory().FullName;
        ConfigFile = Path.Combine(Paths.ConfigPath, "quaririx.Wolfs.cfg");
        File.WriteAllText(ConfigFile, "[General]\nForce Server Config = false\n\n[mar_wolffree2]\nSpawn chance = 55\n");
        Manager = Host.Load();
        Host.Start("English");
    }
}

public class WolfsTests(LoadedGame game) : IClassFixture<LoadedGame>
{
    private static ConfigSync Sync => (ConfigSync)typeof(WolfsPlugin).GetField("ConfigSync", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

    [Fact]
    public void LoadKeepsTheFilesLockingEntryAndDestroySavesIt()
    {
        Assert.Equal(("quaririx.Wolfs", "Wolfs", "0.0.8", "0.0.8"), (Sync.Name, Sync.DisplayName, Sync.CurrentVersion, Sync.MinimumRequiredVersion));
        Assert.Equal(false, Sync.lockedConfig!.BaseConfig.BoxedValue);
        Assert.Contains("[General]\n\n## Force Server Config [Synced with Server]\nForce Server Config = false\n", File.ReadAllText(game.ConfigFile));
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
        Assert.True(SpinWait.SpinUntil(() => entry.BoxedValue is true, 5000));
        File.WriteAllText(game.ConfigFile, text);
        Assert.True(SpinWait.SpinUntil(() => entry.BoxedValue is false, 5000));
    }

    [Fact]
    public void SpawnAreaWakesOnlyWithAValidZNetView()
    {
        GameObject bare = new("spawner"), invalid = new("spawner"), valid = new("spawner");
        invalid.AddComponent<ZNetView>();
        ZNetView view = valid.AddComponent<ZNetView>();
        view.m_zdo = new();
        Assert.Null(bare.AddComponent<SpawnArea>().m_nview);
        Assert.Null(invalid.AddComponent<SpawnArea>().m_nview);
        Assert.Same(view, valid.AddComponent<SpawnArea>().m_nview);
    }
}
