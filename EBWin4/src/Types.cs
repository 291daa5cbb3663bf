namespace EBWin4
{
    /// <summary>A text address: the page (block) and offset GetPage/GetOffs give.</summary>
    public struct ADDRPTR
    {
        public uint page;
        public short offs;
    }

    /// <summary>A scroll position kept with a history entry.</summary>
    public struct CPoint
    {
        public int x;
        public int y;
    }

    /// <summary>The monitor DPI kinds of GetDpiForMonitor.</summary>
    public enum DpiType
    {
        Effective = 0,
        Angular = 1,
        Raw = 2,
    }

    /// <summary>Search modes DoChangeSearchMethod switches on; the values are EB_Search_Methods codes.</summary>
    public enum EBSearch
    {
        T_WORD = 0,
        T_COMPLEX = 7,
        T_MULTI = 7,
        T_MENU = 8,
        T_GMENU = 9,
        T_INCREASE = 20,
        T_NONE = 21,
    }
}
