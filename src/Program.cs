/*
 * Runs the version check once at startup, passing whether /silent is absent.
 */
using System;

namespace DCSQrstViewer
{
    static class Program
    {
        /// <summary>
        /// バージョンチェックを行う（/silent では新しいバージョンのみ知らせる）
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // IndexOf gives -1 when /silent is missing, so true means not silent.
            new ChkVersion().CheckVersion(Array.IndexOf(args, "/silent") < 0);
        }
    }
}
