using InvoiceUI.Model;
using SocketUtils;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows;
using InvoiceUI.Common;
using System.IO;

namespace InvoiceUI.BLL
{
    /// <summary>
    /// Socket处理
    /// </summary>
    class SocketBLL
    {
        private static SocketBLL instance;

        /// <summary>
        /// Set by outside code; while it is null, OVER and START_REQ are received but not acted on.
        /// </summary>
        public MainWindow window;

        /// <summary>
        /// One connection is shared by every send, and received data comes back through
        /// ReceiveData.
        /// </summary>
        private RapidClient client;

        /// <summary>
        /// Last raw message handed to ReceiveData, of any kind; it stays null until the first one
        /// arrives.
        /// </summary>
        private byte[] bufferTemp;

        public static SocketBLL Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Because the connection is made here, the first access to SocketBLL blocks until
        /// connecting succeeds or the process exits.
        /// </summary>
        static SocketBLL()
        {
            instance = new SocketBLL();
        }

        public SocketBLL()
        {
            client = new RapidClient(IPAddress.Parse("127.0.0.1"), 9778);
            try
            {
                // ReceiveData is registered once as the receive callback for the whole session.
                client.Connection(ReceiveData, null);
            }
            catch (Exception e)
            {
                // Shows the error with " Server refused on " removed, then ends the process with
                // exit code 0.
                MessageBox.Show(e.Message.Replace(" Server refused on ", ""));
                Environment.Exit(0);
            }
        }
        /// <summary>
        /// 发送开票系统运行状态请求
        /// </summary>
        public void SendStatusRequest()
        {
            // Each status request gets a fresh GUID; CLOSED and RESEND reuse the ID the caller
            // passes.
            string requestId = Guid.NewGuid().ToString();
            Request request = new Request()
            {
                Role = "InvoiceUI",
                RequestId = requestId,
                Command = "STATUS",
                Data = null
            };
            string content = JsonHelper.Instance.Serialize(request);
            client.Send(Encoding.UTF8.GetBytes(content), null);
        }
        /// <summary>
        /// 发送结束Terminal请求
        /// </summary>
        public void SendClosedRequest(string requestId)
        {
            Request request = new Request()
            {
                Role = "InvoiceUI",
                RequestId = requestId,
                Command = "CLOSED",
                Data = null
            };
            string content = JsonHelper.Instance.Serialize(request);
            client.Send(Encoding.UTF8.GetBytes(content), null);
        }
        /// <summary>
        /// 发送继续接收响应
        /// </summary>
        public void SendResendResponse(string requestId)
        {
            // Sends the last received message back as Data. Calling this before anything has been
            // received throws, because GetString rejects a null array.
            Request request = new Request()
            {
                Role = "InvoiceUI",
                RequestId = requestId,
                Command = "RESEND",
                Data = Encoding.UTF8.GetString(bufferTemp)
            };
            string content = JsonHelper.Instance.Serialize(request);
            client.Send(Encoding.UTF8.GetBytes(content), null);
        }
        /// <summary>
        /// 返回Response
        /// </summary>
        private void SendBusinessResponse(string requestId, ResponseData responseData)
        {
            string original = JsonHelper.Instance.Serialize(responseData);
            // Only the ResponseData payload is encrypted, with the key-as-IV Encrypt pair; the
            // envelope carrying RequestId, Code 0 and an empty Message stays plain JSON.
            string data = DESEncrypt.Instance.Encrypt(original);
            Response response = new Response()
            {
                RequestId = requestId,
                Code = 0,
                Message = string.Empty,
                Data = data
            };
            string content = JsonHelper.Instance.Serialize(response);
            client.Send(Encoding.UTF8.GetBytes(content), null);
        }
        /// <summary>
        /// 发送申请开票或重新开票成功响应
        /// </summary>
        public void SendInvoiceResponse(string requestId, List<InvoiceInfo> lstInvoiceInfo)
        {
            List<ReturnInfo> lstReturnInfo = new List<ReturnInfo>();
            foreach (InvoiceInfo invoiceInfo in lstInvoiceInfo)
            {
                // A null Message becomes PARTIAL_SUCCESS for code 4011 and an empty string
                // otherwise; a Message that is set is sent unchanged.
                ReturnInfo returnInfo = new ReturnInfo()
                {
                    ID = invoiceInfo.ID,
                    Code = invoiceInfo.Code,
                    Message = invoiceInfo.Message == null ? (invoiceInfo.Code == 4011 ? PublicInfo.PARTIAL_SUCCESS : string.Empty) : invoiceInfo.Message,
                    TypeCode = invoiceInfo.TypeCode,
                    Number = invoiceInfo.Number,
                    Date = invoiceInfo.Date,
                    Info = invoiceInfo.Info,
                    InvoiceFile = invoiceInfo.InvoiceFile
                };
                lstReturnInfo.Add(returnInfo);
            }
            ResponseData responseData = new ResponseData()
            {
                ReturnInfo = lstReturnInfo
            };
            Instance.SendBusinessResponse(requestId, responseData);
        }
        /// <summary>
        /// 发送申请开票或重新开票成功响应
        /// </summary>
        public void SendInvoiceResponse(string requestId, InvoiceInfo invoiceInfo)
        {
            List<ReturnInfo> lstReturnInfo = new List<ReturnInfo>();
            // Unlike the list overload, a null Message becomes PARTIAL_SUCCESS whatever the code.
            ReturnInfo returnInfo = new ReturnInfo()
            {
                ID = invoiceInfo.ID,
                Code = invoiceInfo.Code,
                Message = invoiceInfo.Message == null ? PublicInfo.PARTIAL_SUCCESS : invoiceInfo.Message,
                TypeCode = invoiceInfo.TypeCode,
                Number = invoiceInfo.Number,
                Date = invoiceInfo.Date,
                Info = invoiceInfo.Info,
                InvoiceFile = invoiceInfo.InvoiceFile
            };
            lstReturnInfo.Add(returnInfo);
            ResponseData responseData = new ResponseData()
            {
                ReturnInfo = lstReturnInfo
            };
            Instance.SendBusinessResponse(requestId, responseData);
        }
        /// <summary>
        /// 发送打印发票成功响应
        /// </summary>
        public void SendPrintInvResponse(string requestId, InvoiceInfo invoiceInfo, short listFlag)
        {
            List<ReturnInfo> lstReturnInfo = new List<ReturnInfo>();
            // Only ID, Code and Message are sent. A null Message is built from two parts: NORMAL
            // when listFlag is 0 and RED_INVOICE otherwise, followed by PRINT_FAIL for code 5011
            // and PRINT_SUCCESS otherwise. For example, listFlag 1 with code 5011 gives
            // RED_INVOICE + PRINT_FAIL.
            ReturnInfo returnInfo = new ReturnInfo()
            {
                ID = invoiceInfo.ID,
                Code = invoiceInfo.Code,
                Message = invoiceInfo.Message == null ? (listFlag == 0 ? PublicInfo.NORMAL : PublicInfo.RED_INVOICE) + (invoiceInfo.Code == 5011 ? PublicInfo.PRINT_FAIL : PublicInfo.PRINT_SUCCESS) : invoiceInfo.Message,
                TypeCode = null,
                Number = null,
                Date = null,
                Info = null,
                InvoiceFile = null
            };
            lstReturnInfo.Add(returnInfo);
            ResponseData responseData = new ResponseData()
            {
                ReturnInfo = lstReturnInfo
            };
            Instance.SendBusinessResponse(requestId, responseData);
        }
        /// <summary>
        /// 发送作废发票成功响应
        /// </summary>
        public void SendCancelInvResponse(string requestId, List<InvoiceInfo> lstInvoiceInfo)
        {
            List<ReturnInfo> lstReturnInfo = new List<ReturnInfo>();
            foreach (InvoiceInfo invoiceInfo in lstInvoiceInfo)
            {
                // Sends CancelDate as Date and drops the invoice details; a null Message becomes
                // CANCEL_SUCCESS for code 6011 and an empty string otherwise.
                ReturnInfo returnInfo = new ReturnInfo()
                {
                    ID = invoiceInfo.ID,
                    Code = invoiceInfo.Code,
                    Message = invoiceInfo.Message == null ? (invoiceInfo.Code == 6011 ? PublicInfo.CANCEL_SUCCESS : string.Empty) : invoiceInfo.Message,
                    TypeCode = null,
                    Number = null,
                    Date = invoiceInfo.CancelDate,
                    Info = null,
                    InvoiceFile = null
                };
                lstReturnInfo.Add(returnInfo);
            }
            ResponseData responseData = new ResponseData()
            {
                ReturnInfo = lstReturnInfo
            };
            Instance.SendBusinessResponse(requestId, responseData);
        }
        /// <summary>
        /// 收到数据时的处理
        /// </summary>
        /// <param name="buffer">接收的数据</param>
        private void ReceiveData(string endPoint, byte[] buffer, Exception exception)
        {
            try
            {
                // A transport error is only shown, and nothing is parsed.
                if (exception != null)
                {
                    MessageBox.Show(exception.Message.Replace(" Server refused on ", ""));
                    return;
                }
                // Stored before parsing, so a STATUS reply or a malformed message also replaces
                // what RESEND would echo.
                bufferTemp = buffer;
                string content = Encoding.UTF8.GetString(buffer);
                // Each message is first read as a Response; one whose Message is STATUS ends
                // processing here.
                Response status = JsonHelper.Instance.Deserialize<Response>(content);
                if (status.Message == "STATUS")
                {
                    return;
                }
                // The same text is read again as a Request to get its command; commands other than
                // OVER and START_REQ are ignored.
                Request request = JsonHelper.Instance.Deserialize<Request>(content);
                if (request.Command == "OVER")
                {
                    if (window != null)
                    {
                        window.CloseWindow();
                    }
                    return;
                }
                if (request.Command == "START_REQ")
                {
                    // Data is Base64 DES text from the same Encrypt/Decrypt pair used for
                    // responses. It is decrypted and parsed into RequestData before the window
                    // receives the role and request ID.
                    string original = DESEncrypt.Instance.Decrypt(request.Data);
                    RequestData requestData = JsonHelper.Instance.Deserialize<RequestData>(original);
                    if (window != null)
                    {
                        window.InitializeWindow(request.Role, request.RequestId, requestData);
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse, decrypt or window error is shown in a message box instead of escaping
                // the receive callback.
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        ///  记录日志
        /// </summary>
        /// <param name="content">输出内容</param>
        private void WriteLog(string content)
        {
            // Appends a block of local time, content and a blank line to LOG_PATH, creating the
            // file if it is absent.
            using (StreamWriter sw = new StreamWriter(PublicInfo.LOG_PATH, true))
            {
                sw.WriteLine(DateTime.Now.ToString());
                sw.WriteLine(content);
                sw.WriteLine();
            }
        }
    }
}
