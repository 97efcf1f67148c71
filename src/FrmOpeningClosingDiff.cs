/*
 * Shows a caller-supplied DataTable in a grid and, on click, posts one "I.B.T" record into
 * dailytransaction for each row whose BranchCode is "000001", sized by that row's Diff. For each
 * such row it first reads one statement-code-4 record for the same currency to get a date period
 * and rates, then inserts using them. Both commands share the connection that the DataTable
 * constructor opens and FormClosed closes. Errors are reported per row and the loop continues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SBPReporting
{
    public partial class FrmOpeningClosingDiff : Form
    {
        /// <summary>
        /// Replaced for every posted row, so after a click these hold only the last lookup.
        /// </summary>
        DataSet dsSBPReporting = new DataSet();
        SqlCommand cmdSBPReporting = new SqlCommand();
        SqlCommand cmdSBPReporting2 = new SqlCommand();
        private SqlDataAdapter daSBPReporting;
        private SqlConnection conSBPReporting;
        private DataGridView grdData;
        private Button btnPostDifference;

        public FrmOpeningClosingDiff()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor opens the connection; an empty table leaves the grid unbound.
        /// </summary>
        public FrmOpeningClosingDiff(DataTable dtTemp)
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

        private void btnPostDifference_Click(object sender, EventArgs e)
        {
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting2.Connection = conSBPReporting;

            bool failed = false;
            foreach (DataGridViewRow row in grdData.Rows)
            {
                cmdSBPReporting.CommandText = "";
                cmdSBPReporting2.CommandText = "";

                // Rows with no BranchCode, including the grid's blank new row, are skipped here,
                // and rows with any other branch code are skipped by falling past the else-if.
                if (row.Cells["BranchCode"].Value == null || row.Cells["BranchCode"].Value == DBNull.Value || String.IsNullOrWhiteSpace(row.Cells["BranchCode"].Value.ToString()))
                {

                }
                else if (row.Cells["BranchCode"].Value.ToString() == "000001")
                {
                    try
                    {
                        // USDRate is the matched record's RateFCYPerUSD divided by its
                        // TransactionAmount, e.g. 500 / 100 gives 5.
                        cmdSBPReporting2.CommandText = "select top 1 dateperiod,ratepkrperfcy PKRRate,RateFCYPerUSD / TransactionAmount USDRate from dailytransaction where statementcode = 4 and currencycode = @CurrencyCode";
                        cmdSBPReporting2.Parameters.Clear();
                        cmdSBPReporting2.Parameters.AddWithValue("@CurrencyCode", row.Cells["CurrencyCode"].Value.ToString());
                        // If no record matches, Rows[0] below throws, so the row is reported as
                        // failed and nothing is inserted.
                        daSBPReporting = new SqlDataAdapter(cmdSBPReporting2);
                        dsSBPReporting = new DataSet();
                        daSBPReporting.Fill(dsSBPReporting, "AverageRate");

                        cmdSBPReporting.Parameters.Clear();
                        // Negative Diff, e.g. -250, posts a 'Sell' with PurposeCode 3550 and
                        // amount 250; zero or positive, e.g. 100, posts a 'Buy' with PurposeCode
                        // 2550 and amount 100. A non-numeric Diff throws and fails the row.
                        if (Convert.ToDecimal(row.Cells["Diff"].Value.ToString()) < 0)
                        {
                            cmdSBPReporting.CommandText = "insert into dailytransaction  (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel) values(@DatePeriod,'I.B.T','Sell',@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,' ',' ',' ',' ',' ','000002','4','3550','C','ECA',' ', ' ')";
                            cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Convert.ToDecimal(row.Cells["Diff"].Value.ToString()) * -1);
                        }
                        else
                        {
                            cmdSBPReporting.CommandText = "insert into dailytransaction  (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel) values(@DatePeriod,'I.B.T','Buy',@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,' ',' ',' ',' ',' ','000002','4','2550','C','ECA',' ', ' ')";
                            cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Convert.ToDecimal(row.Cells["Diff"].Value.ToString()));
                        }
                        // The period comes from the looked-up record, not the grid row, and gets
                        // one leading space.
                        cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", " " + dsSBPReporting.Tables["AverageRate"].Rows[0]["DatePeriod"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@TransDate", row.Cells["TransDate"].Value.ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@BranchCode", row.Cells["BranchCode"].Value.ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", row.Cells["CurrencyCode"].Value.ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDecimal(dsSBPReporting.Tables["AverageRate"].Rows[0]["PKRRate"].ToString()));
                        cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", Convert.ToDecimal(dsSBPReporting.Tables["AverageRate"].Rows[0]["USDRate"].ToString()));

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
