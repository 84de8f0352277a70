namespace Informer.Online.Forms.Objects
{
    public class HelpDescriptor
    {
        public string HtmlFileName { get; set; }
        public string Title { get; set; }
        public string WindowId { get; set; }

        /// <summary>
        /// Builds a descriptor whose page file and window id both derive from the given template
        /// name, e.g. "Main" gives "Main.html".
        /// </summary>
        internal static HelpDescriptor GetDefault(string fileName_Template)
        {
            return new HelpDescriptor
            {
                HtmlFileName = fileName_Template + ".html",
                Title = "Help",
                WindowId = fileName_Template
            };
        }
    }
}
