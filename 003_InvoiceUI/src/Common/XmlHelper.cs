/*
 * Deserializes an XML string into T with XmlSerializer; any exception, including malformed XML,
 * yields default(T), which is null for reference types.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace InvoiceUI.Common
{
	internal class XmlHelper
	{
		private static XmlHelper instance = new XmlHelper();

		public static XmlHelper Instance => instance;

		public T Deserialize<T>(string xml)
		{
			try
			{
				using (StringReader stringReader = new StringReader(xml))
				{
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
					return (T)xmlSerializer.Deserialize(stringReader);
				}
			}
			catch (Exception)
			{
				return default(T);
			}
		}
	}
}
