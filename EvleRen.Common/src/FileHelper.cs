/*
 * Static helpers for walking directory trees, pulling file names out of paths, clearing and
 * copying directories, checking names, formatting sizes and hashing file contents with MD5.
 * GetAllFile and GetAllDirectory recurse depth-first and append into a list the caller owns,
 * skipping entries it already holds. DirectoryClear relies on DeleteAllFile, and DirectoryCopy
 * calls itself once per subdirectory. The path-splitting methods accept both backslash and forward
 * slash as separators by taking whichever occurs last. No method keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace EvleRen.Common
{
    public class FileHelper
    {
        /// <summary>
        /// 使用递归实现获取目录下的文件列表
        /// </summary>
        /// <param name="strParentDir">父目录名</param>
        /// <param name="resultList">存储的列表</param>
        public static void GetAllFile(string strParentDir, IList<string> resultList)
        {
            string[] files = Directory.GetFiles(strParentDir);
            for (int i = 0; i < files.Length; i++)
            {
                // Contains scans the whole list, so the cost of each add grows with the list. The
                // check also means a second call on the same root adds nothing new.
                if (!resultList.Contains(files[i]))
                    resultList.Add(files[i]);
            }

            string[] directorys = Directory.GetDirectories(strParentDir);
            foreach (string directory in directorys)
            {
                // All files of the current directory are added before any subdirectory is visited,
                // so parents' files come first in the list.
                GetAllFile(directory, resultList);
            }
        }

        public static void GetAllDirectory(string strParentDir, IList<string> resultList)
        {
            string[] directorys = Directory.GetDirectories(strParentDir);
            for (int i = 0; i < directorys.Length; i++)
            {
                if (!resultList.Contains(directorys[i]))
                    resultList.Add(directorys[i]);
                // Each directory is added before its own children are walked, so every directory
                // appears ahead of its descendants.
                GetAllDirectory(directorys[i], resultList);
            }
        }

        /// <summary>
        /// 得到文件名
        /// </summary>
        /// <param name="strFileFullPath">文件的绝对路径</param>
        /// <returns></returns>
        public static string GetShortFileName(string strFileFullPath)
        {
            int n = strFileFullPath.LastIndexOf('\\');
            int m = strFileFullPath.LastIndexOf('/');
            // The later of the two separators wins. If neither occurs, both are -1 and n becomes 0
            // below, so the whole string is returned. Example: "C:\a/b.txt" gives n=2 and m=4, so
            // n becomes 5 and the result is "b.txt".
            n = n >= m ? n : m;
            n = n + 1;
            // For a path that ends in a separator, x is 0 and the result is an empty string.
            int x = strFileFullPath.Length - n;
            return strFileFullPath.Substring(n, x);
        }
        public static string GetFileNameWithNoEnd(string strFileFullPath)
        {
            int n = strFileFullPath.LastIndexOf('\\');
            int m = strFileFullPath.LastIndexOf('/');
            n = n >= m ? n : m;
            n = n + 1;
            string s = strFileFullPath.Substring(n);
            // Only the last dot is cut: "a.tar.gz" gives "a.tar", a name without a dot comes back
            // unchanged, and ".ini" gives an empty string.
            int dot = s.LastIndexOf('.');
            if (dot < 0) return s;
            return s.Substring(0, dot);
        }
        /// <summary>
        /// 删除文件目录下的所有文件
        /// </summary>
        /// <param name="strDirectory">文件目录</param>
        public static void DeleteAllFile(string strDirectory)
        {
            string[] s = Directory.GetFiles(strDirectory);
            foreach (string s1 in s)
            {
                // Only files directly inside the directory are deleted; subdirectories and their
                // contents remain.
                File.Delete(s1);
            }
        }

        /// <summary>
        ///     清除特征文件目录
        /// </summary>
        /// <param name="featureDir"></param>
        public static void DirectoryClear(string featureDir)
        {
            //if directory not exist create it
            if (!Directory.Exists(featureDir))
            {
                // After either branch the directory exists and holds no top-level files, though
                // subdirectories may remain.
                Directory.CreateDirectory(featureDir);
            }
            else
            {
                DeleteAllFile(featureDir);
            }
        }

        /// <summary>
        ///     复制文件
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        public static void DirectoryCopy(string sourceDirName, string destDirName)
        {
            // This is a plain ordinal comparison, so paths that differ only in case or in a
            // trailing separator count as different.
            if (sourceDirName.Equals(destDirName)) return;
            var dir = new DirectoryInfo(sourceDirName);

            // The destination is created before the source is checked, so a missing source still
            // leaves an empty destination directory behind.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("源目录不存在： " + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Passing true overwrites any file of the same name already in the destination.
                file.CopyTo(temppath, true);
            }

            {
                DirectoryInfo[] dirs = dir.GetDirectories();
                foreach (DirectoryInfo t in dirs)
                {
                    string temppath = Path.Combine(destDirName, t.Name);

                    // Each subdirectory is copied into a destination directory of the same name,
                    // one level deeper per call.
                    DirectoryCopy(t.FullName, temppath);
                }
            }
        }

        /// <summary>
        ///     检查目录名是否合法
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool IsValidFileName(string filename)
        {
            // Any one of these characters anywhere in the name rejects it.
            if (filename.Contains("/") || filename.Contains("?") || filename.Contains(":") || filename.Contains("&") ||
                filename.Contains(@"\") || filename.Contains("*") || filename.Contains("\"") || filename.Contains("<") ||
                filename.Contains(">") || filename.Contains("|") || filename.Contains("#") || filename.Contains("%"))
            {
                return false;
            }
            // Device names are matched case-insensitively through ToUpper, but only as whole
            // names, so "con.txt" and an empty string both pass.
            switch (filename.ToUpper())
            {
                case "CON":
                case "AUX":
                case "PRN":
                case "COM1":
                case "LPT2":
                case "NUL":
                case "COM2": case "COM3": case "COM4": case "COM5": case "COM6": case "COM7": case "COM8": case "COM9":
                case "LPT1": case "LPT3": case "LPT4": case "LPT5": case "LPT6": case "LPT7": case "LPT8": case "LPT9":
                    return false;
            }
            return true;
        }

        /// <summary>
        ///     获得网网文件的二级扩展名
        /// </summary>
        /// <param name="strFileFullPath"></param>
        /// <returns></returns>
        public static string GetSecondExtName(string strFileFullPath)
        {
            int n = strFileFullPath.LastIndexOf('\\');
            int m = strFileFullPath.LastIndexOf('/');
            n = n >= m ? n : m;
            // Only the last path segment is kept, so dots in directory names are ignored.
            if (n > -1)
            {
                strFileFullPath = strFileFullPath.Substring(n + 1);
            }
            int lastDot = strFileFullPath.LastIndexOf('.'); //最后一个点
            // This guard covers a name with no dot and a name whose only dot comes first. It also
            // keeps lastDot - 1 from being -1, which LastIndexOf would reject.
            if (lastDot <= 0) return "";
            int secDot = strFileFullPath.LastIndexOf('.', lastDot - 1); //倒数第二个点
            if (secDot == -1) return "";
            // Example: "a/b.min.js" becomes "b.min.js", where lastDot=5 and secDot=1, so
            // Substring(1, 4) returns ".min" including its leading dot.
            return strFileFullPath.Substring(secDot, lastDot - secDot);
        }

        /// <summary>
        /// 根据文件大小计算合适的单位
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static string FormatFileSize(long size)
        {
            string[] unit = {"B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB", "NB", "DB"};
            double s = size;
            int p = 0;
            // Division continues only while the value is strictly above 1024, so 1024 gives
            // "1024.00B" and 1536 gives "1.50KB".
            while (s > 1024)
            {
                s /= 1024;
                p++;

                // Division stops at index 4 (TB), so larger sizes stay in TB; for example 2 PB
                // shows as "2048.00TB".
                if (p == 4)
                    break;
            }
            return s.ToString("F2") + unit[p];
        }

        /// <summary>
        ///     求指定文件的二进制数据的MD5值 引用添加 using System.Security.Cryptography;
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileMD5(string path)
        {
            try
            {
                // FileShare.Read lets other processes keep reading the file while it is hashed.
                var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                var md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                string hashStr = BitConverter.ToString(retVal);
                // BitConverter gives uppercase pairs joined by dashes; removing the dashes leaves
                // 32 hex characters.
                hashStr = hashStr.Replace("-", "");
                return hashStr;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
