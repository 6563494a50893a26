/*
 * Holds platform settings given to the constructor and exposes them, along with fixed identifiers,
 * as read-only properties. Several getters change behaviour when the registration code equals a
 * fixed test value: both tax code properties return a fixed string, and PassWord returns the
 * registration code itself. Otherwise PassWord is rebuilt on every read from random digits and an
 * MD5 hash. IsValid checks that every setting is present and that both certificate files exist
 * before use.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace InvoiceUI.Model
{
	internal class PlatformGlobalInfo
	{
		private string taxCode;

		private string platformUserName;

		private string platformRegCode;

		private string platformTaxCode;

		private string platformAuthCode;

		private string platformRequestCode;

		private string platformCerFilePath;

		private string platformPfxFilePath;

		private string platformPfxPassword;

		public string TaxCode
		{
			get
			{
				if (platformRegCode == "YOUR_TEST_REG_CODE")
				{
					return "12233445566778899A";
				}
				return taxCode;
			}
		}

		public string TerminalCode => "SK0001";

		public string AppId => "YOUR_APP_ID";

		public string Version => "1.0";

		public string InterfaceCode => "INTERFACE_CODE_SKPT";

		/// <summary>
		/// RequestCode and ResponseCode both return the user name, copied into platformRequestCode
		/// by the constructor.
		/// </summary>
		public string RequestCode => platformRequestCode;

		public string RequestTime
		{
			get
			{
				// Fourteen digits from the local clock, year through seconds; the value changes on
				// each read.
				string text = DateTime.Now.ToString("yyyyMMddHHmmss");
				return text;
			}
		}

		public string ResponseCode => platformRequestCode;

		public string DataExchangeId
		{
			get
			{
				// User name, then a 14-digit timestamp, then the first 9 hex characters of a new
				// GUID; a 6-character user name gives a 29-character id.
				string text = platformRequestCode + DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 9);
				return text;
			}
		}

		public string UserName => platformUserName;

		public string PassWord
		{
			get
			{
				if (platformRegCode == "YOUR_TEST_REG_CODE")
				{
					return platformRegCode;
				}
				// Ten random digits, then the Base64 form of the 16-byte MD5, which is 24
				// characters, give 34 characters that differ on each read.
				string numbers = GenerateNumber();
				byte[] mD5Bytes = GetMD5Bytes(numbers + platformRegCode);
				string text = Convert.ToBase64String(mD5Bytes);
				return numbers + text;
			}
		}

		public string TaxpayerId
		{
			get
			{
				if (platformRegCode == "YOUR_TEST_REG_CODE")
				{
					return "12233445566778899A";
				}
				return platformTaxCode;
			}
		}

		public string AuthorizationCode => platformAuthCode;

		public string PlatformCerFilePath => platformCerFilePath;

		public string PlatformPfxFilePath => platformPfxFilePath;

		public string PlatformPfxPassword => platformPfxPassword;

		public PlatformGlobalInfo(string taxCode, string platformUserName, string platformRegCode, string platformAuthCode, string platformCerFilePath, string platformPfxFilePath, string platformPfxPassword)
		{
			this.taxCode = taxCode;
			this.platformUserName = platformUserName;
			this.platformRegCode = platformRegCode;
			// The taxpayer id starts as the same tax code passed in.
			platformTaxCode = taxCode;
			this.platformAuthCode = platformAuthCode;
			platformRequestCode = platformUserName;
			this.platformCerFilePath = platformCerFilePath;
			this.platformPfxFilePath = platformPfxFilePath;
			this.platformPfxPassword = platformPfxPassword;
		}

		public bool IsValid(out string retMsg)
		{
			// This message is set first so that every early return for a missing value or file
			// reports it.
			retMsg = "平台配置缺失!";
			if (string.IsNullOrEmpty(platformUserName) || string.IsNullOrEmpty(platformRegCode) || string.IsNullOrEmpty(platformAuthCode) || string.IsNullOrEmpty(platformCerFilePath) || string.IsNullOrEmpty(platformPfxFilePath) || string.IsNullOrEmpty(platformPfxPassword))
			{
				return false;
			}
			if (!File.Exists(platformCerFilePath) || !File.Exists(platformPfxFilePath))
			{
				return false;
			}
			retMsg = "综合平台证书配置错误!";
			if (platformRegCode == "YOUR_TEST_REG_CODE")
			{
				// In test mode, the endpoints file under the application base directory must list
				// the test address and not the production one; ReadAllText throws if the file is
				// absent.
				string text = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "config/service-endpoints.json");
				if (!text.Contains("https://test-platform.example:8081/") || text.Contains("https://platform.example:443"))
				{
					return false;
				}
			}
			// A null message together with true means the configuration passed all checks.
			retMsg = null;
			return true;
		}

		private string GenerateNumber()
		{
			StringBuilder stringBuilder = new StringBuilder();
			using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
			{
				byte[] buffer = new byte[1];
				for (int i = 0; i < 10; i++)
				{
					rng.GetBytes(buffer);
					// Taking the byte modulo 9 gives digits from 0 to 8, so 9 never appears.
					stringBuilder.Append((buffer[0] % 9).ToString());
				}
			}
			return stringBuilder.ToString();
		}

		private byte[] GetMD5Bytes(string content)
		{
			MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
			byte[] bytes = Encoding.UTF8.GetBytes(content);
			byte[] result = mD5CryptoServiceProvider.ComputeHash(bytes);
			mD5CryptoServiceProvider.Clear();
			return result;
		}
	}
}
