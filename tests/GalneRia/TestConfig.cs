using System;
using System.Configuration;
using System.IO;
using System.Xml;

namespace GalneRiaTests
{
    /// <summary>
    /// Section handler that keeps the section's raw XML. ServerConfiguration reads sections through
    /// SectionInformation.GetRawXml, which Mono leaves null for DefaultSection (.NET fills it).
    /// It writes back the raw XML that SetRawXml set; Mono saves a section only once one of its
    /// properties was set, so reading sets "read".
    /// </summary>
    public class RawXmlSection : ConfigurationSection
    {
        [ConfigurationProperty("read")]
        public bool Read { get { return (bool)this["read"]; } }

        protected override void DeserializeSection(XmlReader reader)
        {
            reader.MoveToContent();
            SectionInformation.SetRawXml(reader.ReadOuterXml());
            this["read"] = true;
        }

        protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
        {
            return SectionInformation.GetRawXml();
        }
    }

    /// <summary>
    /// Writes a .NET config file with the Alritec.Fwkpt/Configurations section that
    /// ServerConfiguration and BaseData read.
    /// </summary>
    static class TestConfig
    {
        public static string Write(string items)
        {
            string path = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(path, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <sectionGroup name=""Alritec.Fwkpt"">
      <section name=""Configurations"" type=""GalneRiaTests.RawXmlSection, Tests"" />
      <section name=""WebProxy"" type=""GalneRiaTests.RawXmlSection, Tests"" />
    </sectionGroup>
  </configSections>
  <Alritec.Fwkpt>
    <Configurations>" + items + @"</Configurations>
  </Alritec.Fwkpt>
</configuration>");
            return path;
        }
    }
}
