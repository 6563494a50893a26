using System;
using System.IO;
using System.Net;
using System.Text;

namespace PostDataToFinancialManagement
{
    /// <summary>
    /// Client of the financing servlet: posts the comma-joined user data that the desktop and
    /// template pages build, and hands back the servlet's JSON answer.
    /// </summary>
    public static class MicroTaxCommunicateWithFinancialManagement
    {
        /// <summary>
        /// POSTs data (UTF-8) to url. True with the answer in response when the servlet answers
        /// 200; false with the reason in error otherwise.
        /// </summary>
        public static bool CommunicateWithServeLet(string url, string data, ref string response, ref string error)
        {
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "text/plain; charset=UTF-8";
                request.Timeout = 30000;
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (HttpWebResponse answer = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(answer.GetResponseStream(), Encoding.UTF8))
                {
                    response = reader.ReadToEnd();
                }
                return true;
            }
            catch (WebException ex)
            {
                HttpWebResponse failed = ex.Response as HttpWebResponse;
                error = failed != null ? (int)failed.StatusCode + " " + failed.StatusDescription : ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
