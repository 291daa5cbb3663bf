// Part of the stand-in for the external EBLib library (see Module1.cs): a plain stand-in for
// StarDict (.ifo), MDict (.mdx) and PDIC (.dic, .idx) dictionaries. No served package reads
// these formats and a reader would outgrow all its callers, so such a file is listed in its group
// by file name with its type, and searches in it find nothing.
using System.IO;

namespace EBLib.Dict
{
    public class PlainDictionary : DictBase
    {
        public static bool Handles(string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return ext == ".ifo" || ext == ".mdx" || ext == ".dic" || ext == ".idx";
        }

        public PlainDictionary(string path)
        {
            Catalog = path;
            string ext = Path.GetExtension(path).ToLowerInvariant();
            Type = ext == ".ifo" ? DictType.T_STAR : ext == ".mdx" ? DictType.T_MDICT : DictType.T_PDIC;
            Title = DirName = Path.GetFileNameWithoutExtension(path);
        }
    }
}
