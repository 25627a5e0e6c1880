using System;
using System.IO;
using UnityEngine;
using Xunit;

// The plugin keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoDCityEditorSaveFix.Tests;

// Loads the plugin once, as its loader does; each test gets its own data folder.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A static constructor runs once, so the plugin is loaded once for every test class that
    /// derives from this one.
    /// </summary>
    static GameTest() { new Plugin().Load(); }

    protected const string Editor = "CityEditor";
    protected readonly Toolbox Game = new();
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh temporary folder.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Application.persistentDataPath = dir;
        Directory.CreateDirectory(Path.Combine(dir, "Cities"));
        Directory.CreateDirectory(Path.Combine(dir, "Save"));
    }

    // a city editor city's file, written `age` hours ago
    protected void City(string name, int age = 0, int size = 2221) => Write($"Cities/{name}.{size}.{size}.{Editor}.cit", age);

    protected void Write(string path, int age)
    {
        path = Path.Combine(dir, path);
        File.WriteAllText(path, "");
        // Setting the write time back by `age` hours lets tests order files: a file with age 3 is
        // older than one with age 2.
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddHours(-age));
    }

    /// <summary>
    /// Returns only the file name, or null when no file is found, because the `?.` passes null on.
    /// </summary>
    protected string Load(string name) => Path.GetFileName(Game.GetCityFile(name, Editor, 2221, 2221, "v1")?.FullName);

    /// <summary>
    /// For example, Store("Dock") gives "Dock.2221.2221.CityEditor.v1" when the plugin leaves the
    /// name unchanged.
    /// </summary>
    protected string Store(string name, string seed = Editor) => Game.GetShareCode(name, 2221, 2221, seed, "v1");

    public void Dispose() => Directory.Delete(dir, true);
}

public class CityFileTests : GameTest
{
    [Fact]
    public void StoredNameWithoutFileLoadsLongestWholeWordCity()
    {
        City("Port Town"); City("Town"); City("Old Port Tow");
        // "Port Town" wins because it is the longest match on whole words. "Old Port Tow" fails
        // since "Tow" is not a whole word, and "Town" is shorter.
        Assert.Equal("Port Town.2221.2221.CityEditor.cit", Load("Old Port Town 2"));
    }

    [Fact]
    public void WithoutNameMatchLoadsCitySavedLastBeforeSave()
    {
        City("Alpha", 3); City("Beta", 2); Write("Save/Zed.sod", 1); City("Gamma");
        // The save is one hour old. Beta (two hours) is the newest city written before it, Alpha
        // is older, and Gamma is newer than the save.
        Assert.Equal("Beta.2221.2221.CityEditor.cit", Load("Zed"));
    }

    [Fact]
    public void WithNeitherOrAtOtherSizeNoFile()
    {
        City("Port Town", size: 100);
        Assert.Null(Load("Nothing"));
        // The only city was written at size 100, while Load asks for size 2221.
        Assert.Null(Load("Old Port Town"));
    }
}

public class ShareCodeTests : GameTest
{
    [Fact]
    public void NameFromCitySaveDataIsStoredInsteadOfNameWithoutFile()
    {
        City("Harbor");
        var data = new CitySaveData { cityName = "Harbor", seed = Editor };
        Game.GetShareCode(ref data);
        // A name seen in a CitySaveData whose file exists takes the place of a name that has no
        // file.
        Assert.Equal("Harbor.2221.2221.CityEditor.v1", Store("Renamed"));
    }

    [Fact]
    public void CityFoundAsItIsIsRemembered()
    {
        City("Bay");
        Load("Bay");
        Assert.Equal("Bay.2221.2221.CityEditor.v1", Store("Renamed"));
    }

    [Fact]
    public void NameWithOwnFileOrOtherSeedIsLeftAlone()
    {
        City("Cove"); City("Dock");
        Load("Cove");
        // Dock has a file of its own, and seed 12345 is not the editor seed, so both names stay as
        // they are.
        Assert.Equal("Dock.2221.2221.CityEditor.v1", Store("Dock"));
        Assert.Equal("Renamed.2221.2221.12345.v1", Store("Renamed", "12345"));
    }
}

public class SaveButtonTests : GameTest
{
    [Fact]
    public void RemembersNameOnlyWhenItsFileExists()
    {
        var data = new CitySaveData { cityName = "Quay", seed = Editor };
        Game.GetShareCode(ref data);
        CityData.Instance = new CityData { cityName = "Renamed", seed = Editor };
        new MainMenuController().OnSaveButton();
        // Quay has no file yet, so the name is kept. Once the file is written, the save switches
        // the name to Quay.
        Assert.Equal("Renamed", CityData.Instance.cityName);

        City("Quay");
        new MainMenuController().OnSaveButton();
        Assert.Equal("Quay", CityData.Instance.cityName);
    }
}

public class CitizenTests : GameTest
{
    [Fact]
    public void BirthdayCardWithoutLivesAtIsBuilt() =>
        new EvidenceBirthdayCard { birthdayCitizen = new Human { citizenName = "Ann" } }.BuildDataSources();

    [Fact]
    public void HomeWithoutResidenceTakesHomesResidence()
    {
        var home = new NewAddress { residence = new Residence() };
        var h = new Human { citizenName = "Bob", home = home };
        h.CreateDetails();
        Assert.Same(home.residence, h.residence);
    }

    [Fact]
    public void HomeWithNoResidenceAnywhereIsBackAfterDetails()
    {
        var home = new NewAddress();
        var h = new Human { citizenName = "Cy", home = home };
        h.CreateDetails();
        Assert.Same(home, h.home);
    }
}
