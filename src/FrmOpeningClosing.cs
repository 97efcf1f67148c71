/*
 * Shows a DataTable passed in by the caller in a grid and, on click, inserts one "Opening FC On
 * Hand" record into dailytransaction for each grid row whose Opening cell is empty. The DataTable
 * constructor opens one connection, which is closed on FormClosed. The click handler runs every
 * insert through that connection and one shared command. A failing row shows its own error and the
 * loop goes on, so one click can post some rows and not others.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace SBPReporting
{
    public partial class FrmOpeningClosing : Form
    {
        DataSet dsSBPReporting = new DataSet();
        SqlCommand cmdSBPReporting = new SqlCommand();
        private SqlDataAdapter daSBPReporting;
        private SqlConnection conSBPReporting;
        private DataGridView grdData;
        private Button btnPostOpening;

        public FrmOpeningClosing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor opens the connection, so posting needs a form built this way; an
        /// empty table leaves the grid unbound.
        /// </summary>
        public FrmOpeningClosing(DataTable dtTemp)
        {
            InitializeComponent();

            conSBPReporting = new SqlConnection(ConfigurationManager.ConnectionStrings["SBPReportingDialogs"].ConnectionString);
            conSBPReporting.Open();
            // The connection is given back when the dialog closes.
            FormClosed += delegate { conSBPReporting.Close(); };

            if(dtTemp.Rows.Count > 0)
            {
                grdData.DataSource = dtTemp;
            }
        }

        private void btnPostOpening_Click(object sender, EventArgs e)
        {
            cmdSBPReporting.Connection = conSBPReporting;

            bool failed = false;
            foreach (DataGridViewRow row in grdData.Rows)
            {
                cmdSBPReporting.CommandText = "";

                // The grid's blank line for a new row holds nothing to post.
                if (!row.IsNewRow && (row.Cells["Opening"].Value == null || row.Cells["Opening"].Value == DBNull.Value || String.IsNullOrWhiteSpace(row.Cells["Opening"].Value.ToString())))
                {
                    try
                    {
                        // Amount and both rates are written as 0, with StatementCode '4' and
                        // PurposeCode '1420'; only period, date, branch and currency come from the
                        // row.
                        cmdSBPReporting.CommandText = "insert into dailytransaction  (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel) values(@DatePeriod,'Opening FC On Hand','',@TransDate,@BranchCode,@CurrencyCode,0,0,0,' ',' ',' ',' ',' ',' ','4','1420','C',' ',' ',' ')";
                        // The command is reused for every row, so the previous row's parameters
                        // must go first.
                        cmdSBPReporting.Parameters.Clear();
                        // The period gets one leading space and the currency one trailing space,
                        // e.g. "USD" is sent as "USD ".
                        cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", " " + row.Cells["DatePeriod"].Value.ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@TransDate", row.Cells["TransDate"].Value.ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@BranchCode", row.Cells["BranchCode"].Value.ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", row.Cells["CurrencyCode"].Value.ToString() + " ");
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error in Savning Opening Balance " + ex.Message);
                        // This only suppresses the success message; rows already inserted stay in
                        // the table.
                        failed = true;
                    }
                }
            }

            // Success is claimed only when no row failed.
            if (!failed)
            {
                MessageBox.Show("Data Uploaded Successfully");
            }

        }
    }
}
