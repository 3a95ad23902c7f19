using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using EvleRen.Common;
using log4net.Appender;
using log4net.Core;
using Xunit;

namespace EvleRen.Tests
{
    /// <summary>
    /// Text helpers, logging and this machine's facts.
    /// </summary>
    public class CommonTextTests
    {
        [Fact]
        public void Base64Helper_GB2312RoundTrip()
        {
            Assert.Equal("1tDOxA==", Base64Helper.Encrypt("中文"));
            Assert.Equal("中文测试 abc", Base64Helper.Decrypt(Base64Helper.Encrypt("中文测试 abc")));
        }

        [Fact]
        public void LogHelper_WritesToTheMyLogLogger()
        {
            MemoryAppender appender = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(LogHelper).Assembly), appender);
            LogHelper.Debug("d1");
            LogHelper.Info("i1");
            LogHelper.Error("e1");
            LoggingEvent[] events = appender.GetEvents();
            Assert.Equal(new[] { "d1", "i1", "e1" }, events.Select(e => e.RenderedMessage).ToArray());
            Assert.Equal(new[] { Level.Debug, Level.Info, Level.Error }, events.Select(e => e.Level).ToArray());
            Assert.All(events, e => Assert.Equal("MyLog", e.LoggerName));
        }

        [Fact]
        public void RegisterHelper_DesAndMD5()
        {
            string secret = RegisterHelper.Encrypt("注册码|EvleRen");
            Assert.NotEqual("注册码|EvleRen", secret);
            Assert.Equal("注册码|EvleRen", RegisterHelper.Decrypt(secret));
            // The middle eight bytes of MD5("abc").
            Assert.Equal("3CD24FB0D6963F7D", RegisterHelper.GetMD5String("abc"));
        }

        [Fact]
        public void RegisterHelper_GetMACIsTheFirstInterfaceUpAndNotLoopback()
        {
            NetworkInterface card = NetworkInterface.GetAllNetworkInterfaces().First(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            string address = File.ReadAllText("/sys/class/net/" + card.Name + "/address").Trim();
            Assert.Equal(address.Replace(":", "").ToUpperInvariant(), RegisterHelper.GetMAC());
        }

        [Fact]
        public void SqlLinker_BuildsWhereClauses()
        {
            SqlLinker and = new SqlLinker();
            and.App_Like("Aab003", "1000");
            and.Appent("AAE001 > 2012");
            and.App_Equ("Name", "");
            Assert.Equal(" (Aab003 LIKE '%1000%') AND (AAE001 > 2012) ", and.ToSqlString());

            SqlLinker or = new SqlLinker(" or ");
            or.App_Equ("Name", "O'Brien");
            or.App_BigThan("Age", "18");
            or.App_SmallThan("Age", "60");
            or.App_BigThan("", "1");
            Assert.Equal(" (Name='O''Brien') OR (Age >= '18') OR (Age <= '60') ", or.ToSqlString());
            Assert.Equal("", new SqlLinker().ToSqlString());
            Assert.Equal("查询列不能为空", Assert.Throws<Exception>(() => or.App_Equ("", "x")).Message);
            Assert.Equal("查询列不能为空", Assert.Throws<Exception>(() => or.App_Like("", "x")).Message);
        }

        [Fact]
        public void StringDataTable_CellsByNameAndIndex()
        {
            StringDataTable table = new StringDataTable();
            table.AddColumn("id");
            table.AddColumn("name");
            StringDataRow first = table.AddRow();
            StringDataRow second = table.AddRow();
            first["id"] = "1";
            first[1] = "a";
            second["name"] = "b";
            Assert.Equal(2, table.DataRows.Length);
            Assert.Equal("a", table.DataRows[0]["name"]);
            Assert.Equal("1", table.DataRows[0][0]);
            Assert.Equal("b", table.DataRows[1][1]);
            Assert.Equal("", table.DataRows[1]["id"]);
            Assert.Equal(new[] { "a", "b" }, table.Data["name"].ToArray());
        }

        [Fact]
        public void WebHelper_UrlEncodeAndDecode()
        {
            Assert.Equal("%D6%D0%CE%C4+a-b_c.d%26", WebHelper.UrlEncode("中文 a-b_c.d&"));
            Assert.Equal("%E4%B8%AD+x", WebHelper.UrlEncodeUTF8("中 x"));
            Assert.Equal("中文 a-b_c.d&", WebHelper.UrlDecode("%D6%D0%CE%C4+a-b_c.d%26"));
            Assert.Equal("中 x", WebHelper.UrlDecodeUTF8("%E4%B8%AD+x"));
            string longText = new string('中', 300);
            Assert.Equal(longText, WebHelper.UrlDecodeUTF8(WebHelper.UrlEncodeUTF8(longText)));
            // A '%' that starts no escape is kept as it is.
            Assert.Equal("100%", WebHelper.UrlDecode("100%"));
            Assert.Equal("a%4", WebHelper.UrlDecode("a%4"));
            Assert.Equal("%zz 中", WebHelper.UrlDecode("%zz+%D6%D0"));
            // After an escaped character, it stays after it.
            Assert.Equal("中%zz", WebHelper.UrlDecode("%D6%D0%zz"));
            Assert.Equal("中%4z", WebHelper.UrlDecode("%D6%D0%4z"));
            Assert.Equal("中%4", WebHelper.UrlDecodeUTF8("%E4%B8%AD%4"));
        }

        [Fact]
        public void WebRuleHelper_ZonesAndTables()
        {
            string page = "<html><ul id=\"list\"><li><b>张三</b><i>20</i></li><li><b>&#65;&#66;</b><i>30</i></li><li><b>王五</b></li></ul></html>";
            string zone = WebRuleHelper.GetOneZoneString(page, "<ul id=\"list\">", "</ul>");
            Assert.StartsWith("<li><b>张三", zone);
            Assert.EndsWith("</li>", zone);
            Assert.Equal("", WebRuleHelper.GetOneZoneString(page, "<table>", "</table>"));

            List<ContextKey> rules = new List<ContextKey>();
            rules.Add(new ContextKey("<li>"));
            rules.Add(new ContextKey("name", "<b>", "</b>"));
            rules.Add(new ContextKey("age", "<i>", "</i>"));
            DataTable table = WebRuleHelper.GetTableFromZone(zone, rules, true);
            // The third record has no age, so the scan ends before it.
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { "张三", "20" }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "AB", "30" }, table.Rows[1].ItemArray);
            Assert.Equal("&#65;&#66;", WebRuleHelper.GetTableFromZone(zone, rules, false).Rows[1]["name"]);
            Assert.Empty(WebRuleHelper.GetTableFromZone(zone, new List<ContextKey>(), true).Columns);
        }

        [Fact]
        public void WindowsUserHelper_FirstIusAccount()
        {
            // tests/run.sh makes sure such an account exists.
            string expected = File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')[0]).FirstOrDefault(n => n.StartsWith("IUS")) ?? "";
            Assert.NotEqual("", expected);
            Assert.Equal(expected, WindowsUserHelper.IUSER_name());
        }
    }
}
