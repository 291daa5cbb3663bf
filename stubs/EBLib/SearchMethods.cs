// Part of the stand-in for the external EBLib library (see Module1.cs): the search-method codes
// the window stores in m_searchMethod; they equal the /M= and SelectSearchMethod codes.
namespace EBLib
{
    public enum EB_Search_Methods
    {
        EB_SEARCH_WORD = 0,
        EB_SEARCH_ENDWORD = 1,
        EB_SEARCH_EXACTWORD = 2,
        EB_SEARCH_KEYWORD = 3,
        EB_SEARCH_KEYWORD2 = 4,
        EB_SEARCH_FULLTEXT = 5,
        EB_SEARCH_SELECT = 6,
        EB_SEARCH_MULTI = 7,
        EB_SEARCH_MENU = 8,
        EB_SEARCH_CANDIDATE = 9,
        EB_SEARCH_INCREMENT = 20,
        EB_SEARCH_WEB = 21,
    }
}
