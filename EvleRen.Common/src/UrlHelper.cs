/*
 * Opens a URL either through the shell's default handler or, when _blank is true, by launching the
 * executable registered for the HTTP protocol with the URL as its argument. Failures are shown in
 * a message box rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;

namespace EvleRen.Common
{
    public class UrlHelper
    {
        public static void OpenUrl(string url, bool _blank)
        {
            try
            {
                if (!_blank)
                {
                    Process.Start(url);
                }
                else
                {
                    var proc = new Process();

                    RegistryKey httpNode = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);

                    // The default value of HKCR\HTTP\shell\open\command has its quotes removed and
                    // is cut just after the first "exe", in any case. For example, "\"C:\B\b.exe\"
                    // -- \"%1\"" becomes "C:\B\b.exe". A missing key throws, which the general
                    // catch below reports.
                    string browserPathAndParam = httpNode.GetValue("").ToString();
                    browserPathAndParam = browserPathAndParam.Replace("\"", "");
                    browserPathAndParam = browserPathAndParam.Substring(0,
                                                                        browserPathAndParam.IndexOf("exe",
                                                                                                    StringComparison.
                                                                                                        OrdinalIgnoreCase) +
                                                                        3);
                    httpNode.Close();
                    proc.StartInfo.FileName = browserPathAndParam;

                    proc.StartInfo.Arguments = url;

                    proc.Start();

                    // Close only releases this Process object's resources; the browser keeps
                    // running.
                    proc.Close();
                }
            }

            catch (Win32Exception ex)
            {
                // Only a Win32Exception with this error code is shown; any other Win32Exception is
                // silently swallowed.
                if (ex.ErrorCode == -2147467259)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }

            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        public static void OpenUrl(string url)
        {
            OpenUrl(url, false);
        }
    }
}
