using System;
using System.Windows.Forms;
using EvleRen.Data;
using EvleRen.Data.Select;

namespace EvleRen.Example
{
    /// <summary>
    /// 示例:在FrmDBSet中选择数据库并连接,然后输出每个表的实体XML和由它生成的代码
    /// 用法:EvleRen.Example.exe ["数据库类型显示名" "连接字符串"]
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            FrmDBSet frm = new FrmDBSet();
            if (args.Length == 2)
            {
                frm.DefaultDBInfo = new DBInfo(args[0], args[1]);
            }
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            Console.WriteLine(frm.DefaultDBInfo.DbType);
            Console.WriteLine(frm.DefaultDBInfo.Dbconn);
            foreach (string table in EntityCtl.GetTables())
            {
                string xml = EntityCtl.DataSerializer(EntityCtl.BuildEntity(table, TableType.Main));
                Console.WriteLine(xml);
                foreach (string code in EntityCtl.GetSourceCode("Entity", xml, "EvleRen.Example", "EvleRen.Example." + table))
                {
                    Console.WriteLine(code);
                }
            }
        }
    }
}
