/*
 * Declares P/Invoke bindings to the shell32 functions ExtractAssociatedIcon and ExtractIcon, which
 * return icon handles; the class itself has only a parameterless constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Data
{
    public class IconExtractor
    {
        [DllImport("shell32.dll", EntryPoint = "ExtractAssociatedIcon", CharSet = CharSet.Auto)]
        private static extern IntPtr ExtractAssociatedIcon(IntPtr instance, StringBuilder iconPath, out ushort iconIndex);

        [DllImport("shell32.dll", EntryPoint = "ExtractIcon", CharSet = CharSet.Auto)]
        private static extern IntPtr ExtractIcon(IntPtr instance, string fileName, int iconIndex);

        public IconExtractor()
        {
        }
    }
}
