// Stand-in for the external EBLib library that EBLibCLR.Dictionary wraps (its entry points keep
// the wrapper's names). The native library can't be had, so this replacement does its work in
// C#: CDictionary and CEBFTS are small unmanaged blocks that hold a handle to the managed object
// (EBLib.Engine, EBLib.FullTextSearch) doing the work; strings go out as zero-ended UTF-16
// buffers owned by that object. EPWING/EB books are read through Debian's libeb.
using System;
using System.IO;
using System.Runtime.InteropServices;
using EBLib;
using EBLib.Dict;

public struct CDictionary
{
    public IntPtr handle;
}

public struct CEBFTS
{
    public IntPtr handle;
}

public static unsafe class Module1
{
    public static void* @new(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)size);

    public static void delete(void* p, ulong size) => Marshal.FreeHGlobal((IntPtr)p);

    static Engine E(CDictionary* p) => (Engine)GCHandle.FromIntPtr(p->handle).Target;

    static FullTextSearch F(CEBFTS* p) => (FullTextSearch)GCHandle.FromIntPtr(p->handle).Target;

    static char* S(CDictionary* p, string s) => E(p).Out(s);

    // construction
    public static CDictionary* jm(CDictionary* p)
    {
        p->handle = GCHandle.ToIntPtr(GCHandle.Alloc(new Engine()));
        return p;
    }
    public static void jl(CDictionary* p) => E(p).ClearGroup();
    public static CEBFTS* fe(CEBFTS* p)
    {
        p->handle = GCHandle.ToIntPtr(GCHandle.Alloc(new FullTextSearch()));
        return p;
    }

    // destruction: closes what the object holds and releases it; the caller frees the block
    public static void Destroy(CDictionary* p)
    {
        ga(p);
        E(p).ClearGroup();
        GCHandle.FromIntPtr(p->handle).Free();
    }
    public static void Destroy(CEBFTS* p) => GCHandle.FromIntPtr(p->handle).Free();

    // paths and groups
    public static void SetDictionaryPath(CDictionary* p, string path) => E(p).DictionaryPath = path ?? "";
    public static void SetDictionaryPath2(CDictionary* p, string path) => E(p).DictionaryPath2 = path ?? "";
    public static void SetDataPath(CDictionary* p, string path)
    {
        E(p).DataPath = path ?? "";
        Directory.CreateDirectory(Path.Combine(Engine.Norm(path), "GAIJI"));
        E(p).ReloadProfile();
    }
    public static int SelectGroup(CDictionary* p, string grpFile, bool open)
    {
        int n = E(p).SelectGroup(grpFile);
        if (open) E(p).PreOpen();
        return n;
    }
    public static int SaveGroup(CDictionary* p, string grpFile) => E(p).SaveGroup(grpFile);
    public static int ReloadGroup(CDictionary* p, string grpFile) => E(p).ReloadGroup(grpFile);
    public static int AddCatalog(CDictionary* p, string path) => E(p).AddCatalog(path);
    public static void jd(CDictionary* p) => E(p).ClearGroup();
    public static void jc(CDictionary* p) => E(p).PreOpen();
    public static void jg(CDictionary* p) => E(p).ReloadProfile();
    public static int ik(CDictionary* p, int dictno) => E(p).DelDictionary(dictno);
    public static void ij(CDictionary* p, int from, int to) => E(p).MoveDictionary(from, to);

    // dictionary facts
    public static int ix(CDictionary* p) => E(p).Dicts.Count;
    public static int iw(CDictionary* p, int dictno)
    {
        if (!E(p).Valid(dictno)) return -1;
        return E(p).Current = dictno;
    }
    public static int iv(CDictionary* p) => E(p).Current;
    public static char* iz(CDictionary* p, int dictno) => S(p, E(p).Valid(dictno) ? E(p).Dicts[dictno].Catalog : null);
    public static char* ip(CDictionary* p, int dictno) => S(p, E(p).Valid(dictno) ? E(p).Dicts[dictno].BookPath : null);
    public static int iy(CDictionary* p, int dictno) => E(p).Valid(dictno) ? E(p).Dicts[dictno].DocId : -1;
    public static char* GetDictionaryName(CDictionary* p, int dictno) => S(p, E(p).Valid(dictno) ? E(p).Dicts[dictno].Title : null);
    public static char* GetDirName(CDictionary* p, int dictno) => S(p, E(p).Valid(dictno) ? E(p).Dicts[dictno].DirName : null);
    public static char* GetShortName(CDictionary* p, int dictno) => S(p, E(p).ProfileValue(dictno, "SHORTNAME"));
    public static int io(CDictionary* p, int dictno) => E(p).ProfileValue(dictno, "VERTICAL") == "1" ? 1 : 0;
    public static int hu(CDictionary* p, int dictno) => E(p).Valid(dictno) ? E(p).Dicts[dictno].Type : -1;
    public static int hu(CDictionary* p) => hu(p, E(p).Current);
    public static bool ht(CDictionary* p, int dictno) => (E(p).EB(dictno)?.IsEBG).GetValueOrDefault();
    public static bool hs(CDictionary* p, int dictno) => E(p).Valid(dictno) && E(p).Dicts[dictno].Type == EBLib.Dict.DictType.T_EBXAC;
    public static int gs(CDictionary* p, int dictno, int searchType) =>
        E(p).Valid(dictno) && E(p).Dicts[dictno].Have(searchType) ? 1 : 0;
    public static int jj(CDictionary* p) => 1 << 20;

    // options
    public static int hn(CDictionary* p, int maxHit) => E(p).MaxHit = maxHit;
    public static int hm(CDictionary* p, int mode) => E(p).Continuous = mode;
    public static int hl(CDictionary* p, int mode) => E(p).PDicPhonetic = mode;
    public static int hk(CDictionary* p, int mode) => E(p).SearchAll = mode;
    public static int hj(CDictionary* p, int searchType) => E(p).Method = searchType;
    public static int hi(CDictionary* p, int mode) => E(p).Incremental = mode;
    public static void hh(CDictionary* p, int fgR, int fgG, int fgB, int bgR, int bgG, int bgB)
    {
        E(p).Fg = new[] { fgR, fgG, fgB };
        E(p).Bg = new[] { bgR, bgG, bgB };
    }
    public static void hg(CDictionary* p) => EBLib.Gaiji.GaijiCache.Clear(Engine.Norm(E(p).DataPath));
    public static int hf(CDictionary* p, int mode) => E(p).Romakana = mode;
    public static int he(CDictionary* p, int mode) => E(p).UseUnicode = mode;
    public static int hd(CDictionary* p, int mode) => E(p).Inflect = mode;
    public static int hc(CDictionary* p, int mode) => E(p).Unaccented = mode;
    public static int hb(CDictionary* p, int highlight) => E(p).Highlight = highlight;
    public static int ha(CDictionary* p, int wikipedia) => E(p).Wikipedia = wikipedia;
    public static int gz(CDictionary* p, int fontsize) => E(p).FontSize = fontsize;

    // search and results
    public static int SearchWord(CDictionary* p, string word) => E(p).SearchWord(word);
    public static void ih(CDictionary* p) => E(p).Stopped = true;
    public static int gr(CDictionary* p) => E(p).Percent;
    public static int ig(CDictionary* p) => E(p).Hits.Count;
    public static int ie(CDictionary* p, int item) => E(p).SelectItem(item);
    public static char* id(CDictionary* p) => S(p, E(p).GetTitle());
    public static int hx(CDictionary* p) => E(p).SelectedHit?.Dict ?? -1;
    public static uint hw(CDictionary* p) => E(p).SelectedHit?.Page ?? 0;
    public static int hv(CDictionary* p) => E(p).SelectedHit?.Offs ?? 0;
    public static int gg(CDictionary* p, int item) => item >= 0 && item < E(p).Hits.Count ? E(p).Hits[item].RowId : -1;

    // text
    public static char* GetText(CDictionary* p) => S(p, E(p).GetText());
    public static char* GetTextByAddr(CDictionary* p, int dictno, uint page, int offs) => S(p, E(p).GetTextByAddr(dictno, page, offs));
    public static char* GetNextText(CDictionary* p) => S(p, E(p).GetNextText());
    public static char* GetPrevText(CDictionary* p) => S(p, E(p).GetPrevText());
    public static char* hp(CDictionary* p, int dictno) => S(p, E(p).RenderAt(dictno, 0));
    public static char* hr(CDictionary* p, int dictno) => S(p, E(p).RenderAt(dictno, 1));
    public static char* hq(CDictionary* p, int dictno) => S(p, E(p).RenderAt(dictno, 2));
    public static int ho(CDictionary* p, int dictno) => E(p).ParseMenu(dictno);
    public static char* GetRawTextByAddr(CDictionary* p, int dictno, int page, int offs) => S(p, E(p).EB(dictno)?.Raw((uint)page, offs));
    public static char* DumpInfo(CDictionary* p, int dictno) => S(p, E(p).DumpInfo(dictno));
    public static char* HexDump(CDictionary* p, int dictno, int block) => S(p, E(p).EB(dictno) == null ? "" : EBLib.EBInfo.BookInfo.HexDump(E(p).EB(dictno), block));

    // multi search
    public static int gy(CDictionary* p, int dictno) => E(p).EB(dictno)?.MultiCount ?? 0;
    public static char* gx(CDictionary* p, int dictno, int grp) => S(p, E(p).EB(dictno)?.MultiTitle(grp));
    public static int gw(CDictionary* p, int dictno, int grp) => E(p).EB(dictno)?.MultiItemCount(grp) ?? 0;
    public static char* gv(CDictionary* p, int dictno, int grp, int item) => S(p, E(p).EB(dictno)?.MultiItemTitle(grp, item));
    public static char* gu(CDictionary* p, int dictno, int grp, int item) => S(p, E(p).EB(dictno)?.MultiCandidate(grp, item));
    public static int ComplexSearch(CDictionary* p, int dictno, int grp, string a1, string a2, string a3, string a4, string a5) =>
        E(p).ComplexSearch(dictno, grp, new[] { a1, a2, a3, a4, a5 });

    // history
    public static void gq(CDictionary* p) => E(p).InitHistory();
    public static void addHistory(CDictionary* p, int dictno, int page, short offs, int x, int y) => E(p).AddHistory(dictno, page, offs, x, y);
    public static int getHistory(CDictionary* p, int dir, int* h, int* page, short* offs, int* x, int* y)
    {
        int[] e = E(p).GetHistory(dir);
        if (e == null) return 0;
        *h = e[0];
        *page = e[1];
        *offs = (short)e[2];
        *x = e[3];
        *y = e[4];
        return 1;
    }
    public static int gn(CDictionary* p) => E(p).HistPos;
    public static int gm(CDictionary* p) => E(p).HistCount;
    public static bool gl(CDictionary* p) => E(p).CanGoBack;
    public static bool gk(CDictionary* p) => E(p).CanGoForward;

    // user dictionaries (SQLite)
    static int Sql(CDictionary* p, Func<UserDictionaryFile, int> f)
    {
        try { return E(p).Sql == null ? -1 : f(E(p).Sql); }
        catch (Microsoft.Data.Sqlite.SqliteException) { return -1; }
    }
    public static int SQLOpen(CDictionary* p, string path)
    {
        ga(p);
        try { E(p).Sql = new UserDictionaryFile(Engine.Norm(path), false); }
        catch (Microsoft.Data.Sqlite.SqliteException) { return -1; }
        return 0;
    }
    public static void ga(CDictionary* p)
    {
        E(p).Sql?.Dispose();
        E(p).Sql = null;
    }
    public static int fz(CDictionary* p) => Sql(p, f => { f.Begin(); return 0; });
    public static int fy(CDictionary* p) => Sql(p, f => { f.Commit(); return 0; });
    public static int fw(CDictionary* p, int rowid) => Sql(p, f => f.Delete(rowid) > 0 ? 0 : -1);
    public static int fs(CDictionary* p, int rowid) => Sql(p, f => f.DeleteIndex(rowid));
    public static int fr(CDictionary* p) => Sql(p, f => f.FindFirst());
    public static int CreateUserDictionary(CDictionary* p, string path, string title, string subtitle, string copyright,
        string booksubtitle, string edition, string seriestitle, string bookauthor, string pubdate, string publisher,
        string isbn, string productid, int indexmask, int contenttype)
    {
        UserDictionaryFile.Create(Engine.Norm(path), new[] { title, subtitle, copyright, booksubtitle, edition, seriestitle,
            bookauthor, pubdate, publisher, isbn, productid }, indexmask, contenttype);
        return 0;
    }
    public static int SQLGetHeader(CDictionary* p, ref string title, ref string subtitle, ref string copyright,
        ref string booksubtitle, ref string edition, ref string seriestitle, ref string bookauthor, ref string pubdate,
        ref string publisher, ref string isbn, ref string productid, ref int indexmask, ref int textype)
    {
        object[] h = E(p).Sql?.Header();
        if (h == null) return -1;
        title = (string)h[0]; subtitle = (string)h[1]; copyright = (string)h[2]; booksubtitle = (string)h[3];
        edition = (string)h[4]; seriestitle = (string)h[5]; bookauthor = (string)h[6]; pubdate = (string)h[7];
        publisher = (string)h[8]; isbn = (string)h[9]; productid = (string)h[10];
        indexmask = (int)h[11];
        textype = (int)h[12];
        return 0;
    }
    public static int SQLUpdateHeader(CDictionary* p, string title, string subtitle, string copyright,
        string booksubtitle, string edition, string seriestitle, string bookauthor, string pubdate, string publisher,
        string isbn, string productid, int indexmask, int textype) =>
        Sql(p, f =>
        {
            f.UpdateHeader(new[] { title, subtitle, copyright, booksubtitle, edition, seriestitle, bookauthor, pubdate,
                publisher, isbn, productid }, indexmask, textype);
            return 0;
        });
    public static int SQLInsert(CDictionary* p, string keyword, string filter, string reserved, string heading,
        string item, string kanji, string note, int status, int mask, ref int rowid)
    {
        int id = Sql(p, f => f.Insert(new object[] { keyword, filter, reserved, heading, item, kanji, note, status, mask }));
        rowid = id;
        return id < 0 ? -1 : 0;
    }
    public static int SQLInsertIndex(CDictionary* p, int entryNo, int kind, string s, string keyword) =>
        Sql(p, f => f.InsertIndex(entryNo, kind, s, keyword) > 0 ? 0 : -1);
    public static int SQLRead(CDictionary* p, int rowid, ref string keyword, ref string filter, ref string reserved,
        ref string heading, ref string item, ref string kanji, ref string note, ref int status)
    {
        object[] e = E(p).Sql?.Read(rowid);
        if (e == null) return -1;
        keyword = (string)e[0]; filter = (string)e[1]; reserved = (string)e[2]; heading = (string)e[3];
        item = (string)e[4]; kanji = (string)e[5]; note = (string)e[6];
        status = (int)e[7];
        return 0;
    }
    public static int SQLUpdate(CDictionary* p, int rowid, string keyword, string filter, string reserved, string heading,
        string item, string kanji, string note, int status, int h) =>
        Sql(p, f => f.Update(rowid, new object[] { keyword, filter, reserved, heading, item, kanji, note, status, h }) > 0 ? 0 : -1);
    public static int SearchByID(CDictionary* p, string id, ref int rowid)
    {
        var hit = E(p).SearchByID(id);
        rowid = hit?.RowId ?? -1;
        return hit == null ? 0 : 1;
    }
    public static char* GetTextByRowId(CDictionary* p, int rowid) => S(p, E(p).GetTextByAddr(E(p).Current, (uint)rowid, 0));

    // full-text index
    public static int fd(CEBFTS* p) => F(p).Percent;
    public static void fc(CEBFTS* p) => F(p).Aborted = true;
    public static int fts_makeIndex(CEBFTS* p, string dataFile, string s, int flatten) => F(p).Make(Engine.Norm(dataFile), flatten);
    public static void fts_finish(CEBFTS* p) => F(p).Finish();
    public static int fts_removeIndex(CDictionary* p, string dir)
    {
        FullTextIndex.Remove(Engine.Norm(dir));
        return 0;
    }
}
