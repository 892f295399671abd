// Stand-in for the Windows API: maps the game's Windows library names (user32, kernel32,
// shell32, in all their spellings) to libwin32.so, built from win32.c.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Win32
{
    public static class Win32Library
    {
        private static readonly string[] Names = { "user32", "kernel32", "shell32" };

        /// <summary>Every DllImport of the assembly naming a Windows library loads the stand-in.</summary>
        public static void Install(Assembly assembly)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "libwin32.so");
            NativeLibrary.SetDllImportResolver(assembly, (name, asm, searchPath) =>
            {
                string lib = name.ToLowerInvariant();
                if (lib.EndsWith(".dll")) lib = lib.Substring(0, lib.Length - 4);
                return Array.IndexOf(Names, lib) >= 0 ? NativeLibrary.Load(path) : IntPtr.Zero;
            });
        }
    }
}
