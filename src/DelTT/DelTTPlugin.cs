/*
 * Registers the plugin with BepInEx, binds three settings that the rest of the mod reads through
 * static fields, and patches InventoryGui when Awake runs. OnDestroy discards any pending delete
 * question before it removes the patches, so no popup callback outlives them.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace DelTT
{
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public class DelTTPlugin : BaseUnityPlugin
    {
        public const string PluginGuid = "modder.deltt";
        public const string PluginName = "DelTT";
        public const string PluginVersion = "1.0.0";

        /// <summary>
        /// These are static so ItemDeleter and Texts can read the current values directly; they
        /// stay null until Awake has run.
        /// </summary>
        internal static ConfigEntry<KeyCode> DeleteKey;
        internal static ConfigEntry<bool> ConfirmFirstDelete;
        internal static ConfigEntry<TextLanguage> Language;

        private Harmony _harmony;

        private void Awake()
        {
            DeleteKey = Config.Bind("General", "DeleteKey", KeyCode.Delete,
                "Key that deletes the hovered item in the open inventory or chest.");
            ConfirmFirstDelete = Config.Bind("General", "ConfirmFirstDelete", true,
                "Show a confirmation popup on the first delete after opening the inventory or a chest.");
            Language = Config.Bind("General", "Language", TextLanguage.Auto,
                "Language of the popup and messages. Auto = Slovak when the game is in Slovak, otherwise English.");

            _harmony = new Harmony(PluginGuid);
            // Only the patches declared in InventoryGuiPatches are applied. The Harmony id equals
            // PluginGuid, so UnpatchSelf removes exactly these.
            _harmony.PatchAll(typeof(InventoryGuiPatches));
            Logger.LogInfo($"{PluginName} {PluginVersion} loaded.");
        }

        private void OnDestroy()
        {
            ItemDeleter.CancelPending();
            _harmony?.UnpatchSelf();
        }
    }
}
