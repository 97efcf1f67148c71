/*
 * Imports Western Union transaction data from a source SQL Server database into the
 * DailyTransaction table, for a report period and a date range picked on the form. Each of three
 * BackgroundWorker DoWork handlers builds a SELECT on the shared cmdWUN from the three date
 * pickers, fills a fresh DataSet through daWUN, and inserts each returned row through
 * cmdSBPReporting. The two commission imports also insert a second "BF To HO" row per source row
 * through cmdSBPReporting2, with fixed statement and purpose codes. The outbound transaction
 * import instead ends by inserting one total row per date, computed from the rows it has just
 * stored in DailyTransaction. AddDailyTransactionParameters maps a result row onto the insert
 * parameters for each per-row insert, and each RunWorkerCompleted handler clears dsWUN, reports
 * the outcome and exits.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using Oracle.DataAccess.Client;
using System.Data;

namespace SBPReporting
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Copies 22 columns of a result row into the command's parameters by name. DataRow lookups
        /// fall back to case-insensitive matching, so names such as "DealingWith" and "TransDate"
        /// resolve against the upper-case aliases the SELECT queries return. Each value except the
        /// three amounts is sent as text, and a DBNull column becomes an empty string through
        /// ToString.
        /// </summary>
        private void AddDailyTransactionParameters(SqlCommand command, DataRow dr)
        {
            // The same command object is reused for each row. Without this clear, AddWithValue
            // would append a second @DatePeriod and so on, and SQL Server rejects a batch that
            // declares a parameter name twice.
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@DatePeriod", dr["DatePeriod"].ToString());
            command.Parameters.AddWithValue("@DealingWith", dr["DealingWith"].ToString());
            command.Parameters.AddWithValue("@TransactionType", dr["TRANSACTIONTYPE"].ToString());
            // The queries return TRANSDATE as a DateTime, so ToString renders it as text in the
            // current culture's date format, and it is sent in that form.
            command.Parameters.AddWithValue("@TransDate", dr["TransDate"].ToString());
            command.Parameters.AddWithValue("@BranchCode", dr["BranchCode"].ToString());
            command.Parameters.AddWithValue("@CurrencyCode", dr["CurrencyCode"].ToString());
            // The amounts are parsed from their string form using the current culture. The empty
            // string that a DBNull yields throws FormatException here. Every caller runs this
            // method outside its try block, so that exception ends the DoWork handler and reaches
            // RunWorkerCompleted as e.Error.
            command.Parameters.AddWithValue("@TransactionAmount", Convert.ToDouble(dr["TransactionAmount"].ToString()));
            command.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDouble(dr["RatePKRPerFCY"].ToString()));
            command.Parameters.AddWithValue("@RateFCYPerUSD", Convert.ToDouble(dr["RateFCYPerUSD"].ToString()));
            command.Parameters.AddWithValue("@CustomerCNIC", dr["CustomerCNIC"].ToString());
            command.Parameters.AddWithValue("@CustomerName", dr["CustomerName"].ToString());
            command.Parameters.AddWithValue("@Address", dr["Address"].ToString());
            command.Parameters.AddWithValue("@CorporateCustomerName", dr["CorporateCustomerName"].ToString());
            command.Parameters.AddWithValue("@CorporateBranchName", dr["CorporateBranchName"].ToString());
            command.Parameters.AddWithValue("@CounterPartyCode", dr["CounterPartyCode"].ToString());
            command.Parameters.AddWithValue("@StatementCode", dr["StatementCode"].ToString());
            command.Parameters.AddWithValue("@PurposeCode", dr["PurposeCode"].ToString());
            command.Parameters.AddWithValue("@TransactionTypeCode", dr["TransactionTypeCode"].ToString());
            command.Parameters.AddWithValue("@CustomerTypeCode", dr["CustomerTypeCode"].ToString());
            command.Parameters.AddWithValue("@DealTicketId", dr["DealTicketId"].ToString());
            command.Parameters.AddWithValue("@RoutingChannel", dr["RoutingChannel"].ToString());
            command.Parameters.AddWithValue("@SwiftCode", dr["SwiftCode"].ToString());
        }

        /// <summary>
        /// Imports inbound commission totals, one source row per RepDate, and stores each of them
        /// twice under different codes.
        /// </summary>
        private void WUIBCommBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // One row comes back per distinct RepDate. The first eight characters of RepDate are
            // converted with style 101, both for TRANSDATE and for the range test. A charge counts
            // only when its received charges plus FX are nonzero, and it is then negated:
            // ClearChargesUSD 3 and ClearFXUSD 2 add -5 to TRANSACTIONAMOUNT, while an entry with
            // zero received amounts adds 0. RATEFCYPERUSD repeats that sum, and RATEPKRPERFCY sums
            // the negated paid amounts. Only paid entries in a non-PKR received currency count,
            // and the right outer join keeps entries that lack a template row.
            cmdWUN.CommandText = "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' AS DatePeriod, " +
                 "'InBond Commission WU' as DEALINGWITH, " +
                 " 'Sell' as TRANSACTIONTYPE, " +
                 "CONVERT(DateTime, Left(txnEntry.RepDate, 8), 101) As TRANSDATE, " +
                 "'APK190029' as BRANCHCODE, " +
                 "'USD' as CURRENCYCODE, " +
                 "sum(case when((ClearChargesRec + ClearFXRec) * -1) = 0 then 0 else ((ClearChargesUSD + ClearFXUSD) * -1) " +
                 "     end) as TRANSACTIONAMOUNT, " +
                 "sum(case when((ClearChargesRec + ClearFXRec) * -1) = 0 then 0 else ((ClearChargesPay + ClearFXPay) * -1)" +
                 "end ) as RATEPKRPERFCY, " + 
                 "sum(case when((ClearChargesRec + ClearFXRec) * -1) = 0 then 0 else((ClearChargesUSD + ClearFXUSD) * -1) " +
                 "     end )  as RATEFCYPERUSD, " +
                 " ' ' as CUSTOMERCNIC, " +
                 " ' ' as CUSTOMERNAME, " +
                 "' ' as ADDRESS, " +
                 " '' CORPORATECUSTOMERNAME, " +
                 "' ' as CORPORATEBRANCHNAME, " +
                 "' ' as CounterPartyCode, " +
                 "'1' as StatementCode, " +
                 "'2270' as PurposeCode, " +
                 " 'M' as TransactionTypeCode, " +
                 "'CE' as CustomerTypeCode, " +
                 "  '' as DealTicketId," + 
                 "'WU' as RoutingChannel, " +
                 "'US' as SwiftCode " +
                 " FROM Voyager..txnTemplate RIGHT OUTER JOIN Voyager..txnEntry ON txnTemplate.Entry_ID = txnEntry.ID " +
                 " where CONVERT(DATETIME, LEFT(txnEntry.RepDate,8),101) between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + " ' and '" + 
                 dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and txnEntry.SendPayIndicator = 'P' and RecCurrencyCode not in ('PKR') " +
                 " group by txnEntry.RepDate";

            // CommandTimeout is in seconds, so this range query may run for about 83 minutes
            // before SqlClient gives up.
            cmdWUN.CommandTimeout = 5000;
            cmdWUN.Connection = conWUN;
            // A new adapter and DataSet on each run replace whatever an earlier worker left in
            // daWUN and dsWUN. dsWUN is what the completion handler clears.
            daWUN = new SqlDataAdapter(cmdWUN);
            dsWUN = new DataSet();
            // Fill opens conWUN itself when it is closed and closes it again afterwards. An
            // exception here ends DoWork before any insert, and the error is shown by
            // RunWorkerCompleted.
            daWUN.Fill(dsWUN);

            // Both insert commands share conSBPReporting, and nothing in these handlers opens it,
            // so ExecuteNonQuery needs it already open. Only cmdSBPReporting gets the 2000-second
            // timeout here; cmdSBPReporting2 keeps whatever timeout it already has.
            cmdSBPReporting2.Connection = conSBPReporting;
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;
            // With an empty result nothing is inserted and DoWork ends normally, so the completion
            // handler still reports success.
            if (dsWUN.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsWUN.Tables[0].Rows)
                {
                    // The text is reassigned on each pass although it never changes. The row's
                    // values travel only through the parameters set next.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (" +
                                   "DatePeriod," +
                                   "DealingWith," +
                                   "TRANSACTIONTYPE," +
                                   "TransDate," +
                                   "BranchCode," +
                                   "CurrencyCode," +
                                   "TransactionAmount," +
                                   "RatePKRPerFCY," +
                                   "RateFCYPerUSD," +
                                   "CustomerCNIC," +
                                   "CustomerName," +
                                   "Address," +
                                   "CorporateCustomerName," +
                                   "CorporateBranchName," +
                                   "CounterPartyCode," +
                                   "StatementCode," +
                                   "PurposeCode," +
                                   "TransactionTypeCode," +
                                   "CustomerTypeCode," +
                                   "DealTicketId," +
                                   "RoutingChannel," +
                                   "SwiftCode " +
                                   ") values (" +
                                   "@DatePeriod," +
                                   "@DealingWith," +
                                   "@TransactionType," +
                                   "@TransDate," +
                                   "@BranchCode," +
                                   "@CurrencyCode," +
                                   "@TransactionAmount," +
                                   "@RatePKRPerFCY," +
                                   "@RateFCYPerUSD," +
                                   "@CustomerCNIC," +
                                   "@CustomerName," +
                                   "@Address," +
                                   "@CorporateCustomerName," +
                                   "@CorporateBranchName," +
                                   "@CounterPartyCode," +
                                   "@StatementCode," +
                                   "@PurposeCode," +
                                   "@TransactionTypeCode," +
                                   "@CustomerTypeCode," +
                                   "@DealTicketId," +
                                   "@RoutingChannel," +
                                   "@SwiftCode)";
                    AddDailyTransactionParameters(cmdSBPReporting, dr);

                    // The second insert stores the same amounts again. Here DealingWith,
                    // StatementCode and PurposeCode are literals ('InBond Commission WU BF To HO',
                    // '2', '2110'), so each source row yields two DailyTransaction rows: this one,
                    // and the first with the query's statement 1 and purpose 2270.
                    cmdSBPReporting2.CommandText = "Insert into DailyTransaction (" +
                                 "DatePeriod," +
                                 "DealingWith," +
                                 "TRANSACTIONTYPE," +
                                 "TransDate," +
                                 "BranchCode," +
                                 "CurrencyCode," +
                                 "TransactionAmount," +
                                 "RatePKRPerFCY," +
                                 "RateFCYPerUSD," +
                                 "CustomerCNIC," +
                                 "CustomerName," +
                                 "Address," +
                                 "CorporateCustomerName," +
                                 "CorporateBranchName," +
                                 "CounterPartyCode," +
                                 "StatementCode," +
                                 "PurposeCode," +
                                 "TransactionTypeCode," +
                                 "CustomerTypeCode," +
                                 "DealTicketId," +
                                 "RoutingChannel," +
                                 "SwiftCode " +

                                 ") values (" +
                                 "@DatePeriod," +
                                 "'InBond Commission WU BF To HO'," +
                                 "@TransactionType," +
                                 "@TransDate," +
                                 "@BranchCode," +
                                 "@CurrencyCode," +
                                 "@TransactionAmount," +
                                 "@RatePKRPerFCY," +
                                 "@RateFCYPerUSD," +
                                 "@CustomerCNIC," +
                                 "@CustomerName," +
                                 "@Address," +
                                 "@CorporateCustomerName," +
                                 "@CorporateBranchName," +
                                 "@CounterPartyCode," +
                                 "'2'," + //StatementCode
                                 "'2110'," + //PurposeCode
                                 "@TransactionTypeCode," +
                                 "@CustomerTypeCode," +
                                 "@DealTicketId," +
                                 "@RoutingChannel," +
                                 "@SwiftCode)";
                    // @DealingWith, @StatementCode and @PurposeCode are still added to this
                    // command, but its text writes literals in those places, so those three row
                    // values go unused here.
                    AddDailyTransactionParameters(cmdSBPReporting2, dr);

                    // Both inserts share one try and no transaction. If the first fails, the
                    // second is skipped for this row. If the second fails, the first stays stored.
                    // Either way, the loop goes on with the next row.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                        cmdSBPReporting2.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // MessageBox.Show is modal and is called on the worker thread, so the
                        // import waits at this row until the message is dismissed.
                        MessageBox.Show(ex.Message);
                    }

                    
                    }

                

            }


        }

        /// <summary>
        /// This runs once DoWork ends, whether it finished or threw. When it threw, e.Error's
        /// message is shown instead of the completion message. The process exits afterwards, so
        /// each launch performs exactly one import.
        /// </summary>
        private void WUIBCommBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clear removes the rows the worker loaded and keeps the DataSet's tables.
            dsWUN.Clear();
            MessageBox.Show(e.Error == null ? "WU IB Comm Data Import Completed !" : e.Error.Message);

            pictureBox1.Visible = false;
            Application.Exit();
        }

        /// <summary>
        /// Imports outbound transactions one by one, then adds per-day totals built from the rows
        /// just stored.
        /// </summary>
        private void WUOBBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // One row comes back per outbound entry (Direction 'O') whose Source is above '1',
            // compared as text. TRANSACTIONAMOUNT holds the PKR received principal, RATEPKRPERFCY
            // the constant '1', and RATEFCYPERUSD the USD principal, which the total insert below
            // relies on. Sender fields are decrypted with DECRYPTBYKEYAUTOCERT, cut to 16
            // characters by VARCHAR(16), and stripped of single quotes. A value that cannot be
            // decrypted comes back NULL. Under the default null-concatenation setting, a NULL
            // first or last name makes the whole CUSTOMERNAME NULL, which reaches the parameter as
            // an empty string.
            cmdWUN.CommandText = "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' AS DatePeriod, " +
                 " 'OutBond WU' as DEALINGWITH, " +
                 "'Sell' as TRANSACTIONTYPE, " +
                 "CONVERT(DateTime, LEFT(txnEntry.RepDate, 8), 101) AS TRANSDATE, " +
                 " txnEntry.Account as BRANCHCODE, " +
                 "'PKR' as CURRENCYCODE," +
                 "ClearPrincipalRec  as TRANSACTIONAMOUNT, " +
                 "'1'  as RATEPKRPERFCY, " +
	             "ClearPrincipalUSD as RATEFCYPERUSD, " +
                 "CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<SYMMETRIC_KEY_PASSWORD>',txnTemplate.S_SEN_IDNUMBER)) as CUSTOMERCNIC, " +
                 "replace(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<SYMMETRIC_KEY_PASSWORD>',txnTemplate.S_SEN_FIRSTNAME)), '''', '')" +
		         " + ' ' + " +
                 "replace(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<SYMMETRIC_KEY_PASSWORD>',txnTemplate.S_SEN_LASTNAME)), '''', '') as CUSTOMERNAME, " +
                 "replace(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<SYMMETRIC_KEY_PASSWORD>',txnTemplate.S_SEN_ADDRESS)), '''', '') as ADDRESS, " +
                 "CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<SYMMETRIC_KEY_PASSWORD>',txnEntry.MTCN)) as CORPORATECUSTOMERNAME, " +
                 " ' ' as CORPORATEBRANCHNAME, " +
                 "' ' as CounterPartyCode, " +
                 "'1' as StatementCode, " +
                 "'8888' as PurposeCode, " +
                 "'M' as TransactionTypeCode, " +
                 "'IND' as CustomerTypeCode, " +
                 "replace(CONVERT(VARCHAR(16),decryptbykeyautocert(cert_id('VOY22cert'),N'<SYMMETRIC_KEY_PASSWORD>',S_SEN_REASON)), '''', '') as DealTicketId, " +
                 "'WU' as RoutingChannel, " +
                 "txnEntry.PayCountryCode as SwiftCode " +
                 "FROM ((((nacLocation right JOIN ((txnEntry INNER JOIN nacAccount  " +
                 " ON txnEntry.Account = nacAccount.Number) " +
                 "LEFT JOIN ((txnAdjustment LEFT JOIN (txnAdjustmentReason " +
                 "LEFT JOIN  qryExplanation1000 AS qryExplanation1000_2 ON txnAdjustmentReason.Explanation_ID = qryExplanation1000_2.ID) ON " +
                 " txnAdjustment.Reason_Id = txnAdjustmentReason.ID) " +
                 "LEFT JOIN (txnAdjustmentType LEFT JOIN qryExplanation1000 AS qryExplanation1000_3 ON " +
                 " txnAdjustmentType.Explanation_ID = qryExplanation1000_3.ID) ON txnAdjustment.Type_Id = txnAdjustmentType.ID) ON " +
                 " txnEntry.Adjustment_ID = txnAdjustment.ID) ON nacLocation.ID = nacAccount.Location_ID) " +
                 "LEFT JOIN qryCountry ON " +
                 " txnEntry.PayCountryCode = qryCountry.ISOCode) " +
                 "LEFT JOIN qryExplanation1000 ON qryCountry.Explanation_ID = qryExplanation1000.ID) " +
                 " LEFT JOIN qryCountry AS qryCountry_1 ON txnEntry.RecCountryCode = qryCountry_1.ISOCode) " +
                 "LEFT JOIN qryExplanation1000 AS " +
                 " qryExplanation1000_1 ON qryCountry_1.Explanation_ID = qryExplanation1000_1.ID " +
                 "LEFT JOIN " +
                 " txnTemplate ON txnEntry.ID = txnTemplate.Entry_ID " +
                 "   WHERE ((txnEntry.Source)>'1') AND " +
                 "  CONVERT(DateTime, " +
                 "LEFT(txnEntry.RepDate, 8), 101) between " +
                 " ' " + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and txnEntry.Direction in ('O') ";

            // cmdWUN is shared, so this replaces the query text and timeout set by any other
            // worker.
            cmdWUN.CommandTimeout = 5000;
            cmdWUN.Connection = conWUN;
            daWUN = new SqlDataAdapter(cmdWUN);
            dsWUN = new DataSet();
            // The inner join keeps only entries whose Account matches a nacAccount number. The
            // other joined tables feed no selected column, so they cannot drop an entry, though
            // one can repeat an entry when it has several matches.
            daWUN.Fill(dsWUN);


           
            // cmdSBPReporting carries both the per-row inserts and the total insert below, so this
            // 2000-second timeout covers both.
            cmdSBPReporting2.Connection = conSBPReporting;
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;
            // The total insert sits inside this block, so it is skipped as well when the source
            // query returns no rows.
            if (dsWUN.Tables[0].Rows.Count >= 1)
            {

                foreach (DataRow dr in dsWUN.Tables[0].Rows)
                {
                    // Each per-transaction row is stored with statement 1, purpose 8888, customer
                    // type IND and channel WU from the query. That is exactly the filter the total
                    // insert uses to find these rows again.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (" +
                                   "DatePeriod," +
                                   "DealingWith," +
                                   "TRANSACTIONTYPE," +
                                   "TransDate," +
                                   "BranchCode," +
                                   "CurrencyCode," +
                                   "TransactionAmount," +
                                   "RatePKRPerFCY," +
                                   "RateFCYPerUSD," +
                                   "CustomerCNIC," +
                                   "CustomerName," +
                                   "Address," +
                                   "CorporateCustomerName," +
                                   "CorporateBranchName," +
                                   "CounterPartyCode," +
                                   "StatementCode," +
                                   "PurposeCode," +
                                   "TransactionTypeCode," +
                                   "CustomerTypeCode," +
                                   "DealTicketId," +
                                   "RoutingChannel," +
                                   "SwiftCode " +
                                   ") values (" +
                                   "@DatePeriod," +
                                   "@DealingWith," +
                                   "@TransactionType," +
                                   "@TransDate," +
                                   "@BranchCode," +
                                   "@CurrencyCode," +
                                   "@TransactionAmount," +
                                   "@RatePKRPerFCY," +
                                   "@RateFCYPerUSD," +
                                   "@CustomerCNIC," +
                                   "@CustomerName," +
                                   "@Address," +
                                   "@CorporateCustomerName," +
                                   "@CorporateBranchName," +
                                   "@CounterPartyCode," +
                                   "@StatementCode," +
                                   "@PurposeCode," +
                                   "@TransactionTypeCode," +
                                   "@CustomerTypeCode," +
                                   "@DealTicketId," +
                                   "@RoutingChannel," +
                                   "@SwiftCode)";
                    // An exception raised here stops the loop and also skips the total insert,
                    // unlike a failure inside ExecuteNonQuery below.
                    AddDailyTransactionParameters(cmdSBPReporting, dr);
                    
                      // A failed insert is reported and the loop moves on. That transaction is
                      // then missing from the per-day totals below.
                      try
                      {
                        cmdSBPReporting.ExecuteNonQuery();
                      }
                      catch (Exception ex)
                      {
                        MessageBox.Show(ex.Message);
                      }

                    
                }

                // Removes the last row's parameters, because the aggregate text takes only the
                // picked range.
                cmdSBPReporting.Parameters.Clear();
                // The bounds are sent as MM/dd/yyyy text and converted by the server when it
                // compares them with TransDate.
                cmdSBPReporting.Parameters.AddWithValue("@FromDate", dateTimePicker1.Value.ToString("MM/dd/yyyy"));
                cmdSBPReporting.Parameters.AddWithValue("@ToDate", dateTimePicker2.Value.ToString("MM/dd/yyyy"));
                // The columns are deliberately crossed. TransactionAmount and RateFCYPerUSD both
                // become sums of the stored RateFCYPerUSD, which is the USD principal.
                // RatePKRPerFCY becomes the sum of the stored TransactionAmount, which is the PKR
                // principal. For example, two rows on one day with 100000 and 50000 PKR and 600
                // and 300 USD give TransactionAmount 900, RatePKRPerFCY 150000 and RateFCYPerUSD
                // 900. Only rows dated within the picked range feed the totals, so rows that
                // earlier runs stored for other days stay out.
                cmdSBPReporting.CommandText = "INSERT INTO [SBPReporting].[dbo].[DailyTransaction] (" +
                           "DatePeriod," +
                           "DealingWith," +
                           "TRANSACTIONTYPE," +
                           "TransDate," +
                           "BranchCode," +
                           "CurrencyCode," +
                           "TransactionAmount," +
                           "RatePKRPerFCY," +
                           "RateFCYPerUSD," +
                           "CustomerCNIC," +
                           "CustomerName," +
                           "Address," +
                           "CorporateCustomerName," +
                           "CorporateBranchName," +
                           "CounterPartyCode," +
                           "StatementCode," +
                           "PurposeCode," +
                           "TransactionTypeCode," +
                           "CustomerTypeCode," +
                           "DealTicketId," +
                           "RoutingChannel," +
                           "SwiftCode " +
                           ") " +
                           " select '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' as DatePeriod, " +
                           " 'OutBond WU Trans BF To HO' as DealingWith, " +
                           " 'Sell' as TransactionType, " +
                           " TransDate, " +
                           " 'APK310129' as BranchCode,  " +
                           " 'USD' as CurrencyCode, " +
                           " sum(RateFCYPerUSD) as TransactionAmount, " +
                           " sum(TransactionAmount) as RatePKRPerFCY, " +
                           " sum(RateFCYPerUSD) as RatePKRPerUD, " + 
                           " '' as CustomerCNIC, " +
                           " '' as CustomerName, " +
                           " '' as Address, " +
                           " '' as CorporateCustomerName, " +
                           " '' as CorporateBranchName, " +
                           " '' as CounterPartyCode, " +
                           " '3' as StatementCode, " +
                           " '3110' as PurposeCode, " +
                           " 'M' as TransactionTypeCode, " +
                           " 'CE' as CustomerTypeCode, " +
                           " '' as DealTicketID, " + 
                           " 'WU' as RoutingChannel, " +
                           " 'US' as SwiftCode " +
                           " from dailytransaction where StatementCode = '1' and purposecode = '8888' and CustomerTypeCode = 'IND' and RoutingChannel = 'WU' " +
                           " and TransDate between @FromDate and @ToDate group by TransDate order by TransDate";
                // INSERT ... SELECT matches columns by position, so the alias RatePKRPerUD has no
                // effect and the third sum still lands in RateFCYPerUSD. The select reads
                // DailyTransaction through the same connection, so it sees the rows inserted
                // above.
                try
                {
                    cmdSBPReporting.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // A failure here is reported, and the per-transaction rows already inserted
                    // stay in place.
                    MessageBox.Show(ex.Message);

                }

            }


        }

        /// <summary>
        /// This shows the completion message, or DoWork's error if it threw, then exits the process.
        /// </summary>
        private void WUOBBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // Clear removes the loaded outbound rows and keeps the DataSet's tables.
            dsWUN.Clear();
            MessageBox.Show(e.Error == null ? "WU OB  Data Import Completed !" : e.Error.Message);

            pictureBox1.Visible = false;
            Application.Exit();
        }

        /// <summary>
        /// Imports outbound commission totals, one source row per RepDate, and stores each of them
        /// twice under different codes.
        /// </summary>
        private void WUOBCommBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            

            // This handler sets the connection and a 5000-second timeout on cmdSBPReporting before
            // querying. The other two handlers give it 2000 seconds.
            cmdSBPReporting.CommandTimeout = 5000;
            cmdSBPReporting.Connection = conSBPReporting;

            // Same joins and filters as the outbound transaction query, but grouped by RepDate and
            // not negated. For example, a day whose entries carry ClearChargesUSD 4 with
            // ClearFXUSD 1, and 3 with 2, gives TRANSACTIONAMOUNT and RATEFCYPERUSD 10, while
            // RATEPKRPERFCY sums the received charges and FX. The picker bounds are date-only
            // MM/dd/yyyy text, so entries whose converted RepDate falls on dateTimePicker2's day
            // are inside the range.
            cmdWUN.CommandText = "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' AS DatePeriod, " +
                 " 'OutBond Commission WU' as DEALINGWITH, " +
                 "'Sell' as TRANSACTIONTYPE, " +
                 " CONVERT(DateTime, LEFT(txnEntry.RepDate, 8), 101) AS TRANSDATE," +
                 "'APK310129' as BRANCHCODE, "+
                 " 'USD' as CURRENCYCODE, "+
                 " sum((ClearChargesUSD + ClearFXUSD)) as TRANSACTIONAMOUNT, "+
                 "   sum((ClearChargesREC + ClearFXREC)) as RATEPKRPERFCY, "+
                 "   sum((ClearChargesUSD + ClearFXUSD)) as RATEFCYPERUSD, "+
                 "      ' ' as CUSTOMERCNIC,"+
                 "' ' as CUSTOMERNAME,"+
                 "' ' as ADDRESS,"+
                 " '' as CORPORATECUSTOMERNAME," +
                 "' ' as CORPORATEBRANCHNAME," +
                 "' ' as CounterPartyCode,"+
                 "'1' as StatementCode,"+
                 "  '3271' as PurposeCode,"+
                 "'M' as TransactionTypeCode,"+
                 "'CE' as CustomerTypeCode,"+
                 "' ' as DealTicketId,"+
                 "    'WU' as RoutingChannel, "+
                 "'US' as SwiftCode "+
                 " FROM((((nacLocation right JOIN((txnEntry INNER JOIN nacAccount  " +
                 "  ON txnEntry.Account = nacAccount.Number)  " +
                 "LEFT JOIN((txnAdjustment LEFT JOIN(txnAdjustmentReason  " +
                 "LEFT JOIN " +
                 " qryExplanation1000 AS qryExplanation1000_2 " +
                 " ON txnAdjustmentReason.Explanation_ID = qryExplanation1000_2.ID) ON " +
                 " txnAdjustment.Reason_Id = txnAdjustmentReason.ID) " +
                 " LEFT JOIN(txnAdjustmentType LEFT JOIN qryExplanation1000 AS qryExplanation1000_3 ON " +
                 " txnAdjustmentType.Explanation_ID = qryExplanation1000_3.ID) ON txnAdjustment.Type_Id = txnAdjustmentType.ID) ON " +
                 " txnEntry.Adjustment_ID = txnAdjustment.ID) ON nacLocation.ID = nacAccount.Location_ID) LEFT JOIN qryCountry ON " +
                 " txnEntry.PayCountryCode = qryCountry.ISOCode) LEFT JOIN qryExplanation1000 ON qryCountry.Explanation_ID = " +
                 " qryExplanation1000.ID)  LEFT JOIN qryCountry AS qryCountry_1 ON txnEntry.RecCountryCode = qryCountry_1.ISOCode)   LEFT JOIN qryExplanation1000 AS " +
                 " qryExplanation1000_1 ON qryCountry_1.Explanation_ID = qryExplanation1000_1.ID  LEFT JOIN " +
                 " txnTemplate ON txnEntry.ID = txnTemplate.Entry_ID " +
                 "  WHERE((txnEntry.Source) > '1') AND " +
                 " CONVERT(DateTime, LEFT(txnEntry.RepDate, 8), 101) between " +
                 " ' " + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and " +
                 " txnEntry.Direction in ('O') " +
                 " group by txnEntry.RepDate";

            // The shared cmdWUN and conWUN are reused here, with the query text set just above.
            cmdWUN.CommandTimeout = 5000;
            cmdWUN.Connection = conWUN;
            daWUN = new SqlDataAdapter(cmdWUN);
            dsWUN = new DataSet();
            // A failure in Fill ends DoWork before any insert, and the error is shown by
            // RunWorkerCompleted.
            daWUN.Fill(dsWUN);

            
            // cmdSBPReporting2 gets the shared connection but no timeout of its own in this
            // handler.
            cmdSBPReporting2.Connection = conSBPReporting;
            // With no rows returned, nothing is written and the completion handler still reports
            // success.
            if (dsWUN.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsWUN.Tables[0].Rows)
                {
                    // The first insert keeps the row's own codes from the query: statement 1 and
                    // purpose 3271.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (" +
                                   "DatePeriod," +
                                   "DealingWith," +
                                   "TRANSACTIONTYPE," +
                                   "TransDate," +
                                   "BranchCode," +
                                   "CurrencyCode," +
                                   "TransactionAmount," +
                                   "RatePKRPerFCY," +
                                   "RateFCYPerUSD," +
                                   "CustomerCNIC," +
                                   "CustomerName," +
                                   "Address," +
                                   "CorporateCustomerName," +
                                   "CorporateBranchName," +
                                   "CounterPartyCode," +
                                   "StatementCode," +
                                   "PurposeCode," +
                                   "TransactionTypeCode," +
                                   "CustomerTypeCode," +
                                   "DealTicketId, " +
                                   "RoutingChannel," +
                                   "SwiftCode " +
                                   ") values (" +
                                   "@DatePeriod," +
                                   "@DealingWith," +
                                   "@TransactionType," +
                                   "@TransDate," +
                                   "@BranchCode," +
                                   "@CurrencyCode," +
                                   "@TransactionAmount," +
                                   "@RatePKRPerFCY," +
                                   "@RateFCYPerUSD," +
                                   "@CustomerCNIC," +
                                   "@CustomerName," +
                                   "@Address," +
                                   "@CorporateCustomerName," +
                                   "@CorporateBranchName," +
                                   "@CounterPartyCode," +
                                   "@StatementCode," +
                                   "@PurposeCode," +
                                   "@TransactionTypeCode," +
                                   "@CustomerTypeCode," +
                                   "@DealTicketId," +
                                   "@RoutingChannel," +
                                   "@SwiftCode)";
                    AddDailyTransactionParameters(cmdSBPReporting, dr);
                    // The second insert fixes DealingWith, StatementCode '3' and PurposeCode
                    // '3110'. These are the same statement and purpose codes that the outbound
                    // total rows carry.
                    cmdSBPReporting2.CommandText = "Insert into DailyTransaction (" +
                                   "DatePeriod," +
                                   "DealingWith," +
                                   "TRANSACTIONTYPE," +
                                   "TransDate," +
                                   "BranchCode," +
                                   "CurrencyCode," +
                                   "TransactionAmount," +
                                   "RatePKRPerFCY," +
                                   "RateFCYPerUSD," +
                                   "CustomerCNIC," +
                                   "CustomerName," +
                                   "Address," +
                                   "CorporateCustomerName," +
                                   "CorporateBranchName," +
                                   "CounterPartyCode," +
                                   "StatementCode," +
                                   "PurposeCode," +
                                   "TransactionTypeCode," +
                                   "CustomerTypeCode," +
                                   "DealTicketId," +
                                   "RoutingChannel," +
                                   "SwiftCode " +
                                   ") values (" +
                                   "@DatePeriod," +
                                   "'OutBond Commission WU BF To HO'," +
                                   "@TransactionType," +
                                   "@TransDate," +
                                   "@BranchCode," +
                                   "@CurrencyCode," +
                                   "@TransactionAmount," +
                                   "@RatePKRPerFCY," +
                                   "@RateFCYPerUSD," +
                                   "@CustomerCNIC," +
                                   "@CustomerName," +
                                   "@Address," +
                                   "@CorporateCustomerName," +
                                   "@CorporateBranchName," +
                                   "@CounterPartyCode," +
                                   "'3'," +
                                   "'3110'," +
                                   "@TransactionTypeCode," +
                                   "@CustomerTypeCode," +
                                   "@DealTicketId," +
                                   "@RoutingChannel," +
                                   "@SwiftCode)";
                    // Here too, the added @DealingWith, @StatementCode and @PurposeCode go unused,
                    // because the text has literals in those places.
                    AddDailyTransactionParameters(cmdSBPReporting2, dr);
                    // There is no transaction: a failed first insert skips the second for this
                    // row, while a failed second insert leaves the first stored.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                        cmdSBPReporting2.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // The modal message runs on the worker thread and holds the loop until it
                        // is dismissed.
                        MessageBox.Show(ex.Message);

                    }
                   
                }

            }


        }

        /// <summary>
        /// This shows the completion message, or DoWork's error if it threw, then exits the process.
        /// </summary>
        private void WUOBCommBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clear removes the loaded commission rows and keeps the DataSet's tables.
            dsWUN.Clear();
            MessageBox.Show(e.Error == null ? "WU OB Comm Data Import Completed !" : e.Error.Message);
            
            pictureBox1.Visible = false;
            Application.Exit();
        }
    }
}
