using System.IO;
using Informer.Classes;
using Xunit;

namespace Informer.Online.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// Each call writes a fresh temp file, so tests never share an ini file.
        /// </summary>
        private static IniFile NewFile(string text)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return new IniFile(path);
        }

        [Fact]
        public void SetValueIsReadByANewFileOnTheSamePath()
        {
            // GetTempFileName creates an empty file, so the first IniFile starts with no sections.
            var path = Path.GetTempFileName();
            var config = new IniFile(path);
            config.Set("X", "15", "Online.Map");
            config.Set("Y", "20", "Online.Map");
            // Setting X again replaces the value rather than adding a second key; the reread
            // expects 16.
            config.Set("X", "16", "Online.Map");

            // A second instance on the same path sees all three Sets, so Set writes to disk with
            // no separate save.
            var reread = new IniFile(path);

            // Key and section names match case-insensitively; a missing key or section reads as an
            // empty string, not null.
            Assert.Equal("16", reread.Get("x", "online.map"));
            Assert.Equal("20", reread.Get("Y", "Online.Map"));
            Assert.Equal("", reread.Get("W", "Online.Map"));
            Assert.Equal("", reread.Get("X", "Online.Other"));
        }

        [Fact]
        public void ClientValuesFallBackToTheGlobalFile()
        {
            // The client file holds only W and FixSize; every other key must come from the global
            // file.
            var client = NewFile("[Online.Map]\nW=300\nFixSize=no\n");
            var global = NewFile("[Online.Map]\nW=500\nH=400\nFixSize=yes\nHideCaption=On\n");

            // W is in both files and the client's 300 wins over the global 500; X is in neither
            // and reads as 0.
            Assert.Equal(300, client.GetConfigInt("W", "Online.Map", global));
            Assert.Equal(400, client.GetConfigInt("H", "Online.Map", global));
            Assert.Equal(0, client.GetConfigInt("X", "Online.Map", global));
            // FixSize=no in the client beats yes in the global file, so a false client value is
            // not treated as missing.
            Assert.False(Helper.GetConfigBool(client, "FixSize", "Online.Map", global));
            Assert.True(Helper.GetConfigBool(client, "HideCaption", "Online.Map", global));
            Assert.False(Helper.GetConfigBool(client, "FixPosition", "Online.Map", global));
        }

        [Fact]
        public void GetConfigExSplitsTheKeyAndComparesForRadioButtons()
        {
            var config = NewFile("[Online]\nSound=1\n[Online.Map.Zoom]\nMode=Far\n");

            // A key without dots is read from the Online section.
            Assert.Equal("1", Helper.GetConfigEx(config, "Sound"));
            // The last dot splits section from key: Online.Map.Zoom.Mode reads Mode from
            // [Online.Map.Zoom].
            Assert.Equal("Far", Helper.GetConfigEx(config, "Online.Map.Zoom.Mode"));
            Assert.Equal("", Helper.GetConfigEx(config, "Online.Map.Zoom.Level"));
            // With a compare value the result is the text True or False, compared
            // case-insensitively; a missing key still gives an empty string.
            Assert.Equal("True", Helper.GetConfigEx(config, "Online.Map.Zoom.Mode", "far"));
            Assert.Equal("False", Helper.GetConfigEx(config, "Online.Map.Zoom.Mode", "Near"));
            Assert.Equal("", Helper.GetConfigEx(config, "Online.Map.Zoom.Level", "Near"));
        }

        [Fact]
        public void TextBecomesNumbersAndFlags()
        {
            // asInt trims spaces, falls back to the default for empty, null or non-numeric text,
            // and that default is 0 when not given.
            Assert.Equal(-12, Helper.asInt(" -12 "));
            Assert.Equal(7, Helper.asInt("", 7));
            Assert.Equal(7, Helper.asInt("12px", 7));
            Assert.Equal(0, Helper.asInt(null));
            // asBool ignores case and takes yes as true; 0 and empty are false.
            Assert.True(Helper.asBool("TRUE"));
            Assert.True(Helper.asBool("yes"));
            Assert.False(Helper.asBool("0"));
            Assert.False(Helper.asBool(""));
        }
    }
}
