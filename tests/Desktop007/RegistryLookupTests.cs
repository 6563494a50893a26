/*
 * Writes three values under a test key in HKCU, then reads them back through
 * RegistryHelper.GetRegistry with lookup strings of the form "key path,value name". xUnit builds a
 * new instance for each test, so the constructor seeds the keys and Dispose removes the whole test
 * key and the temp file around every test.
 */
using System;
using System.IO;
using DRASATRA.Toolkit;
using Microsoft.Win32;
using Xunit;

namespace Tests.Desktop007
{
    // The registry entries ButtonInfoBLL looks programs up by ("key,value name", '|' between
    // alternatives), read through Mono's registry store.
    public class RegistryLookupTests : IDisposable
    {
        private const string Root = @"Software\Desktop007Tests";
        private readonly string exe = Path.GetTempFileName();

        public RegistryLookupTests()
        {
            // An empty value name sets the key's default value, which a lookup with nothing after
            // the comma reads.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root + @"\App Paths\极速开票.exe"))
            {
                key.SetValue("", exe);
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root + @"\Run"))
            {
                key.SetValue("发票采集", exe + " ishide");
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root + @"\Folder"))
            {
                key.SetValue("InstallDir", Path.GetDirectoryName(exe));
            }
        }

        public void Dispose()
        {
            // false makes an already missing key no error.
            Registry.CurrentUser.DeleteSubKeyTree(Root, false);
            File.Delete(exe);
        }

        [Fact]
        public void DefaultValueOfAnAppPathsKey()
        {
            Assert.Equal(exe, RegistryHelper.GetRegistry(@"HKEY_CURRENT_USER\" + Root + @"\App Paths\极速开票.exe,", ""));
            // a value name in braces is the invoicing tag, not a value: the default value is read
            Assert.Equal(exe, RegistryHelper.GetRegistry(@"HKCU\" + Root + @"\App Paths\极速开票.exe,{开票软件}", ""));
        }

        [Fact]
        public void NamedValueAndFolderWithParameter()
        {
            Assert.Equal(exe + " ishide", RegistryHelper.GetRegistry(@"HKEY_CURRENT_USER\" + Root + @"\Run,发票采集", ""));
            // With a second argument, the stored folder is joined to it by a backslash: the folder
            // value, then a backslash, then the temp file's name.
            Assert.Equal(Path.GetDirectoryName(exe) + "\\" + Path.GetFileName(exe),
                RegistryHelper.GetRegistry(@"HKEY_CURRENT_USER\" + Root + @"\Folder,InstallDir", Path.GetFileName(exe)));
        }

        [Fact]
        public void MissingKeyOrValueGivesEmpty()
        {
            // A missing key and a missing value name under an existing key both come back as an
            // empty string, not an error.
            Assert.Equal("", RegistryHelper.GetRegistry(@"HKEY_CURRENT_USER\" + Root + @"\Nothing\kp.exe,", ""));
            Assert.Equal("", RegistryHelper.GetRegistry(@"HKEY_CURRENT_USER\" + Root + @"\Run,开票", ""));
        }
    }
}
