using HarmonyLib;

namespace SoDCityEditorSaveFix;

// Remember the name of a city editor city whenever the game builds a share code from its save data.
[HarmonyPatch(typeof(Toolbox), nameof(Toolbox.GetShareCode), new[] { typeof(CitySaveData) }, new[] { ArgumentType.Ref })]
internal static class CityDataNamePatch
{
    private static void Prefix(ref CitySaveData cityData)
    {
        try
        {
            // Only city editor cities with a non-empty name are remembered; errors are swallowed
            // so share code building goes on.
            if (cityData != null && cityData.seed == Cities.Editor && !string.IsNullOrEmpty(cityData.cityName))
                Cities.Current = cityData.cityName;
        }
        catch { }
    }
}

// When the game is about to store a city editor city under a name no city file carries, while a file for the
// remembered name exists, store it under the remembered name instead.
[HarmonyPatch(typeof(Toolbox), nameof(Toolbox.GetShareCode), typeof(string), typeof(int), typeof(int),
              typeof(string), typeof(string))]
internal static class SaveNamePatch
{
    private static void Prefix(ref string cityName, string seed)
    {
        string live = Cities.Current;
        // Renaming is only done for city editor cities, and only when a remembered name exists and
        // differs.
        if (seed != Cities.Editor || live == null || cityName == live || string.IsNullOrEmpty(cityName)) return;
        // A name that already has a file is left alone, and there must be a file to point the save
        // at.
        if (Cities.Exists(cityName) || !Cities.Exists(live)) return;

        Plugin.L.LogInfo($"Game was about to store city '{cityName}'; storing city editor city '{live}' instead.");
        cityName = live;
    }
}

// Before saving: if the live city is a city editor city whose name in memory differs from the remembered name,
// and a city file exists for the remembered name, restore that name.
[HarmonyPatch(typeof(MainMenuController), nameof(MainMenuController.OnSaveButton))]
internal static class SaveDialogPatch
{
    private static void Prefix()
    {
        try
        {
            var city = CityData.Instance;
            string known = Cities.Current;
            // Nothing to do when the name in memory already matches or nothing has been
            // remembered.
            if (city == null || known == null || city.cityName == known) return;
            if (city.seed != Cities.Editor || !Cities.Exists(known)) return;

            Plugin.L.LogInfo($"City name in memory was '{city.cityName}'; restored '{known}' before saving.");
            city.cityName = known;
        }
        catch { }
    }
}
