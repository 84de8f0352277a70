using System;
using System.Collections.Generic;
using System.IO;
using Informer.Classes;
using Informer.Common.Classes;
using Informer.Common.Tables;
using Informer.Online.Core.Classes;
using Xunit;

namespace Informer.Online.Tests
{
    /// <summary>
    /// Help pages are looked up under the program's DB folder; each test writes its own pages
    /// there and removes them afterwards.
    /// </summary>
    public class HelpProcessorTests : IDisposable
    {
        /// <summary>
        /// A random version code and page name keep these files apart from real help pages and from
        /// other test runs.
        /// </summary>
        private readonly string code = "V" + Guid.NewGuid().ToString("N");
        private readonly string page = Guid.NewGuid().ToString("N");
        private readonly List<string> written = new List<string>();

        private void Write(string folder, string fileName, string text)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, fileName);
            File.WriteAllText(path, text);
            written.Add(path);
        }

        /// <summary>
        /// The per-version folder sits under the version's database directory; SharedHelp is the
        /// common DB\Help folder.
        /// </summary>
        private string VersionHelp => Path.Combine(Globals.DatabaseDir(code), "Help");
        private static string SharedHelp => Path.Combine(Globals.ProgramDir, "DB", "Help");

        private HelpProcessor Processor(string locale)
        {
            // Only the locale suffix and the version code take part in the lookup.
            var dictionary = new DictionaryAccess { LocaleSuffics = locale, Version = new LineageVersions { Code = code } };
            return new HelpProcessor(new GameProcessInfo { Dictionary = dictionary });
        }

        /// <summary>
        /// The shared folder belongs to the program, so only the files written here are deleted;
        /// the version folder goes whole. Both tests write into it, so it exists by now.
        /// </summary>
        public void Dispose()
        {
            written.ForEach(File.Delete);
            Directory.Delete(Globals.DatabaseDir(code), true);
        }

        [Fact]
        public void VersionFolderComesBeforeTheSharedOneAndLocalizedBeforePlain()
        {
            // A localized page in either folder is taken before a plain one; between plain pages
            // the version folder wins.
            Write(VersionHelp, page + ".html", "version plain");
            Write(SharedHelp, page + ".html", "shared plain");
            Write(SharedHelp, page + "_ru.html", "shared localized");
            Write(SharedHelp, page + "_b.html", "shared only");

            // {locale} becomes the dictionary's suffix; no _de page exists, so the plain version
            // page is used.
            Assert.Equal("shared localized", Processor("_ru").LoadHtmlHelpFile(page + "{locale}.html"));
            Assert.Equal("version plain", Processor("_de").LoadHtmlHelpFile(page + "{locale}.html"));
            Assert.Equal("version plain", Processor("").LoadHtmlHelpFile(page + "{locale}.html"));
            // A name without {locale} is used as given and still searched in both folders.
            Assert.Equal("shared only", Processor("").LoadHtmlHelpFile(page + "_b.html"));
        }

        [Fact]
        public void RootedPathIsReadAsGivenAndAMissingPageIsEmpty()
        {
            Write(VersionHelp, page + ".html", "rooted");

            // A rooted path is read directly; a missing page, rooted or not, gives an empty string
            // instead of an exception.
            Assert.Equal("rooted", Processor("_ru").LoadHtmlHelpFile(Path.Combine(VersionHelp, page + ".html")));
            Assert.Equal("", Processor("_ru").LoadHtmlHelpFile(Path.Combine(VersionHelp, "missing.html")));
            Assert.Equal("", Processor("_ru").LoadHtmlHelpFile("missing{locale}.html"));
        }
    }
}
