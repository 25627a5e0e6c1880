/*
 * Finds city editor city files in the game's Cities folder and reads city names from file names;
 * Current is the city name the save patches share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SoDCityEditorSaveFix;

internal static class Cities
{
    internal const string Editor = "CityEditor";   // seed of cities made in the city editor

    // the name the live city was last known under
    internal static string Current;

    internal static string Dir => Path.Combine(Application.persistentDataPath, "Cities");

    internal static bool Exists(string name)
    {
        try { return Directory.Exists(Dir) && Files(name + ".*." + Editor).Length > 0; }
        catch { return false; }
    }

    internal static string[] Files(string stem)
    {
        var list = new List<string>();
        foreach (var f in Directory.GetFiles(Dir, stem + ".cit*"))
        {
            var ext = Path.GetExtension(f).ToLowerInvariant();
            // The search pattern also matches longer extensions, so only these two are kept.
            if (ext == ".cit" || ext == ".citb") list.Add(f);
        }
        return list.ToArray();
    }

    // "Name.2221.2221.CityEditor.v11" -> "Name"
    internal static string CityName(string fileName)
    {
        var p = fileName.Split('.');
        // Drops the last four dot parts, so "A.B.2221.2221.CityEditor.cit" gives "A.B"; fewer than
        // five parts give an empty name.
        return p.Length < 5 ? "" : string.Join(".", p, 0, p.Length - 4);
    }
}
