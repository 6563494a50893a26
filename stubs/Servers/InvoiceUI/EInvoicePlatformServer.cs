// Stand-in for the e-invoice SOAP platform of 003_InvoiceUI (operation eiInterface, namespace
// http://ws.alritec.com; InvoiceUI's endpoint is set in InvoiceUI.exe.config). It binds to 127.0.0.1
// on the port it is given, holding the platform's key (a .pfx) and the enterprise's certificate (.cer).
// It takes the <interface> request XML, opens <content> (Base64 of PKCS#7 enveloped to the platform),
// parses the invoice XML and answers <content> = Base64(GZip(PKCS#7 to the enterprise of
// "<invoice>Base64(document)</invoice><URL>url</URL>")); the document is a one-page PDF naming the
// invoice. An invoice XML that does not parse, whose goods count differs from head:SL or whose unit
// price is no number, or a header password (10 digits + Base64(MD5(digits + registration code))) that
// does not match the registration code it is given, is answered with <Base64Content> "9999发票就绪:"
// + the reason.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Globalization;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Stubs.Servers
{
    public static class EInvoicePlatformServer
    {
        /// <summary>Servers.exe EInvoicePlatformServer port platform.pfx pfx-password enterprise.cer registration-code: serves until the process ends.</summary>
        public static int Run(string[] args)
        {
            if (args.Length < 5)
            {
                Console.Error.WriteLine("usage: Servers.exe EInvoicePlatformServer <port> <platform.pfx> <pfx password> <enterprise.cer> <registration code>");
                return 2;
            }
            Start(int.Parse(args[0]), new X509Certificate2(args[1], args[2], X509KeyStorageFlags.Exportable), new X509Certificate2(args[3]), args[4], Console.WriteLine);
            Console.WriteLine("e-invoice platform on http://127.0.0.1:" + args[0] + "/EInvWebService");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts serving on 127.0.0.1:port in the background; each invoice XML received is printed.</summary>
        public static HttpListener Start(int port, X509Certificate2 platformKey, X509Certificate2 enterpriseCert, string regCode, Action<string> print)
        {
            return HttpStandIn.Serve(port, context =>
            {
                try
                {
                    Answer(context, port, platformKey, enterpriseCert, regCode, print);
                }
                catch (Exception e)
                {
                    print("ERROR " + e.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            });
        }

        private static void Answer(HttpListenerContext context, int port, X509Certificate2 platformKey, X509Certificate2 enterpriseCert, string regCode, Action<string> print)
        {
            XDocument soap = XDocument.Load(context.Request.InputStream);
            XDocument request = XDocument.Parse(soap.Descendants().First(e => e.Name.LocalName == "requestDownLoadXML").Value);
            EnvelopedCms envelope = new EnvelopedCms();
            envelope.Decode(Convert.FromBase64String(request.Descendants().First(e => e.Name.LocalName == "content").Value));
            envelope.Decrypt(new X509Certificate2Collection(platformKey));
            string invoiceXml = Encoding.UTF8.GetString(envelope.ContentInfo.Content);
            print(invoiceXml);

            string data;
            try
            {
                string password = request.Descendants().First(e => e.Name.LocalName == "passWard").Value;
                if (password.Length < 10 || password.Substring(10) != Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password.Substring(0, 10) + regCode))))
                {
                    throw new XmlException("平台用户认证失败");
                }
                XDocument invoice = XDocument.Parse(invoiceXml);
                Func<string, string> field = name => invoice.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).FirstOrDefault();
                int goods = invoice.Descendants().Count(e => e.Name.LocalName == "GOODS_DETAIL");
                if (field("SL") != goods.ToString())
                {
                    throw new XmlException("商品明细行数" + goods + "与head:SL不符");
                }
                decimal price;
                if (invoice.Descendants().Any(e => e.Name.LocalName == "dj" && e.Value != string.Empty && !decimal.TryParse(e.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out price)))
                {
                    throw new XmlException("单价不是数字");
                }
                string name = field("fplxdm") + "_" + field("fpqqlsh");
                string document = "%PDF-1.4\n1 0 obj<</Type/Catalog>>endobj\n% " + field("taxpayerId") + " " + name + " " + field("jshj") + " " + field("SLVBS") + " " + field("YHSM") + "\n%%EOF\n";
                string result = "<invoice>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(document)) + "</invoice><URL>http://127.0.0.1:" + port + "/invoice/" + name + ".pdf</URL>";
                EnvelopedCms reply = new EnvelopedCms(new ContentInfo(Encoding.UTF8.GetBytes(result)));
                reply.Encrypt(new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, enterpriseCert));
                MemoryStream zipped = new MemoryStream();
                using (GZipStream zip = new GZipStream(zipped, CompressionMode.Compress))
                {
                    byte[] encrypted = reply.Encode();
                    zip.Write(encrypted, 0, encrypted.Length);
                }
                data = "<returnStateInfo><returnCode>0000</returnCode><returnMessage></returnMessage></returnStateInfo><Data><content>" + Convert.ToBase64String(zipped.ToArray()) + "</content></Data>";
            }
            catch (XmlException e)
            {
                data = "<returnStateInfo><returnCode>9999</returnCode><returnMessage></returnMessage></returnStateInfo><Data><Base64Content>" + Convert.ToBase64String(Encoding.UTF8.GetBytes("9999发票就绪:" + e.Message)) + "</Base64Content></Data>";
            }
            string answer = "<?xml version='1.0' encoding='utf-8'?><interface xmlns=\"http://www.chinatax.gov.cn/eis/service/\">" + data + "</interface>";
            byte[] bytes = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><eiInterfaceResponse xmlns=\"http://ws.alritec.com\"><return>" + SecurityElement.Escape(answer) + "</return></eiInterfaceResponse></s:Body></s:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
