using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using System.Data;

namespace EvleRen.Common
{
    public static class ZipHelper
    {
        /// <summary>
        /// Compresses a byte array into a single GZip stream; level is cast straight to the
        /// SharpZipLib level, so CompressLevel values must lie in the range SetLevel accepts.
        /// </summary>
        public static byte[] Zip(byte[] data, CompressLevel level)
        {
            using (MemoryStream mStream = new MemoryStream())
            {

                GZipOutputStream gzipStream = new GZipOutputStream(mStream);
                gzipStream.SetLevel((int)level);
                gzipStream.Write(data, 0, data.Length);
                // Closing the GZip stream writes the trailer and also closes mStream; ToArray
                // still works on a closed MemoryStream, so the order here is required.
                gzipStream.Close();

                return mStream.ToArray();
            }

        }

        /// <summary>
        /// Serialises the DataSet as XML with its schema so UnzipDs can rebuild column types. The
        /// caller's DataSet is disposed here and must not be used afterwards.
        /// </summary>
        public static byte[] Zip(DataSet ds)
        {
              //原始数据
            byte[] data;
            using (MemoryStream mStream = new MemoryStream())
            {
                // WriteSchema is needed because UnzipDs reads with ReadSchema; without it the
                // restored tables would lose their column definitions.
                ds.WriteXml(mStream, XmlWriteMode.WriteSchema);
                ds.Dispose();
                ds = null;
       data = mStream.ToArray();
            }
            {

                return Zip(data, CompressLevel.Default);
            }
        }

        /// <summary>
        /// Same as the one-argument overload but with a chosen level; it also disposes the passed
        /// DataSet.
        /// </summary>
        public static byte[] Zip(DataSet ds, CompressLevel level)
        {
            //原始数据
            byte[] data;
            using (MemoryStream mStream = new MemoryStream())
            {
                ds.WriteXml(mStream, XmlWriteMode.WriteSchema);
                ds.Dispose();
                ds = null;
                data = mStream.ToArray();
            }

            return Zip(data, level);
        }

        /// <summary>
        /// Inflates a whole GZip stream into memory in 8 KB chunks until Read returns 0. Input that
        /// is not GZip data throws from the stream.
        /// </summary>
        public static byte[] Unzip(byte[] data)
        {
            byte[] writeData = new byte[8192];

            using (MemoryStream mStream = new MemoryStream(data))
            {
                GZipInputStream gzipStream = new GZipInputStream(mStream);
                using (MemoryStream ms = new MemoryStream())
                {
                    while (true)
                    {
                        int size = gzipStream.Read(writeData, 0, writeData.Length);
                        if (size > 0)
                        {
                            ms.Write(writeData, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    data = null;
                    gzipStream.Close();

                    byte[] b = ms.ToArray();
                    ms.Close();

                    return b;
                }
            }
        }

        /// <summary>
        /// Reverses Zip(DataSet): the decompressed bytes are read as UTF-8 XML, which matches what
        /// DataSet.WriteXml writes by default.
        /// </summary>
        public static DataSet UnzipDs(byte[] data)
        {
            byte[] bytes = Unzip(data);
            data = null;

            DataSet ds = new DataSet();
            StringReader sr = new StringReader(Encoding.UTF8.GetString(bytes));
            ds.ReadXml(sr, XmlReadMode.ReadSchema);


            return ds;

        }

        #region 使用SharpZipLib解压缩文件

        /// <summary>  
        /// 压缩文件  
        /// </summary>  
        /// <param name="strSouceFile">源文件</param>  
        /// <param name="strDestFile">目标文件</param>  
        public static void ZipFile(string strSouceFile, string strDestFile)
        {
            // Writes a zip holding exactly one entry, named by the source file's name only, so the
            // folder path is not stored.
            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(strDestFile)))
            {
                zipStream.SetLevel((int)CompressLevel.Default);
                //创建缓冲区  
                byte[] buffer = new byte[4096];
                //创建Zip条目  
                ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(strSouceFile));
                zipEntry.DateTime = DateTime.Now;
                zipStream.PutNextEntry(zipEntry);
                //创建文件流  
                using (FileStream streamToZip = File.OpenRead(strSouceFile))
                {
                    //文件流写入到压缩流  
                    int sourceBytes;
                    // The last pass writes zero bytes once Read hits the end, which is harmless;
                    // an empty source file gives an empty entry.
                    do
                    {
                        //文件流读取到缓冲区 
                        sourceBytes = streamToZip.Read(buffer, 0, buffer.Length);
                        //缓冲区写入到压缩流  
                        zipStream.Write(buffer, 0, sourceBytes);
                    } while (sourceBytes > 0);
                }
                // Finish writes the central directory; without it the zip cannot be opened.
                zipStream.Finish();
                zipStream.Close();
            }
        }

         /// <summary>  
        /// 文件解压  
        /// </summary>  
        /// <param name="strSouceFile">已压缩文件</param>  
        /// <param name="strDestFile">目标文件</param>  
        public static void UnZipFile(string strSouceFile, string strDestFile)
        {
            // Extracts only the first entry of the archive to strDestFile; any further entries are
            // ignored, and if the first entry is missing or unnamed no file is created.
            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(strSouceFile)))
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = s.GetNextEntry();
                //创建解压缩之后的文件  
                if (entry != null && !string.IsNullOrEmpty(entry.Name))
                {
                    using (FileStream streamWriter = File.Create(strDestFile))
                    {
                        int size = 4096;
                        byte[] data = new byte[size];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }
                }
                s.Close();
            }

        }

        ///   <summary>  
        ///   解压功能(解压压缩文件到指定目录)  
        ///   </summary>  
        ///   <param   name="fileToUnZip">待解压的文件</param>  
        ///   <param   name="zipedFolder">指定解压目标目录</param>  
        public static void UnZipFolder_Old(string fileToUnZip, string zipedFolder)
        {
            //待解压的文件夹  
            //解压出来的文件夹  
            if (!File.Exists(fileToUnZip))
            {
                return;
            }

            //如果目标文件夹不存在，则创建  
            if (!Directory.Exists(zipedFolder))
            {
                Directory.CreateDirectory(zipedFolder);
            }

            ICSharpCode.SharpZipLib.Zip.ZipInputStream s = null;
            ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = null;
            string fileName = null;
            string directoryName = null;
            FileStream streamWriter = null;
            try
            {
                s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(fileToUnZip));
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Entries whose resolved path would land outside the target folder, such as
                    // names with "..", are skipped rather than written.
                    if (!IsInsideFolder(zipedFolder, theEntry.Name))
                    {
                        continue;
                    }

                    directoryName = Path.GetDirectoryName(theEntry.Name);

                    fileName = Path.GetFileName(theEntry.Name);

                    if (!string.IsNullOrEmpty(directoryName))
                    {
                        Directory.CreateDirectory(Path.Combine(zipedFolder, directoryName));
                    }

                    // Entries with no file name are folder entries; only their directory is
                    // created above.
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        fileName = Path.Combine(zipedFolder, theEntry.Name);

                        streamWriter = File.Create(fileName);

                        int size = 2048;

                        byte[] data = new byte[size];

                        while (true)
                        {

                            size = s.Read(data, 0, data.Length);

                            if (size > 0)
                            {

                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }

                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                    streamWriter = null;
                }
                if (theEntry != null)
                {
                    theEntry = null;

                }

                if (s != null)
                {
                    s.Close();

                    s = null;
                }
                GC.Collect();
            }
        }

        /// <summary>
        /// Extracts all entries under unZipDirecotyPath, skipping any that would resolve outside
        /// it, and overwrites existing files.
        /// </summary>
        public static void UnZipDirectory(string zipDirectoryPath, string unZipDirecotyPath)
        {
            byte[] data = new byte[2048];
            int size;
            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(zipDirectoryPath)))
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = null;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (!IsInsideFolder(unZipDirecotyPath, theEntry.Name))
                    {
                        continue;
                    }
                    string directoryName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    if (!string.IsNullOrEmpty(directoryName))
                    {
                        Directory.CreateDirectory(Path.Combine(unZipDirecotyPath, directoryName));
                    }

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        if (theEntry.IsDirectory)
                        {
                            directoryName = Path.GetDirectoryName(unZipDirecotyPath + theEntry.Name);
                            Directory.CreateDirectory(directoryName);
                        }
                        fileName = Path.Combine(unZipDirecotyPath, theEntry.Name);

                        // Makes sure the parent folder exists even when the archive has no
                        // separate directory entry for it.
                        Directory.CreateDirectory(Path.GetDirectoryName(fileName));

                        using (FileStream streamWriter = File.Create(fileName))
                        {

                            while (true)
                            {

                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断压缩条目解压后的路径是否位于目标目录内
        /// </summary>
        private static bool IsInsideFolder(string folder, string entryName)
        {
            // Treats an empty folder as the current directory. Example: folder "C:\out", entry
            // "a\b.txt" gives "C:\out\a\b.txt", which starts with root "C:\out\" and passes;
            // "..\x.txt" gives "C:\x.txt" and fails.
            string baseFolder = string.IsNullOrEmpty(folder) ? "." : folder;
            // The trailing separator stops a sibling such as "C:\out2" from matching the prefix
            // "C:\out".
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(baseFolder, entryName));
            // The second test accepts an entry that resolves to the root folder itself.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                || string.Equals(full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar, root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取所有子文件及文件夹
        /// </summary>
        /// <param name="files"></param>
        /// <param name="dirs"></param>
        /// <returns></returns>
        private static ArrayList GetAllSubFileList(string[] files, string[] dirs)
        {
            ArrayList list = new ArrayList();
            list.AddRange(files);
            foreach (string i in dirs)
            {
                list.AddRange(GetAllSubFileList(i));
            }
            return list;
        }

        /// <summary>
        /// 递归目标下的所有文件及文件夹
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        private static ArrayList GetAllSubFileList(string directory)
        {
            ArrayList list = new ArrayList();
            bool isEmpty = true;
            foreach (string file in Directory.GetFiles(directory))
            {
                list.Add(file);
                isEmpty = false;
            }
            if (isEmpty && Directory.GetDirectories(directory).Length == 0)
            {
                list.Add(directory + "/");
            }
            foreach (string dir in Directory.GetDirectories(directory))
            {
                foreach (object file in GetAllSubFileList(dir))
                {
                    list.Add(file);
                }
            }
            return list;
        }

        /// <summary>
        /// 压缩文件及文件夹
        /// </summary>
        /// <param name="files">文件数组</param>
        /// <param name="dirs">文件夹数组</param>
        /// <param name="zipedFile">压缩后的文件</param>
        public static void ZipFileAndDirectory(string[] files, string[] dirs, string zipedFile)
        {
            string destDir = string.Empty;
            if (files.Length > 0)
            {
                destDir = Path.GetDirectoryName(files[0]);
            }
            else if (dirs.Length > 0)
            {
                // Appending "/" makes GetDirectoryName return the folder itself rather than its
                // parent.
                destDir = Path.GetDirectoryName(dirs[0] + "/");
            }
            if (destDir == string.Empty)
            {
                throw new Exception("不能压缩空目录");
            }

            foreach (string i in files)
            {
                // This prefix check is case-sensitive and plain text, so paths must be given in
                // the same form as the first item.
                if (!i.StartsWith(destDir))
                {
                    throw new Exception("不能压缩不同目录下的文件");
                }
            }
            foreach (string i in dirs)
            {
                if (!i.StartsWith(destDir))
                {
                    throw new Exception("不能压缩不同目录下的目录");
                }
            } 

            ArrayList fileList = GetAllSubFileList(files, dirs);
            string baseDir = destDir;
            byte[] data = new byte[2048];
            int size;
            int baseLength;
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
            FileStream fs;
            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zipedFile)))
            {
                // baseLength counts the trailing backslash so entry names do not begin with a
                // separator. Example: base "C:\data\", file "C:\data\a\b.txt" gives entry
                // "a\b.txt".
                if (!baseDir.EndsWith("\\"))
                {
                    baseDir += "\\";
                }
                baseLength = baseDir.Length;

                s.SetLevel((int)CompressLevel.Max);
                foreach (string file in fileList)
                {
                    entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(file.Remove(0, baseLength));
                    s.PutNextEntry(entry);
                    // Paths ending in "/" are empty-folder markers; only the entry is written,
                    // with no content.
                    if (!file.EndsWith("/"))
                    {
                        using (fs = File.OpenRead(file))
                        {
                            do
                            {
                                size = fs.Read(data, 0, data.Length);
                                s.Write(data, 0, size);
                            }
                            while (size > 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zips a whole folder; entry names keep the folder's own name because the base is its
        /// parent. Example: "C:\data\logs\x.log" becomes "logs\x.log".
        /// </summary>
        public static void ZipDirectory(string directoryToZip, string zipedDirectory)
        {
            byte[] data = new byte[2048];
            int size;
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
            FileStream fs;

            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zipedDirectory)))
            {
                ArrayList fileList = GetAllSubFileList(directoryToZip);
                string destDir = Directory.GetParent(directoryToZip).FullName;
                if (!destDir.EndsWith("\\"))
                {
                    destDir += "\\";
                }
                int baseLength = destDir.Length;

                s.SetLevel((int)CompressLevel.Max);
                foreach (string file in fileList)
                {
                    entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(file.Remove(0, baseLength));//去掉相对目录（只保留要压缩的目录即可）
                    s.PutNextEntry(entry);

                    if (!file.EndsWith("/"))
                    {
                        using (fs = File.OpenRead(file))
                        {
                            do
                            {
                                size = fs.Read(data, 0, data.Length);
                                s.Write(data, 0, size);
                            }
                            while (size > 0);
                        }
                    }
                }
            }
        }
        #endregion

        #region 使用WinRAR命令压缩和解压缩文件

        /// <summary>
        /// Wraps a value in double quotes for the command line after removing any quotes inside it.
        /// A trailing backslash is doubled so it does not escape the closing quote.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            string text = (value ?? string.Empty).Replace("\"", string.Empty);
            if (text.EndsWith("\\"))
            {
                text += "\\";
            }
            return "\"" + text + "\"";
        }

        #region 压缩文件

        /// <summary>
        /// Archives the folder path recursively into rarName using the archiver found in the
        /// registry. Returns true once the process exits, whatever its exit code.
        /// </summary>
        public static bool RAR(string path, string rarPath, string rarName)
        {
            bool result = false;
            try
            {

                string rarexe;
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Applications\WinRAR.exe\shell\open\command");

                object o = registryKey.GetValue("");
                rarexe = o.ToString();

                registryKey.Close();
                // Removes the leading quote and a fixed 6-character tail from the registered open
                // command to leave the bare executable path; a differently shaped registry value
                // gives a wrong path.
                rarexe = rarexe.Substring(1, rarexe.Length - 7);

                Directory.CreateDirectory(path);

                string Command = string.Format("a {0} {1} -r", QuoteArgument(rarName), QuoteArgument(path));
                System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo();
                Info.FileName = rarexe;
                Info.Arguments = Command;
                Info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                Info.WorkingDirectory = rarPath;

                System.Diagnostics.Process Process = new System.Diagnostics.Process();
                Process.StartInfo = Info;

                Process.Start();
                Process.WaitForExit();

                if (Process.HasExited)
                {
                    result = true;
                }
                Process.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;

        }
        #endregion

        #region 解压缩文件
        /// <summary>
        /// Extracts rarName into path, overwriting without prompts (-y). The target folder is
        /// created first, and the result only means the process finished.
        /// </summary>
        public static bool UnRAR(string path, string rarPath, string rarName)
        {
            bool result = false;
            try
            {
                string rarexe;
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Applications\WinRAR.exe\shell\open\command");

                object o = registryKey.GetValue("");
                rarexe = o.ToString();

                registryKey.Close();
                rarexe = rarexe.Substring(1, rarexe.Length - 7);

                Directory.CreateDirectory(path);

                string Command = string.Format("x {0} {1} -y", QuoteArgument(rarName), QuoteArgument(path));
                System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo();
                Info.FileName = rarexe;
                Info.Arguments = Command;
                Info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                Info.WorkingDirectory = rarPath;

                System.Diagnostics.Process Process = new System.Diagnostics.Process();
                Process.StartInfo = Info;

                Process.Start();
                Process.WaitForExit();

                if (Process.HasExited)
                {
                    result = true;
                }
                Process.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;

        }
        #endregion
        #endregion

    }
}
