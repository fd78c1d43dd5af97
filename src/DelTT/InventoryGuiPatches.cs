using HarmonyLib;

namespace DelTT
{
    /// <summary>
    /// Show() and Hide() reset the "confirmed once" flag, so the question shows again for any new opening.
    /// </summary>
    [HarmonyPatch(typeof(InventoryGui))]
    internal static class InventoryGuiPatches
    {
        /// <summary>
        /// After every opening, the first delete asks again.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch("Show")]
        private static void ShowPostfix()
        {
            ItemDeleter.ResetSession();
        }

        /// <summary>
        /// The order matters: an open popup is closed first, then the flag is reset. Otherwise a
        /// later Yes could still confirm a session that has already ended.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch("Hide")]
        private static void HidePostfix()
        {
            ItemDeleter.CancelPending();
            ItemDeleter.ResetSession();
        }

        /// <summary>
        /// This runs every frame while InventoryGui updates. It is the only place that polls the
        /// delete key and Escape.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch("Update")]
        private static void UpdatePostfix(InventoryGui __instance)
        {
            ItemDeleter.Tick(__instance);
        }
    }
}
