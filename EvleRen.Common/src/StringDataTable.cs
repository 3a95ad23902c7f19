using System;
using System.Collections.Generic;

namespace EvleRen.Common
{
    #region StringDataTable
    /// <summary>
    /// 基于List的简单DataTable无法进行复杂操作
    /// </summary>
    public class StringDataTable
    {
        public Dictionary<string, List<string>> Data
        {
            get
            {
                return dic;
            }
        }

        public List<string> dickeys = new List<string>();

        private Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        /// <summary>
        /// Adding a column after rows exist leaves it shorter than the row count, so rows then
        /// throw when they read it.
        /// </summary>
        public void AddColumn(string src)
        {
            dic.Add(src, new List<string>());
            dickeys.Add(src);
        }

        private List<StringDataRow> datarows = new List<StringDataRow>();

        /// <summary>
        /// Adds an empty string to every column so the new row's Index is valid in all of them.
        /// </summary>
        public StringDataRow AddRow()
        {
            StringDataRow sdr = new StringDataRow();
            sdr.Index = datarows.Count;
            sdr.StringDataTable = this;

            datarows.Add(sdr);

            foreach (KeyValuePair<string, List<string>> kv in dic)
            {
                kv.Value.Add(string.Empty);
            }
            return sdr;
        }

        public StringDataRow[] DataRows
        {
            get
            {
                return datarows.ToArray();
            }
        }
    }

    /// <summary>
    /// A view onto one row; values are read from and written to the owning table's column lists.
    /// </summary>
    public class StringDataRow
    {
        public StringDataTable StringDataTable;
        public int Index;
        public string this[string Name]
        {
            get
            {
                return StringDataTable.Data[Name][Index];
            }
            set
            {
                StringDataTable.Data[Name][Index] = value;
            }

        }

        public string this[int index]
        {
            get
            {
                string Name = StringDataTable.dickeys[index];
                return StringDataTable.Data[Name][Index];
            }
            set
            {
                string Name = StringDataTable.dickeys[index];
                StringDataTable.Data[Name][Index] = value;
            }
        }
    }
    #endregion
}
