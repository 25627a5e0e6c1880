/*
 * Registers the mod with BepInEx and, on load, applies the six Harmony patch classes and keeps the
 * logger they write to.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;

namespace SoDCityEditorSaveFix;

[BepInPlugin("alnotra.sod.cityeditorsavefix", "City Editor Save Fix", VER)]
public sealed class Plugin : BasePlugin
{
    public const string VER = "1.0.4";
    internal static BepInEx.Logging.ManualLogSource L;

    public override void Load()
    {
        L = Log;
        var h = new Harmony("alnotra.sod.cityeditorsavefix");
        // Each class is patched by its type alone, so a new patch class takes effect only once it
        // is added here.
        h.PatchAll(typeof(GetCityFilePatch));
        h.PatchAll(typeof(CityDataNamePatch));
        h.PatchAll(typeof(SaveNamePatch));
        h.PatchAll(typeof(SaveDialogPatch));
        h.PatchAll(typeof(BirthdayCardPatch));
        h.PatchAll(typeof(CitizenDetailsPatch));
        L.LogInfo($"City Editor Save Fix {VER} loaded");
    }
}
