/*
 * Each test writes a config file with TestConfig.Write, points ServerConfiguration at it with
 * SetPath, then reads or updates items through that static class. The shared collection keeps
 * these tests from running in parallel with other tests that switch the same static path.
 */
using System.Collections.ObjectModel;
using System.IO;
using GalneRia.Common;
using Xunit;

namespace GalneRiaTests
{
    [Collection("ServerConfiguration")]
    public class ConfigurationTests
    {
        [Fact]
        public void ReadsItemsAndCollectionsFromConfigFile()
        {
            string config = TestConfig.Write("<Address>http://127.0.0.1:8080/</Address><Hosts><Host>abc</Host><Host>de</Host></Hosts>");
            ServerConfiguration.SetPath(config);

            Assert.Equal("http://127.0.0.1:8080/", ServerConfiguration.GetItem("Address"));
            // A missing item gives an empty string and a missing collection an empty collection,
            // not null or an exception.
            Assert.Equal("", ServerConfiguration.GetItem("Missing"));
            Assert.Equal(new[] { "abc", "de" }, ServerConfiguration.GetItemCollection("Hosts"));
            Assert.Empty(ServerConfiguration.GetItemCollection("Missing"));
            File.Delete(config);
        }

        [Fact]
        public void CollectionOfRepeatedElementsIsReplacedAndReadBackWhole()
        {
            string config = TestConfig.Write("<Hostname>h</Hostname><Host>abc</Host><Host>de</Host><Empty></Empty>");
            ServerConfiguration.SetPath(config);

            Assert.Equal(new[] { "abc", "de" }, ServerConfiguration.GetItemCollection("Host"));
            // Setting a collection replaces all the repeated Host elements; the values with an
            // ampersand and angle brackets must be escaped on write to read back unchanged.
            Assert.True(ServerConfiguration.SetItem("Host", new Collection<string> { "x", "y&z", "w" }));
            // An element with no content can take a one-item collection.
            Assert.True(ServerConfiguration.SetItem("Empty", new Collection<string> { "e" }));
            // A name not yet in the file is added as a new item.
            Assert.True(ServerConfiguration.SetItem("Url", "http://127.0.0.1/?a=1&b=<2>"));
            Assert.Equal(new[] { "x", "y&z", "w" }, ServerConfiguration.GetItemCollection("Host"));
            Assert.Equal(new[] { "e" }, ServerConfiguration.GetItemCollection("Empty"));
            // Hostname shares the Host prefix yet keeps its value, so replacement matches whole
            // element names.
            Assert.Equal("h", ServerConfiguration.GetItem("Hostname"));
            Assert.Equal("http://127.0.0.1/?a=1&b=<2>", ServerConfiguration.GetItem("Url"));
            File.Delete(config);
        }

        [Fact]
        public void DeclaredSectionWithNoElementGivesEmpty()
        {
            // The WebProxy section that HttpManage reads is declared in the file but not written.
            string config = TestConfig.Write("");
            ServerConfiguration.SetPath(config);

            Assert.Equal("", ServerConfiguration.GetItem("WebProxy", "Address"));
            File.Delete(config);
        }
    }
}
