/*
 * Round-trips values through the GalneRia crypto, string, serializer, GUID and log helpers, and
 * checks fixed results where the output is known.
 */
using System;
using System.IO;
using GalneRia.Common;
using GalneRia.Common.Serialize;
using GalneRia.Security;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace GalneRiaTests
{
    public class UtilityTests
    {
        public class Invoice
        {
            public string Code { get; set; }
            public decimal Amount { get; set; }
        }

        [Fact]
        public void CryptoRoundTrips()
        {
            string cipher = DESEncrypt.Instance.EncryptString("91110108MA01ABCD2X");
            Assert.NotEqual("91110108MA01ABCD2X", cipher);
            Assert.Equal("91110108MA01ABCD2X", DESEncrypt.Instance.DecryptString(cipher));

            using (TripleDESEncrypt des3 = new TripleDESEncrypt())
            {
                string key = des3.GenerateStringKey();
                // The generated key and the size argument 16 are passed the same way on both
                // sides; the text is 16 characters long.
                Assert.Equal("8 bytes!16 bytes", des3.Decrypt(des3.Encrypt("8 bytes!16 bytes", key, 16), key, 16));
            }

            // The well-known MD5 digest of abc, as lowercase hex with no separators.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Utility.GetMD5String("abc"));
            string scrambled = SecurityUtility.SetPassword("Pwd=enterprise;");
            Assert.Equal("Pwd=enterprise;", SecurityUtility.GetPassword(scrambled));
        }

        [Fact]
        public void StringAndSqlHelpers()
        {
            Assert.Equal("a=1&id=9", StringUtility.SetUrlParamerValue("a=1&id=5", "id", "9"));
            // A parameter not yet present is appended after an ampersand.
            Assert.Equal("a=1&id=9", StringUtility.SetUrlParamerValue("a=1", "id", "9"));
            Assert.Equal("5", StringUtility.GetUrlParamerValue("a=1&id=5", "id"));
            // userid ends in id, so the lookup must match the whole name, not a suffix; the
            // replacement on the next line must do the same.
            Assert.Equal("5", StringUtility.GetUrlParamerValue("userid=7&id=5", "id"));
            Assert.Equal("userid=7&id=9", StringUtility.SetUrlParamerValue("userid=7&id=5", "id", "9"));
            Assert.Equal("91110108", StringUtility.GetSpecifiedValue("<User><TaxCode>91110108</TaxCode></User>", "TaxCode"));
            Assert.Equal("", StringUtility.GetSpecifiedValue("<User></User>", "TaxCode"));
            // The quote is doubled and the -- marker removed, which leaves the space that stood
            // before it.
            Assert.Equal("O''Brien ", SqlUtility.SqlParse("O'Brien --"));
        }

        [Fact]
        public void SerializersRoundTrip()
        {
            Invoice invoice = new Invoice { Code = "044001", Amount = 12.5m };
            Assert.Equal("044001", JsonHelper.Deserialize<Invoice>(JsonHelper.Serialize(invoice)).Code);

            string file = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N") + ".xml");
            XmlHelper.Serialize(invoice, file);
            Assert.Equal(12.5m, XmlHelper.Deserialize<Invoice>(null, file).Amount);
            File.Delete(file);
        }

        [Fact]
        public void GuidsAndLogs()
        {
            // CreateGuid returns text of exactly the requested length.
            Assert.Equal(10, GuidUtility.CreateGuid(10).Length);

            LogFile log = new LogFile { LogPath = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N") + ".log") };
            log.Write("one");
            log.Write("two");
            // Each Write adds one line, in call order.
            Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(log.LogPath));
            MemoryTarget logged = new MemoryTarget { Layout = "${level}|${logger}|${message}" };
            // Replaces the global NLog configuration with the memory target at Info and above, so
            // the Error call is kept.
            SimpleConfigurator.ConfigureForTargetLogging(logged, LogLevel.Info);
            LogUtility.Error("logged, not thrown", "GalneRia");
            // The layout gives level, logger name and message; the second argument of
            // LogUtility.Error becomes the logger name.
            Assert.Contains("Error|GalneRia|logged, not thrown", logged.Logs);
        }
    }
}
