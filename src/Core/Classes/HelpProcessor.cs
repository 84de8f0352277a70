using Informer.Classes;
using Informer.Common.Classes;
using Informer.Online.Forms;
using Informer.Online.Forms.Objects;
using Informer.Online.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Informer.Online.Core.Classes
{
    public class HelpProcessor
    {
        private GameProcessInfo process;
        private DictionaryAccess dictionary;

        public HelpProcessor(GameProcessInfo gpi)
        {
            process = gpi;
            dictionary = gpi.Dictionary;
        }

        /// <summary>
        /// Tries the localized file first, then the template with "{locale}" removed, so
        /// "page{locale}.html" with suffix "_ru" falls back from "page_ru.html" to "page.html".
        /// Never returns null.
        /// </summary>
        public string LoadHtmlHelpFile(string fileName_Template)
        {
            var fileName = fileName_Template.Replace("{locale}", dictionary.LocaleSuffics);
            var result = LoadHelpFileInt(fileName);
            if (string.IsNullOrWhiteSpace(result) && !string.IsNullOrWhiteSpace(dictionary.LocaleSuffics))
            {                
                fileName = fileName_Template.Replace("{locale}", "");
                result = LoadHelpFileInt(fileName);
            }
            return result ?? "";
        }

        /// <summary>
        /// Rooted paths are read as given; relative ones are looked up in the version's database
        /// Help folder, then in the shared DB\Help folder. Returns "" when nothing is found.
        /// </summary>
        protected string LoadHelpFileInt(string fileName)
        {
            string fileSpec, dbFolder = Path.Combine(Globals.ProgramDir, "DB");

            if (Path.IsPathRooted(fileName))
            {
                if (File.Exists(fileName))
                    return File.ReadAllText(fileName);
                else
                    return "";
            }

            fileSpec = Path.Combine(Path.Combine(Globals.DatabaseDir(dictionary.Version.Code), "Help"), fileName);
            if (File.Exists(fileSpec))
                return File.ReadAllText(fileSpec);


            fileSpec = Path.Combine(Path.Combine(dbFolder, "Help"), fileName);            
            if (File.Exists(fileSpec))
                return File.ReadAllText(fileSpec);

            return "";
        }

        /// <summary>
        /// Resolves only relative image links of help windows, against the program's Help folder.
        /// Returning false leaves absolute URLs and missing files to the default loader.
        /// </summary>
        public bool ProcessImageLoading(object sender, string href, Dictionary<string, string> attributes, Action<string, object> callback)
        {
            var asHTML = sender as HTMLWindow;
            if (asHTML != null && asHTML.Tag is HelpDescriptor && !string.IsNullOrWhiteSpace(href))
            {
                // Lowercasing here means the file lookup uses the lowercased name.
                var url = href.ToLower().Trim();
                if (url.IndexOf("://") < 0)
                {
                    var path = Path.Combine(Path.Combine(Globals.ProgramDir, "Help"), url);
                    if (File.Exists(path))
                    {
                        callback("file://" + path, null);
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The window id joins the descriptor's id (or "helpWindow") with the process id, so each
        /// game process gets its own help window id.
        /// </summary>
        public void CreateHelpWindow(string fileName_Template)
        {
            var descr = LoadHelpDescriptor(fileName_Template);
            var htmlWindow = new HTMLWindow(process,
                LoadHtmlHelpFile(descr.HtmlFileName), false,
                descr.Title, (descr.WindowId ?? "helpWindow") + "/" + process.ProcessId.ToString(),
                null)
            {
                Tag = descr
            };
            htmlWindow.ImageLoading += ProcessImageLoading;
            htmlWindow.LinkClicked += ProcessLinkClicked;
            htmlWindow.Show();
        }

        private bool ProcessLinkClicked(object sender, string href, Dictionary<string, string> attributes)
        {
            var asHTML = sender as HTMLWindow;
            if (asHTML != null && asHTML.Tag is HelpDescriptor && !string.IsNullOrWhiteSpace(href))
            {
                var url = href.ToLower().Trim();
                if (url.IndexOf("informer://") == 0)
                {
                    var descr = LoadHelpDescriptor(url.Substring(11));
                    var htmlText = LoadHtmlHelpFile(descr.HtmlFileName);
                    // An empty page leaves the current page, descriptor and caption in place, but
                    // the link still counts as handled.
                    if (!string.IsNullOrWhiteSpace(htmlText))
                    {
                        asHTML.Tag = descr;
                        asHTML.Html = htmlText;
                        asHTML.Caption = descr.Title;
                    }
                    return true;
                }                
            }
            return false;
        }

        /// <summary>
        /// Uses the same locale fallback as the HTML pages, with ".json" appended; a missing file
        /// yields the default descriptor for the template.
        /// </summary>
        private HelpDescriptor LoadHelpDescriptor(string fileName_Template)
        {
            var fileName = fileName_Template.Replace("{locale}", dictionary.LocaleSuffics) + ".json";
            var text = LoadHelpFileInt(fileName);
            if (string.IsNullOrWhiteSpace(text) && !string.IsNullOrWhiteSpace(dictionary.LocaleSuffics))
            {
                fileName = fileName_Template.Replace("{locale}", "") + ".json";
                text = LoadHelpFileInt(fileName);
            }

            if (!string.IsNullOrEmpty(text))
            {
                var result = JsonSerializer.Deserialize<HelpDescriptor>(text);
                return result;
            }
            return HelpDescriptor.GetDefault(fileName_Template);
        }
    }
}
