// Does the host's part: points the game's data folder at the argument, loads the plugin as its loader
// does, then plays one game event a line from standard input on the stand-in game.
using System;
using SoDCityEditorSaveFix;
using UnityEngine;

// The data folder comes from the first argument and is set before anything else, so every later
// event resolves Cities and Save under it; with no argument the indexing throws before the loop
// starts.
Application.persistentDataPath = args[0];
new Plugin().Load();

// Events run one after another in the same process, so what an earlier line leaves behind, such as
// a loaded city, can change the result of a later store or save line.
var toolbox = new Toolbox();
string line;
while ((line = Console.ReadLine()) != null)
{
    // Fields are split on '|'. For example, "load|Bay|CityEditor|2221|2221|v1" gives the name,
    // seed, two sizes and version in f[1] to f[5].
    var f = line.Split('|');
    // A missing field or a size that is not a number throws here, and the catch prints the message
    // and goes on to the next line.
    try
    {
        switch (f[0])
        {
            case "load":
                var file = toolbox.GetCityFile(f[1], f[2], int.Parse(f[3]), int.Parse(f[4]), f[5]);
                Console.WriteLine(file == null ? "no city file" : "city file: " + file.FullName);
                break;
            case "citydata":
                var data = new CitySaveData { cityName = f[1], seed = f[2] };
                Console.WriteLine("share code: " + toolbox.GetShareCode(ref data));
                break;
            case "store":
                Console.WriteLine("share code: " + toolbox.GetShareCode(f[1], int.Parse(f[2]), int.Parse(f[3]), f[4], f[5]));
                break;
            case "save":
                // The live city is replaced before the button is pressed, and its name is printed
                // afterwards because the save may change it.
                CityData.Instance = new CityData { cityName = f[1], seed = f[2] };
                new MainMenuController().OnSaveButton();
                Console.WriteLine("saved as: " + CityData.Instance.cityName);
                break;
            case "card":
                var who = new Human { citizenName = f[1] };
                // f[2] is a comma list of fact names, and each fact is stored under its own name;
                // "card|Ann|" gives no facts.
                foreach (var fact in f[2].Split(',', StringSplitOptions.RemoveEmptyEntries)) who.factDictionary[fact] = fact;
                new EvidenceBirthdayCard { birthdayCitizen = who }.BuildDataSources();
                Console.WriteLine("birthday card done");
                break;
            case "citizen":
                var h = new Human { citizenName = f[1] };
                // "home" gives a home with no residence, "home+residence" gives one with a
                // residence, and any other value gives no home.
                if (f[2].StartsWith("home")) h.home = new NewAddress { residence = f[2] == "home+residence" ? new Residence() : null };
                h.CreateDetails();
                Console.WriteLine($"home: {(h.home != null ? "yes" : "no")}, residence: {(h.residence != null ? "yes" : "no")}");
                break;
            default:
                Console.WriteLine("unknown event: " + f[0]);
                break;
        }
    }
    catch (Exception e) { Console.WriteLine("failed: " + e.Message); }
}
