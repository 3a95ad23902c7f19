using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using EvleRen.Common;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace EvleRen.Tests
{
    /// <summary>
    /// FileHelper, IniHelper and ZipHelper.
    /// </summary>
    public class CommonFileTests
    {
        [Fact]
        public void FileHelper_WalksCopiesAndClearsFolders()
        {
            using (TempFolder temp = new TempFolder())
            {
                string a = temp.Write("src/a.txt", "a");
                string b = temp.Write("src/sub/b.txt", "b");
                string c = temp.Write("src/sub/deep/c.txt", "c");

                List<string> files = new List<string>();
                FileHelper.GetAllFile(temp.Combine("src"), files);
                files.Sort();
                Assert.Equal(new[] { a, b, c }, files.ToArray());

                List<string> dirs = new List<string>();
                FileHelper.GetAllDirectory(temp.Combine("src"), dirs);
                Assert.Equal(new[] { temp.Combine("src", "sub"), temp.Combine("src", "sub", "deep") }, dirs.ToArray());

                FileHelper.DirectoryCopy(temp.Combine("src"), temp.Combine("copy"));
                Assert.Equal("c", File.ReadAllText(temp.Combine("copy", "sub", "deep", "c.txt")));
                Assert.Throws<DirectoryNotFoundException>(() => FileHelper.DirectoryCopy(temp.Combine("missing"), temp.Combine("out")));

                // DirectoryClear deletes the folder's own files only, and makes a missing folder.
                FileHelper.DirectoryClear(temp.Combine("copy", "sub"));
                Assert.False(File.Exists(temp.Combine("copy", "sub", "b.txt")));
                Assert.True(File.Exists(temp.Combine("copy", "sub", "deep", "c.txt")));
                FileHelper.DirectoryClear(temp.Combine("new"));
                Assert.True(Directory.Exists(temp.Combine("new")));

                FileHelper.DeleteAllFile(temp.Combine("src"));
                Assert.False(File.Exists(a));
                Assert.True(File.Exists(b));
            }
        }

        [Fact]
        public void FileHelper_FileNames()
        {
            Assert.Equal("c.txt", FileHelper.GetShortFileName(@"C:\a\b\c.txt"));
            Assert.Equal("c.txt", FileHelper.GetShortFileName("/a/b/c.txt"));
            Assert.Equal("c.tar", FileHelper.GetFileNameWithNoEnd("/a/b/c.tar.gz"));
            Assert.Equal("README", FileHelper.GetFileNameWithNoEnd(@"C:\a.b\README"));
            Assert.Equal(".tar", FileHelper.GetSecondExtName(@"C:\x.y\c.tar.gz"));
            Assert.Equal("", FileHelper.GetSecondExtName("c.gz"));
            // Dots in the folders of a web address or a '/' path don't count.
            Assert.Equal(".tar", FileHelper.GetSecondExtName("a/b/x.tar.gz"));
            Assert.Equal("", FileHelper.GetSecondExtName("http://www.example.com/index.html"));
            Assert.Equal("", FileHelper.GetSecondExtName("/srv/v1.2/report.txt"));
            Assert.True(FileHelper.IsValidFileName("report 2012.txt"));
            Assert.False(FileHelper.IsValidFileName("a?b"));
            Assert.False(FileHelper.IsValidFileName("con"));
        }

        [Fact]
        public void FileHelper_SizeAndMD5()
        {
            Assert.Equal("500.00B", FileHelper.FormatFileSize(500));
            Assert.Equal("1.50KB", FileHelper.FormatFileSize(1536));
            // The unit stops at TB.
            Assert.Equal("2048.00TB", FileHelper.FormatFileSize(2L * 1024 * 1024 * 1024 * 1024 * 1024));
            using (TempFolder temp = new TempFolder())
            {
                string file = temp.Write("abc.txt", "abc");
                Assert.Equal("900150983CD24FB0D6963F7D28E17F72", FileHelper.GetFileMD5(file));
                // A file that can't be read is an error, not a hash.
                Assert.Throws<FileNotFoundException>(() => FileHelper.GetFileMD5(temp.Combine("missing.txt")));
            }
        }

        [Fact]
        public void IniHelper_WritesAndReadsValues()
        {
            using (TempFolder temp = new TempFolder())
            {
                string file = temp.Combine("db.ini");
                IniHelper.WriteValue(file, "db", "type", "SQLite");
                IniHelper.WriteValue(file, "db", "conn", "Data Source=a.db3");
                IniHelper.WriteValue(file, "db", "type", "MySQL");
                Assert.Equal("MySQL", IniHelper.ReadValue(file, "db", "type"));
                Assert.Equal("Data Source=a.db3", IniHelper.ReadValue(file, "db", "conn"));
                Assert.Equal("", IniHelper.ReadValue(file, "db", "never"));
            }

            // Without a file name: app.ini beside the program.
            string key = "k" + Guid.NewGuid().ToString("N");
            IniHelper.WriteValue("test", key, "值");
            Assert.Equal("值", IniHelper.ReadValue("test", key));
            Assert.Contains(key + "=值", File.ReadAllText(Path.Combine(System.Windows.Forms.Application.StartupPath, "app.ini")));
        }

        [Fact]
        public void ZipHelper_GZipBytesAndDataSets()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('x', 20000) + "中文");
            byte[] zipped = ZipHelper.Zip(data, CompressLevel.Max);
            Assert.True(zipped.Length < 1000);
            Assert.Equal(data, ZipHelper.Unzip(zipped));

            DataSet ds = new DataSet("s");
            DataTable table = ds.Tables.Add("t");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Rows.Add(1, "张三");
            table.Rows.Add(2, null);
            DataSet back = ZipHelper.UnzipDs(ZipHelper.Zip(ds));
            Assert.Equal(typeof(int), back.Tables["t"].Columns["id"].DataType);
            Assert.Equal("张三", back.Tables["t"].Rows[0]["name"]);
            Assert.Equal(DBNull.Value, back.Tables["t"].Rows[1]["name"]);
        }

        [Fact]
        public void ZipHelper_ZipsAndUnzipsFilesAndFolders()
        {
            using (TempFolder temp = new TempFolder())
            {
                string file = temp.Write("one/a.txt", "alpha");
                ZipHelper.ZipFile(file, temp.Combine("a.zip"));
                ZipHelper.UnZipFile(temp.Combine("a.zip"), temp.Combine("a.out"));
                Assert.Equal("alpha", File.ReadAllText(temp.Combine("a.out")));

                temp.Write("data/logs/x.log", "x");
                temp.Write("data/logs/sub/y.log", "y");
                Directory.CreateDirectory(temp.Combine("data/logs/empty"));
                ZipHelper.ZipDirectory(temp.Combine("data", "logs"), temp.Combine("logs.zip"));
                ZipHelper.UnZipDirectory(temp.Combine("logs.zip"), temp.Combine("unzipped"));
                Assert.Equal("y", File.ReadAllText(temp.Combine("unzipped", "logs", "sub", "y.log")));
                Assert.True(Directory.Exists(temp.Combine("unzipped", "logs", "empty")));

                string f1 = temp.Write("mix/f1.txt", "1");
                temp.Write("mix/d1/f2.txt", "2");
                ZipHelper.ZipFileAndDirectory(new[] { f1 }, new[] { temp.Combine("mix", "d1") }, temp.Combine("mix.zip"));
                ZipHelper.UnZipFolder_Old(temp.Combine("mix.zip"), temp.Combine("mixout"));
                Assert.Equal("1", File.ReadAllText(temp.Combine("mixout", "f1.txt")));
                Assert.Equal("2", File.ReadAllText(temp.Combine("mixout", "d1", "f2.txt")));

                string other = temp.Write("elsewhere/f3.txt", "3");
                Exception ex = Assert.Throws<Exception>(() => ZipHelper.ZipFileAndDirectory(new[] { f1, other }, new string[0], temp.Combine("bad.zip")));
                Assert.Equal("不能压缩不同目录下的文件", ex.Message);
                ex = Assert.Throws<Exception>(() => ZipHelper.ZipFileAndDirectory(new string[0], new string[0], temp.Combine("bad.zip")));
                Assert.Equal("不能压缩空目录", ex.Message);
            }
        }

        [Fact]
        public void ZipHelper_SkipsEntriesThatLeaveTheFolder()
        {
            using (TempFolder temp = new TempFolder())
            {
                string zip = temp.Combine("evil.zip");
                using (ZipOutputStream s = new ZipOutputStream(File.Create(zip)))
                {
                    foreach (string name in new[] { "../evil.txt", "good/ok.txt" })
                    {
                        s.PutNextEntry(new ZipEntry(name));
                        byte[] bytes = Encoding.UTF8.GetBytes(name);
                        s.Write(bytes, 0, bytes.Length);
                    }
                }
                ZipHelper.UnZipDirectory(zip, temp.Combine("out1"));
                ZipHelper.UnZipFolder_Old(zip, temp.Combine("out2"));
                Assert.Equal("good/ok.txt", File.ReadAllText(temp.Combine("out1", "good", "ok.txt")));
                Assert.Equal("good/ok.txt", File.ReadAllText(temp.Combine("out2", "good", "ok.txt")));
                Assert.False(File.Exists(temp.Combine("evil.txt")));
            }
        }

        [Fact]
        public void ZipHelper_RarAndUnRarThroughTheRegisteredWinRAR()
        {
            string winrar = Path.Combine(TempFolder.Checkout(), "stubs", "winrar", "WinRAR.exe");
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"Applications\WinRAR.exe\shell\open\command"))
            {
                key.SetValue("", "\"" + winrar + "\" \"%1\"");
            }
            using (TempFolder temp = new TempFolder())
            {
                temp.Write("work/docs/a.txt", "A");
                temp.Write("work/docs/sub/b.txt", "B");
                Assert.True(ZipHelper.RAR(temp.Combine("work", "docs"), temp.Combine("work"), "docs.rar"));
                Assert.True(File.Exists(temp.Combine("work", "docs.rar")));
                Assert.True(ZipHelper.UnRAR(temp.Combine("restored"), temp.Combine("work"), "docs.rar"));
                Assert.Equal("A", File.ReadAllText(temp.Combine("restored", "docs", "a.txt")));
                Assert.Equal("B", File.ReadAllText(temp.Combine("restored", "docs", "sub", "b.txt")));
            }
        }
    }
}
