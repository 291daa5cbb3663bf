// Part of the stand-in for the external EBLib library (see Module1.cs): what every dictionary
// format offers the engine, and the hit and rendering records they share.
using System;
using System.Collections.Generic;
using System.IO;

namespace EBLib.Dict
{
    /// <summary>Dictionary type codes, in the order of Form1.EBType / HTMLBuilder.EBType.</summary>
    public static class DictType
    {
        public const int T_EB = 0, T_EPWING = 1, T_GAI = 2, T_DEFAULT = 3, T_PDIC = 4, T_SQL = 5, T_STAR = 6, T_MDICT = 7, T_EBXAC = 8;
    }

    /// <summary>One search result: where its heading and its text are.</summary>
    public class Hit
    {
        public int Dict;
        public uint Page;
        public int Offs;
        public uint HeadPage;
        public int HeadOffs;
        public int RowId = -1;
        public string Title;
        /// <summary>Plain text of the entry, where a whole-text scan read it.</summary>
        public string Text;
    }

    /// <summary>What the engine's settings ask of a rendering.</summary>
    public class RenderContext
    {
        public int DictNumber;
        public string DataPath = "";
        public int FontSize = 16;
        public int[] Fg = { 0, 0, 0 };
        public int[] Bg = { 255, 255, 255 };
        public bool UseUnicode;
        public bool Continuous;
        public string Highlight;
    }

    /// <summary>A rendered body and where reading stopped.</summary>
    public class RenderResult
    {
        public string Html;
        public uint EndPage;
        public int EndOffs;
        public bool Eof;
    }

    public abstract class DictBase : IDisposable
    {
        /// <summary>The file the group line names (CATALOG(S), .ebd, .ifo …).</summary>
        public string Catalog = "";
        public int DocId;
        public string Title = "";
        public string DirName = "";
        public int Type = DictType.T_DEFAULT;
        /// <summary>True once the engine's search is stopped; a long scan checks it as it goes.</summary>
        public Func<bool> Stopped = () => false;

        public string BookPath => Path.GetDirectoryName(Catalog);

        /// <summary>Line of the group file.</summary>
        public string GroupLine => Catalog + "\t" + DocId;

        public virtual void Open() { }
        public virtual bool Have(int method) => false;
        public virtual List<Hit> Search(int method, string[] words, int max) => new List<Hit>();
        public virtual string Heading(Hit hit, RenderContext ctx) => hit.Title ?? "";
        public virtual RenderResult Render(uint page, int offs, RenderContext ctx) => null;
        public virtual string RenderAt(int which, RenderContext ctx) => null;
        public virtual void Dispose() { }
    }
}
