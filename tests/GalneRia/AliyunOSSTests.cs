/*
 * Runs AliyunOSS against a temp folder given as the endpoint, with the bucket folder made
 * beforehand, and checks a put, a get and a delete of one object.
 */
using System;
using System.IO;
using System.Text;
using GalneRia.Common;
using GalneRia.Common.Framework;
using Xunit;

namespace GalneRiaTests
{
    public class AliyunOSSTests
    {
        [Fact]
        public void PutsGetsAndDeletesObjects()
        {
            string endpoint = Path.Combine(Path.GetTempPath(), "galneria-oss-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(endpoint, "invoices"));
            using (AliyunOSS oss = new AliyunOSS())
            {
                oss.Initialize("id", "key", endpoint, "invoices");
                oss.PutObject(@"img\2\a.jpg", Encoding.UTF8.GetBytes("picture"));

                byte[] back;
                // The key was stored with backslashes and is read with slashes, so both separators
                // name the same object; 0 is the success code.
                Assert.Equal(0, oss.GetObject("img/2/a.jpg", out back));
                Assert.Equal("picture", Encoding.UTF8.GetString(back));

                Assert.Equal(0, oss.DeleteObject(@"img\2\a.jpg"));
                // After deletion a read throws AlritecException instead of returning a code.
                Assert.Throws<AlritecException>(() => oss.GetObject("img/2/a.jpg", out back));
            }
        }
    }
}
