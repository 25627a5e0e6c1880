using HarmonyLib;
using UnityEngine;

namespace SoDCityEditorSaveFix;

// A birthday card's data sources need the citizen's "LivesAt" fact; a citizen without it would break loading.
[HarmonyPatch(typeof(EvidenceBirthdayCard), nameof(EvidenceBirthdayCard.BuildDataSources))]
internal static class BirthdayCardPatch
{
    private static int told = 0;

    // Skip building the data sources for a citizen whose facts have no "LivesAt", so loading can go on
    private static bool Prefix(EvidenceBirthdayCard __instance)
    {
        try
        {
            var citizen = __instance.birthdayCitizen;
            var facts = citizen?.factDictionary;
            // Citizens with a "LivesAt" fact, or without facts, go through the game's own code.
            if (facts == null || facts.ContainsKey("LivesAt")) return true;

            // Logging stops after 20 cards so a broken city does not flood the log.
            if (told++ < 20)
                Plugin.L.LogInfo($"Birthday card for '{citizen.GetCitizenName()}', who has no home: built without the home link so loading can go on.");
            // Returning false skips the original method for this card.
            return false;
        }
        catch { return true; }
    }
}

// A citizen with a home but no residence: take the residence from the home if it has one; otherwise leave the
// home out while the details are created and put it back afterwards.
[HarmonyPatch(typeof(Human), nameof(Human.CreateDetails))]
internal static class CitizenDetailsPatch
{
    private static int told = 0;

    private static void Prefix(Human __instance, out NewAddress __state)
    {
        __state = null;
        try
        {
            var home = __instance.home;
            // Only a citizen with a home but no residence is changed.
            if (home == null || __instance.residence != null) return;   // nothing wrong, or nothing to put right

            if (home.residence != null)
            {
                __instance.residence = home.residence;
                Tell($"Citizen '{__instance.GetCitizenName()}' had a home but no residence; took the residence from the home.");
            }
            else
            {
                // The home is kept in __state so the postfix can put it back.
                __state = home;
                __instance.home = null;
                Tell($"Citizen '{__instance.GetCitizenName()}' has a home without a residence; set up without a resident record.");
            }
        }
        catch { }
    }

    private static void Tell(string line)
    {
        told++;
        // The first ten repairs are logged one by one, then only a running count every 25.
        if (told <= 10) Plugin.L.LogInfo(line);
        else if (told % 25 == 0) Plugin.L.LogInfo($"{told} citizens repaired so far.");
    }

    private static void Postfix(Human __instance, NewAddress __state)
    {
        // __state is only set when the home was taken away, so other citizens are untouched.
        if (__state != null) { try { __instance.home = __state; } catch { } }
    }
}
