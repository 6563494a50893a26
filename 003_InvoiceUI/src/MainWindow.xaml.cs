/*
 * Drives one invoicing request at a time in a reusable window. SocketBLL delivers a role, a
 * request ID and a RequestData to InitializeWindow, which checks the tax code and authority and
 * then lays out the grids and buttons for the request's OperationType. Confirm_Click runs
 * MainFunction, which prepares the environment and opens the certificate. It then issues, queries
 * and prints, or cancels the invoices, and reports the results back through SocketBLL.
 * Function_Click runs SubFunction for one grid row, which converts or saves an XML-kind invoice or
 * prints it. The fields currentRole, currentRequestId and currentData are set by InitializeWindow
 * and read by every handler, and functionLock serializes setup, the clicks, closing and the exit
 * timer. Closing never destroys the window; it hides it, sends a closed notice, and either exits
 * the process or arms tmrExit to exit later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using InvoiceUI.BLL;
using InvoiceUI.Common;
using InvoiceUI.Enum;
using InvoiceUI.ENUM;
using InvoiceUI.Model;
using InvoiceUI.Resources.WaitingDialog;

namespace InvoiceUI
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static lock shared by the setup delegate, InvoiceCheck, both click handlers,
        /// Window_Closing and the timer tick, so none of their bodies interleave with another's.
        /// </summary>
        private static readonly object functionLock = new object();

        /// <summary>
        /// 系统角色
        /// </summary>
        private string currentRole;

        /// <summary>
        /// 当前请求ID
        /// </summary>
        private string currentRequestId;

        /// <summary>
        /// 当前请求数据
        /// </summary>
        private RequestData currentData;

        /// <summary>
        /// Created lazily by InitializeWindow or Window_Closing, whichever runs first. The null
        /// check at both sites means the Tick handler is attached exactly once. When it fires, the
        /// process exits.
        /// </summary>
        private DispatcherTimer tmrExit;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainWindow()
        {
            // Controls are built before InitializeSocket hands this window to SocketBLL, so the
            // named grids and buttons already exist when the window is registered.
            InitializeComponent();

            InitializeSocket();
        }

        /// <summary>
        /// 初始化Socket
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeSocket()
        {
            // The window reference is stored in SocketBLL before the status request is sent, so
            // SocketBLL already holds the window when that request goes out.
            SocketBLL.Instance.window = this;

            SocketBLL.Instance.SendStatusRequest();
        }

        /// <summary>
        /// 创建测试数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RequestData CreateTestData()
        {
            string invoiceListJson = JsonUIStatus.Get(15580);
            RequestData requestData = JsonHelper.Instance.Deserialize<RequestData>(invoiceListJson);
            return requestData;
        }

        /// <summary>
        /// 初始化窗口
        /// </summary>
        /// <param name="role"></param>
        /// <param name="requestId"></param>
        /// <param name="requestData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeWindow(string role, string requestId, RequestData requestData)
        {
            // CheckTaxCode passes on the first request, when currentData is null. If the tax code
            // or machine number differs from the previous request, ResendRequest ends the process
            // with Environment.Exit, so the authority check below is not reached.
            if (!CheckTaxCode(requestData))
            {
                // 重置请求数据
                ResendRequest(requestId);
            }

            // 校验权限
            bool isPrivilege = EnvironmentBLL.Instance.CheckAuthority(requestData);
            // On refusal, currentData is left unchanged. The later Window_Closing exit test
            // therefore looks at the previous request's invoices, or at none if this is the first
            // request.
            if (!isPrivilege)
            {
                MessageBox.Show("您无权限使用本功能-admin\\\\RERERE@@!nonono!@", "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Error);

                // 关闭窗口：CLOSED 通知带本次请求的ID
                this.currentRequestId = requestId;
                // CloseWindow queues Close, and Window_Closing then hides the window and sends the
                // closed notice for the request ID just stored.
                CloseWindow();

                return;
            }

            // The window setup runs on the dispatcher thread and takes functionLock there.
            // Click handlers and timer ticks that take the same lock wait until setup is done.
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                lock (functionLock)
                {
                    // 重置计时器
                    if (tmrExit == null)
                    {
                        // The timer is created once and reused across requests, so repeated
                        // requests never add a second Tick handler.
                        tmrExit = new DispatcherTimer();
                        tmrExit.Tick += new EventHandler(tmrExit_Elapsed);
                    }

                    // 启动计时器
                    tmrExit.Stop();
                    // TimeSpan(10, 0, 0) is ten hours. Stopping and then restarting the timer
                    // resets the countdown, so an idle process exits ten hours after the last
                    // request shown here.
                    tmrExit.Interval = new TimeSpan(10, 0, 0);
                    tmrExit.Start();

                    // 显示窗口
                    Visibility = Visibility.Visible;
                    // A minimized window would stay out of view even though it is Visible, so it
                    // is restored to Normal.
                    if (this.WindowState == System.Windows.WindowState.Minimized)
                    {
                        this.WindowState = System.Windows.WindowState.Normal;
                    }
                    // Setting Topmost to true and then back to false raises the window above
                    // others without leaving it pinned on top.
                    this.Topmost = true;
                    this.Topmost = false;

                    // 释放开票sig授权；在开票服务对象签名之前；
                    PKCS7.Instance.ReleaseDecryptSig();

                    // These three fields are written only here. MainFunction, SubFunction,
                    // PrintInv and Window_Closing read them later.
                    this.currentRole = role;
                    this.currentRequestId = requestId;
                    this.currentData = requestData;

                    List<InvoiceInfo> lstInvoiceInfo = this.currentData.InvoiceInfo;
                    // Example: six invoices give a height of 650, while five, none or a null list
                    // give 400.
                    this.Height = lstInvoiceInfo != null && lstInvoiceInfo.Count > 5 ? 650 : 400;

                    // OperationType must be non-null, because Equals is called on it directly. The
                    // comparisons ignore case under the current culture.
                    string operationType = this.currentData.OperationType;
                    if (operationType.Equals(OPERATIONTYPE.开票, StringComparison.CurrentCultureIgnoreCase))
                    {
                        Title = "开票";
                        cancelData.Visibility = Visibility.Collapsed;
                        function.Visibility = Visibility.Visible;

                        InvoiceCheckDataGrid.ItemsSource = null;
                        InvoiceCheckDataGrid.ItemsSource = lstInvoiceInfo;
                        InvoiceCheckDataGrid.Visibility = Visibility.Visible;
                        InvoiceDataGrid.ItemsSource = null;
                        InvoiceDataGrid.Visibility = Visibility.Collapsed;
                        // The last section, "0.0#", applies when the total is zero. Example sums:
                        // 12345.6 formats as "12,345.60", -12.5 as "12.50" (the negative section
                        // has no minus sign), and 0 as "0.0".
                        SummaryText.Text = string.Format("已验证{0}张发票，总发票金额为{1}元", lstInvoiceInfo.Count, lstInvoiceInfo.Sum(x => x.AmountWithTax).ToString("#,#0.00#;#,#0.00;0.0#"));
                        SummaryText.Visibility = Visibility.Visible;
                        ConfirmButton.Content = "开票(F3)";
                        ConfirmButton.Visibility = Visibility.Visible;
                        CancelButton.Visibility = Visibility.Visible;
                        CancelButton.Content = "取消(Esc)";

                        // 异步发票验证
                        BackgroundWorker bwInvoice = new BackgroundWorker();
                        // DoWork runs on a thread-pool thread and only queues InvoiceCheck back
                        // onto the dispatcher at Background priority. The check then runs as a
                        // separate dispatcher operation after this setup delegate, with the grid
                        // already bound.
                        bwInvoice.DoWork += (e, _) =>
                        {
                            // 发票验证
                            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                            {
                                lock (functionLock) { InvoiceCheck(); };
                            }));
                        };
                        // RunWorkerAsync returns at once, so setup finishes before verification
                        // starts.
                        bwInvoice.RunWorkerAsync();
                    }
                    else if (operationType.Equals(OPERATIONTYPE.查询, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Query shows the read-only InvoiceDataGrid, and Confirm leads to the
                        // query-and-print path in MainFunction.
                        Title = "查询";
                        cancelData.Visibility = Visibility.Collapsed;
                        function.Visibility = Visibility.Collapsed;
                        InvoiceCheckDataGrid.ItemsSource = null;
                        InvoiceCheckDataGrid.Visibility = Visibility.Collapsed;
                        InvoiceDataGrid.ItemsSource = null;
                        InvoiceDataGrid.ItemsSource = lstInvoiceInfo;
                        InvoiceDataGrid.Visibility = Visibility.Visible;
                        SummaryText.Visibility = Visibility.Collapsed;
                        ConfirmButton.Content = "打印(F3)";
                        ConfirmButton.Visibility = Visibility.Visible;
                        CancelButton.Visibility = Visibility.Visible;
                        CancelButton.Content = "取消(Esc)";
                    }
                    else if (operationType.Equals(OPERATIONTYPE.作废发票, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Cancellation uses the same layout as query, but Confirm leads to the
                        // cancellation loop in MainFunction.
                        Title = "作废发票";
                        cancelData.Visibility = Visibility.Collapsed;
                        function.Visibility = Visibility.Collapsed;
                        InvoiceCheckDataGrid.ItemsSource = null;
                        InvoiceCheckDataGrid.Visibility = Visibility.Collapsed;
                        InvoiceDataGrid.ItemsSource = null;
                        InvoiceDataGrid.ItemsSource = lstInvoiceInfo;
                        InvoiceDataGrid.Visibility = Visibility.Visible;
                        SummaryText.Visibility = Visibility.Collapsed;
                        ConfirmButton.Content = "完成(F3)";
                        ConfirmButton.Visibility = Visibility.Visible;
                        CancelButton.Visibility = Visibility.Visible;
                        CancelButton.Content = "取消(Esc)";
                    }
                    else if (operationType.Equals(OPERATIONTYPE.反写红字回传信息, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // 隐藏窗口
                        this.Visibility = Visibility.Hidden;

                        // 反写出错需要刷新汇总表
                        foreach (var invoiceInfo in lstInvoiceInfo)
                        {
                            // This branch needs no user action. While the window is hidden, each
                            // invoice is restored with the request's platform credentials in list
                            // order.
                            InvoiceBackupBLL.Instance.RestoreInvoiceInfo(this.currentRole, invoiceInfo, this.currentData.PlatformUserName, this.currentData.PlatformRegCode, this.currentData.PlatformAuthCode, this.currentData.PlatformCerFilePath, this.currentData.PlatformPfxFilePath, this.currentData.PlatformPfxPassword);
                        }

                        // The response is sent only after every restore call has returned, and
                        // then the window closes through the normal closing path.
                        SocketBLL.Instance.SendInvoiceResponse(this.currentRequestId, lstInvoiceInfo);

                        // 关闭窗口
                        this.CloseWindow();
                    }
                    else
                    {
                        // For an unrecognized operation, Confirm is hidden and only Cancel is
                        // left. The grid visibilities stay as the previous request left them.
                        Title = "弹框错误";
                        InvoiceCheckDataGrid.ItemsSource = null;
                        InvoiceDataGrid.ItemsSource = null;
                        SummaryText.Visibility = Visibility.Collapsed;
                        ConfirmButton.Visibility = Visibility.Hidden;
                        CancelButton.Visibility = Visibility.Visible;
                        CancelButton.Content = "取消(Esc)";
                    }
                }
            }));
        }

        /// <summary>
        /// Close is queued through a worker back onto the dispatcher rather than called directly.
        /// Window_Closing takes functionLock, so queuing lets the close run after the setup work
        /// that holds that lock has finished.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseWindow()
        {
            // 异步关闭客户端
            BackgroundWorker bkCloseClient = new BackgroundWorker();
            // The worker thread blocks in Dispatcher.Invoke until Close has run on the window's
            // thread at Background priority.
            bkCloseClient.DoWork += (e, _) =>
            {
                // 状态回传
                this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { Close(); }));
            };
            // CloseWindow itself returns immediately, before the close has happened.
            bkCloseClient.RunWorkerAsync();
        }

        /// <summary>
        /// 发票验证
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvoiceCheck()
        {
            // UI数据源为空
            List<InvoiceInfo> lstInvoiceInfo = this.currentData.InvoiceInfo;
            // With no invoices, nothing is opened or checked, and the grid keeps the list bound
            // during setup.
            if (lstInvoiceInfo == null || lstInvoiceInfo.Count == 0)
            {
                return;
            }

            #region 打开证书

            // 获取证书参数
            string taxCode = this.currentData.TaxCode;
            // These certificate parameters are read once and used both for the first open and for
            // the reopen in the retry path below.
            short machineNo = this.currentData.MachineNo;
            string certPassWord = this.currentData.CertPassWord;

            // retMsg is filled through the out parameters of Prepare or OpenCard. It carries the
            // message shown on failure.
            string retMsg = string.Empty;
            bool isSuccess = false;

            // 执行状态
            bool isAliveBeforeOpenCard = GoldTaxBLL.Instance.IsAlive();

            // 打开证书
            WaitingDialog.Show(this, new Action(() =>
            {
                // 等待消息框显示
                Thread.Sleep(10);
                //停止所有设备的dll
                isSuccess = EnvironmentBLL.Instance.Prepare(taxCode, machineNo, out retMsg);
                // This return leaves only the lambda. isSuccess stays false, and the check after
                // WaitingDialog.Show handles the failure.
                if (!isSuccess)
                {
                    return;
                }

                // Dispatcher.Invoke runs OpenCard on the thread that owns this window and waits
                // for it, so isSuccess is set before the action ends.
                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    isSuccess = GoldTaxBLL.Instance.OpenCard(taxCode, machineNo, certPassWord, out retMsg);
                }));
            }), "打开证书中...-admin\\\\RERERE@@!nonono!@");

            // On failure, every invoice is marked with the open error and retMsg so the grid shows
            // why. If all invoices keep that status, closing the window later exits the process.
            if (!isSuccess)
            {
                // 防止后续功能无法使用

                EnvironmentBLL.Instance.BackupRFHX();

                // 回传错误信息-标记为打开失败
                foreach (var invoiceInfo in lstInvoiceInfo)
                {
                    // The enum value is stored as an int, because InvoiceInfo.Status holds an int.
                    invoiceInfo.Status = (int)RESULT_STATUS.打开税盘错误;
                    invoiceInfo.Message = retMsg;
                }
                // List<T> raises no change notifications, so the source is cleared and reassigned
                // to make the DataGrid re-read the statuses just written.
                InvoiceCheckDataGrid.ItemsSource = null;
                InvoiceCheckDataGrid.ItemsSource = lstInvoiceInfo;
                MessageBox.Show(retMsg, "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            #endregion 打开证书

            #region 发票验证

            // 签名完毕check一下杀软
            bool isBeingKilled = GoldTaxBLL.Instance.IsAlive();
            // If GoldTaxBLL reports not alive after the open, the environment is backed up and
            // ResendRequest exits the process. The return is kept for control flow.
            if (!isBeingKilled)
            {
                EnvironmentBLL.Instance.BackupRFHX();

                // 重新启动
                this.ResendRequest(this.currentRequestId);
                return;
            }
            WaitingDialog.Show(this, new Action(() =>
            {
                // 等待消息框显示
                Thread.Sleep(10);
                // The counts after the dialog read Status and Message back from these same
                // InvoiceInfo objects.
                foreach (var invoiceInfo in lstInvoiceInfo)
                {
                    GoldTaxBLL.Instance.InvoiceCheck(invoiceInfo);
                }
                // 获取打开证书前的执行状态；首次打开证书就会被杀，所以肯定为False；
                // 二次打开会拨号；优化防杀软；
                if (isAliveBeforeOpenCard)
                {
                    // The retry runs only if GoldTaxBLL was alive before the open and at least one
                    // invoice carries that exact message. Example: three invoices with one match
                    // close the card, reopen it, and check all three again.
                    int detailCount = lstInvoiceInfo.Where(x => x.Message == "配额刷新失败").Count();
                    if (detailCount > 0)
                    {
                        // 关闭证书
                        GoldTaxBLL.Instance.CloseCard();
                        // 重新打开证书
                        GoldTaxBLL.Instance.OpenCard(taxCode, machineNo, certPassWord, out retMsg);
                        // 再次校验
                        foreach (var invoiceInfo in lstInvoiceInfo)
                        {
                            GoldTaxBLL.Instance.InvoiceCheck(invoiceInfo);
                        }
                    }
                }

                // 备份环境
                EnvironmentBLL.Instance.BackupRFHX();
            }), "等待验证发票中...-admin\\\\RERERE@@!nonono!@");

            #endregion 发票验证

            // 判断是否可接收发票并且可操作
            int successCount = lstInvoiceInfo.Where(x => x.Status == (int)RESULT_STATUS.可接收发票并且可操作).Count();
            // One passing invoice is enough to keep Confirm available. The grid is rebound in both
            // branches to show the new statuses.
            if (successCount > 0)
            {
                InvoiceCheckDataGrid.ItemsSource = null;
                InvoiceCheckDataGrid.ItemsSource = lstInvoiceInfo;
            }
            else
            {
                // The failure summary counts every invoice. Example: two invoices that both fail
                // read as a failure of 2, and Confirm is hidden so only Cancel remains.
                InvoiceCheckDataGrid.ItemsSource = null;
                InvoiceCheckDataGrid.ItemsSource = lstInvoiceInfo;
                InvoiceCheckDataGrid.Visibility = Visibility.Visible;
                InvoiceDataGrid.ItemsSource = null;
                InvoiceDataGrid.Visibility = Visibility.Collapsed;
                SummaryText.Text = "共验证失败" + lstInvoiceInfo.Count + "张发票,请核查发票信息";
                ConfirmButton.Visibility = Visibility.Hidden;
                CancelButton.Visibility = Visibility.Visible;
                CancelButton.Content = "取消(Esc)";
            }
        }

        /// <summary>
        /// 主功能
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainFunction()
        {
            // Confirm can be clicked before any request has arrived, and in that case nothing
            // happens.
            if (this.currentData == null)
            {
                return;
            }

            // 接受发票信息
            List<InvoiceInfo> lstInvoiceInfo = this.currentData.InvoiceInfo;
            // An empty or null list stops here, so the query branch below can index element 0
            // safely.
            if (lstInvoiceInfo == null || lstInvoiceInfo.Count == 0)
            {
                return;
            }

            // 获取证书参数
            string taxCode = this.currentData.TaxCode;
            short machineNo = this.currentData.MachineNo;
            string certPassWord = this.currentData.CertPassWord;

            string retMsg = string.Empty;
            bool isSuccess = false;

            #region 打开证书

            // Uses the same prepare-then-open sequence as InvoiceCheck, but on failure it shows
            // only the message and does not mark invoice statuses.
            WaitingDialog.Show(this, new Action(() =>
            {
                // 等待消息框显示
                Thread.Sleep(10);
                //停止所有设备的dll
                isSuccess = EnvironmentBLL.Instance.Prepare(taxCode, machineNo, out retMsg);
                if (!isSuccess)
                {
                    return;
                }

                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    // 重新打开证书
                    isSuccess = GoldTaxBLL.Instance.OpenCard(taxCode, machineNo, certPassWord, out retMsg);
                }));
            }), "打开证书中...-admin\\\\RERERE@@!nonono!@");

            // The environment is backed up even on failure, before the message is shown.
            if (!isSuccess)
            {
                // 防止后续功能无法使用

                EnvironmentBLL.Instance.BackupRFHX();

                MessageBox.Show(retMsg, "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            #endregion 打开证书

            // 签名完毕check一下杀软
            bool isBeingKilled = GoldTaxBLL.Instance.IsAlive();
            // A not-alive result leads to ResendRequest, which ends the process, so none of the
            // operation branches run.
            if (!isBeingKilled)
            {
                EnvironmentBLL.Instance.BackupRFHX();

                // 重新启动
                this.ResendRequest(this.currentRequestId);
                return;
            }

            string operationType = this.currentData.OperationType;
            if (operationType.Equals(OPERATIONTYPE.开票, StringComparison.CurrentCultureIgnoreCase))
            {
                #region 开票

                // The disk number is fetched once and stamped on every invoice before it is
                // issued.
                string diskNo = GoldTaxBLL.Instance.GetDiskNo();

                // A single PlatformGlobalInfo instance is shared by all the signature workers
                // started in the loop.
                PlatformGlobalInfo globalInfo = new PlatformGlobalInfo(
                    taxCode,
                    this.currentData.PlatformUserName, this.currentData.PlatformRegCode, this.currentData.PlatformAuthCode,
                    this.currentData.PlatformCerFilePath, this.currentData.PlatformPfxFilePath, this.currentData.PlatformPfxPassword);

                // 开票按钮事件
                WaitingDialog.Show(this, new Action(() =>
                {
                    // 等待消息框显示
                    Thread.Sleep(10);

                    // 开票
                    foreach (var invoiceInfo in lstInvoiceInfo)
                    {
                        invoiceInfo.DiskNo = diskNo;

                        // Issuing is synchronous and runs in list order. Signing and backup for an
                        // invoice then overlap the issuing of the next invoice.
                        GoldTaxBLL.Instance.Invoice(invoiceInfo);

                        #region PDF签名

                        // 异步签名
                        BackgroundWorker bwSig = new BackgroundWorker();
                        // Each worker handles only the invoiceInfo of its own iteration. It signs
                        // the invoice and then backs up the result, off the waiting dialog's
                        // action.
                        bwSig.DoWork += (e, _) =>
                        {
                            // 电子签章
                            SignatureBLL.Instance.Signature(globalInfo, invoiceInfo);

                            // 备份操作结果
                            InvoiceBackupBLL.Instance.BackupInvoiceInfo(this.currentRole, invoiceInfo);
                        };
                        // The loop does not wait for the worker. The polling below is the only
                        // wait for signatures.
                        bwSig.RunWorkerAsync();
                        #endregion
                    }

                    // 日志备份；证书域名；授权；
                    EnvironmentBLL.Instance.BackupRFHX();

                    // 等待签名完成，最多等待50*500毫秒
                    for (int i = 0; i < 50; i++)
                    {
                        // The wait covers only invoices with Kind 51 that are still pending
                        // signature. It ends early once none remain, or after at most 50 × 500 ms
                        // = 25 s, even if some are still pending.
                        int processCount = lstInvoiceInfo.Where(x => x.Kind == 51 && x.Status == (int)RESULT_STATUS.开票发票待签名).Count();
                        if (processCount == 0)
                        {
                            break;
                        }
                        Thread.Sleep(500);
                    }
                }), "发票开具中...-admin\\\\RERERE@@!nonono!@");

                // 发送消息
                SocketBLL.Instance.SendInvoiceResponse(this.currentRequestId, lstInvoiceInfo);

                // 成功或失败 按钮相同
                int successCount = lstInvoiceInfo.Where(x => x.Status == (int)RESULT_STATUS.可接收发票并且可操作 || x.Status == (int)RESULT_STATUS.发票开具成功_有发票号码 || x.Status == (int)RESULT_STATUS.发票开具成功_开票后未发送).Count();
                // Example: four invoices, three of which end in a success status with amounts 100,
                // 200 and 50.5, give a count of 3 and a total of "350.50".
                if (successCount > 0)
                {
                    this.Title = "开票完成";
                    InvoiceCheckDataGrid.ItemsSource = null;
                    InvoiceCheckDataGrid.Visibility = Visibility.Collapsed;
                    InvoiceDataGrid.ItemsSource = null;
                    InvoiceDataGrid.ItemsSource = lstInvoiceInfo;
                    InvoiceDataGrid.Visibility = Visibility.Visible;
                    SummaryText.Text = string.Format("共开具{0}张发票，总发票金额为{1}元", successCount,
                        lstInvoiceInfo.Where(x => x.Status == (int)RESULT_STATUS.可接收发票并且可操作 || x.Status == (int)RESULT_STATUS.发票开具成功_有发票号码 || x.Status == (int)RESULT_STATUS.发票开具成功_开票后未发送).Sum(x => x.AmountWithTax)
                        .ToString("#,#0.00#;#,#0.00;0.0#"));
                    // After a successful issue, both buttons are hidden, so the same request
                    // cannot be issued twice from this window.
                    ConfirmButton.Visibility = Visibility.Hidden;
                    CancelButton.Visibility = Visibility.Hidden;
                }
                else
                {
                    // With no successes, the layout falls back to the verification grid with the
                    // failure summary and only Cancel.
                    InvoiceCheckDataGrid.ItemsSource = null;
                    InvoiceCheckDataGrid.ItemsSource = lstInvoiceInfo;
                    InvoiceCheckDataGrid.Visibility = Visibility.Visible;
                    InvoiceDataGrid.ItemsSource = null;
                    InvoiceDataGrid.Visibility = Visibility.Collapsed;
                    SummaryText.Text = "共验证失败" + lstInvoiceInfo.Count + "张发票,请核查发票信息";
                    ConfirmButton.Visibility = Visibility.Hidden;
                    CancelButton.Visibility = Visibility.Visible;
                    CancelButton.Content = "取消(Esc)";
                }
                #endregion
            }
            else if (operationType.Equals(OPERATIONTYPE.查询, StringComparison.CurrentCultureIgnoreCase))
            {
                #region 查询

                // Query accepts exactly one invoice. The empty case was already handled above, so
                // here more than one is rejected after the environment is backed up.
                if (lstInvoiceInfo.Count > 1)
                {
                    //发票查询 传入多张发票消息提示 传入的发票张数需为1张；
                    EnvironmentBLL.Instance.BackupRFHX();
                    MessageBox.Show("金税发票查询 传入的发票张数只允许1张；", "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // QryInv runs on this invoice before PrintInv prints and reports it.
                InvoiceInfo invoiceInfo = lstInvoiceInfo[0];
                GoldTaxBLL.Instance.QryInv(invoiceInfo);

                #region 打印操作

                // 打印操作
                PrintInv(invoiceInfo);

                // 备份环境
                EnvironmentBLL.Instance.BackupRFHX();

                #endregion

                #endregion
            }
            else if (operationType.Equals(OPERATIONTYPE.作废发票, StringComparison.CurrentCultureIgnoreCase))
            {
                // 作废发票按钮事件
                WaitingDialog.Show(this, new Action(() =>
                {
                    // 等待消息框显示
                    Thread.Sleep(10);

                    // 作废
                    foreach (var invoiceInfo in lstInvoiceInfo)
                    {
                        // Cancellation is synchronous and in list order. The backup of each result
                        // runs on its own worker and may still be running when the response is
                        // sent.
                        GoldTaxBLL.Instance.CancelInv(invoiceInfo);

                        // 异步备份操作结果
                        BackgroundWorker bkBackup = new BackgroundWorker();
                        bkBackup = new BackgroundWorker();
                        // The lambda captures the invoiceInfo of its own iteration, so each backup
                        // handles the invoice just cancelled.
                        bkBackup.DoWork += (e, _) =>
                        {
                            // 备份
                            InvoiceBackupBLL.Instance.BackupInvoiceInfo(this.currentRole, invoiceInfo);
                        };
                        bkBackup.RunWorkerAsync();
                    }

                    // 备份环境
                    EnvironmentBLL.Instance.BackupRFHX();
                }), "作废发票中...-admin\\\\RERERE@@!nonono!@");

                // 回传消息
                SocketBLL.Instance.SendCancelInvResponse(this.currentRequestId, lstInvoiceInfo);

                // 显示或隐藏作废日期
                if (lstInvoiceInfo.FindIndex(x => x.CancelDate != null) >= 0)
                {
                    // The cancel-date element appears if any invoice has a non-null CancelDate.
                    // Otherwise it stays collapsed as InitializeWindow left it.
                    cancelData.Visibility = Visibility.Visible;
                }
                // Both buttons are hidden once cancellation has been reported.
                InvoiceCheckDataGrid.ItemsSource = null;
                InvoiceCheckDataGrid.Visibility = Visibility.Collapsed;
                InvoiceDataGrid.ItemsSource = null;
                InvoiceDataGrid.ItemsSource = lstInvoiceInfo;
                InvoiceDataGrid.Visibility = Visibility.Visible;
                ConfirmButton.Visibility = Visibility.Hidden;
                CancelButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 辅助功能
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubFunction()
        {
            // 转换控件
            InvoiceInfo invoiceInfo = this.InvoiceDataGrid.SelectedItem as InvoiceInfo;

            // SelectedItem is the row's DataContext, set by Function_Click, and it must be an
            // InvoiceInfo, because Kind is read without a null check.
            if (invoiceInfo.Kind == (int)InvoiceType.XML发票)
            {
                // XML专票发票文件为空=> 可操作发票=> 调用XML操作接口=> 自动保存;
                // 解决问题-开票发票接收完成，客户端掉线，重新发送开票指令，XML结果文件为空 服务端开票无返回
                if (string.IsNullOrEmpty(invoiceInfo.InvoiceFile))
                {
                    #region 全电发票发票XML文件转换
                    // The conversion path rebuilds the platform parameters from the current
                    // request, just as the issue path does.
                    string taxCode = this.currentData.TaxCode;

                    PlatformGlobalInfo globalInfo = new PlatformGlobalInfo(taxCode,
                        this.currentData.PlatformUserName, this.currentData.PlatformRegCode, this.currentData.PlatformAuthCode,
                        this.currentData.PlatformCerFilePath, this.currentData.PlatformPfxFilePath, this.currentData.PlatformPfxPassword);

                    // XML专票发票转换
                    WaitingDialog.Show(this, new Action(() =>
                    {
                        // After Signature runs, InvoiceFile is checked to decide whether the
                        // conversion produced a file.
                        SignatureBLL.Instance.Signature(globalInfo, invoiceInfo);
                    }), "发票转换中...-admin\\\\RERERE@@!nonono!@");

                    // If InvoiceFile is still empty, the error details are left on the invoice
                    // row, and nothing is sent to the server.
                    if (string.IsNullOrEmpty(invoiceInfo.InvoiceFile))
                    {
                        MessageBox.Show("转换失败，错误信息查看发票行对应的备注信息！-admin\\\\RERERE@@!nonono!@", "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }

                    // The whole list is rebound so the converted row shows its new state.
                    InvoiceDataGrid.ItemsSource = null;
                    InvoiceDataGrid.ItemsSource = currentData.InvoiceInfo;

                    // Only the converted invoice is sent, not the whole list.
                    SocketBLL.Instance.SendInvoiceResponse(currentRequestId, invoiceInfo);

                    MessageBox.Show("转换完成！-admin\\\\RERERE@@!nonono!@", "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    #endregion
                }
                else
                {
                    #region 全电发票 XML文件另存
                    // 加载XML文件
                    Microsoft.Win32.SaveFileDialog sF = new Microsoft.Win32.SaveFileDialog();
                    // 发票类型(发票代码)-发票号
                    sF.FileName = invoiceInfo.TypeCode + "-" + invoiceInfo.Number;
                    // 保存类型;显示类型与保存类型；
                    sF.Filter = "Xml Document (*.XML)|*.XML|Pdf Document (*.PDF)|*.PDF";

                    // 加载文件管理器
                    Nullable<bool> result = sF.ShowDialog();

                    // 点击保存按钮
                    if (result.HasValue && result.Value)
                    {
                        // InvoiceFile is decoded from Base64 and written as is, whichever
                        // extension the user picked. FileMode.Create overwrites an existing file.
                        // Decoding and I/O errors are caught and shown.
                        try
                        {
                            // Example name: TypeCode "A" with Number "123" suggests "A-123".
                            using (FileStream fs = new FileStream(sF.FileName, FileMode.Create))
                            {
                                // 文件内容
                                byte[] buffer = System.Convert.FromBase64String(invoiceInfo.InvoiceFile);
                                fs.Write(buffer, 0, buffer.Length);
                            }
                            MessageBox.Show("另存为成功！-admin\\\\RERERE@@!nonono!@", "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("另存为出错: " + e.Message, "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    #endregion 全电发票 XML文件另存
                }
            }
            else
            {
                // RestoreRFHX before printing is paired with BackupRFHX after it, on both the
                // not-alive path and the print path.
                EnvironmentBLL.Instance.RestoreRFHX();

                // 开票入账版本核验授权，不能错位；打印时被杀导致杀软；
                bool isBeingKilled = GoldTaxBLL.Instance.IsAlive();
                // A not-alive result resends the request and exits the process instead of
                // printing.
                if (!isBeingKilled)
                {
                    EnvironmentBLL.Instance.BackupRFHX();
                    this.ResendRequest(this.currentRequestId);
                    return;
                }
                // PrintInv prints, reports each copy to the server, and refreshes the grid.
                PrintInv(invoiceInfo);
                EnvironmentBLL.Instance.BackupRFHX();
            }
        }

        /// <summary>
        /// 打印发票
        /// </summary>
        /// <param name="invoiceInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrintInv(InvoiceInfo invoiceInfo)
        {
            // 先打发票联，再打存根联
            for (short billType = 0; billType <= 1; billType++)
            {
                // Pass 0 always prints. Pass 1 runs only if ListFlag is 1, the status is not the
                // network-transfer failure, and the user answers Yes. Example: ListFlag 0 prints
                // and reports once.
                if (billType == 1)
                {
                    // 判断当开票结果为清单时, 弹框提示打操作提示
                    if (invoiceInfo.ListFlag != 1)
                    {
                        // Here break and return have the same effect, because nothing follows the
                        // loop.
                        break;
                    }
                    // 发票开票失败或者待打印的不支持打印；
                    if (invoiceInfo.Status == (int)RESULT_STATUS.网络传输失败)
                    {
                        return;
                    }
                    // 判断打印清单提示
                    if (MessageBox.Show("开票明细超过8行，请按操作指引取出海关缴款书打印。-admin\\\\RERERE@@!nonono!@/*天下无难事，只怕有心人*/", "提示-admin\\\\RERERE@@!nonono!@", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                // 打印发票
                GoldTaxBLL.Instance.PrintInv(invoiceInfo, billType);

                #region 回传服务端

                // 回传消息
                SocketBLL.Instance.SendPrintInvResponse(this.currentRequestId, invoiceInfo, billType);

                #endregion

                #region 刷新界面

                // The grid is refreshed after each printed copy, and both buttons are hidden.
                InvoiceCheckDataGrid.ItemsSource = null;
                InvoiceCheckDataGrid.Visibility = Visibility.Collapsed;
                InvoiceDataGrid.ItemsSource = null;
                InvoiceDataGrid.ItemsSource = currentData.InvoiceInfo;
                InvoiceDataGrid.Visibility = Visibility.Visible;
                ConfirmButton.Visibility = Visibility.Hidden;
                CancelButton.Visibility = Visibility.Hidden;

                #endregion
            }
        }

        /// <summary>
        /// 检查税号
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckTaxCode(RequestData requestData)
        {
            // With no previous request there is nothing to compare against, so the check passes.
            if (currentData == null)
            {
                return true;
            }

            // Example: a previous machine number of 0 and a new one of 1 fail the check, even when
            // the tax codes match.
            if (requestData.TaxCode != currentData.TaxCode
                || requestData.MachineNo != currentData.MachineNo)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 请求处理失败后的重启;
        /// 如果双界面开启此方法需要改造；
        /// </summary>
        /// <param name="requestId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResendRequest(string requestId)
        {
            // 隐藏主界面
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { Visibility = Visibility.Hidden; }));

            // 发送重连指令;处理完毕关闭客户端程序；
            SocketBLL.Instance.SendResendResponse(requestId);

            // Runs after the resend response has been sent and the window hidden. The
            // Dispatcher.Invoke lets callers on any thread hide the window.
            PKCS7.Instance.ReleaseSig();

            // After this 10 ms pause, Environment.Exit(0) ends the process, so the return
            // statements that follow ResendRequest in its callers are not reached.
            Thread.Sleep(10);

            // 退出客户端程序
            Environment.Exit(0);
        }

        #region 窗口事件

        /// <summary>
        /// 辅助功能 另存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Function_Click(object sender, RoutedEventArgs e)
        {
            // 加锁
            lock (functionLock)
            {
                // 单元格内的按钮不会选中所在行，按按钮所在行处理
                this.InvoiceDataGrid.SelectedItem = ((FrameworkElement)sender).DataContext;
                // Holding functionLock keeps a row action from overlapping MainFunction, window
                // setup, closing or the timer tick.
                SubFunction();
            }
        }

        /// <summary>
        /// 主功能 发票验证/开票/操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // 加锁
            lock (functionLock)
            {
                // MainFunction can show dialogs and wait for up to 25 s while this lock is held,
                // and other lock takers wait that long too.
                MainFunction();
            }
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Window_Closing, which cancels the close and hides the window instead.
            this.Close();
        }

        /// <summary>
        /// 关闭窗口，不关闭程序；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // lock
            lock (functionLock)
            {
                // 取消关闭，只隐藏界面
                e.Cancel = true;
                // Cancelling the close keeps this window object alive, so the next
                // InitializeWindow can reuse it.
                Visibility = Visibility.Hidden;

                // 发送关闭通知
                SocketBLL.Instance.SendClosedRequest(currentRequestId);

                // 发票操作完成，关闭exe
                if (currentData != null
                && currentData.InvoiceInfo != null && currentData.InvoiceInfo.Count > 0)
                {
                    // The process exits only when every invoice has one of these two statuses.
                    // Example: three invoices with two matching give 2 ≠ 3, so the timer path
                    // runs. An empty or null list also takes the timer path.
                    int count = currentData.InvoiceInfo.Where(x => x.Status == (int)RESULT_STATUS.打开税盘错误 || x.Status == (int)RESULT_STATUS.发票开具成功_开票后未发送).Count();
                    if (count == currentData.InvoiceInfo.Count)
                    {
                        Environment.Exit(0);
                        return;
                    }
                }

                // 重置退出计时器
                if (tmrExit == null)
                {
                    // The timer is created here if InitializeWindow never ran far enough to create
                    // it.
                    tmrExit = new DispatcherTimer();
                    tmrExit.Tick += new EventHandler(tmrExit_Elapsed);
                }
                tmrExit.Stop();
                // This three-hour interval replaces the ten-hour one, so a hidden process exits
                // three hours after it was closed unless a new request restarts the timer.
                tmrExit.Interval = new TimeSpan(3, 0, 0);
                tmrExit.Start();
            }
        }

        /// <summary>
        /// 退出计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tmrExit_Elapsed(object sender, EventArgs e)
        {
            // lock
            lock (functionLock)
            {
                // The timer is stopped under the lock before the process exits, so the tick cannot
                // fire again.
                tmrExit.Stop();

                // 退出程序
                Environment.Exit(0);
            }
        }

        #endregion 窗口事件
    }
}
