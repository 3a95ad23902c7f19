/*
 * A modal list of data sources, filled from a table that DBconfigAdapter returns. Column 0 of each
 * row is the list item and column 1 its description. The caller sets SelectData before showing the
 * dialog to preselect an item. SelectData changes with each selection, so after DialogResult.OK it
 * holds the chosen name.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace EvleRen.Data.Select 
{
    public partial class FrmChangeDB : Form
    {
        DataTable dtdis = null;
        public string SelectData = "";
        public FrmChangeDB()
        {
            InitializeComponent();

            dtdis = DBconfigAdapter.Instance.GetAllDataTable();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (listDB.SelectedIndex  < 0)  return ; 

            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void FrmChangeDB_Load(object sender, EventArgs e)
        {
            while (listDB.Items.Count > 0) listDB.Items.RemoveAt(0);

            foreach (DataRow dr in dtdis.Rows)
            {
                listDB.Items.Add(dr[0]);
            }

            // With no preselection the first item is chosen, which needs at least one row. A name
            // that matches no item leaves nothing selected, and OK then does nothing until the
            // user picks one.
            if (SelectData == string.Empty) listDB.SelectedIndex = 0;
            else
            {
                for (int i = 0; i < listDB.Items.Count; i++)
                {
                    if (listDB.Items[i].ToString() == SelectData)
                    {
                        listDB.SelectedIndex = i;
                        break;
                    }
                }
            }

        }

        private void listDB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listDB.SelectedIndex  < 0)   return ; 
            // The list index is used as the row index. This holds because Load adds exactly one
            // item per row, in row order.
            lbInfo.Text = dtdis .Rows [listDB.SelectedIndex ][1].ToString();
            SelectData = dtdis.Rows[listDB.SelectedIndex][0].ToString();
        }

        private void listDB_DoubleClick(object sender, EventArgs e)
        {
            btnOK.PerformClick();
        }
    }
}
