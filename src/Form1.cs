/*
 * Copies foreign-currency balance and remittance payout data from source databases into the
 * DailyTransaction table of the SBPReporting database, with each import started from a button on
 * this form. The constructor opens four connections, three SQL Server and one Oracle, and they
 * stay open for the life of the form. Every import reuses them, together with the shared command
 * and DataSet fields, and writes each source row through AddDailyTransactionParameters and
 * cmdSBPReporting. The opening and closing balance imports run on the UI thread and block it until
 * the message box appears. The other imports run on BackgroundWorkers, which show the busy picture
 * while they work, and the inbound WU import ends by deriving per-day summary rows from the rows
 * it has just inserted.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using Oracle.DataAccess.Client;



namespace SBPReporting
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Each source has an adapter and connection pair. The connections are opened once in the
        /// constructor, and each import builds a new adapter.
        /// </summary>
        private System.Data.SqlClient.SqlDataAdapter daSBPReporting;
        private System.Data.SqlClient.SqlConnection conSBPReporting;
        private System.Data.SqlClient.SqlDataAdapter daWUN;
        private System.Data.SqlClient.SqlConnection conWUN;
        private System.Data.SqlClient.SqlDataAdapter daMG;
        private System.Data.SqlClient.SqlConnection conMG;
        /// <summary>
        /// The Oracle pair feeds the opening and closing balance imports in button1_Click and
        /// button2_Click.
        /// </summary>
        private Oracle.DataAccess.Client.OracleDataAdapter daForexter;
        private Oracle.DataAccess.Client.OracleConnection conForexter;
        private System.ComponentModel.BackgroundWorker WUIBBackGroundWorker;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dateTimePicker3;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.ComponentModel.BackgroundWorker WUIBCommBackGroundWorker;
        private System.ComponentModel.BackgroundWorker WUOBBackGroundWorker;
        private System.ComponentModel.BackgroundWorker WUOBCommBackGroundWorker;
        private System.ComponentModel.BackgroundWorker FCBackGroundWorker;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button10;
        private System.Windows.Forms.Button button11;
        private System.Windows.Forms.Button button12;
        private System.Windows.Forms.Button button13;
        private System.Windows.Forms.Button button14;
        private System.ComponentModel.BackgroundWorker MGIBBackgroundWorker;
        private System.ComponentModel.BackgroundWorker MGIBCommBackgroundWorker;
        private System.ComponentModel.BackgroundWorker MGOBBackgroundWorker;
        private System.ComponentModel.BackgroundWorker MGOBCommBackgroundWorker;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button15;
        private System.ComponentModel.BackgroundWorker BankOpeningBalance;
        private System.Windows.Forms.Button button16;
        private System.ComponentModel.BackgroundWorker BankClosingBalance;
        private System.Windows.Forms.Button btnUpdateCurrency;
        private System.Windows.Forms.Button button17;
        private System.ComponentModel.BackgroundWorker MemoItems;
        private System.Windows.Forms.Button button18;
        private System.ComponentModel.BackgroundWorker CSVFile;
        /// <summary>
        /// These commands and datasets are created once and reused by every import. Each run
        /// overwrites CommandText, Parameters and the dataset reference rather than creating new
        /// objects.
        /// </summary>
        private System.Data.DataSet dsSBPReporting = new System.Data.DataSet();
        /// <summary>
        /// The insert command for all imports. Its parameters are cleared and rebuilt for each row,
        /// so its CommandText must name the same parameters that AddDailyTransactionParameters
        /// adds.
        /// </summary>
        private System.Data.SqlClient.SqlCommand cmdSBPReporting = new System.Data.SqlClient.SqlCommand();
        private System.Data.SqlClient.SqlCommand cmdSBPReporting2 = new System.Data.SqlClient.SqlCommand();
        private System.Data.DataSet dsWUN = new System.Data.DataSet();
        private System.Data.SqlClient.SqlCommand cmdWUN = new System.Data.SqlClient.SqlCommand();
        private System.Data.DataSet dsMG = new System.Data.DataSet();
        private System.Data.SqlClient.SqlCommand cmdMG = new System.Data.SqlClient.SqlCommand();
        private System.Data.DataSet dsForexter = new System.Data.DataSet();
        private Oracle.DataAccess.Client.OracleCommand cmdForexter = new Oracle.DataAccess.Client.OracleCommand();
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();

            // A missing connection-string name makes the indexer return null, so reading
            // .ConnectionString throws and the form is never shown. A connection that fails to
            // open throws here too, and any connections opened before it stay open.
            conSBPReporting = new SqlConnection(ConfigurationManager.ConnectionStrings["SBPReporting"].ConnectionString);
            conSBPReporting.Open();

            conMG = new SqlConnection(ConfigurationManager.ConnectionStrings["MoneyGram"].ConnectionString);
            conMG.Open();

            conWUN = new SqlConnection(ConfigurationManager.ConnectionStrings["Voyager"].ConnectionString);
            conWUN.Open();



            conForexter = new OracleConnection(ConfigurationManager.ConnectionStrings["Forexter"].ConnectionString);
            conForexter.Open();
        }

        /// <summary>
        /// Clears and refills cmdSBPReporting's parameters from one source row. The column names
        /// are looked up case-insensitively, so the upper-case aliases that Oracle returns still
        /// match. A NULL text column becomes an empty string through DBNull.ToString.
        /// </summary>
        private void AddDailyTransactionParameters(DataRow dr, bool withSwiftCode)
        {
            cmdSBPReporting.Parameters.Clear();
            cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", dr["DatePeriod"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@DealingWith", dr["DealingWith"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@TransactionType", dr["TRANSACTIONTYPE"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@TransDate", dr["TransDate"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@BranchCode", dr["BranchCode"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", dr["CurrencyCode"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Convert.ToDouble(dr["TransactionAmount"].ToString()));
            cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDouble(dr["RatePKRPerFCY"].ToString()));
            cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", ToDoubleOrZero(dr["RateFCYPerUSD"]));
            cmdSBPReporting.Parameters.AddWithValue("@CustomerCNIC", dr["CustomerCNIC"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@CustomerName", dr["CustomerName"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@Address", dr["Address"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@CorporateCustomerName", dr["CorporateCustomerName"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@CorporateBranchName", dr["CorporateBranchName"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@CounterPartyCode", dr["CounterPartyCode"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@StatementCode", dr["StatementCode"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@PurposeCode", dr["PurposeCode"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeCode", dr["TransactionTypeCode"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeCode", dr["CustomerTypeCode"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@DealTicketId", dr["DealTicketId"].ToString());
            cmdSBPReporting.Parameters.AddWithValue("@RoutingChannel", dr["RoutingChannel"].ToString());
            // Must match the caller's CommandText. Only the WU query returns a SwiftCode column,
            // so passing true with a Forexter row makes the DataRow indexer throw
            // ArgumentException.
            if (withSwiftCode)
            {
                cmdSBPReporting.Parameters.AddWithValue("@SwiftCode", dr["SwiftCode"].ToString());
            }
        }

        /// <summary>
        /// Parses a numeric column from its text as the imports do. NULL counts as 0: a rate is
        /// NULL when the day has no USD customer deals, an amount when an account has no vouchers.
        /// </summary>
        private static double ToDoubleOrZero(object value)
        {
            // For example, DBNull gives 0 and the text "12.5" gives 12.5. A non-numeric text still
            // throws.
            return value == DBNull.Value ? 0 : Convert.ToDouble(value.ToString());
        }

        /// <summary>
        /// Imports opening balances as of the start of dateTimePicker1's day. The vouchers are
        /// summed up to and including the previous day, and each row is labelled with that day as
        /// TransDate and with dateTimePicker3 as DatePeriod.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Groups posted vouchers (Status 0) on accounts under 001001001 by branch, account,
            // bank and currency, and keeps only non-PKR, non-blank currencies. RatePKRPerFCY is
            // the PKR net divided by the FC net, rounded to 2 places, or 0 when the FC net is 0.
            // RateFCYPerUSD holds the USD-equivalent amount. For USD it is the FC net itself.
            // Otherwise it is the FC net times that rate, divided by the quantity-weighted USD
            // customer-dealing rate of that day. Example: 1000 EUR with a PKR net of 300000 gives
            // a rate of 300.00. With a USD rate of 280, RateFCYPerUSD is 1000 × 300 / 280 =
            // 1071.43.
            cmdForexter.CommandText = @"SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + @"' AS DatePeriod,  'Opening ' || coa.AccountTitle as DEALINGWITH,  ' ' as TRANSACTIONTYPE, '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + @"' AS TransDate, br.brcode AS BranchCode,  vd.FKFCCode AS CurrencyCode,  Sum(vd.FCdr-vd.FCcr)  AS TransactionAmount,  CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE  CAST(round((Sum(vd.dr-vd.cr)/Sum(vd.FCdr-vd.FCcr)),2) AS NUMERIC(36,2)) END  AS RatePKRPerFCY,  CASE WHEN vd.FKFCCode = 'USD' THEN Sum(vd.FCdr-vd.FCcr) ELSE CASE WHEN Sum(vd.FCdr-vd.FCcr)= 0 THEN 0 ELSE Round(Sum(vd.FCdr-vd.FCcr) *(CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END) / (select Round(Sum(fc1.fcqty * fc1.FCRate) / Sum(fc1.FCQty), 2) from fctransaction fc1 where fc1.status = 0 and fc1.CreateDate ='" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + @"' AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD'),2)  END END AS RateFCYPerUSD,  ' ' AS CustomerCNIC,  ' ' AS CustomerName,  ' ' AS Address,  ' ' AS CorporateCustomerName,  ' ' AS CorporateBranchName,  ' ' AS CounterPartyCode,  CASE WHEN coa.AccountTitle =  'FC On Hand' THEN '4' WHEN   coa.AccountTitle =  'FC In Bank'  THEN '1' ELSE ' ' END AS StatementCode,  CASE WHEN coa.AccountTitle =  'FC On Hand' THEN '1420' WHEN   coa.AccountTitle =  'FC In Bank'  THEN '8320' ELSE ' ' END AS PurposeCode,  CASE WHEN coa.AccountTitle =  'FC On Hand' THEN 'C' WHEN   coa.AccountTitle =  'FC In Bank'  THEN 'B' ELSE ' ' END  AS TransactionTypeCode,  ' ' AS CustomerTypeCode,  ' ' as DealTicketId,  ' ' as RoutingChannel  FROM voucherdetail vd,chartofaccounts coa,branches br,bankdetail bd WHERE vd.vdate <= '" + dateTimePicker1.Value.Subtract(TimeSpan.FromDays(1)).ToString("dd-MMM-yyyy") + @"'  and vd.FKAccountid LIKE '001001001%' AND vd.Status=0 and coa.accountid=vd.fkaccountid AND br.brcode=vd.fkbrcode  AND bd.bankid(+)=vd.fkbankid   GROUP BY  vd.FKBRCode,vd.FKAccountID,vd.FKBankID,vd.FKFCCode,coa.AccountTitle,br.brcode,bd.bankname || '['||bd.Currency||']['||bd.BankBranch||']'   HAVING  vd.FKFCCode NOT IN ('PKR',' ') AND  coa.AccountTitle <>  'FC In Bank' AND  coa.AccountTitle <>  'Cash On Hand'   ORDER BY  br.brcode,vd.fkaccountid,bd.bankname || '['||bd.Currency||']['||bd.BankBranch||']',vd.fkfccode ";




            // Timeouts are in seconds: 500 for the Oracle read and 2000 for each insert.
            cmdForexter.CommandTimeout = 500;
            cmdForexter.Connection = conForexter;

            daForexter = new OracleDataAdapter(cmdForexter);
            // A new DataSet on each run keeps the rows of an earlier import out of this loop.
            dsForexter = new DataSet();
            daForexter.Fill(dsForexter);

            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;

            // With no rows, nothing is inserted, yet the completion message still appears.
            if (dsForexter.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsForexter.Tables[0].Rows)
                {

                    // No SwiftCode column here, so the parameters are built with withSwiftCode
                    // false.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel) values (@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName,@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel)";
                    AddDailyTransactionParameters(dr, false);

                    // Each insert commits on its own. A failed row shows its error and the loop
                    // moves on, so the rows before it remain. Nothing here removes earlier rows,
                    // so importing the same period twice inserts every row twice.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            MessageBox.Show("Data Import Completed !");
        }

        /// <summary>
        /// Imports closing balances by summing vouchers up to and including dateTimePicker2's day,
        /// and labels each row with that day as TransDate.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // Same grouping and rate arithmetic as the opening import. The differences are the
            // 'Closing ' label, purpose codes 8420 or 1320, and TransactionTypeCode fixed at 'C'.
            // The USD average rate in the subquery is still taken on dateTimePicker1's day, so a
            // closing import uses the rate of the start date, not the end date.
            cmdForexter.CommandText = @"SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + @"' AS DatePeriod,  'Closing ' || coa.AccountTitle as DEALINGWITH,  ' ' as TRANSACTIONTYPE, '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + @"' AS TransDate, br.brcode AS BranchCode,  vd.FKFCCode AS CurrencyCode,  Sum(vd.FCdr-vd.FCcr)  AS TransactionAmount,  CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE  CAST(round((Sum(vd.dr-vd.cr)/Sum(vd.FCdr-vd.FCcr)),2) AS NUMERIC(36,2)) END  AS RatePKRPerFCY,  CASE WHEN vd.FKFCCode = 'USD' THEN Sum(vd.FCdr-vd.FCcr) ELSE CASE WHEN Sum(vd.FCdr-vd.FCcr)= 0 THEN 0 ELSE Round(Sum(vd.FCdr-vd.FCcr) *(CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END) / (select Round(Sum(fc1.fcqty * fc1.FCRate) / Sum(fc1.FCQty), 2) from fctransaction fc1 where fc1.status = 0 and fc1.CreateDate ='" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + @"' AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD'),2)  END END AS RateFCYPerUSD,  ' ' AS CustomerCNIC,  ' ' AS CustomerName,  ' ' AS Address,  ' ' AS CorporateCustomerName,  ' ' AS CorporateBranchName,  ' ' AS CounterPartyCode,  CASE WHEN coa.AccountTitle =  'FC On Hand' THEN '4' WHEN   coa.AccountTitle =  'FC In Bank'  THEN '1' ELSE ' ' END AS StatementCode,  CASE WHEN coa.AccountTitle =  'FC On Hand' THEN '8420' WHEN   coa.AccountTitle =  'FC In Bank'  THEN '1320' ELSE ' ' END AS PurposeCode,  'C' AS TransactionTypeCode,  ' ' AS CustomerTypeCode,  ' ' as DealTicketId,  ' ' as RoutingChannel  FROM voucherdetail vd,chartofaccounts coa,branches br,bankdetail bd WHERE vd.vdate <= '" + dateTimePicker2.Value.ToString("dd-MMM-yyyy") + @"' and vd.FKAccountid LIKE '001001001%' AND vd.Status=0 and coa.accountid=vd.fkaccountid AND br.brcode=vd.fkbrcode  AND bd.bankid(+)=vd.fkbankid  GROUP BY  vd.FKBRCode,vd.FKAccountID,vd.FKBankID,vd.FKFCCode,coa.AccountTitle,br.brcode,bd.bankname || '['||bd.Currency||']['||bd.BankBranch||']'  HAVING       vd.FKFCCode NOT IN ('PKR',' ')   AND  coa.AccountTitle <>  'FC In Bank'  AND coa.AccountTitle <> 'Cash On Hand'  ORDER BY  br.brcode,vd.fkaccountid,bd.bankname || '['||bd.Currency||']['||bd.BankBranch||']',vd.fkfccode ";



            // Same timeouts as the opening import: 500 seconds for Oracle and 2000 for each SQL
            // Server insert.
            cmdForexter.CommandTimeout = 500;
            cmdForexter.Connection = conForexter;

            daForexter = new OracleDataAdapter(cmdForexter);
            dsForexter = new DataSet();
            daForexter.Fill(dsForexter);

            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;

            // As in the opening import, each row is inserted on its own, and an error is shown
            // without stopping the loop.
            if (dsForexter.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsForexter.Tables[0].Rows)
                {

                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel) values (@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName,@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel)";
                    AddDailyTransactionParameters(dr, false);

                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            MessageBox.Show("Data Import Completed !");
        }

        /// <summary>
        /// The picture box serves as the busy indicator until the worker's completion handler hides
        /// it, and while it shows, the buttons are disabled.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            pictureBox1.Visible = true;
            FCBackGroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// The picture box serves as the busy indicator until the worker's completion handler hides
        /// it, and while it shows, the buttons are disabled.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            pictureBox1.Visible = true;
            WUIBBackGroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Starts the WU IB commission worker. RunWorkerAsync throws InvalidOperationException if
        /// that worker is already busy, which the disabled buttons prevent.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            pictureBox1.Visible = true;
            WUIBCommBackGroundWorker.RunWorkerAsync();
        }

        private void button7_Click(object sender, EventArgs e)
        {
            pictureBox1.Visible = true;
            WUOBBackGroundWorker.RunWorkerAsync();
        }

        private void button8_Click(object sender, EventArgs e)
        {
            pictureBox1.Visible = true;
            WUOBCommBackGroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Every job shares the same commands and datasets, so while a worker runs (the busy
        /// picture shows) no button can start another job.
        /// </summary>
        private void pictureBox1_VisibleChanged(object sender, EventArgs e)
        {
            // Controls lists only the form's direct children. Buttons placed inside a GroupBox are
            // disabled through the group box, because a disabled container disables its children.
            foreach (Control control in Controls)
            {
                if (control is Button || control is GroupBox)
                {
                    control.Enabled = !pictureBox1.Visible;
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. Reads payouts (SendPayIndicator 'P') whose report date falls
        /// between dateTimePicker1 and dateTimePicker2 and whose receive currency is not PKR,
        /// inserts one row per payout, then adds the per-day summary rows.
        /// </summary>
        private void WUIBBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The report date is the first eight characters of RepDate, converted with style 101.
            // Customer fields are decrypted on the server through the named certificate and cut to
            // VARCHAR(16), so longer values are truncated, and single quotes are stripped. Both
            // amounts are negated: TransactionAmount holds the PKR principal and RateFCYPerUSD the
            // USD principal. The MTCN goes into CorporateCustomerName, the purpose into
            // DealTicketId, and the receive country into SwiftCode. The RIGHT OUTER JOIN keeps
            // entries that have no template row, and their decrypted fields arrive as NULL, which
            // is stored as empty text.
            cmdWUN.CommandText = @"SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + @"' AS DatePeriod,  'InBond WU' as DEALINGWITH, 'Sell' as TRANSACTIONTYPE, CONVERT(DateTime, Left(txnEntry.RepDate, 8), 101) As TRANSDATE,  Account as BRANCHCODE,  'PKR' as CURRENCYCODE,  ClearPrincipalPay * -1 as TRANSACTIONAMOUNT,   '1' as RATEPKRPERFCY,  ClearPrincipalUSD * -1 as RATEFCYPERUSD, CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<symmetric-key-password>',txnTemplate.P_REC_IDNUMBER))   as CUSTOMERCNIC,   replace(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<symmetric-key-password>',txnTemplate.P_REC_FIRSTNAME)), '''', '') + ' ' + replace(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<symmetric-key-password>',txnTemplate.P_REC_LASTNAME)), '''', '') as CUSTOMERNAME,  replace(isnull(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<symmetric-key-password>',P_REC_ADDRESS )),''), '''', '') + ' ' + replace(isnull(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<symmetric-key-password>',P_REC_ADDRESS_2 )),''), '''', '') as ADDRESS,  CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<symmetric-key-password>',MTCN)) as CORPORATECUSTOMERNAME, ' ' as CORPORATEBRANCHNAME,  ' ' as CounterPartyCode,  '1' as StatementCode,  '9999' as PurposeCode,  'M' as TransactionTypeCode,  'IND' as CustomerTypeCode,  replace(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<symmetric-key-password>',P_REC_Purpose_Trans)), '''', '') as DealTicketId,  'WU' as RoutingChannel, RecCountryCode as SwiftCode  FROM Voyager..txnTemplate RIGHT OUTER JOIN Voyager..txnEntry ON txnTemplate.Entry_ID = txnEntry.ID  where  CONVERT(DATETIME,LEFT(txnEntry.RepDate,8),101) between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + @"' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + @"' and txnEntry.SendPayIndicator = 'P' and RecCurrencyCode not in ('PKR')     ORDER BY txnEntry.PayDateLOC ";


            // 5000 seconds, because every selected row is decrypted on the server before Fill
            // returns.
            cmdWUN.CommandTimeout = 5000;
            cmdWUN.Connection = conWUN;

            daWUN = new SqlDataAdapter(cmdWUN);
            dsWUN = new DataSet();
            daWUN.Fill(dsWUN);

            cmdSBPReporting2.Connection = conSBPReporting;
            // The insert command uses the same open connection as the balance imports, 2000
            // seconds per statement.
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;

            // The summary insert sits inside this check, so a date range with no payouts adds no
            // summary rows.
            if (dsWUN.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsWUN.Tables[0].Rows)
                {

                    // This command includes SwiftCode, so the parameters are built with
                    // withSwiftCode true.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) values (@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName,@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel,@SwiftCode)";
                    AddDailyTransactionParameters(dr, true);


                    // MessageBox.Show blocks this worker thread, so the loop waits on each failed
                    // row until the message is dismissed. It then goes on with the next row.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ext)
                    {
                        MessageBox.Show(ext.Message);
                    }
                }

                // The values left over from the last row are removed first; this statement takes
                // only the picked range.
                cmdSBPReporting.Parameters.Clear();
                cmdSBPReporting.Parameters.AddWithValue("@FromDate", dateTimePicker1.Value.ToString("MM/dd/yyyy"));
                cmdSBPReporting.Parameters.AddWithValue("@ToDate", dateTimePicker2.Value.ToString("MM/dd/yyyy"));
                // This runs only after the per-row loop, because it reads back the payout rows
                // just inserted. It selects them by the marker values the query above gives them
                // (StatementCode '1', PurposeCode '9999', CustomerTypeCode 'IND', RoutingChannel
                // 'WU') and writes one summary row per TransDate. Only rows dated within the picked
                // range are summed, so earlier runs' rows for other days stay out. The columns
                // cross over. The new TransactionAmount is the sum of RateFCYPerUSD, which holds
                // the negated USD principal. The new RatePKRPerFCY is the sum of the PKR
                // TransactionAmount. For example, two payouts on one day with -100 and -50 USD and
                // -28000 and -14000 PKR give one row with TransactionAmount -150 and RatePKRPerFCY
                // -42000.
                cmdSBPReporting.CommandText = @"INSERT INTO [SBPReporting].[dbo].[DailyTransaction] (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) select '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + @"' as DatePeriod, 'InBond WU Trans BF To HO' as DealingWith, 'Sell' as TransactionType, TransDate, 'APK190029' as BranchCode,   'USD' as CurrencyCode, sum(RateFCYPerUSD) as TransactionAmount, sum(TransactionAmount) as RatePKRPerFCY, sum(RateFCYPerUSD) as RatePKRPerUSD,  '' as CustomerCNIC, '' as CustomerName, '' as Address, '' as CorporateCustomerName, '' as CorporateBranchName, '' as CounterPartyCode,  '2' as StatementCode, '2110' as PurposeCode, 'M' as TransactionTypeCode, 'CE' as CustomerTypeCode, '' as DealTicketID, 'WU' as RoutingChannel,  'US' as SwiftCode from dailytransaction where StatementCode = '1' and purposecode = '9999' and CustomerTypeCode = 'IND' and RoutingChannel = 'WU' and TransDate between @FromDate and @ToDate  group by TransDate order by TransDate";



                // A failed summary insert shows its error, and the payout rows inserted above
                // remain in the table.
                try
                {
                    cmdSBPReporting.ExecuteNonQuery();
                }
                catch (Exception ext)
                {
                    MessageBox.Show(ext.Message);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends. e.Error holds any exception that escaped
        /// DoWork, such as a failed Fill or a FormatException from parameter building, and is null
        /// otherwise.
        /// </summary>
        private void WUIBBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dsWUN.Clear();
            MessageBox.Show(e.Error == null ? "WU IB Data Import Completed !" : e.Error.Message);
            // Hiding the picture re-enables the buttons through pictureBox1_VisibleChanged. The
            // Exit call that follows then closes the application, so each run of this import ends
            // the session once the message is dismissed.
            pictureBox1.Visible = false;
            Application.Exit();
        }

    }
}
