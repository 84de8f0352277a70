using System;
using System.IO;

namespace Informer.Classes
{
    public static class Globals
    {
        /// <summary>
        /// The folder of the running program.
        /// </summary>
        public static string ProgramDir => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The program's settings file in ProgramDir.
        /// </summary>
        public static IniFile Config { get; } = new IniFile(Path.Combine(ProgramDir, "Informer.ini"));

        /// <summary>
        /// The game data folder of one client version: ProgramDir\DB\versionCode.
        /// </summary>
        public static string DatabaseDir(string versionCode)
        {
            return Path.Combine(ProgramDir, "DB", versionCode);
        }
    }
}
