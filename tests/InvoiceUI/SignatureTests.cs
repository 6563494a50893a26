/*
 * Runs the issue, sign and backup path for XML invoices against an e-invoice platform HTTP server
 * that is started once for the test class. SigningPlatform makes two self-signed RSA certificates,
 * writes a free local port into the WCF client endpoint in the test config, and starts the server
 * with the platform's key pair, the enterprise's public certificate and the one registration code
 * it accepts. Each test hands an invoice to SigningRunner, which uses the shared GoldTaxBLL,
 * SignatureBLL and InvoiceBackupBLL singletons in the order MainWindow would, then reads the
 * backup back. The tests differ only in amount, notes and registration code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Configuration;
using System.Text;
using InvoiceUI.BLL;
using InvoiceUI.Common;
using InvoiceUI.ENUM;
using InvoiceUI.Model;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Stubs.Servers;
using Xunit;

namespace Tests.InvoiceUITests
{
    // The platform stand-in and its certificates, made once for the class: the client keeps its
    // connection to the endpoint between calls.
    public class SigningPlatform : IDisposable
    {
        /// <summary>
        /// Public so the test class can find the certificate files; it ends in a separator so names
        /// can be appended directly.
        /// </summary>
        public readonly string dir = Path.Combine(Path.GetTempPath(), "invoiceui-sign-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly HttpListener platform;

        public SigningPlatform()
        {
            Directory.CreateDirectory(dir);
            // The two certificates get different serial numbers; each is written both as a .cer
            // holding only the public certificate and as a password-protected .pfx holding the
            // private key too.
            MakeCertificate("platform", 1);
            MakeCertificate("enterprise", 2);
            // Port 0 gives a free port, which is released before the server binds it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // EInvWebServiceClient takes its endpoint from the tests' App.config: the stand-in's port,
            // saved to the file and read again, as .NET Framework's sections are read-only; Mono reads
            // no section again, but lets its own be written.
            Uri address = new Uri("http://127.0.0.1:" + port + "/EInvWebService");
            // Opens the running test's own config file for writing; after Save and RefreshSection,
            // a later read of the section returns the new address.
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            ((ClientSection)config.GetSection("system.serviceModel/client")).Endpoints[0].Address = address;
            config.Save();
            ConfigurationManager.RefreshSection("system.serviceModel/client");
            ChannelEndpointElement endpoint = ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints[0];
            // When the loaded section is writable, the address is also set in memory, so either
            // route leads the client to the same port.
            if (!endpoint.IsReadOnly())
            {
                endpoint.Address = address;
            }
            // The platform certificate is loaded with its private key and as exportable, and the
            // enterprise one as a public certificate only; the server accepts "REG-1" and discards
            // its log lines.
            platform = EInvoicePlatformServer.Start(port, new X509Certificate2(dir + "platform.pfx", "pfx-pw", X509KeyStorageFlags.Exportable), new X509Certificate2(dir + "enterprise.cer"), "REG-1", s => { });
        }

        public void Dispose()
        {
            // Stops the server before the certificate files it loaded are deleted.
            platform.Stop();
            Directory.Delete(dir, true);
        }

        private void MakeCertificate(string name, int serial)
        {
            SecureRandom random = new SecureRandom();
            RsaKeyPairGenerator keys = new RsaKeyPairGenerator();
            // 1024-bit keys keep generation quick; issuer and subject carry the same name, so each
            // certificate is self-signed with its own key.
            keys.Init(new KeyGenerationParameters(random, 1024));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(serial));
            generator.SetIssuerDN(new Org.BouncyCastle.Asn1.X509.X509Name("CN=" + name));
            generator.SetSubjectDN(new Org.BouncyCastle.Asn1.X509.X509Name("CN=" + name));
            // Validity begins a day earlier, so small clock differences do not make a new
            // certificate not yet valid.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(30));
            generator.SetPublicKey(pair.Public);
            Org.BouncyCastle.X509.X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random));
            File.WriteAllBytes(dir + name + ".cer", certificate.GetEncoded());
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            // Stores the private key with its certificate under the given name, protected by the
            // same password that the server and the runner use to open it.
            store.SetKeyEntry(name, new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(certificate) });
            using (FileStream pfx = File.Create(dir + name + ".pfx"))
            {
                store.Save(pfx, "pfx-pw".ToCharArray(), random);
            }
        }
    }

    // The issue button's path for an XML invoice: device issue, SignatureBLL against the e-invoice
    // platform stand-in, then the backup of the result. EInvWebServiceClient reads its endpoint from
    // the config: the tests' App.config holds InvoiceUI's, set to the stand-in's free port. The
    // certificates are made here.
    [Collection("InvoiceBackup")]
    public class SignatureTests : IClassFixture<SigningPlatform>
    {
        /// <summary>
        /// Directory holding the fixture's certificates; every test in the class shares it.
        /// </summary>
        private readonly string dir;

        public SignatureTests(SigningPlatform platform)
        {
            dir = platform.dir;
        }

        private InvoiceInfo Issue(InvoiceInfo invoice, string regCode)
        {
            // The invoice goes through the runner as JSON both ways. p holds, in
            // PlatformGlobalInfo's order, the tax code, user, registration code, a fourth string,
            // the platform certificate path, the enterprise .pfx path and its password.
            return JsonHelper.Instance.Deserialize<InvoiceInfo>(new SigningRunner().IssueSignAndBackup(JsonHelper.Instance.Serialize(invoice), new[] { "110101000000005", "user", regCode, "auth", dir + "platform.cer", dir + "enterprise.pfx", "pfx-pw" }));
        }

        private static InvoiceInfo Xml(string id, double amount, string notes)
        {
            // Kind 51 makes this an XML invoice; the single line carries a 13% tax rate and tax of
            // 13% of the amount.
            return new InvoiceInfo { ID = id, Kind = 51, PriceKind = 0, SellerName = "销方", ClientName = "购方 & 子", Notes = notes, InvoiceList = new List<InvoiceList> { new InvoiceList { GoodsName = "纸", FPHXZ = 0, Number = 0, Price = 5, Amount = amount, TaxRate = 13, TaxAmount = amount * 0.13 } } };
        }

        [Fact]
        public void IssuedXmlInvoiceIsSignedAndBackedUp()
        {
            InvoiceInfo signed = Issue(Xml("S1", 100, null), "REG-1");
            Assert.Equal((short)RESULT_STATUS.发票开具成功_有发票号码, signed.Status);
            // InvoiceFile is base64; decoded, it is a PDF that holds the tax code, typecode_number
            // and the total with tax, 113 (100 + 13).
            string document = Encoding.UTF8.GetString(Convert.FromBase64String(signed.InvoiceFile));
            Assert.StartsWith("%PDF", document);
            Assert.Contains("110101000000005 " + signed.TypeCode + "_" + signed.Number + " 113", document);
            Assert.EndsWith("/invoice/" + signed.TypeCode + "_" + signed.Number + ".pdf", signed.InvoiceURL);
            // The runner sets Info from the restored backup, so equality shows the backup kept the
            // signed file.
            Assert.Equal(signed.InvoiceFile, signed.Info);
        }

        [Fact]
        public void RedInvoiceNamesTheWholeOriginalCode()
        {
            // A negative amount gives a red invoice; its notes name the original number and code,
            // which the document is expected to carry after the -113 total.
            InvoiceInfo signed = Issue(Xml("S2", -100, "贵红字发票号码：12345678；发票代码：044031900111"), "REG-1");
            Assert.Equal((short)RESULT_STATUS.发票开具成功_有发票号码, signed.Status);
            Assert.Contains(" -113 12345678 044031900111", Encoding.UTF8.GetString(Convert.FromBase64String(signed.InvoiceFile)));
        }

        [Fact]
        public void PlatformRefusalGivesItsReason()
        {
            // REG-2 is not the code the server accepts: the invoice stays issued but unsent, and
            // Message holds the platform's reason.
            InvoiceInfo refused = Issue(Xml("S3", 100, null), "REG-2");
            Assert.Equal((short)RESULT_STATUS.发票开具成功_开票后未发送, refused.Status);
            Assert.Equal(4099, refused.Code);
            Assert.Equal("平台用户认证失败", refused.Message);
        }
    }

    // What MainWindow's issue button does for one invoice.
    public class SigningRunner
    {
        /// <summary>
        /// Each step depends on the one before: the card must be open before the check, and DiskNo
        /// is copied onto the invoice before issuing; the issued invoice is then signed, backed up
        /// under "TAXPAYER" and restored by its ID.
        /// </summary>
        public string IssueSignAndBackup(string json, string[] p)
        {
            InvoiceInfo invoice = JsonHelper.Instance.Deserialize<InvoiceInfo>(json);
            string msg;
            // OpenCard only succeeds when given the static password set here.
            TaxCardDevice.TaxCard.CertPassword = "dev-pw";
            GoldTaxBLL.Instance.OpenCard(p[0], 1, "dev-pw", out msg);
            GoldTaxBLL.Instance.InvoiceCheck(invoice);
            invoice.DiskNo = GoldTaxBLL.Instance.GetDiskNo();
            GoldTaxBLL.Instance.Invoice(invoice);
            SignatureBLL.Instance.Signature(new PlatformGlobalInfo(p[0], p[1], p[2], p[3], p[4], p[5], p[6]), invoice);
            InvoiceBackupBLL.Instance.BackupInvoiceInfo("TAXPAYER", invoice);
            // Looks the backup up by ID alone; every other filter is null.
            InvoiceInfo restored = InvoiceBackupBLL.Instance.RestoreInvoiceInfo("TAXPAYER", new InvoiceInfo { ID = invoice.ID }, null, null, null, null, null, null);
            // The restored file goes into Info, so the caller can compare it with the signed
            // InvoiceFile.
            invoice.Info = restored.InvoiceFile;
            return JsonHelper.Instance.Serialize(invoice);
        }
    }
}
