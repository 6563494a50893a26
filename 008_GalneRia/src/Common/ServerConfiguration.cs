/*
 * Reads and writes named values in custom sections of a .NET configuration file by editing each
 * section's raw XML as text or through XmlDocument. The full overloads open a fresh Configuration
 * rather than keeping one: the web application's root config when Path is empty, otherwise the
 * file Path names, so Path must be set before any call meant for a mapped file. The setters first
 * create a missing section group, then a missing DefaultSection, saving and calling themselves
 * again after each step, and then replace or append <name> elements and save. The getters find the
 * section by a "group/section" path and return the first value or the values of that name. The
 * shorter overloads fill in "Alritec.Fwkpt" and "Configurations", and ConfigurationException or
 * NullReferenceException is logged through LogUtility and turned into false or an empty result.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Text;
using System.Web.Configuration;
using System.Xml;

#endregion

namespace GalneRia.Common
{
    /// <summary>
    /// Holds no state but Path, which the full overloads read when they open the file, so a change
    /// to Path takes effect from the next call on.
    /// </summary>
    public static class ServerConfiguration
    {
        /// <summary>
        /// Starts Path empty, so until it is set the methods open the web application's root
        /// configuration through WebConfigurationManager.
        /// </summary>
        static ServerConfiguration()
        {
            Path = "";
        }

        /// <summary>
        /// 配置文件路径
        /// <remarks>如果此项目不是主项目且未初始化此项时，须明确初始化本项，以确保在本项目中用到的配置项为需要值。</remarks>
        /// </summary>
        public static string Path { get; set; }


        /// <summary>
        /// 设置配置文件路径
        /// </summary>
        /// <param name="path"></param>
        public static void SetPath(string path)
        {
            // Same as assigning Path directly; nothing caches an opened configuration, so the new
            // file is used by the next call.
            Path = path;
        }

        /// <summary>
        /// Stores one text value as the element &lt;name&gt; inside sectionGroup/section, creating
        /// the group and the section when they are missing; returns false only when one of the two
        /// caught exception types is logged.
        /// </summary>
        public static bool SetItem(string sectionGroup, string section, string name, string value)
        {
            // An empty Path maps to the application root (~/) web config; otherwise the named file
            // is opened as a mapped exe config with no user level.
            System.Configuration.Configuration rootWebConfig = string.IsNullOrEmpty(Path) ? WebConfigurationManager.OpenWebConfiguration("~/") : ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path }, ConfigurationUserLevel.None);
            try
            {
                ConfigurationSectionGroup alritecSectionGroup = rootWebConfig.GetSectionGroup(sectionGroup);
                // A missing group is added empty and saved first; the nested call then opens the
                // saved file again and goes on to the section step. This call returns true
                // whatever the nested call returns.
                if (alritecSectionGroup == null)
                {
                    ConfigurationSectionGroupCollection sectionGroups = rootWebConfig.SectionGroups;
                    ConfigurationSectionGroup configurationSectionGroup = new ConfigurationSectionGroup();
                    sectionGroups.Add(sectionGroup, configurationSectionGroup);
                    rootWebConfig.Save();
                    SetItem(sectionGroup, section, name, value);
                    return true;
                }

                ConfigurationSection sectionGroupSection = alritecSectionGroup.Sections[section];
                // A missing section is added as a DefaultSection, saved, fetched back from the
                // group and given an empty root element with xmlns="" before a second save, so the
                // nested call finds raw XML it can search and extend.
                if (sectionGroupSection == null)
                {
                    ConfigurationSectionCollection alritecSectionGroupSection = alritecSectionGroup.Sections;
                    DefaultSection defaultSection = new DefaultSection();
                    alritecSectionGroupSection.Add(section, defaultSection);
                    rootWebConfig.Save();
                    defaultSection = (DefaultSection)alritecSectionGroup.Sections[section];
                    string setRawXml = "<" + section + " xmlns=\"\">" + "</" + section + ">";
                    defaultSection.SectionInformation.SetRawXml(setRawXml);
                    rootWebConfig.Save();

                    SetItem(sectionGroup, section, name, value);
                    return true;
                }

                string getRawXml = sectionGroupSection.SectionInformation.GetRawXml(); //<name>value</name>
                string tag = "<" + name + ">";
                // string.Contains compares case-sensitively, while the node match below ignores
                // case, so this branch is taken only when the exact opening tag <name> is present.
                if (getRawXml.Contains(tag))
                {
                    string setRawXml = string.Empty;

                    TextWriter xmlWriter = new StringWriter(CultureInfo.CurrentCulture);
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(getRawXml);
                    // FirstChild is taken as the section element; its children are changed only
                    // when its name equals section, ignoring case.
                    XmlNode rootNode = xmlDocument.FirstChild;

                    if (string.Compare(rootNode.Name, section, true, CultureInfo.CurrentCulture) == 0)
                    {
                        foreach (XmlNode node in rootNode.ChildNodes)
                        {
                            // Every non-comment child with that name is updated, not just the
                            // first, so duplicate elements all get the same value. Setting
                            // InnerText leaves the escaping of the value to XmlDocument when it is
                            // written out.
                            if (node.NodeType != XmlNodeType.Comment && string.Compare(node.Name, name, true, CultureInfo.CurrentCulture) == 0)
                            {
                                node.InnerText = value;
                            }
                        }
                    }

                    // InnerXml of the document is the markup of the section element with its
                    // updated children, and it becomes the new raw XML.
                    setRawXml = xmlDocument.InnerXml;
                    xmlDocument.Save(xmlWriter);

                    sectionGroupSection.SectionInformation.SetRawXml(setRawXml);
                    rootWebConfig.Save();

                    return true;
                }

                // The value is escaped, so characters such as < and & keep the section well formed.
                string addTag = "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
                // The insert point is two characters before the last occurrence of the section
                // name, which is the '<' of the closing tag. For "<Cfg></Cfg>" with name k and
                // value v, the last "Cfg" starts at 7, and 7 - 2 = 5 gives "<Cfg><k>v</k></Cfg>".
                getRawXml = getRawXml.Insert(getRawXml.LastIndexOf(section, StringComparison.CurrentCulture) - 2, addTag);
                sectionGroupSection.SectionInformation.SetRawXml(getRawXml);
                rootWebConfig.Save();

                return true;
            }
            catch (ConfigurationException e)
            {
                // The source and message are logged under a label, and the caller gets false in
                // place of the exception; other exception types are not caught here.
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "配置尚未初始化");

                return false;
            }
            catch (NullReferenceException e)
            {
                // A section that is declared but has no element in the file gives null raw XML, so
                // the Contains call throws and the call ends here with false.
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "未读取到任何配置信息");

                return false;
            }
        }

        public static bool SetItem(string section, string name, string value)
        {
            // Default group is "Alritec.Fwkpt".
            return SetItem("Alritec.Fwkpt", section, name, value);
        }

        /// <summary>
        /// Uses the default group and the Configurations section, the same pair that GetItem(name)
        /// reads.
        /// </summary>
        public static bool SetItem(string name, string value)
        {
            return SetItem("Alritec.Fwkpt", "Configurations", name, value);
        }

        /// <summary>
        /// Collection form: each string is stored as its own &lt;name&gt; element, in the order of
        /// the collection.
        /// </summary>
        public static bool SetItem(string sectionGroup, string section, string name, Collection<string> value)
        {
            System.Configuration.Configuration rootWebConfig = string.IsNullOrEmpty(Path) ? WebConfigurationManager.OpenWebConfiguration("~/") : ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path }, ConfigurationUserLevel.None);
            try
            {
                ConfigurationSectionGroup sectionGroups = rootWebConfig.GetSectionGroup(sectionGroup);
                // The group and the section are created as in the single-value overload, each step
                // followed by a save and a nested call whose result is not returned.
                if (sectionGroups == null)
                {
                    ConfigurationSectionGroupCollection configurationSectionGroup = rootWebConfig.SectionGroups;
                    ConfigurationSectionGroup configurationSectionGroup1 = new ConfigurationSectionGroup();
                    configurationSectionGroup.Add(sectionGroup, configurationSectionGroup1);
                    rootWebConfig.Save();

                    SetItem(sectionGroup, section, name, value);
                    return true;
                }

                ConfigurationSection sectionGroupSection = sectionGroups.Sections[section];
                if (sectionGroupSection == null)
                {
                    ConfigurationSectionCollection configurationSectionCollection = sectionGroups.Sections;
                    DefaultSection defaultSection = new DefaultSection();
                    configurationSectionCollection.Add(section, defaultSection);
                    rootWebConfig.Save();
                    defaultSection = (DefaultSection)sectionGroups.Sections[section];
                    string setRawXml = "<" + section + " xmlns=\"\">" + "</" + section + ">";
                    defaultSection.SectionInformation.SetRawXml(setRawXml);
                    rootWebConfig.Save();

                    SetItem(sectionGroup, section, name, value);
                    return true;
                }

                string getRawXml = sectionGroupSection.SectionInformation.GetRawXml(); //<name>value</name>
                string tag = "<" + name + ">";
                // Only an opening tag written exactly as <name> counts as existing, as in the
                // single-value overload.
                if (getRawXml.Contains(tag))
                {
                    #region xml文件中是否有name标签
                    int nameBegin = -1; //当前标签名开始位置
                    int nameEnd = -1; //当前标签名结束位置

                    string nameBody = string.Empty;
                    string setRawXml = string.Empty;

                    //获取当前标签名
                    nameBegin = getRawXml.IndexOf(tag, StringComparison.CurrentCulture);
                    // nameBegin is the '<' of the first opening tag and nameEnd is just past the
                    // '>' of the last closing tag, so the body spans every element of that name.
                    // For "<S><a>x</a><a>y</a></S>" with name "a": body = "<a>x</a><a>y</a>".
                    nameEnd = getRawXml.LastIndexOf("</" + name + ">", StringComparison.CurrentCulture) + name.Length + 3;
                    nameBody = getRawXml.Substring(nameBegin, nameEnd - nameBegin);

                    // Each value is escaped and wrapped in its own element, so a collection of two
                    // gives "<name>v1</name><name>v2</name>".
                    for (int i = 0; i < value.Count; i++)
                    {
                        setRawXml += "<" + name + ">" + SecurityElement.Escape(value[i]) + "</" + name + ">";
                    }
                    // The old elements are swapped for the rebuilt ones. An empty collection swaps
                    // them for nothing.
                    getRawXml = getRawXml.Remove(nameBegin, nameBody.Length).Insert(nameBegin, setRawXml);

                    sectionGroupSection.SectionInformation.SetRawXml(getRawXml);
                    rootWebConfig.Save();

                    return true;
                    #endregion
                }

                #region NEW
                // Same insert point as the single-value overload, the '<' of the section's closing
                // tag. An empty collection inserts nothing, but the section is still saved.
                string addTag = string.Empty;
                for (int i = 0; i < value.Count; i++)
                {
                    addTag += "<" + name + ">" + SecurityElement.Escape(value[i]) + "</" + name + ">";
                }
                getRawXml = getRawXml.Insert(getRawXml.LastIndexOf(section, StringComparison.CurrentCulture) - 2, addTag);
                sectionGroupSection.SectionInformation.SetRawXml(getRawXml);
                rootWebConfig.Save();

                return true;
                #endregion
            }
            catch (ConfigurationException e)
            {
                // Failures are handled as in the single-value overload: logged, then reported as
                // false.
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "配置尚未初始化");

                return false;
            }
            catch (NullReferenceException e)
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "未读取到任何配置信息");

                return false;
            }
        }

        public static bool SetItem(string section, string name, Collection<string> value)
        {
            return SetItem("Alritec.Fwkpt", section, name, value);
        }

        public static bool SetItem(string name, Collection<string> value)
        {
            return SetItem("Alritec.Fwkpt", "Configurations", name, value);
        }

        /// <summary>
        /// Reads from the default group and the Configurations section.
        /// </summary>
        public static string GetItem(string name)
        {
            return GetItem("Alritec.Fwkpt", "Configurations", name);
        }

        public static string GetItem(string section, string name)
        {
            return GetItem("Alritec.Fwkpt", section, name);
        }

        /// <summary>
        /// Returns the text of the first element called name in the section. It returns an empty
        /// string when name is empty, when the section is missing, or when no such element exists.
        /// </summary>
        public static string GetItem(string sectionGroup, string section, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            System.Configuration.Configuration rootWebConfig = string.IsNullOrEmpty(Path) ? WebConfigurationManager.OpenWebConfiguration("~/") : ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path }, ConfigurationUserLevel.None);
            string valueOfName = string.Empty;

            try
            {
                // GetSection takes a "group/section" path, so one call finds the section inside
                // its group.
                string tag = sectionGroup + "/" + section;
                ConfigurationSection configSection = rootWebConfig.GetSection(tag);

                if (configSection == null || configSection.SectionInformation == null)
                {
                    return string.Empty;
                }

                string getRawXml = configSection.SectionInformation.GetRawXml();
                // So does a section that is declared but has no element in the file.
                if (getRawXml == null)
                {
                    return string.Empty;
                }
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(getRawXml);
                // GetElementsByTagName matches the name case-sensitively at any depth, so a nested
                // element with that name also counts, and only the first match in document order
                // is read. InnerText turns escaped entities back into characters and joins all the
                // text beneath the element.
                XmlNodeList getName = xml.GetElementsByTagName(name);

                if (getName.Count > 0)
                {
                    valueOfName = getName[0].InnerText;
                }

                return valueOfName;
            }
            catch (ConfigurationException e)
            {
                // Logged errors become an empty string, the same result as a missing value, so a
                // caller cannot tell the two apart from the return.
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "配置尚未初始化");

                return "";
            }
            catch (NullReferenceException e)
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "未读取到任何配置信息");

                return "";
            }
        }

        public static Collection<string> GetItemCollection(string name)
        {
            return GetItemCollection("Alritec.Fwkpt", "Configurations", name);
        }

        public static Collection<string> GetItemCollection(string section, string name)
        {
            return GetItemCollection("Alritec.Fwkpt", section, name);
        }

        /// <summary>
        /// Returns the values stored under name as a new collection, in file order. The collection
        /// is empty when no &lt;name&gt; tag exists or when a caught exception occurs.
        /// </summary>
        public static Collection<string> GetItemCollection(string sectionGroup, string section, string name)
        {
            System.Configuration.Configuration rootWebConfig = string.IsNullOrEmpty(Path) ? WebConfigurationManager.OpenWebConfiguration("~/") : ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path }, ConfigurationUserLevel.None);
            Collection<string> valueOfName = new Collection<string>();

            try
            {
                int nameBegin = -1; //当前标签名开始位置
                int nameEnd = -1; //当前标签名结束位置

                //获取指定Section
                string tag = sectionGroup + "/" + section;
                // A missing section gives null here; the next line then throws
                // NullReferenceException, which the handler below logs and answers with an empty
                // collection.
                ConfigurationSection sectionGroupSection = rootWebConfig.GetSection(tag);

                string xmlValue = sectionGroupSection.SectionInformation.GetRawXml();
                if (!xmlValue.Contains("<" + name + ">"))
                {
                    valueOfName.Clear();
                    return valueOfName;
                }

                //获取当前标签名
                nameBegin = xmlValue.IndexOf("<" + name + ">", StringComparison.CurrentCulture) + name.Length + 2;
                // nameBegin was moved past "<name>" (name.Length + 2 characters) to the first
                // character of the content, and nameEnd is the next "</name>", so nameBody is the
                // content of the first such element.
                nameEnd = xmlValue.IndexOf("</" + name + ">", nameBegin, StringComparison.CurrentCulture);
                // If that content holds '<', the element wraps child elements and nameBody keeps
                // them. For "<a><v>1</v><v>2</v></a>" the body is "<v>1</v><v>2</v>", and the loop
                // reads 1, then 2, and stops at the break. An empty "<a></a>" instead takes the
                // plain-value span "><" and yields one empty string.
                string nameBody = xmlValue.Substring(nameBegin, nameEnd - nameBegin);

                //确保无多标签，以免后续计算标签内容出错
                if (!nameBody.Contains("<"))
                {
                    // Text with no '<' is a plain value. The loop below reads the span from its
                    // '>' to the '<' of the last element of that name, one value per element.
                    nameBody = xmlValue.Substring(nameBegin - 1, xmlValue.LastIndexOf("</" + name + ">", StringComparison.CurrentCulture) - nameBegin + 2);
                }

                // Starting at -1 makes the first search begin at index 0. Each pass takes the text
                // from just after a '>' up to the next '<', then moves to the next '>' from there,
                // which skips the closing tag. Tracing ">x</a><a>y<": it reads 1..2 for x, moves
                // to 5, reads 9..10 for y, finds no '>' after 9, and the loop ends.
                nameBegin = -1;
                nameEnd = -1;
                //查询标签名中的关键字
                do
                {
                    //标签名起始位置未找到
                    if (nameBody.IndexOf('>', nameBegin + 1) == -1)
                    {
                        // Reached when no further '>' exists, which is how the nested-element form
                        // ends.
                        break;
                    }

                    //已找到起始位置
                    nameBegin = nameBody.IndexOf('>', nameBegin + 1) + 1;

                    //查询结束位置
                    nameEnd = nameBody.IndexOf('<', nameBegin);

                    //获取标签名的值
                    valueOfName.Add(WebUtility.HtmlDecode(nameBody.Substring(nameBegin, nameEnd - nameBegin)));

                    // In the plain form, the search from the start of the last value finds no '>',
                    // so nameBegin becomes -1 and the loop ends.
                    nameBegin = nameBody.IndexOf('>', nameBegin);

                } while (nameBegin > 0);

                // Each value was passed through WebUtility.HtmlDecode, which turns entity
                // references such as &lt; and &amp;, as written by the setters' escaping, back
                // into characters.
                return valueOfName;
            }
            catch (ConfigurationException e)
            {
                // Both caught exception types can only arise before any value is added, so the
                // caller gets an empty collection.
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "配置尚未初始化");

                return valueOfName;
            }
            catch (NullReferenceException e)
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendFormat("source:{0}\nmessage:{1}", e.Source, e.Message);
                LogUtility.Error(strBuilder.ToString(), "未读取到任何配置信息");

                return valueOfName;
            }
        }
    }
}
