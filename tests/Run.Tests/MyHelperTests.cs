/*
 * Checks how MyHelper.GetColorSetting turns values under HKLM\Software\norrano\appcenter into
 * settings. A colour index becomes a theme name, a type code becomes a digit, and the language
 * passes through unchanged.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Run.HelpFunc;
using Xunit;

namespace Run.Tests
{
    // Writes under the key that the window watches; Mono keeps the registry in files.
    public class MyHelperTests : IDisposable
    {
        private const string Watched = @"Software\norrano\appcenter";
        /// <summary>
        /// This is null when both keys already exist, and then Dispose deletes nothing and the
        /// values written here stay behind.
        /// </summary>
        private readonly string created;

        public MyHelperTests()
        {
            // The first key on the path that the test makes is removed again afterwards.
            created = new[] { @"Software\norrano", Watched }.FirstOrDefault(name =>
            {
                // OpenSubKey gives null for a missing key. Because the parent is checked first, a
                // missing parent is removed along with its whole tree.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(name))
                    return key == null;
            });
        }

        public void Dispose()
        {
            if (created != null)
                Registry.LocalMachine.DeleteSubKeyTree(created);
        }

        [Fact]
        public void GetColorSettingReadsThemeAndLanguage()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Watched))
            {
                // Blue is expected before this test writes any color value.
                Assert.Equal("Blue", MyHelper.GetColorSetting("color"));

                string[] themes = { "Blue", "Orange", "Green", "Red" };
                for (int i = 0; i < themes.Length; i++)
                {
                    // Stored as DWords, the values 0 to 3 give Blue, Orange, Green and Red, in
                    // that order.
                    key.SetValue("color", i, RegistryValueKind.DWord);
                    Assert.Equal(themes[i], MyHelper.GetColorSetting("color"));
                }

                // AOR gives "1" and NRM gives "2", both returned as strings.
                key.SetValue("Type", "AOR");
                Assert.Equal("1", MyHelper.GetColorSetting("Type"));
                key.SetValue("Type", "NRM");
                Assert.Equal("2", MyHelper.GetColorSetting("Type"));

                key.SetValue("Lang", "jpn");
                Assert.Equal("jpn", MyHelper.GetColorSetting("Lang"));
            }
        }
    }
}
