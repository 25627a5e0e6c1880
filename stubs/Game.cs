// Stand-in for the game's own classes that the patches hook, in the global namespace as in the game:
// called members only, doing the plain work that the patches rest on.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Toolbox
{
    // Cities/<name>.<sizeX>.<sizeY>.<seed>.cit (or .citb) under the data folder, where it exists
    public Il2CppSystem.IO.FileInfo GetCityFile(string codeName, string codeSeed, int codeSizeX, int codeSizeY, string codeVersion)
    {
        string f = Path.Combine(Application.persistentDataPath, "Cities", $"{codeName}.{codeSizeX}.{codeSizeY}.{codeSeed}.cit");
        if (File.Exists(f)) return new Il2CppSystem.IO.FileInfo(f);
        return File.Exists(f + "b") ? new Il2CppSystem.IO.FileInfo(f + "b") : null;
    }

    public string GetShareCode(ref CitySaveData cityData) => string.Join(".", cityData.cityName, cityData.seed);

    public string GetShareCode(string cityName, int sizeX, int sizeY, string seed, string version) =>
        string.Join(".", cityName, sizeX, sizeY, seed, version);
}

public class CitySaveData
{
    public string cityName;
    public string seed;
}

public class CityData
{
    public static CityData Instance;   // the live city
    public string cityName;
    public string seed;
}

public class MainMenuController
{
    // saves the live city as Save/<name>.sod
    public void OnSaveButton()
    {
        var city = CityData.Instance;
        string dir = Path.Combine(Application.persistentDataPath, "Save");
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, city.cityName + ".sod"), new[] { city.cityName, city.seed });
    }
}

public class Human
{
    public string citizenName;
    public Dictionary<string, object> factDictionary = new();   // keyed by fact name
    public NewAddress home;
    public Residence residence;

    public string GetCitizenName() => citizenName;

    // The resident record is made from the residence, so a home without one fails here.
    public void CreateDetails()
    {
        if (home != null) residence.residents.Add(this);
    }
}

public class NewAddress
{
    public Residence residence;
}

public class Residence
{
    public readonly List<Human> residents = new();
}

public class EvidenceBirthdayCard
{
    public Human birthdayCitizen;

    // The data sources link the card to the citizen's home, so a citizen without "LivesAt" fails here.
    public void BuildDataSources() => _ = birthdayCitizen.factDictionary["LivesAt"];
}
