/*
 * Wraps a native dictionary engine that is reached through two unmanaged pointers: pDictionary,
 * which InitializeDictionary creates, and pFTS, which fts_prepare creates when first needed.
 * Almost every public method passes pDictionary and its own arguments to one Module1 function. It
 * then returns that result unchanged or copied into a managed string, and calls GC.KeepAlive(this)
 * so the wrapper stays reachable until the native call has returned. fts_getPercent, fts_abort,
 * fts_makeIndex and fts_finish read pFTS and skip the native call while it is null.
 * InitializeDictionary must run before the other methods, and Dispose destroys pFTS and then
 * pDictionary and frees both blocks.
 */
using System;
using System.Collections.Generic;

namespace EBLibCLR
{
    /// <summary>
    /// Summary Diese Member Aktivität der öffentlichen Klasse Dictionary kapselt die Member Funktion EBLibC der externen Library EBLib.
    /// </summary>
    public class Dictionary : IDisposable
    {
        /// <summary>
        /// Diese Member Variable speichert die Adresse des Dictionaries.
        /// Sie wird beim Aufruf der Funktion EBLibC InitializeDictionary gesetzt.
        /// </summary>
        private unsafe CDictionary *pDictionary;
        /// <summary>
        /// Diese Member Variable speichert die Adresse der Volltext Suche.
        /// Sie wird beim Aufruf der Funktion EBLibC fts_prepare gesetzt.
        /// </summary>
        private unsafe CEBFTS *pFTS;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Dictionary()
        {

        }

        // <summary>
        // InitializeDictionary
        // </summary>
        public unsafe void InitializeDictionary()
        {
            // Reserves a raw block of 0x25c bytes for the native dictionary object. The finally
            // below and Dispose free it with this same size, so a change to the size has to be
            // made in all three places.
            CDictionary* pVar = (CDictionary*) Module1.@new(0x25c);

            // flag turns true only when the try block has run to its end. If the call on the new
            // block throws, flag is still false, and the finally frees the raw block instead of
            // leaking it; the exception still propagates to the caller.
            bool flag = false;
            CDictionary* objPtr;
            try
            {
                // A null allocation is not treated as an error here: objPtr stays null and is
                // stored as pDictionary.
                if (pVar == null)
                {
                    objPtr = null;
                    flag = true;
                }
                else
                {
                    // The pointer returned by Module1.jm for the new block, not pVar itself, is
                    // the one stored and later destroyed in Dispose.
                    objPtr = Module1.jm(pVar);
                    flag = true;
                }
            }
            finally
            {
                // flag is false here only when the try block threw, and that is the one case in
                // which the block is freed here.
                if (!flag)
                {
                    Module1.delete(pVar, 0x25c);
                }
            }
            // Every other method reads this field, so InitializeDictionary has to run first; until
            // then the field holds its default null.
            this.pDictionary = objPtr;
            Module1.jl(objPtr);
            // Clearing pFTS makes fts_prepare allocate a new full-text object on its next call.
            // Until then fts_getPercent, fts_abort, fts_makeIndex and fts_finish skip their native
            // calls.
            this.pFTS = null;
        }

        // <summary>
        // GetMaxTextBufSize
        // </summary>
        public unsafe int GetMaxTextBufSize()
        {
            // The native value is returned unchanged; this wrapper adds no check of its own.
            int result = Module1.jj(this.pDictionary);
            // GC.KeepAlive(this) keeps this wrapper reachable up to this point, so it cannot be
            // collected while the native call is still using pDictionary. The other wrappers
            // follow their native calls with the same call for the same reason.
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ReloadProfile
        // </summary>
        public unsafe void ReloadProfile()
        {
            // No status comes back from this call, so the caller gets no result to check.
            Module1.jg(this.pDictionary);
            GC.KeepAlive(this);
        }

        // <summary>
        // ClearGroup
        // </summary>
        public unsafe void ClearGroup()
        {
            Module1.jd(this.pDictionary);
            GC.KeepAlive(this);
        }

        // <summary>
        // PreOpen
        // </summary>
        public unsafe void PreOpen()
        {
            Module1.jc(this.pDictionary);
            GC.KeepAlive(this);
        }

        // <summary>
        // GetCatalog
        // </summary>
        public unsafe string GetCatalog(int dictno)
        {
            // new string on the returned pointer copies the null-terminated text into a managed
            // string, so the result does not depend on the native buffer afterwards. A null
            // pointer gives an empty string, not null.
            string result = new string(Module1.iz(pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetDocID
        // </summary>
        public unsafe int GetDocID(int dictno)
        {
            // dictno is forwarded without a range check here; what an out-of-range number produces
            // is left to the native call.
            int result = Module1.iy(pDictionary, dictno);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetDictionaryCount
        // </summary>
        public unsafe int GetDictionaryCount()
        {
            // This class never compares a dictno argument with this count, so callers that need a
            // valid number must check it themselves.
            int result = Module1.ix(pDictionary);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SelectDictionary
        // </summary>
        public unsafe int SelectDictionary(int dictno)
        {
            // Returns the native status unchanged. The wrapper keeps no record of the selection,
            // so GetCurrentDictionaryNumber asks the native object each time.
            int result = Module1.iw(pDictionary, dictno);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetCurrentDictionaryNumber
        // </summary>
        public unsafe int GetCurrentDictionaryNumber()
        {
            // Reads the number from the native object on every call; no copy is kept in this
            // class.
            int result = Module1.iv(pDictionary);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetDictionaryPath
        // </summary>
        public unsafe string GetDictionaryPath(int dictno)
        {
            // Copied like the other string getters, so each call gives a new managed string.
            string result = new string(Module1.ip(pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // DelDictionary
        // </summary>
        public unsafe int DelDictionary(int dictno)
        {
            int result = Module1.ik(pDictionary, dictno);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // MoveDictionary
        // </summary>
        public unsafe void MoveDictionary(int fromDictno, int toDictno)
        {
            // fromDictno and toDictno are passed in that order, with no check here that they
            // differ or are in range.
            Module1.ij(pDictionary, fromDictno, toDictno);
            GC.KeepAlive(this);
        }

        // <summary>
        // Stop
        // </summary>
        public unsafe void Stop()
        {
            Module1.ih(pDictionary);
            GC.KeepAlive(this);
        }

        // <summary>
        // GetCount
        // </summary>
        public unsafe int GetCount()
        {
            // The count is not cached; each call asks the native object again.
            int result = Module1.ig(pDictionary);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SelectItem
        // </summary>
        public unsafe int SelectItem(int itemNumber)
        {
            // itemNumber is forwarded as given, with no check against GetCount.
            int result = Module1.ie(pDictionary, itemNumber);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetTitle
        // </summary>
        public unsafe string GetTitle()
        {
            // Takes no dictno, unlike GetCatalog or GetMenu, so its result depends only on the
            // state already held in the native object.
            string result = new string(Module1.id(pDictionary));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetDictionaryNumber
        // </summary>
        public unsafe int GetDictionaryNumber()
        {
            // Like GetTitle, takes no arguments and reads from the native object's current state.
            int result = Module1.hx(pDictionary);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetPage
        // </summary>
        public unsafe uint GetPage()
        {
            // GetPage returns uint, which matches the page parameter of GetTextByAddr, so its
            // result can be passed there without a cast; GetRawTextByAddr takes an int page
            // instead.
            uint result = Module1.hw(pDictionary);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetOffs
        // </summary>
        public unsafe int GetOffs()
        {
            // GetOffs returns int, while addHistory takes its offset as short, so passing this
            // value there needs an explicit cast.
            int result = Module1.hv(pDictionary);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetEBType
        // </summary>
        public unsafe int GetEBType(int dictno)
        {
            int result = Module1.hu(pDictionary, dictno);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe int GetEBType()
        {
            // This overload passes only pDictionary to Module1.hu, while the one above also passes
            // dictno, so the argument count decides which native overload is called.
            int result = Module1.hu(pDictionary);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetMenu
        // </summary>
        public unsafe string GetMenu(int dictno)
        {
            string result = new string(Module1.hr(pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetGraphicMenu
        // </summary>
        public unsafe string GetGraphicMenu(int dictno)
        {
            string result = new string(Module1.hq(pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetCopyright
        // </summary>
        public unsafe string GetCopyright(int dictno)
        {
            // Same copy as the other string getters: repeated calls return equal but separate
            // string objects.
            string ret = new string(Module1.hp(pDictionary, dictno));
            GC.KeepAlive(this);
            return ret;
        }

        // <summary>
        // ParseMenu
        // </summary>
        public unsafe int ParseMenu(int dictno)
        {
            int result = Module1.ho(pDictionary, dictno);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetMaxHit
        // </summary>
        public unsafe int SetMaxHit(int maxHit)
        {
            // maxHit is forwarded as given, including zero or negative values, and the native
            // status is returned unchanged.
            int result = Module1.hn(pDictionary, maxHit);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetContinuousMode
        // </summary>
        public unsafe int SetContinuousMode(int mode)
        {
            // The mode setters from here down share one shape: an int mode goes to the native
            // object unchanged and its int result comes back unchanged, with no mapping of mode
            // values in this class.
            int result = Module1.hm(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

		// <summary>
        // SetPDicPhonetic
        // </summary>
        public unsafe int SetPDicPhonetic(int mode)
        {
            int result = Module1.hl(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetSearchAllDict
        // </summary>
        public unsafe int SetSearchAllDict(int mode)
        {
            int result = Module1.hk(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SelectSearchMethod
        // </summary>
        public unsafe int SelectSearchMethod(int searchType)
        {
            int result = Module1.hj(pDictionary, searchType);
            GC.KeepAlive(this);
            return result;
        }

		// <summary>
        // SetIncrementalSearch
        // </summary>
        public unsafe int SetIncrementalSearch(int mode)
        {
            int result = Module1.hi(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

		// <summary>
        // SetBMPColor
        // </summary>
        public unsafe void SetBMPColor(int fgR, int fgG, int fgB, int bgR, int bgG, int bgB)
        {
            // Foreground red, green and blue come first, then background red, green and blue. They
            // are passed as plain ints, with no clamping to 0..255 here.
            Module1.hh(pDictionary, fgR, fgG, fgB, bgR, bgG, bgB);
            GC.KeepAlive(this);
        }

        // <summary>
        // ClearGaijiCache
        // </summary>
        public unsafe void ClearGaijiCache()
        {
            Module1.hg(pDictionary);
            GC.KeepAlive(this);
        }

        // <summary>
        // SetRomakana
        // </summary>
        public unsafe int SetRomakana(int mode)
        {
            int result = Module1.hf(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetUseUnicode
        // </summary>
        public unsafe int SetUseUnicode(int mode)
        {
            int result = Module1.he(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetWordInflect
        // </summary>
        public unsafe int SetWordInflect(int mode)
        {
            int result = Module1.hd(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetUnaccentedString
        // </summary>
        public unsafe int SetUnaccentedString(int mode)
        {
            int result = Module1.hc(pDictionary, mode);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetHighlight
        // </summary>
        public unsafe int SetHighlight(int highlight)
        {
            int result = Module1.hb(pDictionary, highlight);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetWikipedia
        // </summary>
        public unsafe int SetWikipedia(int wikipedia)
        {
            int result = Module1.ha(pDictionary, wikipedia);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SetFontSize
        // </summary>
        public unsafe int SetFontSize(int fontsize)
        {
            int result = Module1.gz(pDictionary, fontsize);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ComplexCount
        // </summary>
        public unsafe int ComplexCount(int dictno)
        {
            // The Complex methods address their target by dictno, then cplxGrpNo, then itemNo,
            // each forwarded in that order without range checks.
            int result = Module1.gy(pDictionary, dictno);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ComplexTitle
        // </summary>
        public unsafe string ComplexTitle(int dictno, int cplxGrpNo)
        {
            // A null pointer from the native call gives an empty title string.
            string result = new string(Module1.gx(pDictionary, dictno, cplxGrpNo));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ComplexItemCount
        // </summary>
        public unsafe int ComplexItemCount(int dictno, int cplxGrpNo)
        {
            int result = Module1.gw(pDictionary, dictno, cplxGrpNo);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ComplexItemTitle
        // </summary>
        public unsafe string ComplexItemTitle(int dictno, int cplxGrpNo, int itemNo)
        {
            string result = new string(Module1.gv(pDictionary, dictno, cplxGrpNo, itemNo));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ComplexCandidate
        // </summary>
        public unsafe string ComplexCandidate(int dictno, int cplxGrpNo, int itemNo)
        {
            string result = new string(Module1.gu(pDictionary, dictno, cplxGrpNo, itemNo));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // HaveSearchMethod
        // </summary>
        public unsafe bool HaveSearchMethod(int dictno, int searchType)
        {
            // Only a native result of exactly 1 counts as true; 0, -1 or 2 all give false.
            bool result = (Module1.gs(pDictionary, dictno, searchType) == 1);
            GC.KeepAlive(this);
            return result;
        }

            // <summary>
                // getPercent
                // </summary>
                public unsafe int getPercent()
                {
                        int ret = Module1.gr(this.pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // isEBG
                // </summary>
                public unsafe bool isEBG(int dictno)
                {
                        // The native result is used directly as the bool, without the == 1
                        // comparison that HaveSearchMethod uses.
                        bool ret = Module1.ht(pDictionary, dictno);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // isEBXAC
                // </summary>
                public unsafe bool isEBXAC(int dictno)
                {
                        bool ret = Module1.hs(pDictionary, dictno);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // initHistory
                // </summary>
                public unsafe void initHistory()
                {
                        // initHistory, addHistory, getHistory and the history queries below all
                        // pass the same pDictionary, so the history state lives in the native
                        // object, not in this wrapper.
                        Module1.gq(this.pDictionary);
                        GC.KeepAlive(this);
                }

                // <summary>
                // getHistPos
                // </summary>
                public unsafe int getHistPos()
                {
                        int ret = Module1.gn(this.pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // getHistCount
                // </summary>
                public unsafe int getHistCount()
                {
                        int ret = Module1.gm(this.pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // canGoBack
                // </summary>
                public unsafe bool canGoBack()
                {
                        // canGoBack and canGoForward return the native bool as is.
                        bool ret = Module1.gl(this.pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // canGoForward
                // </summary>
                public unsafe bool canGoForward()
                {
                        bool ret = Module1.gk(this.pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // GetVertical
                // </summary>
                public unsafe int GetVertical(int dictno)
                {
                        // dictno is forwarded unchanged and the int result is returned as is.
                        int ret = Module1.io(this.pDictionary, dictno);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // GetRowId
                // </summary>
                public unsafe int GetRowId(int itemNumber)
                {
                        int ret = Module1.gg(this.pDictionary, itemNumber);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // SQLClose
                // </summary>
                public unsafe void SQLClose()
                {
                        // SQLClose returns nothing, unlike SQLOpen, so its outcome is not visible
                        // to the caller.
                        Module1.ga(this.pDictionary);
                        GC.KeepAlive(this);
                }

                // <summary>
                // SQLBegin
                // </summary>
                public unsafe int SQLBegin()
                {
                        // SQLBegin and SQLCommit each make one native call and keep no flag of
                        // their own, so pairing them is left to the caller.
                        int ret = Module1.fz(pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // SQLCommit
                // </summary>
                public unsafe int SQLCommit()
                {
                        int ret = Module1.fy(pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // SQLDelete
                // </summary>
                public unsafe int SQLDelete(int row_id)
                {
                        // row_id is forwarded as given, and the native status is returned
                        // unchanged.
                        int ret = Module1.fw(pDictionary, row_id);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // SQLDeleteIndex
                // </summary>
                public unsafe int SQLDeleteIndex(int row_id)
                {
                        int ret = Module1.fs(pDictionary, row_id);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // SQLFindFirst
                // </summary>
                public unsafe int SQLFindFirst()
                {
                        int ret = Module1.fr(pDictionary);
                        GC.KeepAlive(this);
                        return ret;
                }

                // <summary>
                // fts_prepare
                // </summary>
                public unsafe void fts_prepare()
                {
                        // pFTS is created only while it is null, so repeated calls reuse the
                        // existing object. InitializeDictionary and Dispose are the places that
                        // set it back to null.
                        if (this.pFTS == null)
                        {
                                // Dispose passes the same size 0x44 to delete for this block, so
                                // the two values must stay equal.
                                CEBFTS* pVar = (CEBFTS*) Module1.@new(0x44);
                                // Same guard as in InitializeDictionary: if the call on the new
                                // block throws, flag stays false and the finally frees the block.
                                bool flag = false;
                                CEBFTS* objPtr;
                                try
                                {
                                        if (pVar == null)
                                        {
                                                objPtr = null;
                                                flag = true;
                                        }
                                        else
                                        {
                                                // The pointer returned by Module1.fe is stored, not
                                                // pVar.
                                                objPtr = Module1.fe(pVar);
                                                flag = true;
                                        }
                                }
                                finally
                                {
                                        if (!flag)
                                        {
                                                Module1.delete(pVar, 0x44);
                                        }
                                }
                                this.pFTS = objPtr;
                        }
                        GC.KeepAlive(this);
                }

                // <summary>
                // fts_getPercent
                // </summary>
                public unsafe int fts_getPercent()
                {
                        // Copying the field to a local lets one null check guard the call.
                        // Example: before fts_prepare has run, or after InitializeDictionary has
                        // cleared pFTS, this returns -1 without calling native code.
                        CEBFTS* pFTS = this.pFTS;
                        if (pFTS != null)
                        {
                                int ret = Module1.fd(pFTS);
                                GC.KeepAlive(this);
                                return ret;
                        }
                        GC.KeepAlive(this);
                        return -1;
                }

                // <summary>
                // fts_abort
                // </summary>
                public unsafe void fts_abort()
                {
                        // With no full-text object the call is skipped silently and nothing is
                        // reported.
                        CEBFTS* pFTS = this.pFTS;
                        if (pFTS != null)
                        {
                                Module1.fc(pFTS);
                        }
                        GC.KeepAlive(this);
                }



        // <summary>
        // SetDictionaryPath
        // </summary>
        public unsafe void SetDictionaryPath(string path)
        {
            Module1.SetDictionaryPath(this.pDictionary, path);
            GC.KeepAlive(this);
        }

        // <summary>
        // SetDictionaryPath2
        // </summary>
        public unsafe void SetDictionaryPath2(string path)
        {
            // Differs from SetDictionaryPath only in the Module1 function it calls.
            Module1.SetDictionaryPath2(this.pDictionary, path);
            GC.KeepAlive(this);
        }

        // <summary>
        // SetDataPath
        // </summary>
        public unsafe void SetDataPath(string path)
        {
            Module1.SetDataPath(this.pDictionary, path);
            GC.KeepAlive(this);
        }

        // <summary>
        // SelectGroup
        // </summary>
        public unsafe int SelectGroup(string grpFile, bool open)
        {
            // open is forwarded as a bool, and the int result is returned unchanged.
            int result = Module1.SelectGroup(this.pDictionary, grpFile, open);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SaveGroup
        // </summary>
        public unsafe int SaveGroup(string grpFile)
        {
            // grpFile is forwarded as given; unlike SelectGroup, no open flag is passed.
            int result = Module1.SaveGroup(this.pDictionary, grpFile);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ReloadGroup
        // </summary>
        public unsafe int ReloadGroup(string grpFile)
        {
            int result = Module1.ReloadGroup(this.pDictionary, grpFile);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // AddCatalog
        // </summary>
        public unsafe int AddCatalog(string path)
        {
            int result = Module1.AddCatalog(this.pDictionary, path);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SearchWord
        // </summary>
        public unsafe int SearchWord(string word)
        {
            // word is forwarded as given, including null or empty strings, and the native status
            // is returned unchanged.
            int result = Module1.SearchWord(this.pDictionary, word);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetText
        // </summary>
        public unsafe string GetText()
        {
            string result = new string(Module1.GetText(this.pDictionary));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetDictionaryName
        // </summary>
        public unsafe string GetDictionaryName(int dictno)
        {
            // GetDictionaryName, GetShortName and GetDirName each copy the native text for the
            // given dictno into a new managed string.
            string result = new string(Module1.GetDictionaryName(this.pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetShortName
        // </summary>
        public unsafe string GetShortName(int dictno)
        {
            string result = new string(Module1.GetShortName(this.pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetDirName
        // </summary>
        public unsafe string GetDirName(int dictno)
        {
            string result = new string(Module1.GetDirName(this.pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetTextByAddr
        // </summary>
        public unsafe string GetTextByAddr(int dictno, uint page, int offs)
        {
            // dictno, page and offs are passed through as given. page is uint here but int in
            // GetRawTextByAddr, so a page above int.MaxValue (2147483647) fits only this method.
            string result = new string(Module1.GetTextByAddr(this.pDictionary, dictno, page, offs));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetRawTextByAddr
        // </summary>
        public unsafe string GetRawTextByAddr(int dictno, int page, int offs)
        {
            string result = new string(Module1.GetRawTextByAddr(this.pDictionary, dictno, page, offs));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetTextByRowId
        // </summary>
        public unsafe string GetTextByRowId(int rowid)
        {
            // rowid is forwarded as given, with no check in this wrapper.
            string result = new string(Module1.GetTextByRowId(this.pDictionary, rowid));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SearchByID
        // </summary>
        public unsafe int SearchByID(string id, ref int rowid)
        {
            // rowid is passed by ref, so the native call can write back into the caller's
            // variable; C# requires the variable to be assigned before the call.
            int result = Module1.SearchByID(this.pDictionary, id, ref rowid);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetPrevText
        // </summary>
        public unsafe string GetPrevText()
        {
            // GetPrevText and GetNextText take no arguments, so what they return depends only on
            // state held in the native object.
            string result = new string(Module1.GetPrevText(this.pDictionary));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // GetNextText
        // </summary>
        public unsafe string GetNextText()
        {
            string result = new string(Module1.GetNextText(this.pDictionary));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // DumpInfo
        // </summary>
        public unsafe string DumpInfo(int dictno)
        {
            // DumpInfo and HexDump return native text copied like the other string getters;
            // HexDump also forwards block unchanged.
            string result = new string(Module1.DumpInfo(this.pDictionary, dictno));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // HexDump
        // </summary>
        public unsafe string HexDump(int dictno, int block)
        {
            string result = new string(Module1.HexDump(this.pDictionary, dictno, block));
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // ComplexSearch
        // </summary>
        public unsafe int ComplexSearch(int dictno, int cplxGrpNo, string entry1, string entry2, string entry3, string entry4, string entry5)
        {
            // The five entry strings are forwarded positionally, and a null entry is passed on as
            // null.
            int result = Module1.ComplexSearch(this.pDictionary, dictno, cplxGrpNo, entry1, entry2, entry3, entry4, entry5);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // addHistory
        // </summary>
        public unsafe void addHistory(int dictno, int page, short offs, int x, int y)
        {
            // offs is a short, so an int offset such as one from GetOffs must be cast first; for
            // example, (short)40000 wraps to -25536 under unchecked conversion.
            Module1.addHistory(this.pDictionary, dictno, page, offs, x, y);
            GC.KeepAlive(this);
        }

        // <summary>
        // getHistory
        // </summary>
        public unsafe int getHistory(int dir, int* h, int* page, short* offs, int* x, int* y)
        {
            // h, page, offs, x and y are raw pointers for the native call to write through. The
            // caller must pass addresses of writable variables that stay valid for the whole call,
            // for example locals taken with & in an unsafe block or pinned with fixed. dir is
            // forwarded unchanged.
            int result = Module1.getHistory(this.pDictionary, dir, h, page, offs, x, y);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SQLOpen
        // </summary>
        public unsafe int SQLOpen(string path)
        {
            int result = Module1.SQLOpen(this.pDictionary, path);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SQLGetHeader
        // </summary>
        public unsafe int SQLGetHeader(ref string title, ref string subtitle, ref string copyright, ref string booksubtitle, ref string edition, ref string seriestitle, ref string bookauthor, ref string pubdate, ref string publisher, ref string isbn, ref string productid, ref int indexmask, ref int textype)
        {
            // Every argument is passed by ref, so each string and both ints must be assigned
            // before the call and may be replaced by the native side.
            int result = Module1.SQLGetHeader(this.pDictionary, ref title, ref subtitle, ref copyright, ref booksubtitle, ref edition, ref seriestitle, ref bookauthor, ref pubdate, ref publisher, ref isbn, ref productid, ref indexmask, ref textype);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SQLUpdateHeader
        // </summary>
        public unsafe int SQLUpdateHeader(string title, string subtitle, string copyright, string booksubtitle, string edition, string seriestitle, string bookauthor, string pubdate, string publisher, string isbn, string productid, int indexmask, int textype)
        {
            // Uses the same field order as SQLGetHeader but passes the values by value, so a
            // header read there can be written back in the same order.
            int result = Module1.SQLUpdateHeader(this.pDictionary, title, subtitle, copyright, booksubtitle, edition, seriestitle, bookauthor, pubdate, publisher, isbn, productid, indexmask, textype);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SQLInsert
        // </summary>
        public unsafe int SQLInsert(string keyword, string filter, string reserved, string heading, string item, string kanji, string note, int status, int mask, ref int rowid)
        {
            // rowid is passed by ref and can receive a value from the native call; the other
            // values are passed by value in declaration order.
            int result = Module1.SQLInsert(this.pDictionary, keyword, filter, reserved, heading, item, kanji, note, status, mask, ref rowid);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SQLInsertIndex
        // </summary>
        public unsafe int SQLInsertIndex(int entryNo, int indexKind, string str, string keyword)
        {
            int result = Module1.SQLInsertIndex(this.pDictionary, entryNo, indexKind, str, keyword);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SQLRead
        // </summary>
        public unsafe int SQLRead(int row_id, ref string keyword, ref string filter, ref string reserved, ref string heading, ref string item, ref string kanji, ref string note, ref int status)
        {
            // Uses the same seven string fields in the same order as SQLInsert, plus status, all
            // passed by ref.
            int result = Module1.SQLRead(this.pDictionary, row_id, ref keyword, ref filter, ref reserved, ref heading, ref item, ref kanji, ref note, ref status);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // SQLUpdate
        // </summary>
        public unsafe int SQLUpdate(int row_id, string keyword, string filter, string reserved, string heading, string item, string kanji, string note, int status, int h)
        {
            // h is forwarded as the last argument, without any processing here.
            int result = Module1.SQLUpdate(this.pDictionary, row_id, keyword, filter, reserved, heading, item, kanji, note, status, h);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // CreateUserDictionary
        // </summary>
        public unsafe int CreateUserDictionary(string path, string title, string subtitle, string copyright, string booksubtitle, string edition, string seriestitle, string bookauthor, string pubdate, string publisher, string isbn, string productid, int indexmask, int contenttype)
        {
            // path comes first, then the same header fields as SQLUpdateHeader, with contenttype
            // in the place of textype.
            int result = Module1.CreateUserDictionary(this.pDictionary, path, title, subtitle, copyright, booksubtitle, edition, seriestitle, bookauthor, pubdate, publisher, isbn, productid, indexmask, contenttype);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // fts_removeIndex
        // </summary>
        public unsafe int fts_removeIndex(string dir)
        {
            // Works on pDictionary, not pFTS, so it does not depend on fts_prepare having run.
            int result = Module1.fts_removeIndex(this.pDictionary, dir);
            GC.KeepAlive(this);
            return result;
        }

        // <summary>
        // fts_makeIndex
        // </summary>
        public unsafe int fts_makeIndex(string dataFile, string str, int flatten)
        {
            // Returns -1 without a native call when no full-text object exists; otherwise it
            // returns the native result unchanged.
            CEBFTS* pFTS = this.pFTS;
            if (pFTS != null)
            {
                int result = Module1.fts_makeIndex(pFTS, dataFile, str, flatten);
                GC.KeepAlive(this);
                return result;
            }
            GC.KeepAlive(this);
            return -1;
        }

        // <summary>
        // fts_finish
        // </summary>
        public unsafe void fts_finish()
        {
            // Skipped when fts_prepare has not run. pFTS is kept after the call, so later fts_
            // calls still reach the same object.
            CEBFTS* pFTS = this.pFTS;
            if (pFTS != null)
            {
                Module1.fts_finish(pFTS);
            }
            GC.KeepAlive(this);
        }

                /// <summary>
                /// Destroys the full-text search object and the dictionary object and frees their
                /// blocks with the sizes they were allocated with. Both pointers are then null, so
                /// a second call does nothing.
                /// </summary>
                protected virtual unsafe void Dispose(bool disposing)
                {
                        // The disposing argument is not read, so both native objects are released
                        // the same way whatever the caller passes; pFTS is handled before
                        // pDictionary.
                        if (this.pFTS != null)
                        {
                                Module1.Destroy(this.pFTS);
                                Module1.delete(this.pFTS, 0x44);
                                this.pFTS = null;
                        }
                        if (this.pDictionary != null)
                        {
                                Module1.Destroy(this.pDictionary);
                                Module1.delete(this.pDictionary, 0x25c);
                                this.pDictionary = null;
                        }
                }

        // <summary>
        // Dispose
        // </summary>
        public void Dispose()
        {
            // Dispose(true) releases both native objects, and SuppressFinalize then tells the
            // runtime not to finalize this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
