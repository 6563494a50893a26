/*
 * Finds a file by trying the same relative path under the root of every drive the system reports,
 * returning the first full path that exists. SearchFirstFullPath builds the relative path
 * according to the mode and passes it to SearchInDrives. SearchInDrives first removes any leading
 * drive root, which it detects with isStartedPartitionName.
 */
using GalneRia.Common.Controls;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GalneRia.Common.Extend.FileUtil
{
    public class AlritecFileHelper
    {

        /// <summary>
        /// 搜索第一个符合条件的文件名
        /// </summary>
        /// <param name="pattern">文件名</param>
        /// <param name="mode">0：直接查找；1：在税控设备目录下查找</param> 
        /// <param name="fullPathName">找到的完整路径</param>
        /// <returns>是否存在</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SearchFirstFullPath(string pattern, int mode, out string fullPathName)
        {
            string strDirName = "";
            fullPathName = "";
            if (mode == 0)
            {
                strDirName = pattern;
                SearchInDrives(strDirName, ref fullPathName);
            }
            else if (mode == 1)
            {
                // Mode 1 looks inside the 税控设备 folder and, if that fails, retries with a leading
                // backslash. Any other mode leaves fullPathName as "", so the method returns
                // false.
                strDirName = @"税控设备\" + pattern;
                SearchInDrives(strDirName, ref fullPathName);
                if (File.Exists(fullPathName) == false)
                {
                    strDirName = @"\税控设备\" + pattern;
                    SearchInDrives(strDirName, ref fullPathName);
                }
            }

           
            return File.Exists(fullPathName);

        }



        #region  根据盘符查找指定文件

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SearchInDrives(string dirName, ref string fullPathName)
        {
            string strDirName = dirName;

            if (isStartedPartitionName(dirName))
            {
                // For example, "D:\data\a.txt" becomes "data\a.txt", which is then tried under
                // every drive, not only D.
                strDirName = dirName.Substring(dirName.IndexOf(@":\") + 2);
            }

            fullPathName = "";
            var drives = DriveInfo.GetDrives();

            foreach (var drive in drives)
            {
                // If no drive holds the file, fullPathName is left with the last drive's
                // candidate, so callers must rely on the returned bool.
                fullPathName = drive.Name + strDirName;
                if (File.Exists(fullPathName))
                {
                    break;
                }
            }

            return File.Exists(fullPathName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isStartedPartitionName(string strDirName)
        {
            var drives = DriveInfo.GetDrives();

            foreach (var drive in drives)
            {
                // Matches a drive name anywhere in the string, not only at its start.
                if (strDirName.IndexOf(drive.Name) > -1)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
