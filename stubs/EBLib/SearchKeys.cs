// Part of the stand-in for the external EBLib library (see Module1.cs): the other forms of a
// search word that the engine's options ask for (romaji as kana, English base forms, the word
// without accents).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace EBLib
{
    public static class SearchKeys
    {
        const string Table =
            "a あ i い u う e え o お ka か ki き ku く ke け ko こ sa さ si し shi し su す se せ so そ " +
            "ta た ti ち chi ち tu つ tsu つ te て to と na な ni に nu ぬ ne ね no の ha は hi ひ hu ふ fu ふ " +
            "he へ ho ほ ma ま mi み mu む me め mo も ya や yu ゆ yo よ ra ら ri り ru る re れ ro ろ " +
            "wa わ wo を ga が gi ぎ gu ぐ ge げ go ご za ざ zi じ ji じ zu ず ze ぜ zo ぞ da だ di ぢ du づ " +
            "de で do ど ba ば bi び bu ぶ be べ bo ぼ pa ぱ pi ぴ pu ぷ pe ぺ po ぽ kya きゃ kyu きゅ kyo きょ " +
            "sha しゃ shu しゅ sho しょ sya しゃ syu しゅ syo しょ cha ちゃ chu ちゅ cho ちょ tya ちゃ tyu ちゅ " +
            "tyo ちょ nya にゃ nyu にゅ nyo にょ hya ひゃ hyu ひゅ hyo ひょ mya みゃ myu みゅ myo みょ " +
            "rya りゃ ryu りゅ ryo りょ gya ぎゃ gyu ぎゅ gyo ぎょ ja じゃ ju じゅ jo じょ jya じゃ jyu じゅ " +
            "jyo じょ bya びゃ byu びゅ byo びょ pya ぴゃ pyu ぴゅ pyo ぴょ fa ふぁ fi ふぃ fe ふぇ fo ふぉ - ー";

        static Dictionary<string, string> kana;

        public static bool IsRomaji(string w) => w.Length > 0 && w.All(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '-' || c == '\'');

        /// <summary>Romaji as hiragana; null when some letters make no kana.</summary>
        public static string ToKana(string word)
        {
            if (kana == null)
            {
                var t = new Dictionary<string, string>();
                string[] f = Table.Split(' ');
                for (int k = 0; k + 1 < f.Length; k += 2) t[f[k]] = f[k + 1];
                kana = t;
            }
            string w = word.ToLowerInvariant();
            var sb = new StringBuilder();
            int i = 0;
            while (i < w.Length)
            {
                char c = w[i];
                if (i + 1 < w.Length && c == w[i + 1] && "aiueon'-".IndexOf(c) < 0)
                {
                    sb.Append('っ');
                    i++;
                    continue;
                }
                if (c == 'n' && (i + 1 == w.Length || "aiueoy".IndexOf(w[i + 1]) < 0))
                {
                    sb.Append('ん');
                    i++;
                    if (i < w.Length && w[i] == '\'') i++;
                    continue;
                }
                int len = 3;
                for (; len > 0; len--)
                {
                    if (i + len <= w.Length && kana.TryGetValue(w.Substring(i, len), out string k))
                    {
                        sb.Append(k);
                        break;
                    }
                }
                if (len == 0) return null;
                i += len;
            }
            return sb.ToString();
        }

        /// <summary>English base forms the word may be an inflection of.</summary>
        public static IEnumerable<string> BaseForms(string word)
        {
            string w = word.ToLowerInvariant();
            int n = w.Length;
            if (n < 4) yield break;
            if (w.EndsWith("ies") || w.EndsWith("ied")) yield return w.Substring(0, n - 3) + "y";
            if (w.EndsWith("es") || w.EndsWith("ed") || w.EndsWith("er")) { yield return w.Substring(0, n - 2); yield return w.Substring(0, n - 1); }
            if (w.EndsWith("s") && !w.EndsWith("ss")) yield return w.Substring(0, n - 1);
            if (w.EndsWith("ing") && n > 4) { yield return w.Substring(0, n - 3); yield return w.Substring(0, n - 3) + "e"; }
            if (w.EndsWith("est")) yield return w.Substring(0, n - 3);
            foreach (string s in new[] { "ed", "ing", "er", "est" })
                if (w.EndsWith(s) && n - s.Length >= 3 && w[n - s.Length - 1] == w[n - s.Length - 2])
                    yield return w.Substring(0, n - s.Length - 1);
        }

        public static string Unaccented(string word)
        {
            var sb = new StringBuilder();
            foreach (char c in word.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
