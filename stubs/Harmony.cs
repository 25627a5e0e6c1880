// Stand-in for HarmonyX's PatchAll(Type), which Lib.Harmony lacks: hands on to Lib.Harmony.
using System;

namespace HarmonyLib;

public static class PatchAllExtension
{
    public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();
}
