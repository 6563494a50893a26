/*
 * Finds a process's parent through the Creating Process ID counter in the Process category.
 */
using System.Diagnostics;

namespace InvoiceUI.Common
{
    internal static class ProcessExtensions
    {
        /// <summary>
        /// 父进程（按性能计数器 Creating Process ID）
        /// </summary>
        public static Process Parent(this Process process)
        {
            // The counter instance is named by the bare process name. NextValue returns the parent
            // id as a float, and GetProcessById throws if that process is gone.
            using (PerformanceCounter counter = new PerformanceCounter("Process", "Creating Process ID", process.ProcessName))
            {
                return Process.GetProcessById((int)counter.NextValue());
            }
        }
    }
}
