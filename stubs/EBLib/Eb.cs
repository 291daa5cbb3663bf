// Part of the stand-in for the external EBLib library (see Module1.cs): the calls into Debian's
// libeb (package libeb16) that the EPWING/EB dictionaries use. EB_Book, EB_Hookset and
// EB_Appendix are opaque blocks; only EB_Position and EB_Hit are laid out here.
using System;
using System.Runtime.InteropServices;

namespace EBLib.Dict
{
    internal static class Eb
    {
        const string L = "libeb.so.16";
        public const int EB_SUCCESS = 0, EB_ERR_END_OF_CONTENT = 61;
        public const int BOOK_SIZE = 8192, HOOKSET_SIZE = 4096, APPENDIX_SIZE = 4096;

        [StructLayout(LayoutKind.Sequential)] public struct Position { public int Page, Offset; }
        [StructLayout(LayoutKind.Sequential)] public struct Hit { public Position Heading, Text; }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int HookFn(IntPtr book, IntPtr appendix, IntPtr container, int code, int argc, IntPtr argv);
        [StructLayout(LayoutKind.Sequential)] public struct Hook { public int Code; public HookFn Function; }

        [DllImport(L)] public static extern int eb_initialize_library();
        [DllImport(L)] public static extern void eb_initialize_book(IntPtr book);
        [DllImport(L)] public static extern void eb_finalize_book(IntPtr book);
        [DllImport(L)] public static extern int eb_bind(IntPtr book, byte[] path);
        [DllImport(L)] public static extern int eb_disc_type(IntPtr book, out int disc);
        [DllImport(L)] public static extern int eb_character_code(IntPtr book, out int code);
        [DllImport(L)] public static extern int eb_subbook_list(IntPtr book, [Out] int[] list, out int count);
        [DllImport(L)] public static extern int eb_subbook_title2(IntPtr book, int code, [Out] byte[] title);
        [DllImport(L)] public static extern int eb_subbook_directory2(IntPtr book, int code, [Out] byte[] dir);
        [DllImport(L)] public static extern int eb_set_subbook(IntPtr book, int code);
        [DllImport(L)] public static extern int eb_have_word_search(IntPtr book);
        [DllImport(L)] public static extern int eb_have_endword_search(IntPtr book);
        [DllImport(L)] public static extern int eb_have_exactword_search(IntPtr book);
        [DllImport(L)] public static extern int eb_have_cross_search(IntPtr book);
        [DllImport(L)] public static extern int eb_have_keyword_search(IntPtr book);
        [DllImport(L)] public static extern int eb_have_multi_search(IntPtr book);
        [DllImport(L)] public static extern int eb_have_menu(IntPtr book);
        [DllImport(L)] public static extern int eb_have_image_menu(IntPtr book);
        [DllImport(L)] public static extern int eb_have_copyright(IntPtr book);
        [DllImport(L)] public static extern int eb_menu(IntPtr book, out Position pos);
        [DllImport(L)] public static extern int eb_image_menu(IntPtr book, out Position pos);
        [DllImport(L)] public static extern int eb_copyright(IntPtr book, out Position pos);
        [DllImport(L)] public static extern int eb_text(IntPtr book, out Position pos);
        [DllImport(L)] public static extern int eb_search_word(IntPtr book, byte[] word);
        [DllImport(L)] public static extern int eb_search_endword(IntPtr book, byte[] word);
        [DllImport(L)] public static extern int eb_search_exactword(IntPtr book, byte[] word);
        [DllImport(L)] public static extern int eb_search_cross(IntPtr book, IntPtr[] words);
        [DllImport(L)] public static extern int eb_search_keyword(IntPtr book, IntPtr[] words);
        [DllImport(L)] public static extern int eb_hit_list(IntPtr book, int max, [Out] Hit[] hits, out int count);
        [DllImport(L)] public static extern int eb_seek_text(IntPtr book, ref Position pos);
        [DllImport(L)] public static extern int eb_tell_text(IntPtr book, out Position pos);
        [DllImport(L)] public static extern int eb_forward_text(IntPtr book, IntPtr appendix);
        [DllImport(L)] public static extern int eb_read_text(IntPtr book, IntPtr appendix, IntPtr hookset, IntPtr container, UIntPtr max, [Out] byte[] text, out IntPtr len);
        [DllImport(L)] public static extern int eb_read_heading(IntPtr book, IntPtr appendix, IntPtr hookset, IntPtr container, UIntPtr max, [Out] byte[] text, out IntPtr len);
        [DllImport(L)] public static extern int eb_read_rawtext(IntPtr book, UIntPtr max, [Out] byte[] text, out IntPtr len);
        [DllImport(L)] public static extern void eb_initialize_hookset(IntPtr hookset);
        [DllImport(L)] public static extern int eb_set_hook(IntPtr hookset, ref Hook hook);
        [DllImport(L)] public static extern int eb_write_text_string(IntPtr book, byte[] s);
        [DllImport(L)] public static extern int eb_font_list(IntPtr book, [Out] int[] list, out int count);
        [DllImport(L)] public static extern int eb_set_font(IntPtr book, int font);
        [DllImport(L)] public static extern int eb_font_height2(int font, out int height);
        [DllImport(L)] public static extern int eb_narrow_font_character_bitmap(IntPtr book, int code, [Out] byte[] bitmap);
        [DllImport(L)] public static extern int eb_wide_font_character_bitmap(IntPtr book, int code, [Out] byte[] bitmap);
        [DllImport(L)] public static extern IntPtr eb_error_message(int code);
        [DllImport(L)] public static extern int eb_set_binary_color_graphic(IntPtr book, ref Position pos);
        [DllImport(L)] public static extern int eb_set_binary_wave(IntPtr book, ref Position start, ref Position end);
        [DllImport(L)] public static extern int eb_compose_movie_path_name(IntPtr book, uint[] argv, [Out] byte[] path);
        [DllImport(L)] public static extern int eb_read_binary(IntPtr book, UIntPtr max, [Out] byte[] buf, out IntPtr len);
        [DllImport(L)] public static extern int eb_multi_search_list(IntPtr book, [Out] int[] list, out int count);
        [DllImport(L)] public static extern int eb_multi_title(IntPtr book, int multi, [Out] byte[] title);
        [DllImport(L)] public static extern int eb_multi_entry_count(IntPtr book, int multi, out int count);
        [DllImport(L)] public static extern int eb_multi_entry_label(IntPtr book, int multi, int entry, [Out] byte[] label);
        [DllImport(L)] public static extern int eb_multi_entry_have_candidates(IntPtr book, int multi, int entry);
        [DllImport(L)] public static extern int eb_multi_entry_candidates(IntPtr book, int multi, int entry, out Position pos);
        [DllImport(L)] public static extern int eb_search_multi(IntPtr book, int multi, IntPtr[] words);

        static bool initialized;
        public static void Init()
        {
            if (!initialized) { eb_initialize_library(); initialized = true; }
        }
    }
}
