/*
 * Supplies the popup and message texts in English or Slovak, choosing again on every read from the
 * Language setting. Auto follows the game's selected language and uses English when no
 * Localization instance exists.
 */
namespace DelTT
{
    internal enum TextLanguage
    {
        Auto,
        English,
        Slovak
    }

    internal static class Texts
    {
        private static bool UseSlovak
        {
            get
            {
                switch (DelTTPlugin.Language.Value)
                {
                    case TextLanguage.English:
                        return false;
                    case TextLanguage.Slovak:
                        return true;
                    default:
                        // In Auto mode only the exact language name "Slovak" selects the Slovak
                        // texts.
                        return Localization.instance != null && Localization.instance.GetSelectedLanguage() == "Slovak";
                }
            }
        }

        public static string ConfirmHeader => UseSlovak ? "Vymazať predmet" : "Delete item";

        /// <summary>
        /// Both variants keep the {0} placeholder that ItemDeleter fills through string.Format.
        /// </summary>
        public static string ConfirmBody => UseSlovak
            ? "Naozaj chceš natrvalo vymazať {0}?\n\nĎalšie predmety sa až do zatvorenia inventára budú mazať bez pýtania."
            : "Do you really want to permanently delete {0}?\n\nFurther items will be deleted without asking until you close the inventory.";

        public static string Deleted => UseSlovak ? "Vymazané: {0}" : "Deleted: {0}";
    }
}
