/*
 * Static helpers for a WPF invoice client: key checks and an expiry test, a match of running
 * processes against registry paths, entry points that open current-year data through StartForm,
 * and routines that reshape DataTables, style DataGrids and export rows to a spreadsheet. Column
 * names, codes, formats and messages come from
 * PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ
 * by number; below, "string N" means the value fetched for N. The same number names the same
 * column in FormatDisplayColumns, FormatTaxRateColumn, HideColumns, RenameColumns and
 * SetGridColumnStyles. Grid styling matches column headers by these names, so it expects the names
 * the formatters leave behind. Shared state lives in static properties; DataSource is the source
 * CheckDataTables passes to SqliteHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Globalization;
using FormerYearsInvoiceManagement;
using TicketSelect;
using System.Diagnostics;
using Microsoft.Win32;

namespace InvoiceToolsA.OperatorsDD
{
    /// <summary>
    /// Every member is static, so each value stored below is shared across the whole process and no
    /// instance state exists.
    /// </summary>
    internal class OperatorDataTable
    {
        #region 属性定义
        /// <summary>
        /// Backing field for DataSource. It starts empty, so CheckDataTables hands an empty source
        /// to SqliteHelper.query until a caller assigns one.
        /// </summary>
        static string _dataSource = "";
        /// <summary>
        /// 获取/设置数据源
        /// </summary>
        public static string DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
            }
        }
        /// <summary>
        /// Backing field for Version. Like the other properties here, the setter does no validation
        /// and stores any string as given, null included.
        /// </summary>
        static string _version = "";
        /// <summary>
        /// 版本
        /// </summary>
        public static string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }
        /// <summary>
        /// AboutOpened and AboutOpenedAssembly carry the same summary text but keep separate values
        /// in separate fields; setting one never changes the other.
        /// </summary>
        static string _aboutOpened = "";
        /// <summary>
        /// 获取/设置已打开的程序集
        /// </summary>
        public static string AboutOpened
        {
            get { return _aboutOpened; }
            set { _aboutOpened = value; }
        }
        static string _aboutOpenedAssemlby = string.Empty;
        /// <summary>
        /// 获取/设置已打开的程序集
        /// </summary>
        public static string AboutOpenedAssembly
        {
            get { return _aboutOpenedAssemlby; }
            set { _aboutOpenedAssemlby = value; }
        }
        /// <summary>
        /// Starts false and changes only when a caller assigns DebugMode.
        /// </summary>
        static bool _debugMode = false;
        /// <summary>
        /// 获取/设置Debug模式
        /// </summary>
        public static bool DebugMode
        {
            get { return _debugMode; }
            set { _debugMode = value; }
        }

        static string _configPath = string.Empty;
        /// <summary>
        /// Evaluated once, when the class is first touched: the application base directory with
        /// string 1974 appended directly, with no separator added between them.
        /// </summary>
        static string _recognitionListPath = AppDomain.CurrentDomain.BaseDirectory + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1974);
        #endregion

        #region 数据编码与解码

        /// <summary>
        /// Binds the native function getHashNsh from MakeHashCode.dll. This char[] overload uses
        /// the default platform-invoke calling convention and character set.
        /// </summary>
        [DllImport("MakeHashCode.dll")]
        extern static int getHashNsh(char[] original, char[] original2);

        /// <summary>
        /// IsVerified calls this byte[] overload, declared Cdecl. Byte arrays are blittable, so the
        /// runtime pins them and passes their addresses. Whatever the native code writes into the
        /// first array is therefore visible in managed memory after the call returns.
        /// </summary>
        [DllImport("MakeHashCode.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        extern static int getHashNsh(byte[] original, byte[] original2);

        #endregion

        /// <summary>
        /// 规则校验
        /// </summary>
        public static bool IsVerified(string noEncryptSecretKey, string originalSecretKey)
        {
            // Accepts originalSecretKey when, after both inputs are trimmed and lower-cased, it
            // equals the plain key, equals the ConvertSecretKeyToMd5 form of the plain key, or
            // equals the first 15 characters of the buffer filled by getHashNsh. Otherwise the
            // result is false. The native buffer is computed before any comparison runs, so its
            // preconditions apply even when the keys match directly.
            bool flag = false;
            string encryptSecretKey = string.Empty;
            // Zero-filled 30-byte work buffer. The encoded plain key is copied to its start and
            // the native call rewrites it in place. An encoded key longer than 30 bytes makes
            // CopyTo throw ArgumentException.
            byte[] bytesMasterData = new byte[30];
            // Trimming and lower-casing both sides first makes every comparison below ignore
            // surrounding blanks and letter case. For example, " AbC123 " and "abc123" count as
            // the same key.
            noEncryptSecretKey = noEncryptSecretKey.Trim().ToLower();
            originalSecretKey = originalSecretKey.Trim().ToLower();
            // The second native argument is the first six characters of the normalized
            // originalSecretKey. A key shorter than six characters makes Substring throw
            // ArgumentOutOfRangeException before any comparison is made.
            string md5Key = originalSecretKey.Substring(0, 6);
            byte[] _bytesSecretKey = Encoding.GetEncoding(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(22)).GetBytes(noEncryptSecretKey);
            _bytesSecretKey.CopyTo(bytesMasterData, 0);
            byte[] _bytesMd5Key = Encoding.GetEncoding(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(22)).GetBytes(md5Key);
            // Rewrites bytesMasterData in place, using the six key bytes. The returned int is not
            // used; the outcome is read from the buffer itself.
            getHashNsh(bytesMasterData, _bytesMd5Key);

            // Decodes all 30 bytes, including the zero bytes still left over from the initial
            // fill.
            string sOut = Encoding.GetEncoding(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(22)).GetString(bytesMasterData);
            // Trim(default(char)) strips leading and trailing '\0' characters, which removes the
            // unused zero tail of the buffer.
            encryptSecretKey = sOut.Trim(default(char));
            // Keeps the first 15 characters. If fewer than 15 remain after the NUL trim, Substring
            // throws ArgumentOutOfRangeException.
            encryptSecretKey = encryptSecretKey.Substring(0, 15);

            //撰写验证逻辑
            if (noEncryptSecretKey.Equals(string.Empty) || originalSecretKey.Equals(string.Empty))
                flag = false;

            // The three accepted forms are tried in order and the first match wins. For example,
            // noEncryptSecretKey "Abc123" and originalSecretKey "ABC123" already match on the
            // first test, because both were lower-cased.
            if (noEncryptSecretKey.Equals(originalSecretKey))
                flag = true;
            else if (originalSecretKey.Equals(ConvertSecretKeyToMd5(noEncryptSecretKey)))
                flag = true;
            else if (originalSecretKey.Equals(encryptSecretKey))
                flag = true;
            else
                flag = false;

            return flag;
        }

        /// <summary>
        /// Copies size bytes, one at a time with Marshal.ReadByte, from the unmanaged address p
        /// into a new managed array. p must point to at least size readable bytes. A size of 0
        /// gives an empty array.
        /// </summary>
        private static byte[] HexToBytes(IntPtr p, int size)
        {
            byte[] bt = new byte[size];
            for (int i = 0; i < size; i++)
            {
                bt[i] = Marshal.ReadByte(p, i);
            }
            return bt;
        }


        /// <summary>
        /// Builds the 15-character comparison form used by IsVerified. Short keys are padded on the
        /// right, and longer keys keep their first 6 and last 9 characters. A key whose first two
        /// characters equal string 38 then has those two replaced by string 46.
        /// </summary>
        private static string ConvertSecretKeyToMd5(string noEncryptSecretKey)
        {
            // An empty or all-blank key returns an empty string without padding.
            if (noEncryptSecretKey.Trim().Equals(string.Empty))
                return string.Empty;

            // The length test uses the trimmed key, but padding is appended to the untrimmed
            // string, so surrounding blanks would stay in the result. IsVerified always passes a
            // trimmed key.
            if (noEncryptSecretKey.Trim().Length <= 15)
            {
                //右补；
                for (int i = 0; i < 15 - noEncryptSecretKey.Trim().Length; i++)
                {
                    // The loop bound is recomputed on every pass from the current trimmed length.
                    // Appending can raise that length, so the counter and the length move toward
                    // each other and the loop may stop short of the full gap.
                    noEncryptSecretKey += PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32);
                }
            }
            else
            {
                // Example: the 20-character key "ABCDEFGHIJKLMNOPQRST" becomes "ABCDEF" +
                // "LMNOPQRST", exactly 15 characters.
                noEncryptSecretKey = noEncryptSecretKey.Substring(0, 6) + noEncryptSecretKey.Substring(noEncryptSecretKey.Length - 9);
            }

            // Substring(2, 13) keeps characters 2 through 14. The replacement therefore needs the
            // key to be at least 15 characters long here, which the long-key branch always
            // guarantees.
            if (noEncryptSecretKey.Substring(0, 2).Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(38)))
                noEncryptSecretKey = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(46) + noEncryptSecretKey.Substring(2, 13);

            return noEncryptSecretKey;
        }


        /// <summary>
        /// Returns rowContent with every occurrence of string 54 replaced by string 60. Text
        /// without string 54 is returned unchanged, and a null rowContent throws on Contains.
        /// </summary>
        public static string HandleSpecialStringOutput(string rowContent)
        {
            string rowContent_str2 = rowContent;

            if (rowContent.Contains(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(54)))
                rowContent_str2 = rowContent.Replace(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(54), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(60));

            return rowContent_str2;
        }


        /// <summary>
        /// Returns the subkey names under the HKEY_LOCAL_MACHINE key named by string 68. If that
        /// key is missing, OpenSubKey returns null and the next line throws NullReferenceException.
        /// </summary>
        private static string[] GetJavaInstallationPath()
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(68));
            string[] subkeyNames;
            subkeyNames = rk.GetSubKeyNames();
            return subkeyNames;
        }

        /// <summary>
        /// Reads the value named by string 192 from the same registry key and cuts it short. It
        /// finds string 210, searches for string 204 from that position, and keeps everything
        /// before the second match.
        /// </summary>
        private static string GetJavaInstallationPath_a()
        {
            string environmentPath_str = string.Empty;
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(68));
            // A missing value makes GetValue return null, so ToString throws
            // NullReferenceException.
            environmentPath_str = rk.GetValue(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(192)).ToString();
            // If string 210 is absent, IndexOf gets a start of -1 and throws. If string 204 is
            // absent after it, Substring(0, -1) throws. Both throw ArgumentOutOfRangeException.
            environmentPath_str = environmentPath_str.Substring(0, environmentPath_str.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(204), environmentPath_str.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(210))));
            return environmentPath_str;
        }

        /// <summary>
        /// Returns true when some process named by string 222 runs from a path built out of the
        /// registry. The path is string 274 formatted with GetJavaInstallationPath_a's value and
        /// one subkey name, then joined to string 302 by Path.Combine. The result is compared with
        /// the process's main module path, ignoring case.
        /// </summary>
        public static bool CheckIsRunning()
        {
            // With no process by that name, the loops never run and the method returns false
            // without reading the registry.
            Process[] JavaProcesses = Process.GetProcessesByName(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(222));
            foreach (Process p in JavaProcesses)
            {
                // Both registry helpers run again for every process and every subkey, so their
                // exceptions for a missing key or value surface here.
                foreach (var item in GetJavaInstallationPath())
                {
                    // Reading p.MainModule can throw Win32Exception for a process this one cannot
                    // inspect, and that exception propagates to the caller. The first matching
                    // path ends the search.
                    if (string.Equals(Path.Combine(string.Format(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(274), GetJavaInstallationPath_a(), item), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(302)), p.MainModule.FileName, StringComparison.CurrentCultureIgnoreCase))
                        return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Loads the current year's data and returns the main window title it produces. A login
        /// user containing string 362 takes the new-version path. Otherwise an old tax card from
        /// StartForm.OpenOldTaxcard takes the old-version path. If neither applies, string 368 is
        /// shown and an empty title is returned.
        /// </summary>
        public static string InitializeCurrentYearData_A()
        {
            string mainFormTitle = string.Empty;
            if (StartForm.FormatLoginUser.Contains(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(362)))
                mainFormTitle = StartForm.InitializeNewVersionCurrentYearData(false, false, false);
            else if (StartForm.OpenOldTaxcard() != null)
                mainFormTitle = StartForm.InitializeOldVersionCurrentYearData(StartForm.OpenOldTaxcard(), false);
            else
                MessageBox.Show(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(368));
            return mainFormTitle;
        }

        /// <summary>
        /// Shows DebugModeForm modally for the current login user. Only when the dialog closes with
        /// DialogResult.OK is new-version data reinitialized, with the second flag set; any other
        /// result returns an empty string.
        /// </summary>
        public static string OpenDebugModeData()
        {
            string ssss = string.Empty;
            DebugModeForm _dbgModeForm = new DebugModeForm(StartForm.FormatLoginUser);
            DealINI _configfhandler = new DealINI(FormerYearsInvoiceManagement.ConstDefinition.configdateINIDirectory);
            // ShowDialog blocks until the form closes, so the title is computed only after the
            // user finishes with the dialog.
            if ((_dbgModeForm.ShowDialog()).Equals(System.Windows.Forms.DialogResult.OK))
            {
                ssss = StartForm.InitializeNewVersionCurrentYearData(false, true, false);
            }
            return ssss;
        }
        /// <summary>
        /// Same flow as OpenDebugModeData, but it shows OldDataMigrationForm. On OK it passes true
        /// for both the second and third flags of InitializeNewVersionCurrentYearData.
        /// </summary>
        public static string OpenMigratedData()
        {
            string ssss = string.Empty;
            OldDataMigrationForm _dbgModeForm = new OldDataMigrationForm(StartForm.FormatLoginUser);

            if ((_dbgModeForm.ShowDialog()).Equals(System.Windows.Forms.DialogResult.OK))
            {
                ssss = StartForm.InitializeNewVersionCurrentYearData(false, true, true);
            }
            return ssss;
        }


        /// <summary>
        /// Turns the embedded refresh bitmap into a WPF ImageBrush. The System.Drawing bitmap is
        /// saved as PNG into a MemoryStream, ImageSourceConverter builds an ImageSource from that
        /// stream, and the brush wraps it.
        /// </summary>
        public static System.Windows.Media.ImageBrush CreateRefreshBrush() {

            System.Drawing.Bitmap bmp = TicketSelect.Properties.Resources.refresh;
            var ms = new MemoryStream();
            // PNG is lossless and keeps an alpha channel when the bitmap has one, so the image
            // passes from System.Drawing to WPF without quality loss.
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            System.Windows.Media.ImageSourceConverter isc = new System.Windows.Media.ImageSourceConverter();
            System.Windows.Media.ImageSource _im = (System.Windows.Media.ImageSource)isc.ConvertFrom(ms);
            System.Windows.Media.ImageBrush _ie = new System.Windows.Media.ImageBrush();
            _ie.ImageSource = _im;

            return _ie;
        }

        /// <summary>
        /// Reads jsonStr as UTF-8 and builds a T from it with DataContractJsonSerializer. T must be
        /// a type that serializer can handle. A null jsonStr throws in GetBytes, and malformed JSON
        /// throws during ReadObject.
        /// </summary>
        public static T Deserializable<T>(string jsonStr)
        {

            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonStr)))
            {
                Type tType = typeof(T);
                // The serializer is built from the static type T, so the JSON must describe T or a
                // type T's contract knows about.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(tType);
                object o = serializer.ReadObject(ms);
                return (T)o;
            }
        }


        /// <summary>
        /// Inverse of Deserializable: writes obj as JSON and returns the UTF-8 text. It uses obj's
        /// runtime type, so a derived instance is written with its own members. A null obj throws
        /// NullReferenceException on GetType.
        /// </summary>
        public static string SeriaLizabl(object obj)
        {


            using (MemoryStream ms = new MemoryStream())
            {
                Type tType = obj.GetType();
                DataContractJsonSerializer ser = new DataContractJsonSerializer(tType);
                ser.WriteObject(ms, obj);
                // ToArray copies the whole written stream regardless of its position, so the full
                // JSON is returned.
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());

            }
        }

        /// <summary>
        /// Cuts text out of cateStr around the markers str1 and str2. Both markers are matched
        /// case-insensitively by searching lower-cased copies, and the positions found are applied
        /// to the original text. Types 1-6 apply only when str2 occurs in cateStr, types 7-14 only
        /// when it does not. A type outside the active range gives an empty string (str2 present)
        /// or string 1636 (str2 absent). A missing str1 gives string 1642.
        /// </summary>
        public static string StrSubstring_A(string cateStr, string str1, string str2, int type)
        {
            string question = cateStr;
            string topic = str1;
            string wheresqlstr = str2;

            // Lower-casing uses the current culture. Positions found in the lowered copy are
            // reused on the original, which relies on ToLower keeping the string length.
            if (question.ToLower().IndexOf(topic.ToLower()) >= 0)
            {
                // An empty str2 is always found, because IndexOf returns 0 for it, so it always
                // leads to types 1-6.
                if (question.ToLower().IndexOf(wheresqlstr.ToLower()) >= 0)
                {
                    // In types 1-6 the first Substring keeps str1 to the end of cateStr, and str2
                    // is then searched only inside that tail. str2 must therefore occur after the
                    // chosen str1, or the second cut gives a wrong length or throws.
                    switch (type)
                    {
                        // Type 1 keeps the first str1 through the first str2 after it, both
                        // markers included. Example: cateStr "Name=Tom;Age=3", str1 "name=", str2
                        // ";" gives a tail of 14 characters from position 0, then ";" at 8, so the
                        // result is "Name=Tom;".
                        case 1:
                            question = question.Substring(question.ToLower().IndexOf(topic.ToLower()), (question.Length - question.ToLower().IndexOf(topic.ToLower())));
                            question = question.Substring(0, (question.ToLower().IndexOf(wheresqlstr.ToLower()) + wheresqlstr.Length));
                            break;
                        // Type 2 keeps only what lies between the first str1 and the next str2.
                        // Same example: str1 is at 0 and 5 long, so the tail is "Tom;Age=3" (14 -
                        // 0 - 5 = 9 characters). ";" is at 3 in the tail, giving "Tom".
                        case 2:
                            question = question.Substring((question.ToLower().IndexOf(topic.ToLower()) + topic.Length), (question.Length - question.ToLower().IndexOf(topic.ToLower()) - topic.Length));
                            question = question.Substring(0, question.ToLower().IndexOf(wheresqlstr.ToLower()));
                            break;
                        // Type 3 starts at the last str1 and stops after the last str2 of the
                        // tail. Example: "x[1][2]y" with "[" and "]": the last "[" is at 4, the
                        // tail is "[2]y", and the last "]" is at 2, so the result is "[2]".
                        case 3:
                            question = question.Substring(question.ToLower().LastIndexOf(topic.ToLower()), (question.Length - question.ToLower().LastIndexOf(topic.ToLower())));
                            question = question.Substring(0, (question.ToLower().LastIndexOf(wheresqlstr.ToLower()) + wheresqlstr.Length));
                            break;
                        // Type 4 is type 3 without the markers. Same example: the tail after the
                        // last "[" is "2]y" (8 - 4 - 1 = 3 characters), and cutting before its
                        // last "]" gives "2".
                        case 4:
                            question = question.Substring((question.ToLower().LastIndexOf(topic.ToLower()) + topic.Length), (question.Length - question.ToLower().LastIndexOf(topic.ToLower()) - topic.Length));
                            question = question.Substring(0, question.ToLower().LastIndexOf(wheresqlstr.ToLower()));
                            break;
                        // Types 5 and 6 start at the first str1 but stop at the last str2 of the
                        // tail, so they span the widest range. With "x[1][2]y", "[" and "]": type
                        // 5 gives "[1][2]", type 6 gives "1][2".
                        case 5:
                            question = question.Substring(question.ToLower().IndexOf(topic.ToLower()), (question.Length - question.ToLower().IndexOf(topic.ToLower())));
                            question = question.Substring(0, (question.ToLower().LastIndexOf(wheresqlstr.ToLower()) + wheresqlstr.Length));
                            break;
                        case 6:
                            question = question.Substring((question.ToLower().IndexOf(topic.ToLower()) + topic.Length), (question.Length - question.ToLower().IndexOf(topic.ToLower()) - topic.Length));
                            question = question.Substring(0, question.ToLower().LastIndexOf(wheresqlstr.ToLower()));
                            break;

                        // str2 was found, but the type is not 1-6.
                        default:
                            question = string.Empty;
                            break;
                    }
                }
                else
                {
                    // Reached only when str1 occurs and str2 appears nowhere in cateStr, so types
                    // 7-14 ignore str2 entirely.
                    switch (type)
                    {
                        // Type 7 keeps everything up to and including the first str1, and type 8
                        // stops just before it. Example: "a-b-c" with str1 "-" gives "a-" and "a".
                        case 7:
                            question = question.Substring(0, (question.ToLower().IndexOf(topic.ToLower()) + topic.Length));
                            break;
                        case 8:
                            question = question.Substring(0, question.ToLower().IndexOf(topic.ToLower()));
                            break;
                        // Types 9 and 10 do the same at the last str1. With "a-b-c" they give
                        // "a-b-" and "a-b".
                        case 9:
                            question = question.Substring(0, (question.ToLower().LastIndexOf(topic.ToLower()) + topic.Length));
                            break;
                        case 10:
                            question = question.Substring(0, question.ToLower().LastIndexOf(topic.ToLower()));
                            break;
                        // Types 11-14 keep the part after a marker instead: from the first str1
                        // (11), after it (12), from the last str1 (13), or after it (14). With
                        // "a-b-c" they give "-b-c", "b-c", "-c" and "c".
                        case 11:
                            question = question.Substring(question.ToLower().IndexOf(topic.ToLower()), (question.Length - question.ToLower().IndexOf(topic.ToLower())));
                            break;
                        case 12:
                            question = question.Substring((question.ToLower().IndexOf(topic.ToLower()) + topic.Length), (question.Length - question.ToLower().IndexOf(topic.ToLower()) - topic.Length));
                            break;
                        case 13:
                            question = question.Substring(question.ToLower().LastIndexOf(topic.ToLower()), (question.Length - question.ToLower().LastIndexOf(topic.ToLower())));
                            break;
                        case 14:
                            question = question.Substring((question.ToLower().LastIndexOf(topic.ToLower()) + topic.Length), (question.Length - question.ToLower().LastIndexOf(topic.ToLower()) - topic.Length));
                            break;

                        // str1 is present and str2 absent, but the type is not 7-14.
                        default:
                            question = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1636);
                            break;
                    }
                }
            }
            else
            {
                // str1 does not occur in cateStr, whatever the type.
                question = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1642);
            }
            return question;
        }


        /// <summary>
        /// Rewrites known columns of dt for display. Most blocks add a string column under a
        /// temporary name at the source column's position, fill it row by row, remove the source
        /// column and give the new column the source name. The column keeps its name and position
        /// but now holds strings; the detour is needed because a DataColumn's type cannot change
        /// once it holds data. Each block runs only if its source column exists. A temporary name
        /// already in dt makes Add throw DuplicateNameException.
        /// </summary>
        public static void FormatDisplayColumns(ref DataTable dt)
        {
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)) >= 0)
            {
                // SetOrdinal at the source column's index puts the new column directly before it
                // and pushes the source one place right. Example: a source at ordinal 2 leaves the
                // new column at 2 and the source at 3. After the source is removed, the new column
                // sits at 2, exactly where the source was.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)));
                // Each cell of column 382 is trimmed and compared with six codes (strings 408,
                // 426, 444, 462, 482, 500). A match is replaced by its display text. Any other
                // value, an empty cell included, is copied unchanged.
                foreach (DataRow row in dt.Rows)
                {
                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(408)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(414);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(426)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(432);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(444)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(450);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(462)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(468);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(482)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(488);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(500)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(506);
                    else
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)];
                }
                // The source is removed before the rename. Renaming first would clash with the
                // still-present source name and throw DuplicateNameException.
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(394)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514)) >= 0)
            {
                // Same swap for column 514 with its own mapping: strings 408, 426, 482 and 500
                // become strings 32, 540, 546 and 552, and any other value is copied.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(526), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514)));
                foreach (DataRow row in dt.Rows)
                {
                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(408)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(526)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(426)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(526)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(482)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(526)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(546);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(500)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(526)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(552);
                    else
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(526)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514)];
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(526)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(514);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(558)) >= 0)
            {
                // Two-value mapping for column 558: string 540 becomes 584, and string 32 becomes
                // 590. Rows matching neither are never assigned, so after the swap those cells
                // hold DBNull.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(570), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(558)));
                foreach (DataRow row in dt.Rows)
                {
                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(558)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(570)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(584);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(558)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(570)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(590);
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(558));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(570)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(558);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(596)) >= 0)
            {
                // Same two-value mapping for column 596, with the same DBNull result for rows that
                // match neither value.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(610), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(596)));
                foreach (DataRow row in dt.Rows)
                {
                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(596)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(610)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(584);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(596)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(610)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(590);
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(596));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(610)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(596);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(626)) >= 0)
            {
                // Column 626 is parsed with DateTime.Parse under the current culture and rewritten
                // with format 644. An empty cell, a DBNull cell (its ToString is empty) or
                // unparsable text throws FormatException. The exception stops the method with
                // earlier blocks already applied and this block's temporary column left in dt.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(634), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(626)));
                foreach (DataRow row in dt.Rows)
                {
                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(634)] = DateTime.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(626)].ToString()).ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(644));
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(626));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(634)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(626);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(668)) >= 0)
            {
                // Same date conversion for column 668, with the same parsing rule and format 644.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(680), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(668)));
                foreach (DataRow row in dt.Rows)
                {
                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(680)] = DateTime.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(668)].ToString()).ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(644));
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(668));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(680)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(668);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(694)) >= 0)
            {
                // Same date conversion for column 694.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(706), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(694)));
                foreach (DataRow row in dt.Rows)
                {
                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(706)] = DateTime.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(694)].ToString()).ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(644));
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(694));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(706)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(694);
            }
            // Applies only when both columns 720 and 728 exist. A row where both hold string 32
            // gets DBNull in both. These two columns keep their original type, because the values
            // are cleared in place rather than swapped.
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(720)) >= 0 && dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(728)) >= 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(720)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)) && row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(728)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)))
                    {
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(720)] = DBNull.Value;
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(728)] = DBNull.Value;
                    }
                }
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(736)) >= 0)
            {
                // Column 736 goes through long.Parse, so every cell must be an integer string.
                // DBNull, empty text, decimals or values outside the Int64 range throw. Parsed
                // numbers are rewritten with format 762.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(748), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(736)));
                foreach (DataRow row in dt.Rows)
                {
                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(748)] = long.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(736)].ToString()).ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(762));
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(736));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(748)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(736);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770)) >= 0)
            {
                // Numeric columns 770, 796, 822, 840 and 866 use double.TryParse under the current
                // culture and format 788. A cell that does not parse, DBNull included, is skipped
                // rather than throwing, so it stays DBNull in the new column.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(778), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770)));
                foreach (DataRow row in dt.Rows)
                {
                    double dOut = 0;
                    if (double.TryParse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770)].ToString(), out dOut))
                    {
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(778)] = dOut.ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(788));
                    }
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(778)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(796)) >= 0)
            {
                // Same tolerant numeric conversion for column 796.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(808), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(796)));
                foreach (DataRow row in dt.Rows)
                {
                    double dOut = 0;
                    if (double.TryParse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(796)].ToString(), out dOut))
                    {
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(808)] = dOut.ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(788));
                    }
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(796));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(808)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(796);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(822)) >= 0)
            {
                // Same tolerant numeric conversion for column 822.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(830), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(822)));
                foreach (DataRow row in dt.Rows)
                {
                    double dOut = 0;
                    if (double.TryParse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(822)].ToString(), out dOut))
                    {
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(830)] = dOut.ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(788));
                    }
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(822));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(830)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(822);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(840)) >= 0)
            {
                // Same tolerant numeric conversion for column 840.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(852), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(840)));
                foreach (DataRow row in dt.Rows)
                {
                    double dOut = 0;
                    if (double.TryParse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(840)].ToString(), out dOut))
                    {
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(852)] = dOut.ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(788));
                    }
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(840));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(852)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(840);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(866)) >= 0)
            {
                // Same tolerant numeric conversion for column 866.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(878), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(866)));
                foreach (DataRow row in dt.Rows)
                {
                    double dOut = 0;
                    if (double.TryParse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(866)].ToString(), out dOut))
                    {
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(878)] = dOut.ToString(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(788));
                    }
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(866));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(878)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(866);
            }
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892)) >= 0)
            {
                // Column 892: string 32 becomes 590, string 540 becomes 584, and anything else is
                // copied. Unlike the 558 and 596 blocks, no cell is left empty.
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(904), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892)));
                foreach (DataRow row in dt.Rows)
                {
                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(904)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(590);
                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540)))
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(904)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(584);
                    else
                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(904)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892)];
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892));
                dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(904)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892);
            }
        }

        /// <summary>
        /// Replaces column 918 with a string column holding display text at the same position,
        /// using the swap steps of FormatDisplayColumns. type chooses the rule set (0, 1 or 2;
        /// other values change nothing), and isRed turns on extra overrides. Within a row, later
        /// steps overwrite earlier ones: the basic numeric text first, then the isRed relabelling,
        /// then the final isRed check.
        /// </summary>
        public static void FormatTaxRateColumn(ref DataTable dt, int type, bool isRed)
        {
            // Type 0 needs both column 382 and column 918. If either is missing, dt is left as it
            // is.
            if (type == 0)
            {
                string star = "";
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)) >= 0 && dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)) >= 0)
                {
                    dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)));
                    foreach (DataRow row in dt.Rows)
                    {
                        if (isRed)
                        {
                            // For isRed, star is the ninth character of column 936, so every cell
                            // there must hold at least nine characters or Substring throws
                            // ArgumentOutOfRangeException.
                            star = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(936)].ToString().Substring(8, 1);
                        }
                        else
                        {
                            // Without isRed, star is reset to the empty string for every row.
                            star = "";
                        }

                        if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(414)))
                        {
                            if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(950))
                                || row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(956))
                                )
                            {
                                // star matters only here: when it equals string 540 the cell gets
                                // string 968, otherwise string 976.
                                if (star == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540))
                                {
                                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(968);
                                }
                                else
                                {
                                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(976);
                                }
                            }
                            else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(988)) || row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(996)))
                            {
                                row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1008);
                            }
                            else if (double.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) >= 1)
                            {
                                row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                            }
                            else
                            {
                                // Values below 1 are multiplied by 100 and rounded by
                                // Convert.ToInt32, which rounds to the nearest integer and sends
                                // exact halves to the even one. Example: "0.13" parses to about
                                // 0.13f, times 100 is about 13.0, giving "13" plus the suffix. "0"
                                // gives "0" plus the suffix, and "-0.05" gives "-5" plus the
                                // suffix.
                                float rrr10 = float.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) * 100;
                                int rrr123 = Convert.ToInt32(rrr10);
                                row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = rrr123.ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                            }
                        }
                        else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(988)) || row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(996)))
                        {
                            row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1008);
                        }
                        else if (double.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) >= 1)
                        {
                            row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                        }
                        else
                        {
                            float rrr10 = float.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) * 100;
                            int rrr123 = Convert.ToInt32(rrr10);
                            row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = rrr123.ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                        }

                        if (isRed)
                        {
                            // For isRed, a cell of 918 equal to string 32 or 1024 is relabelled
                            // from column 1036 when that column exists; without it the earlier
                            // text stays.
                            if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)) || row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1024))
                                )
                            {
                                if ((dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)) >= 0))
                                {
                                    // The column 1036 value is compared untrimmed. Strings 32 and
                                    // 552 both give 1050, 540 gives 1058, and 546 gives 1066.
                                    // Anything else falls back to the trimmed 918 text plus the
                                    // 1018 suffix.
                                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1050);
                                    }
                                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1058);
                                    }
                                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(546))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1066);
                                    }
                                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(552))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1050);
                                    }
                                    else
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                                    }
                                }
                            }
                        }
                        if (isRed)
                        {
                            // Final isRed override: cells equal to string 1076 or 1090 become
                            // string 1100, whatever the earlier steps wrote.
                            if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1076)) || row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1090)))
                            {
                                row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1100);
                            }
                        }
                    }
                    // The swap finishes here: the numeric column goes, and the display column
                    // takes its name and ordinal.
                    dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918));
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918);
                    return;
                }
            }
            else if (1 == type)
            {
                // Type 1 needs only column 918 and has no special text values, so every cell must
                // parse as a number or double.Parse throws. Scaling and the suffix follow the type
                // 0 rules.
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)) >= 0)
                {
                    dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)));
                    foreach (DataRow row in dt.Rows)
                    {
                        if (double.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) >= 1)
                        {
                            row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                        }
                        else
                        {
                            float rrr10 = float.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) * 100;
                            int rrr123 = Convert.ToInt32(rrr10);
                            row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = rrr123.ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                        }
                        if (isRed)
                        {
                            if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)) || row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1024))
                                )
                            {
                                // Same isRed relabelling from column 1036 as in type 0, with the
                                // same untrimmed comparisons and fallback.
                                if ((dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)) >= 0))
                                {
                                    if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1050);
                                    }
                                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1058);
                                    }
                                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(546))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1066);
                                    }
                                    else if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ToString() == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(552))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1050);
                                    }
                                    else
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                                    }
                                }
                            }
                        }
                    }
                    dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918));
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918);
                    return;
                }
            }
            else if (2 == type)
            {
                // Type 2 matches type 1, except that the isRed relabelling takes its code from
                // column 1112 instead of 1036.
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)) >= 0)
                {
                    dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)));
                    foreach (DataRow row in dt.Rows)
                    {
                        if (double.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) >= 1)
                        {
                            row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                        }
                        else
                        {
                            float rrr10 = float.Parse(row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString()) * 100;
                            int rrr123 = Convert.ToInt32(rrr10);
                            row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = rrr123.ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                        }
                        if (isRed)
                        {
                            if (row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32)) || row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim().Equals(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1024))
                                )
                            {
                                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1112)) >= 0)
                                {
                                    // The code is the text after the first occurrence of string
                                    // 1140 in column 1112. If that marker is absent, IndexOf
                                    // returns -1 and Substring(0) takes the whole cell. Example: a
                                    // cell "AB-3" with a marker "-" gives "3".
                                    int starNum = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1112)].ToString().IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1140));
                                    string starNum2 = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1112)].ToString().Substring(starNum + 1);
                                    // The extracted code maps like the column 1036 codes: strings
                                    // 32 and 552 give 1050, 540 gives 1058, 546 gives 1066, and
                                    // anything else gives the 918 text plus the suffix.
                                    if (starNum2 == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(32))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1050);
                                    }
                                    else if (starNum2 == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1058);
                                    }
                                    else if (starNum2 == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(546))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1066);
                                    }
                                    else if (starNum2 == PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(552))
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1050);
                                    }
                                    else
                                    {
                                        row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918)].ToString().Trim() + PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1018);
                                    }
                                }
                            }
                        }
                    }
                    dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918));
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(926)].ColumnName = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918);
                }
            }
        }

        /// <summary>
        /// Styles an already generated DataGrid by header text, then sets the row-header width from
        /// the item count and column widths from the column count. Headers are compared through
        /// Header.ToString(), so a column with a null header throws NullReferenceException. Only
        /// DataGridTextColumn columns receive an element style; other column kinds keep theirs but
        /// still get widths.
        /// </summary>
        public static void SetGridColumnStyles(ref DataGrid dg)
        {
            // Three TextBlock styles share one vertical-centre setter: s has only that, s1 also
            // centres horizontally, and s2 aligns right.
            Style s = new Style(typeof(TextBlock));
            Style s1 = new Style(typeof(TextBlock));
            Style s2 = new Style(typeof(TextBlock));
            Setter centerSt = new Setter(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            Setter centerHor = new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            Setter rightHor = new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            s.Setters.Add(centerSt);
            s1.Setters.Add(centerSt);
            s1.Setters.Add(centerHor);
            s2.Setters.Add(centerSt);
            s2.Setters.Add(rightHor);

            foreach (DataGridColumn column in dg.Columns)
            {
                // Headers centred both ways, matched exactly and case-sensitively by Contains.
                // Both arrays are rebuilt for every column.
                string[] centerName = {
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1148),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(736),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1160),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(918),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1172),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1184),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(558),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(596),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(720),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1198),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1210),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(668),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1222),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1230),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(626),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1238),
                                          PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1250)
                                      };
                // Headers aligned right; these match the numeric columns FormatDisplayColumns
                // rewrites with format 788.
                string[] rightName = {
                                         PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770),
                                         PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(796),
                                         PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(822),
                                         PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(840),
                                         PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(866)
                                     };
                // The centred list is checked first, so a header in both lists would be centred.
                // continue keeps that column from also getting the default style below.
                if (centerName.Contains(column.Header.ToString()))
                {
                    DataGridTextColumn df2 = column as DataGridTextColumn;
                    if (df2 != null)
                    {
                        df2.ElementStyle = s1;
                    }
                    continue;
                }
                if (rightName.Contains(column.Header.ToString()))
                {
                    DataGridTextColumn df2 = column as DataGridTextColumn;
                    if (df2 != null)
                    {
                        df2.ElementStyle = s2;
                    }
                    continue;
                }
                // Default style for text columns whose header is in neither list.
                DataGridTextColumn df = column as DataGridTextColumn;
                if (df != null)
                {
                    df.ElementStyle = s;
                }

            }

            // Row-header width follows the row count: 1-999 items get 30 and 1,000-9,999 get 35.
            // An empty grid, or one with 10,000 or more items, keeps its current width.
            if (dg.Items.Count > 0)
            {
                if (dg.Items.Count < 1000)
                {
                    dg.RowHeaderWidth = 30;
                }
                else if (dg.Items.Count < 10000)
                {
                    dg.RowHeaderWidth = 35;
                }
            }
            // A grid of five columns or fewer gives every column a minimum width of 150 and raises
            // the header in string 1238 to 170. Headers in strings 1258, 1270 and 382 get a fixed
            // width of 200, and the minimum set just before still applies under it.
            if (dg.Columns.Count <= 5)
            {
                foreach (DataGridColumn column in dg.Columns)
                {
                    column.MinWidth = 150;

                    string[] right2Name = { PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1238) };
                    if (right2Name.Contains(column.Header.ToString()))
                    {
                        column.MinWidth = 170;
                    }
                    string[] centerName = { PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1258), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1270), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382) };
                    if (centerName.Contains(column.Header.ToString()))
                    {
                        column.Width = 200;
                    }
                }

            }
            else if (dg.Columns.Count <= 8)
            {
                // Six to eight columns: every column gets a minimum width of 100. Headers in
                // strings 770 and 822 get width 120, and those in 1282 and 1294 get 180.
                foreach (DataGridColumn column in dg.Columns)
                {
                    column.MinWidth = 100;
                    string[] right2Name = { PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(822) };
                    if (right2Name.Contains(column.Header.ToString()))
                    {
                        column.Width = 120;
                    }
                    string[] centerName = { PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1282), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1294) };
                    if (centerName.Contains(column.Header.ToString()))
                    {
                        column.Width = 180;
                    }
                }
            }
            else if (dg.Items.Count > 0)
            {
                // More than eight columns, and only when the grid has items: the four listed
                // headers get a fixed width of 100, and every other column keeps its width.
                foreach (DataGridColumn column in dg.Columns)
                {
                    string[] rightName = {
                                             PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1304),
                                             PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382),
                                             PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1148),
                                             PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(736)
                                            };
                    if (rightName.Contains(column.Header.ToString()))
                    {
                        column.Width = 100;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the rows selected in grid to a spreadsheet file the user chooses. Each exported
        /// item starts with a running number under the column named by string 1398, followed by
        /// every column of currTable in table order.
        /// </summary>
        public static void ExportSelectedToExcel(DataTable currTable, DataGrid grid)
        {
            // A null or empty table, or an empty selection, shows a warning and returns before any
            // file dialog opens.
            if (currTable == null || currTable.Rows.Count <= 0)
            {
                MessageBox.Show(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1312), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            if (grid.SelectedItems.Count <= 0)
            {
                MessageBox.Show(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1336), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            {
                saveFileDialog.Filter = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1354);
                // Only Cancel stops the export; any other dialog result continues with the chosen
                // file name.
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                {
                    try
                    {
                        // The factory creates the spreadsheet file object. The column-name list in
                        // ColumnOp is reset before it is filled, so headers from an earlier export
                        // do not carry over.
                        DRASATRA.Client.Invoice.ExportFactory.XLSFile file = (DRASATRA.Client.Invoice.ExportFactory.XLSFile)DRASATRA.Client.Invoice.ExportFactory.ExportFactory.CreateFile(typeof(DRASATRA.Client.Invoice.ExportFactory.XLSFile));
                        DRASATRA.Client.Invoice.ExportFactory.ColumnOp.ResetColumnNames();
                        DRASATRA.Client.Invoice.ExportFactory.ColumnOp.AddColumnName(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1398));
                        foreach (DataColumn dataColumn in currTable.Columns)
                        {
                            DRASATRA.Client.Invoice.ExportFactory.ColumnOp.AddColumnName(dataColumn.ColumnName);
                        }
                        int n = 1;
                        // Rows are visited in the grid's display order, and each is kept only if
                        // it appears in SelectedItems. The file therefore follows on-screen order,
                        // not selection order, at a cost of rows × selected comparisons. Every
                        // entry of grid.Items must be a DataRowView, or the foreach cast throws
                        // and the catch shows its message.
                        foreach (DataRowView dataRowView in grid.Items)
                        {
                            bool flag = false;
                            foreach (DataRowView item in grid.SelectedItems)
                            {
                                if (dataRowView.Equals(item))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag)
                            {
                                DRASATRA.Client.Invoice.ExportFactory.Invoice invoice = new DRASATRA.Client.Invoice.ExportFactory.Invoice();
                                // n counts only exported rows, so the numbers run 1, 2, 3 with no
                                // gaps even when unselected rows lie between.
                                invoice.SetColumnValue(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1398), (n++).ToString());
                                // Values are paired with currTable's column names by position, so
                                // the grid's rows must come from a table with the same column
                                // order as currTable.
                                for (int j = 0; j < dataRowView.Row.ItemArray.Length; j++)
                                {
                                    invoice.SetColumnValue(currTable.Columns[j].ColumnName, dataRowView.Row.ItemArray[j].ToString());
                                }
                                file.AddItem(invoice);
                            }
                        }
                        // The file is written only after every row is added. Any failure while
                        // building or saving is caught and its message shown, so no exception
                        // leaves the method.
                        file.SaveFile(saveFileDialog.FileName);
                        MessageBox.Show(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1406), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                }
            }

        }

        /// <summary>
        /// Same export as ExportSelectedToExcel, but for every row of currTable in table order,
        /// with no grid or selection needed. Columns marked hidden by HideColumns are still in
        /// currTable.Columns, so they are exported as well.
        /// </summary>
        public static void ExportAllToExcel(DataTable currTable)
        {
            if (currTable == null || currTable.Rows.Count <= 0)
            {
                MessageBox.Show(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1312), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            {
                saveFileDialog.Filter = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1354);
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                {
                    try
                    {
                        DRASATRA.Client.Invoice.ExportFactory.XLSFile file = (DRASATRA.Client.Invoice.ExportFactory.XLSFile)DRASATRA.Client.Invoice.ExportFactory.ExportFactory.CreateFile(typeof(DRASATRA.Client.Invoice.ExportFactory.XLSFile));
                        DRASATRA.Client.Invoice.ExportFactory.ColumnOp.ResetColumnNames();
                        DRASATRA.Client.Invoice.ExportFactory.ColumnOp.AddColumnName(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1398));
                        foreach (DataColumn dataColumn in currTable.Columns)
                        {
                            DRASATRA.Client.Invoice.ExportFactory.ColumnOp.AddColumnName(dataColumn.ColumnName);
                        }
                        int n = 1;
                        foreach (DataRow dataRow in currTable.Rows)
                        {
                            DRASATRA.Client.Invoice.ExportFactory.Invoice invoice = new DRASATRA.Client.Invoice.ExportFactory.Invoice();
                            invoice.SetColumnValue(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1398), (n++).ToString());
                            // Rows and column names come from the same table, so positions always
                            // line up.
                            for (int j = 0; j < currTable.Columns.Count; j++)
                            {
                                invoice.SetColumnValue(currTable.Columns[j].ColumnName, dataRow.ItemArray[j].ToString());
                            }
                            file.AddItem(invoice);
                        }
                        file.SaveFile(saveFileDialog.FileName);
                        MessageBox.Show(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1406), PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                }
            }

        }

        /// <summary>
        /// Runs three fixed queries (strings 1418, 1488 and 1562) against DataSource through
        /// SqliteHelper.query. For each query that returns at least one row, it appends a marker
        /// (strings 540, 546 and 552). The markers are concatenated in that order; for example,
        /// when only the first and third queries return rows, the result is string 540 followed by
        /// string 552. No rows at all gives an empty string.
        /// </summary>
        public static string CheckDataTables()
        {
            string a = "";
            string b = "";
            DataTable infobuss = null;
            b = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1418);
            // Expects query to return a DataTable; a null result would throw on Rows.
            infobuss = SqliteHelper.query(b, DataSource);
            if (infobuss.Rows.Count > 0)
            {
                a += PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(540);
            }
            b = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1488);
            infobuss = SqliteHelper.query(b, DataSource);
            if (infobuss.Rows.Count > 0)
            {
                a += PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(546);
            }
            b = PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1562);
            infobuss = SqliteHelper.query(b, DataSource);
            if (infobuss.Rows.Count > 0)
            {
                a += PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(552);
            }

            return a;
        }

        /// <summary>
        /// Renames columns 728 and 770 to strings 1650 and 1662. Each is replaced by a string
        /// column at the same position, its values are copied row by row and the old column is
        /// removed, so names change while positions stay. A missing source column skips its step,
        /// and a table that already has the new name throws DuplicateNameException.
        /// </summary>
        public static void RenameColumns(ref DataTable dt)
        {
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(728)) >= 0)
            {
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1650), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(728)));
                foreach (DataRow row in dt.Rows)
                {
                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1650)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(728)];
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(728));
            }
            // Same rename for column 770. Since its name changes, SetGridColumnStyles no longer
            // finds it under string 770.
            if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770)) >= 0)
            {
                dt.Columns.Add(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1662), typeof(string)).SetOrdinal(dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770)));
                foreach (DataRow row in dt.Rows)
                {
                    row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1662)] = row[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770)];
                }
                dt.Columns.Remove(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(770));
            }
        }

        public static void HideColumns(ref DataTable dt, int type)
        {
            // Type 0 hides columns 936, 1160, 1674, 1690, 1706, 1716, 1726, 1036 and 892.
            if (type == 0)
            {
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(936)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(936)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1160)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1160)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1674)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1674)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1690)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1690)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1706)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1706)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1716)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1716)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1726)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1726)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(892)].ColumnMapping = MappingType.Hidden;
                    // This return is already the last step of type 0, so leaving early changes
                    // nothing.
                    return;
                }
            }
            else if (type == 1)
            {
                // Type 1 hides columns 382, 1160, 1736, 1750, 1764, 1706 and 1036. Unlike type 0,
                // it hides 382 and keeps 936 and 892 visible.
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(382)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1160)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1160)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1736)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1736)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1750)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1750)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1764)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1764)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1706)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1706)].ColumnMapping = MappingType.Hidden;
                }
                if (dt.Columns.IndexOf(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)) >= 0)
                {
                    dt.Columns[PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1036)].ColumnMapping = MappingType.Hidden;
                }
            }
        }

        /// <summary>
        /// Returns false only when the registry key exists and its date comes before a fixed date;
        /// otherwise it returns true. The key sits under HKEY_LOCAL_MACHINE, named by string 1778
        /// plus the login user, so each user has its own entry. A missing key counts as valid.
        /// </summary>
        public static bool IsWithinValidity()
        {
            bool flag = true;
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1778) + StartForm.FormatLoginUser);
            if (rk != null)
            {
                // The value named by string 1904 must exist, or ToString throws
                // NullReferenceException.
                string expireDate = rk.GetValue(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1904)).ToString();
                // Split on '.'; the fourth part holds the date text, so the value needs at least
                // four dot-separated parts or tmp[3] throws IndexOutOfRangeException.
                string[] tmp = expireDate.Split(new char[] { '.' });
                string time = tmp[3];

                // The date text is prefixed with string 1922 and parsed exactly with format 1930
                // under the invariant culture, and unparsable text throws FormatException. The
                // date it is compared with comes from string 1950 through Convert.ToDateTime under
                // the current culture, not from the clock. A date equal to that one still counts
                // as valid.
                if (DateTime.ParseExact(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1922) + time, PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1930), CultureInfo.InvariantCulture) >= Convert.ToDateTime(PNJKOFLPJODHOKHEJLEIJBFMALHMJFMBAMHJ.HMIIMIJNMJNCMMHCICGFKMDCENBMAOCHEDCE.DGOBGEKAMANCFDNKFBMDAPEKOLGFKKKDDGEJ(1950)))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            return flag;
        }
    }
}
