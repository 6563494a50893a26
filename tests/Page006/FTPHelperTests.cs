using System;
using System.IO;
using System.Linq;
using DRASATRA.Client.Page.Common;
using Xunit;

namespace Tests.Page006
{
    /// <summary>
    /// 006's FTPHelper against the FTP server on 127.0.0.1:2121 that .ci/run starts.
    /// </summary>
    public class FTPHelperTests
    {
        const string Host = "ftp://127.0.0.1:2121";

        [Fact]
        public void UploadListDownload()
        {
            string name = "p006_" + Guid.NewGuid().ToString("N") + ".txt";
            string local = Path.GetTempFileName();
            File.WriteAllText(local, "006 ftp round trip");
            FTPHelper ftp = new FTPHelper(Host, "enterprise", "enterprise");

            Assert.Equal("1", ftp.UploadFile(name, local));
            Assert.Contains(name, ftp.DirectoryListSimple(""));
            Assert.Equal(18L, FTPHelper.GetFtpFileSize(Host + "/" + name));
            Assert.Equal("18", ftp.GetFileSize(name));
            Assert.True(Math.Abs((DateTime.Parse(ftp.GetFileCreatedDateTime(name)) - DateTime.Now).TotalHours) < 24);

            string back = Path.GetTempFileName();
            Assert.Equal("1", ftp.DownloadFile("ftp://enterprise:enterprise@127.0.0.1:2121/" + name, back));
            Assert.Equal("006 ftp round trip", File.ReadAllText(back));
            Assert.Equal("1", ftp.Delete(name));
        }

        [Fact]
        public void MissingFileIsNotReportedAsSuccess()
        {
            FTPHelper ftp = new FTPHelper(Host, "enterprise", "enterprise");
            Assert.NotEqual("1", ftp.DownloadFile("ftp://enterprise:enterprise@127.0.0.1:2121/p006_missing.txt", Path.GetTempFileName()));
            Assert.NotEqual("1", ftp.UploadFile("p006_up.txt", "/nonexistent/p006.txt"));
            Assert.Null(ftp.DirectoryListSimple("p006_no_such_dir/"));
            Assert.Null(ftp.DirectoryListDetailed("p006_no_such_dir/"));
        }
    }
}
