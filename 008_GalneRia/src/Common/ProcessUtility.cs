/*
 * Wraps System.Diagnostics.Process to test for, kill and start processes, and checks whether the
 * current Windows identity holds the Administrator role. The Run overloads chain down to the
 * six-argument version. Each shorter overload fills in one more default: the application base
 * directory as working directory, an int.MaxValue wait, then no arguments and no waiting.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;

namespace GalneRia.Common
{
    public class ProcessUtility
    {
        public bool IsProcessExist(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            // Every running instance with this process name is returned, so any one of them makes
            // the result true.
            Process[] processesByName = Process.GetProcessesByName(name);
            if (processesByName.Length > 0)
            {
                return true;
            }
            return false;
        }

        public void KillProcss(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Process[] processesByName = Process.GetProcessesByName(name);
            // Every instance with the name is killed in turn; an exception from Kill propagates
            // and the remaining instances are not attempted.
            for (int i = 0; i < processesByName.Length; i++)
            {
                processesByName[i].Kill();
            }
        }

        public int Run(string fileName, string args, string workingDir, bool waitForExit, int timeout, bool asAdmin = false)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            if (args == null)
            {
                args = string.Empty;
            }
            // Only null falls back to the application base directory; an empty string is passed
            // through as given.
            if (workingDir == null)
            {
                workingDir = AppDomain.CurrentDomain.BaseDirectory;
            }
            // With asAdmin true the "runas" verb requests elevation; otherwise the verb is empty.
            Process process = Process.Start(new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = args,
                WorkingDirectory = workingDir,
                Verb = asAdmin ? "runas" : string.Empty
            });
            if (waitForExit)
            {
                // The timeout is in milliseconds, and the child is not terminated when it elapses.
                process.WaitForExit(timeout);
                return process.ExitCode;
            }
            // -1 only means no exit code was waited for, so callers cannot tell it apart from a
            // real exit code of -1.
            return -1;
        }

        public int Run(string fileName, string args, string workingDir, bool waitForExit, bool asAdmin = false)
        {
            // int.MaxValue milliseconds, about 24.8 days, serves as the wait limit.
            return Run(fileName, args, workingDir, waitForExit, int.MaxValue, asAdmin);
        }

        public int Run(string fileName, string args, bool waitForExit, bool asAdmin = false)
        {
            return Run(fileName, args, AppDomain.CurrentDomain.BaseDirectory, waitForExit, asAdmin);
        }

        public int Run(string fileName, bool asAdmin = false)
        {
            // Passes no arguments and does not wait, so this overload returns -1 whenever starting
            // the process does not throw.
            return Run(fileName, "", false, asAdmin);
        }

        public bool IsCurrentProcessRunAsAdmin()
        {
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return true;
            }
            return false;
        }
    }
}
