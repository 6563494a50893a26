/*
 * A modal waiting window with two modes: given an Action, it runs that action asynchronously once
 * loaded and closes itself through the UI dispatcher when it finishes; given an ILongTimeTask,
 * Window_Loaded starts the task, which later calls TaskEnd to store its result and close.
 * Window_Closing cancels any close not requested through TaskEnd.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace InvoiceUI.Resources.WaitingDialog
{
    public partial class WaitingDialog : Window
    {
        private delegate void CloseMethod();

        private object m_taskResult = null;
        public object TaskResult
        {
            get { return m_taskResult; }
        }

        /// <summary>
        /// Set only by TaskEnd; while it is false, Window_Closing cancels the close.
        /// </summary>
        private bool m_bCloseByMe = false;
        private readonly ILongTimeTask m_task;
        readonly string m_strThePromptText;
        private Action _Callback;


        public string Text
        {
            get { return this.tbPrompt.Text; }
            set { this.tbPrompt.Text = value; }
        }

        public WaitingDialog(Action callback)
        {
            this.InitializeComponent();
            _Callback = callback;
            this.Loaded += WaitingBox_Loaded;
        }

        void WaitingBox_Loaded(object sender, RoutedEventArgs e)
        {
            _Callback.BeginInvoke(
                 new AsyncCallback(OnComplate), null);
        }

        void OnComplate(IAsyncResult ar)
        {
            // The async completion callback runs off the UI thread, so Close is marshalled back
            // through the dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    this.Close();
                }));
        }

        public WaitingDialog(ILongTimeTask task, string strThePromptText=null)
        {
            m_task = task;
            m_strThePromptText = strThePromptText;
            this.InitializeComponent();
        }

        public void TaskEnd(object result)
        {
            m_taskResult = result;
            m_bCloseByMe = true;
            // TaskEnd is called from the worker thread, so the close is queued on the dispatcher
            // instead of being run directly.
            this.Dispatcher.BeginInvoke(new CloseMethod(this.Close));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_bCloseByMe)
            {
                e.Cancel = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(m_strThePromptText))
            {
                this.tbPrompt.Text = m_strThePromptText;
            }
            m_task.Start(this);
        }

        public static void Show(FrameworkElement owner, Action callback,	string mes="有一种幸福，叫做等待...")
        {
            WaitingDialog _dlg = new WaitingDialog(callback);

            Window window = Window.GetWindow(owner);
            _dlg.Owner = window;
            _dlg.Text = mes;

            var point = owner.PointToScreen(new Point(0, 0));
            // Centres the dialog over owner in screen coordinates: with owner at x 100, owner
            // width 800 and dialog width 300, Left is 100 + 250 = 350.
            _dlg.Left = point.X + (owner.ActualWidth-_dlg.Width)/2;
            _dlg.Top = point.Y + (owner.ActualHeight-_dlg.Height)/2;
            _dlg.ShowDialog();
        }

    }
}
