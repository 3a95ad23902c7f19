/*
 * Reads and writes key/value pairs in INI files through the Windows profile-string functions in
 * kernel32. Each operation has one overload that targets app.ini in the application's startup
 * folder and one that takes an explicit file path. No state is kept between calls.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EvleRen.Common
{
    public static class IniHelper
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
                                                             string key,
                                                             string val,
                                                             string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                                                          string key,
                                                          string def,
                                                          StringBuilder retVal,
                                                          int size,
                                                          string filePath);


        /// <summary>
        /// 写入ini文件
        /// </summary>
        /// <param name="Section">小节</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public static void WriteValue(string Section, string Key, string Value)
        {
            // The file name is joined to the startup folder with a literal backslash.
            string path = Application.StartupPath + @"\app.ini";
            WritePrivateProfileString(Section, Key, Value, path);
        }

        /// <summary>
        /// 写入ini文件
        /// </summary>
        /// <param name="Section">小节</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public static void WriteValue(string filePath,string Section, string Key, string Value)
        {
            // The native return value is discarded, so a failed write is not reported to the
            // caller.
            WritePrivateProfileString(Section, Key, Value, filePath);
        }

        /// <summary>
        /// 读取ini文件
        /// </summary>
        /// <param name="Section">小节</param>
        /// <param name="Key">键</param>
        /// <returns></returns>
        public static string ReadValue(string Section, string Key)
        {
            string path = Application.StartupPath + @"\app.ini";
            // The buffer's capacity is passed as the size limit, so the native call shortens any
            // value longer than the buffer to fit.
            var temp = new StringBuilder(255);
            // The empty default means a missing file, section or key returns "", the same as a key
            // whose value is empty.
            GetPrivateProfileString(Section, Key, "", temp, temp.Capacity, path);
            return temp.ToString();
        }

        /// <summary>
        /// 读取ini文件
        /// </summary>
        /// <param name="Section">小节</param>
        /// <param name="Key">键</param>
        /// <returns></returns>
        public static string ReadValue(string path, string Section, string Key)
        {
            var temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, temp.Capacity, path);
            return temp.ToString();
        }
    }
}
