/*
 * Keeps the user's options across runs through ApplicationSettingsBase. Every property reads or
 * writes the base indexer under its own name, so that key must match the property name exactly, or
 * the call throws SettingsPropertyNotFoundException. The attributes make each option per-user,
 * with a default text that is converted to the property's type whenever no stored value exists.
 * All code shares one instance through Default. Saving raises SettingsSaving, where the
 * constructor's handler first writes every value back onto itself so that defaults are stored too.
 */
using System.Configuration;

namespace EBWin4.Properties
{
    /// <summary>
    /// The user's settings: the window's bounds and state, the list's font and colours, and one
    /// value for each option LoadSettings loads into Form1's fields (the settings dialog edits them).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Created when the class is first used. Synchronized makes access through the base indexer
        /// thread-safe, and Default always hands back this one object, so every caller sees the
        /// same values.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// Each instance attaches its own handler, so only instances built through this constructor
        /// fill in defaults before saving; Default is one such instance.
        /// </summary>
        public Settings()
        {
            // Mono writes a value that was never set (its default) as empty text, which reads back
            // as an empty colour or zero: every value is set to itself before saving.
            SettingsSaving += (s, e) =>
            {
                // Reading an unset property returns its converted default, and writing it back
                // through the indexer turns it into a set value. That value is then serialized
                // from the typed object instead of being left as empty text. Every property is
                // visited on each save, not only the changed ones.
                foreach (SettingsProperty p in Properties) this[p.Name] = this[p.Name];
            };
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DataPath
        {
            get => (string)this["DataPath"];
            set => this["DataPath"] = value;
        }

        /// <summary>
        /// The default text is converted as x, y, width, height: a 960 by 640 window whose top-left
        /// corner is at 40, 40.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("40, 40, 960, 640")]
        public System.Drawing.Rectangle Bounds
        {
            get => (System.Drawing.Rectangle)this["Bounds"];
            set => this["Bounds"] = value;
        }

        /// <summary>
        /// The enum converter reads the default by member name, so "Normal" becomes
        /// FormWindowState.Normal, and a stored value must also be a member name such as Maximized.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Normal")]
        public System.Windows.Forms.FormWindowState WindowState
        {
            get => (System.Windows.Forms.FormWindowState)this["WindowState"];
            set => this["WindowState"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("9")]
        public float listFontSize
        {
            // Declared as a float so that fractional sizes such as 10.5 survive a round trip; the
            // default text "9" converts to 9.0.
            get => (float)this["listFontSize"];
            set => this["listFontSize"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Sans")]
        public string listFontName
        {
            get => (string)this["listFontName"];
            set => this["listFontName"] = value;
        }

        /// <summary>
        /// Colour defaults are colour names converted by the Color type converter, so "Black" here
        /// and "White" below become the named colours Color.Black and Color.White.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Black")]
        public System.Drawing.Color FgColor
        {
            get => (System.Drawing.Color)this["FgColor"];
            set => this["FgColor"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("White")]
        public System.Drawing.Color BgColor
        {
            get => (System.Drawing.Color)this["BgColor"];
            set => this["BgColor"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("3")]
        public int TitleLen
        {
            get => (int)this["TitleLen"];
            set => this["TitleLen"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MultiInstance
        {
            get => (bool)this["MultiInstance"];
            set => this["MultiInstance"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DictionaryPath
        {
            get => (string)this["DictionaryPath"];
            set => this["DictionaryPath"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DictionaryPath2
        {
            get => (string)this["DictionaryPath2"];
            set => this["DictionaryPath2"] = value;
        }

        /// <summary>
        /// A whole number with a default of 10000; nothing here bounds it, so a zero or negative
        /// value is stored and returned as given.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10000")]
        public int MaxHit
        {
            get => (int)this["MaxHit"];
            set => this["MaxHit"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int ContinuousMode
        {
            // This and the int options below are plain numbers rather than bools; their default
            // texts "0" and "1" convert to those ints, and nothing here restricts the range.
            get => (int)this["ContinuousMode"];
            set => this["ContinuousMode"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int Romakana
        {
            get => (int)this["Romakana"];
            set => this["Romakana"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int WordInflect
        {
            get => (int)this["WordInflect"];
            set => this["WordInflect"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int UnaccentedString
        {
            get => (int)this["UnaccentedString"];
            set => this["UnaccentedString"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int PDicPhonetic
        {
            get => (int)this["PDicPhonetic"];
            set => this["PDicPhonetic"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int UseUnicode
        {
            get => (int)this["UseUnicode"];
            set => this["UseUnicode"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int Highlight
        {
            get => (int)this["Highlight"];
            set => this["Highlight"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int Wikipedia
        {
            get => (int)this["Wikipedia"];
            set => this["Wikipedia"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ShowAllItems
        {
            get => (bool)this["ShowAllItems"];
            set => this["ShowAllItems"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int ClipboardSearch
        {
            get => (int)this["ClipboardSearch"];
            set => this["ClipboardSearch"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("12")]
        public float FontSize
        {
            // Kept apart from listFontSize, so changing one of the two sizes leaves the other
            // unchanged; its default text "12" converts to 12.0.
            get => (float)this["FontSize"];
            set => this["FontSize"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Sans")]
        public string FontName
        {
            get => (string)this["FontName"];
            set => this["FontName"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Sans")]
        public string LatinFontName
        {
            get => (string)this["LatinFontName"];
            set => this["LatinFontName"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Sans")]
        public string VFontName
        {
            get => (string)this["VFontName"];
            set => this["VFontName"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Sans")]
        public string EBGFontName
        {
            get => (string)this["EBGFontName"];
            set => this["EBGFontName"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Sans")]
        public string EBXACFontName
        {
            get => (string)this["EBXACFontName"];
            set => this["EBXACFontName"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Yellow")]
        public System.Drawing.Color HighlightColor
        {
            // Uses the same colour-name conversion as FgColor, so the default "Yellow" becomes
            // Color.Yellow.
            get => (System.Drawing.Color)this["HighlightColor"];
            set => this["HighlightColor"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Navy")]
        public System.Drawing.Color TitleColor
        {
            get => (System.Drawing.Color)this["TitleColor"];
            set => this["TitleColor"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Blue")]
        public System.Drawing.Color LinkColor
        {
            get => (System.Drawing.Color)this["LinkColor"];
            set => this["LinkColor"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TaskTray
        {
            // Boolean defaults are the texts "True" and "False", converted to bool; TaskTray
            // starts off.
            get => (bool)this["TaskTray"];
            set => this["TaskTray"] = value;
        }

        // On by default: winmm's MCI, the other sound route, has no host on Mono.
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UseWMP
        {
            get => (bool)this["UseWMP"];
            set => this["UseWMP"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool Separator
        {
            // Separator and MultiTab both default to True, so a new profile has both on until they
            // are turned off and saved.
            get => (bool)this["Separator"];
            set => this["Separator"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool MultiTab
        {
            get => (bool)this["MultiTab"];
            set => this["MultiTab"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("16")]
        public int TabTextLen
        {
            // Defaults to 16; like the other int settings it is stored as given, with no range
            // check here.
            get => (int)this["TabTextLen"];
            set => this["TabTextLen"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int LineGap
        {
            get => (int)this["LineGap"];
            set => this["LineGap"] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int Orientation
        {
            // A new setting needs the UserScopedSetting attribute, a DefaultSettingValue text its
            // type can convert, and a getter and setter using the property's own name as the key.
            // Without the attribute the base class does not treat the property as a setting.
            get => (int)this["Orientation"];
            set => this["Orientation"] = value;
        }
    }
}
