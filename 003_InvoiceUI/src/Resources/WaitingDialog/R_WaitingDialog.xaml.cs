/*
 * Sample long task for the waiting dialog: Start keeps the dialog and runs Working on a new
 * thread, which sleeps two seconds and then reports completion with a null result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;

namespace InvoiceUI.Resources.WaitingDialog
{
    class LongTimeTaskAbc : ILongTimeTask
    {
        private Thread m_threadWorking;
        private WaitingDialog m_dlgWaiting;

        public void Start(WaitingDialog dlg)
        {
            m_dlgWaiting = dlg;
            m_threadWorking = new Thread(new ThreadStart(Working));
            m_threadWorking.Start();
        }

        private void Working()
        {
            Thread.Sleep(2000);
            m_dlgWaiting.TaskEnd(null);
        }
    }
}
