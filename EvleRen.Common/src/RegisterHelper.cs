/*
 * Keeps trial and registration state in encrypted strings under
 * HKEY_CURRENT_USER\SOFTWARE\EvleRen. Encrypt and Decrypt turn a pipe-separated record into Base64
 * DES ciphertext and back, using identical key and IV arrays in both. GetRegisterState creates a
 * record on first run, then reads, checks and rewrites it. RegisterGUID accepts a code whose first
 * field must equal the local MAC address and marks the stored record as registered. Dates are
 * written in DateTime's default string form and read back with DateTime.Parse, so both steps
 * depend on the current culture.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace EvleRen.Common
{
    public class RegisterHelper
    {
        public static string Encrypt(string input)
        {
            byte[] key = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};

            byte[] iv = {0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01};

            var encoding = new UTF8Encoding();

            byte[] inputbytes = encoding.GetBytes(input);

            var cryptic = new DESCryptoServiceProvider();
            using (var mStream = new MemoryStream())
            {
                var cStream = new CryptoStream(mStream, cryptic.CreateEncryptor(key, iv),
                                               CryptoStreamMode.Write);
                cStream.Write(inputbytes, 0, inputbytes.Length);
                // FlushFinalBlock writes the last padded block; without it that block would be
                // missing from mStream when it is read on the next line.
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
        }

        public static string Decrypt(string input)
        {
            byte[] key = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};

            byte[] iv = {0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01};

            var encoding = new UTF8Encoding();
            var cryptic = new DESCryptoServiceProvider();

            // Input that is not Base64 throws here. Ciphertext made with other key material
            // usually fails on the padding check during FlushFinalBlock below.
            byte[] b = Convert.FromBase64String(input);

            using (var mStream = new MemoryStream())
            {
                var cStream = new CryptoStream(mStream, cryptic.CreateDecryptor(key, iv), CryptoStreamMode.Write);
                cStream.Write(b, 0, b.Length);
                cStream.FlushFinalBlock();

                return encoding.GetString(mStream.ToArray());
            }
        }

        public static string GetMD5String(string ConvertString)
        {
            var md5 = new MD5CryptoServiceProvider();
            // Only bytes 4 through 11 of the 16-byte hash are kept, so the result is 16 hex
            // characters. Encoding.Default ties the hash to the system code page.
            string t2 = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(ConvertString)), 4, 8);
            t2 = t2.Replace("-", "");
            return t2;
        }

        public static string GetMAC()
        {
            try
            {
                return NetCard.GetLocalMac();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the whole days left until the date stored in the gencode key, with its state and
        /// date passed back through the out parameters. If anything fails, such as a missing or
        /// undecryptable value, it returns 0 with state 0 and the current time.
        /// </summary>
        public static int GetRegisterState(out int state, out DateTime date)
        {
            RegistryKey RgKey;
            string guid;
            try
            {
                RgKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\EvleRen\gencode");
                if (RgKey == null)
                {
                    RgKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\EvleRen\gencode");

                    // On first run the record is state 0 with an end date 180 days ahead.
                    guid = Encrypt("0|" + DateTime.Now.AddDays(180));
                    RgKey.SetValue("guid", guid);
                }
                guid = RgKey.GetValue("guid").ToString();
                string _guid = Decrypt(guid);
                string[] guids = _guid.Split('|');
                state = int.Parse(guids[0]);
                date = DateTime.Parse(guids[1]);
                TimeSpan sp = date - DateTime.Now;
                // TimeSpan.Days truncates toward zero, so 179.6 days gives 179 and a past date
                // gives a negative count.
                return sp.Days;
            }
            catch (Exception)
            {
                state = 0;
                date = DateTime.Now;
                return 0;
            }
        }

        /// <summary>
        /// The stored record holds four fields: state, creation time, last-open time and end time.
        /// This overload has no catch, so a corrupt value or a failed parse throws to the caller.
        /// </summary>
        public static int GetRegisterState(string soft)
        {
            string url = @"SOFTWARE\EvleRen\" + soft;
            RegistryKey rKey = Registry.CurrentUser.OpenSubKey(url, true);

            string guid;
            if (rKey == null)
            {
                // First run: state 1, with a 30-day window starting now.
                rKey = Registry.CurrentUser.CreateSubKey(url);

                int state = 1;
                DateTime softTime = DateTime.Now;
                DateTime startTime = DateTime.Now;
                DateTime endTime = DateTime.Now.AddDays(30);

                guid = GetMM(state, softTime, startTime, endTime);
                rKey.SetValue("guid", guid);
            }

            string regKeyValue = rKey.GetValue("guid").ToString();

            string rgv = Decrypt(regKeyValue);
            string[] rgvs = rgv.Split('|');
            int i = int.Parse(rgvs[0]);
            DateTime d2 = DateTime.Parse(rgvs[1]);
            DateTime sT = DateTime.Parse(rgvs[2]);
            DateTime eT = DateTime.Parse(rgvs[3]);

            if (i == -99) return i; //已注册
            // States -99, -3 and -2 are sticky; once stored, they are returned on every later call
            // without checking dates.
            if (i == -3 || i == -2) return i;

            DateTime nowtime = DateTime.Now;
            // A clock earlier than the creation time or the last recorded open permanently stores
            // -3.
            if (nowtime < d2 || nowtime < sT)
            {
                i = -3;
                guid = GetMM(i, d2, sT, eT);

                rKey.SetValue("guid", guid);
                return i;
            }
            if (nowtime > eT)
            {
                i = -2;
                guid = GetMM(i, d2, sT, eT);

                rKey.SetValue("guid", guid);
                return i;
            }

            // Otherwise the current time is saved as the last open, so setting the clock back
            // below it later will trigger -3. Example: 29.5 days left returns 29.
            TimeSpan sp = eT - nowtime;
            sT = nowtime;
            //保存最近打开的时间
            guid = GetMM(i, d2, sT, eT);
            rKey.SetValue("guid", guid);
            return sp.Days;
        }

        private static string GetMM(int p, DateTime dateTime, DateTime dateTime_3, DateTime dateTime_4)
        {
            // Field order must match the parsing order in GetRegisterState(string) and
            // RegisterGUID(string, string).
            return Encrypt(p + "|" + dateTime + "|" + dateTime_3 + "|" + dateTime_4); //1未过期 -2已经过期 -3时间异常 -99已注册
        }

        public static bool RegisterGUID(string soft, string guid)
        {
            try
            {
                string url = @"SOFTWARE\EvleRen\" + soft;
                string _guid = Decrypt(guid);
                string[] guids = _guid.Split('|');
                // The decrypted code must have at least two fields: the first equal to this
                // machine's MAC and the second equal to soft. Any failure, including a software
                // key that does not exist yet, returns false.
                if (guids[0] != GetMAC())
                {
                    return false;
                }
                if (guids[1] != soft)
                {
                    return false;
                }

                RegistryKey rKey = Registry.CurrentUser.OpenSubKey(url, true);
                string regKeyValue = rKey.GetValue("guid").ToString();
                string rgv = Decrypt(regKeyValue);
                string[] rgvs = rgv.Split('|');
                int i = int.Parse(rgvs[0]);
                DateTime d2 = DateTime.Parse(rgvs[1]);
                DateTime sT = DateTime.Parse(rgvs[2]);
                DateTime eT = DateTime.Parse(rgvs[3]);
                // Only the state changes to -99; the three stored dates are kept.
                i = -99;
                string f = GetMM(i, d2, sT, eT);
                rKey.SetValue("guid", f);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool RegisterGUID(string guid)
        {
            try
            {
                string _guid = Decrypt(guid);
                string[] guids = _guid.Split('|');
                // Only the MAC field is checked here.
                if (guids[0] != GetMAC())
                {
                    return false;
                }
                // CreateSubKey opens the key if it exists. The new record "1|now+1 year" is what
                // GetRegisterState(out, out) then reads as state 1 with about a year left.
                RegistryKey RgKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\EvleRen\gencode");
                var guid1 = Encrypt("1|" + DateTime.Now.AddYears(1));
                RgKey.SetValue("guid", guid1);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
