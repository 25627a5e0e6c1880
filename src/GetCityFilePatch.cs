using HarmonyLib;
using System;
using System.IO;
using UnityEngine;

namespace SoDCityEditorSaveFix;

// The game asks GetCityFile() for the city of a save by the name stored with it.
// If no city editor file carries that name, look for one whose name is a whole word of the stored name, then
// for the city editor city saved last before the save; return the file the game accepts for that one.
[HarmonyPatch(typeof(Toolbox), "GetCityFile", typeof(string), typeof(string), typeof(int), typeof(int), typeof(string))]
internal static class GetCityFilePatch
{
    private static bool busy;

    private static void Postfix(Toolbox __instance, string codeName, string codeSeed,
                                int codeSizeX, int codeSizeY, string codeVersion,
                                ref Il2CppSystem.IO.FileInfo __result)
    {
        // The nested GetCityFile call below re-enters this postfix; the flag stops it from
        // searching again.
        if (busy) return;
        if (codeSeed != Cities.Editor || string.IsNullOrEmpty(codeName)) return;
        Plugin.L.LogInfo($"Game looks for city editor city '{codeName}' ({codeSizeX}x{codeSizeY}, {codeVersion}): {(__result != null ? "found" : "not found")}");
        if (__result != null) { Cities.Current = codeName; return; }

        try
        {
            if (!Directory.Exists(Cities.Dir)) return;
            string target = ByName(codeName);
            string why = "its name is part of the stored name";
            // The name match is tried first; the time match is only a fallback when no name fits.
            if (target == null) { target = ByTime(codeName); why = "it was the city editor city saved last before this save"; }
            if (target == null) { Plugin.L.LogWarning($"No city editor city found for '{codeName}'."); return; }

            busy = true;
            try
            {
                Il2CppSystem.IO.FileInfo found = __instance.GetCityFile(target, codeSeed, codeSizeX, codeSizeY, codeVersion);
                if (found == null)
                    Plugin.L.LogWarning($"City '{target}' ({why}) exists, but the game did not accept it at size {codeSizeX}x{codeSizeY}.");
                else
                {
                    __result = found;
                    Cities.Current = target;
                    Plugin.L.LogInfo($"Save pointed to city '{codeName}'; loading city editor city '{target}' instead ({why}).");
                }
            }
            finally { busy = false; }
        }
        catch (Exception e)
        {
            Plugin.L.LogWarning("Could not look for the city file: " + e.Message);
            // Reset here too, since an exception may come from outside the inner try.
            busy = false;
        }
    }

    // the longest city editor city name that is a whole word of the stored name
    private static string ByName(string codeName)
    {
        string best = null;
        foreach (var f in Cities.Files("*." + Cities.Editor))
        {
            string n = Cities.CityName(Path.GetFileName(f));
            // The stored name itself is skipped, as it already failed to load.
            if (n.Length == 0 || n == codeName) continue;
            // The longest match wins: for "Old Port Town", "Port Town" beats "Town".
            if (ContainsWord(codeName, n) && (best == null || n.Length > best.Length)) best = n;
        }
        return best;
    }

    // the save file of that name; the city editor city file written last, not after that save, is the match
    private static string ByTime(string codeName)
    {
        string rec = Path.Combine(Application.persistentDataPath, "Save", codeName + ".sod");
        // Falls back from ".sod" to ".sodb" when the plain save is missing.
        if (!File.Exists(rec)) rec += "b";
        if (!File.Exists(rec)) return null;
        DateTime recTime = File.GetLastWriteTimeUtc(rec);

        string best = null;
        DateTime bestTime = DateTime.MinValue;
        foreach (var f in Cities.Files("*." + Cities.Editor))
        {
            DateTime t = File.GetLastWriteTimeUtc(f);
            string n = Cities.CityName(Path.GetFileName(f));
            // Files written after the save are ignored; among the rest the newest wins, and a tie
            // keeps the first seen.
            if (n.Length == 0 || n == codeName || t > recTime || t <= bestTime) continue;
            best = n; bestTime = t;
        }
        return best;
    }

    // true if `word` occurs in `text` with a space, or nothing, on both sides
    private static bool ContainsWord(string text, string word)
    {
        // Restarting at i + 1 finds overlapping occurrences, so a later whole-word hit is not
        // missed.
        for (int i = text.IndexOf(word, StringComparison.Ordinal); i >= 0; i = text.IndexOf(word, i + 1, StringComparison.Ordinal))
        {
            bool left = i == 0 || text[i - 1] == ' ';
            int end = i + word.Length;
            if (left && (end == text.Length || text[end] == ' ')) return true;
        }
        return false;
    }
}
