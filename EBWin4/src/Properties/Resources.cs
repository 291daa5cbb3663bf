/*
 * Serves the program's localized strings as static properties, each looking up its own key through
 * one ResourceManager that is built on first use. Every lookup passes resourceCulture. While
 * Culture has not been set that value is null, and the ResourceManager then uses the current
 * thread's UI culture. Setting Culture changes the language of every later read, but strings
 * already read keep the text they had.
 */
namespace EBWin4.Properties
{
    /// <summary>The program's strings (Resources.resx).</summary>
    internal class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read, then reused by every getter below.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The base name must match the name of the embedded resources in this assembly; if it
        /// doesn't, each string getter throws MissingManifestResourceException rather than
        /// returning null.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("EBWin4.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>
        /// Each getter looks its key up on every read instead of caching the text, so a changed
        /// Culture takes effect at once; a key missing from every culture gives null.
        /// </summary>
        internal static string searchAllDict => ResourceManager.GetString("searchAllDict", resourceCulture);

        internal static string searchAllDictShort => ResourceManager.GetString("searchAllDictShort", resourceCulture);

        internal static string searchIncrement => ResourceManager.GetString("searchIncrement", resourceCulture);

        internal static string searchExact => ResourceManager.GetString("searchExact", resourceCulture);

        internal static string searchWord => ResourceManager.GetString("searchWord", resourceCulture);

        internal static string searchEndword => ResourceManager.GetString("searchEndword", resourceCulture);

        internal static string searchCross => ResourceManager.GetString("searchCross", resourceCulture);

        internal static string searchKeyword => ResourceManager.GetString("searchKeyword", resourceCulture);

        internal static string searchMulti => ResourceManager.GetString("searchMulti", resourceCulture);

        internal static string searchMenu => ResourceManager.GetString("searchMenu", resourceCulture);

        internal static string searchGraphMenu => ResourceManager.GetString("searchGraphMenu", resourceCulture);

        internal static string searchAuto => ResourceManager.GetString("searchAuto", resourceCulture);

        internal static string searchFullText => ResourceManager.GetString("searchFullText", resourceCulture);

        internal static string searchWeb => ResourceManager.GetString("searchWeb", resourceCulture);

        internal static string deleteOK => ResourceManager.GetString("deleteOK", resourceCulture);

        internal static string showAllItems => ResourceManager.GetString("showAllItems", resourceCulture);

        internal static string singleItem => ResourceManager.GetString("singleItem", resourceCulture);

        internal static string continuous => ResourceManager.GetString("continuous", resourceCulture);

        internal static string nextPage => ResourceManager.GetString("nextPage", resourceCulture);
    }
}
