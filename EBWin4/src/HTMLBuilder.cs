/*
 * Builds one complete HTML page around a dictionary result body. The head links stylesheets named
 * after each dictionary's folder, then an inline style block turns the color, font, line spacing,
 * table and writing-direction options into CSS. The body is the given fragment, with <hr/>
 * separators optionally removed and an optional next-page button. Dictionary supplies the catalog
 * paths, folder names, current number and type used to pick those stylesheets and rules.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using EBLibCLR;
using EBWin4.Properties;

namespace EBWin4
{
    internal class HTMLBuilder
    {
        /// <summary>
        /// Values follow the order of Form1's EBType, so the int from GetEBType compares correctly
        /// against T_STAR (6).
        /// </summary>
        enum EBType
        {
            T_EB, T_EPWING, T_GAI, T_DEFAULT, T_PDIC, T_SQL, T_STAR, T_MDICT,
        }

        /// <summary>
        /// Returns the whole page as one string; colors are written as lowercase #rrggbb with alpha
        /// ignored.
        /// </summary>
        public string htmlBuilder(Dictionary _dictionary, string bodyString, string fontName,
            float fontSize, Color fgColor, Color bgColor, Color highlightColor, Color titleColor, Color linkColor,
            bool navigator, bool tb_rl, string vfontName, bool sepalator, int lineGap, int searchAllDict,
            bool useTable, string latinFontName)
        {
            string color;

            // build the HTML
            StringBuilder cssbuilder = new StringBuilder();
            cssbuilder.Append("<html lang=\"ja\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\n");
            cssbuilder.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge,chrome=1\">\n");

            //for css
            if (searchAllDict == 1)
            {
                // With searchAllDict equal to 1, the stylesheet of every dictionary that has one
                // is linked; any other value links only the current dictionary's.
                for (int dictNo = 0; dictNo < _dictionary.GetDictionaryCount(); dictNo++)
                {
                    // The stylesheet sits beside the catalog and is named after GetDirName: a
                    // catalog at C:\books\a\CATALOGS with a directory name of a gives
                    // C:\books\a\a.css, linked as C:/books/a/a.css.
                    string cssFile = Path.GetDirectoryName(_dictionary.GetCatalog(dictNo)) + "\\" + _dictionary.GetDirName(dictNo) + ".css";
                    if (File.Exists(cssFile))
                    {
                        cssbuilder.Append("<link href=\"" + cssFile.Replace(@"\", "/") + "\" rel=\"stylesheet\">\n");
                    }
                }
            }
            else
            {
                int dictNo = _dictionary.GetCurrentDictionaryNumber();
                // A current number outside 0 to count-1 links no stylesheet.
                if (dictNo >= 0 && dictNo < _dictionary.GetDictionaryCount())
                {
                    string cssFile = Path.GetDirectoryName(_dictionary.GetCatalog(dictNo)) + "\\" + _dictionary.GetDirName(dictNo) + ".css";
                    if (File.Exists(cssFile))
                    {
                        cssbuilder.Append("<link href=\"" + cssFile.Replace(@"\", "/") + "\" rel=\"stylesheet\">\n");
                    }
                }
            }
            cssbuilder.Append("<style>\n");

            cssbuilder.Append("body,p,div {");
            // Pure white (255,255,255) writes no background rule, leaving the background to linked
            // stylesheets and defaults; (240,248,255) gives background-color:#f0f8ff.
            if (bgColor.R != 255 || bgColor.G != 255 || bgColor.B != 255)
            {
                color = "#" + bgColor.R.ToString("x2") + bgColor.G.ToString("x2") + bgColor.B.ToString("x2");
                cssbuilder.Append("background-color:" + color + ";");
            }

            color = "#" + fgColor.R.ToString("x2") + fgColor.G.ToString("x2") + fgColor.B.ToString("x2");
            cssbuilder.Append("color:" + color + ";");
            // lineGap is a percentage, so 150 writes line-height:150%.
            cssbuilder.Append("line-height:" + lineGap.ToString() + "%;");

            cssbuilder.Append("} \n");
            if (useTable)
            {
                cssbuilder.Append("table{width:95%;border-collapse:collapse;border-width:thin;border-style:solid;border-color:darkgray;}\n");
                cssbuilder.Append("table{border-collapse:collapse;border-width:thin;border-style:solid;border-color:darkgray;}\n");
                cssbuilder.Append("table{border-collapse:collapse;border-width:thin;border-style:solid;border-color:darkgray;}\n");
                cssbuilder.Append("td{border-width:thin;border-style:solid;padding:0.3em;}\n");
                cssbuilder.Append("td.th{background:#f0f0f0;border-color:darkgray;}\n");
                cssbuilder.Append("td{background:#fcfcfc;border-color:darkgray;}\n");
            }

            //titleColor
            color = "#" + titleColor.R.ToString("x2") + titleColor.G.ToString("x2") + titleColor.B.ToString("x2");
            cssbuilder.Append(".head {font-size:110%; color:" + color + "; }\n");

            color = "#" + highlightColor.R.ToString("x2") + highlightColor.G.ToString("x2") + highlightColor.B.ToString("x2");
            // .key marks highlighted text with highlightColor as a rounded, shadowed background.
            cssbuilder.Append(".key{background:" + color + ";border-color:darkgray;");
            cssbuilder.Append("\tborder-radius:0.2em; \r");
            cssbuilder.Append("\tbox-shadow:1px 1px 1px gray;\r");
            cssbuilder.Append("}\n");

            /*表示用Style*/
            cssbuilder.Append(" button { width:100%; }\n");
            // Indent classes .i2 to .i10 step by half an em, class iN getting N/2 em, so .i4 is
            // 2em.
            cssbuilder.Append(".i2{margin-left:1em;}\n");
            cssbuilder.Append(".i3{margin-left:1.5em;}\n");
            cssbuilder.Append(".i4{margin-left:2em;}\n");
            cssbuilder.Append(".i5{margin-left:2.5em;}\n");
            cssbuilder.Append(".i6{margin-left:3em;}\n");
            cssbuilder.Append(".i7{margin-left:3.5em;}\n");
            cssbuilder.Append(".i8{margin-left:4em;}\n");
            cssbuilder.Append(".i9{margin-left:4.5em;}\n");
            cssbuilder.Append(".i10{margin-left:5em;}\n");

            color = "#" + linkColor.R.ToString("x2") + linkColor.G.ToString("x2") + linkColor.B.ToString("x2");
            cssbuilder.Append("a{word-break:break-all;}\n");
            cssbuilder.Append("a:link{text-decoration:none;color:" + color + ";}\n");
            cssbuilder.Append("a:visited{color:" + color + ";}\n");
            cssbuilder.Append("a:hover{text-decoration: underline;color:" + color + ";}\n");
            cssbuilder.Append("a:active{text-decoration: underline;color:" + color + ";}\n");
            cssbuilder.Append("img{border-style:none;}\n");


            // Resize image
            cssbuilder.Append("p.resizeimage img{max-width:100%}\n");
            // Only star-type dictionaries hide k elements and narrow blockquote margins.
            if (_dictionary.GetEBType() == (int)EBType.T_STAR)
            {
                cssbuilder.Append("blockquote{ margin:0.25em 10px;}\n");
                cssbuilder.Append("k{ display:none;}\n");
            }

            cssbuilder.Append("body{");
            // Vertical pages use vfontName alone; horizontal ones list latinFontName first so
            // Latin letters use it and other characters fall back to fontName, so fonts A and B
            // give font-family:A,B; and a single name is written when both match.
            if (tb_rl)
            {
                cssbuilder.Append("font-family:" + vfontName + ";");
            }
            else
            {
                /* ラテン文字のフォントは先頭フォント(既定ではメイリオ)に固定
                   ただしメイリオとフォント名が同名なら不要
                */
                if (fontName.CompareTo(latinFontName) == 0)
                    cssbuilder.Append("font-family:" + fontName + ";");
                else
                    cssbuilder.Append("font-family:" + latinFontName + "," + fontName + ";");
            }
            // A size of 12 writes font-size:12pt.
            cssbuilder.Append("font-size:" + fontSize.ToString() + "pt;");
            if (tb_rl)
            {
                // tb-rl turns the body, and the buttons below, to vertical right-to-left text.
                cssbuilder.Append("writing-mode:tb-rl;\n");
            }
            cssbuilder.Append("}\n");
            if (tb_rl)
            {
                cssbuilder.Append("button {writing-mode:tb-rl;}\n");
            }
            cssbuilder.Append("</style>\n");

            cssbuilder.Append("<title></title>\n");
            cssbuilder.Append("</head><body>\n");

            if (!sepalator)
            {
                // Only the exact text <hr/> is removed; other forms of the tag stay.
                cssbuilder.Append(bodyString.Replace("<hr/>", ""));
            }
            else
            {
                cssbuilder.Append(bodyString);
            }

            // The next-page button is added only when navigator is on, the body is non-empty and
            // it does not end with the "<!-- EOF --></div>" marker; clicking it sends 'nextPage'
            // through window.external.notify.
            if (navigator && bodyString.Length > 0 && !bodyString.EndsWith("<!-- EOF --></div>"))
            {
                cssbuilder.Append("<button onclick=\"window.external.notify('nextPage')\">" + Resources.nextPage + "</button>");
            }

            cssbuilder.Append("</body></html>\n");

            return cssbuilder.ToString();
        }
    }
}
