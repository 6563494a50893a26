using System;
using System.IO;
using Xunit;

namespace Tests.ClientCore
{
    // INIHelper on a SysConfig.ini-like file, as 005 writes and reads its login settings.
    public class INIHelperTests
    {
        [Fact]
        public void Writes_and_reads_keys_by_section()
        {
            string path = Path.Combine(Path.GetTempPath(), "clientcore-" + Guid.NewGuid().ToString("N"), "SysConfig.ini");

            Assert.Equal(string.Empty, INIHelper.Read("UserName", "Value", path));
            INIHelper.Write("UserName", "Value", "91330100(金税盘)", path);
            INIHelper.Write("IsAutoLogin", "Value", "True", path);
            INIHelper.Write("UserName", "Value", "alice", path);

            Assert.Equal("alice", INIHelper.Read("username", "value", path));
            Assert.Equal("True", INIHelper.Read("IsAutoLogin", "Value", path));
            Assert.Equal(string.Empty, INIHelper.Read("IsAutoLogin", "Other", path));
            Assert.Equal(4, File.ReadAllLines(path).Length);
        }
    }
}
