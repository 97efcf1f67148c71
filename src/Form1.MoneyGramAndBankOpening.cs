/*
 * Copies remittance rows and bank foreign-currency balances into the SQL Server reporting database
 * through BackgroundWorker handlers that run off the UI thread. Each of the three MG handlers
 * fills dsMG from the Trans table for the range between dateTimePicker1 and dateTimePicker2,
 * stamps every row with dateTimePicker3 as the period, inserts the rows one at a time into
 * DailyTransaction, and then inserts grouped per-branch, per-day rows read back from those same
 * inserts. BankOpeningBalance_DoWork walks the days of the range, queries an Oracle source through
 * cmdForexter for per-bank currency balances up to each day, and inserts the results into
 * DailyTransactionBank. The handlers share the form's command, adapter and data set fields, so
 * each one resets CommandText, Connection and Parameters before use. The button handlers show
 * pictureBox1 and start a worker, and the completion handler reports the result and hides the
 * picture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using Oracle.DataAccess.Client;

namespace SBPReporting
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Inbound commission: one row per branch, day and reference number (TransType REC, origin
        /// other than PAK) goes into DailyTransaction. Summary rows built from those rows
        /// follow.
        /// </summary>
        private void MGIBCommBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The dates are concatenated into the SQL as MM/dd/yyyy text. The double CONVERT
            // through VARCHAR style 101 drops the time part of activitydate, so grouping and the
            // BETWEEN test work per calendar day, and both end days are included. The four USD
            // amounts are added and negated within each group, so parts of 3, 1.5, 0 and 0 give
            // -4.5. BRANCHCODE comes from a scalar subquery on branch_mapping: a LegancyId with no
            // mapping row gives null, and one with several rows makes SQL Server raise an error,
            // so the fill fails.
            cmdMG.CommandText = "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' AS DatePeriod,   'InBond Commission MG' as DEALINGWITH, 'Sell' as TRANSACTIONTYPE,  Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) As TRANSDATE,   (select ReportingBranch from branch_mapping where A.LegancyId = branch_mapping.LegacyId) as BRANCHCODE,   'USD' as CURRENCYCODE,  sum((FXRateUSD + CommissionAmtUSD + MKT1USD + MKT2USD) * -1)  as TRANSACTIONAMOUNT,   286 as RATEPKRPERFCY,  1  as RATEFCYPERUSD, ' ' as CUSTOMERCNIC,  ' ' as CUSTOMERNAME,  ' ' as ADDRESS,   ReferenceNo as CORPORATECUSTOMERNAME, ' ' as CORPORATEBRANCHNAME,  ' ' as CounterPartyCode,  '1' as StatementCode,  '2270' as PurposeCode,  'M' as TransactionTypeCode,  'CE' as CustomerTypeCode,  'Home Remittance' as DealTicketId,  'MG' as RoutingChannel, 'USA' as SwiftCode  FROM Trans A where Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and TransType in ('REC') and OrigCountry not in ('PAK')  group by LegancyId,Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)),A.TransType,A.OrigCountry,A.referenceno  order by Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)),LegancyId";
            // CommandTimeout is in seconds.
            cmdMG.CommandTimeout = 5000;
            cmdMG.Connection = conMG;
            // SqlDataAdapter.Fill opens conMG itself when it is closed and closes it again
            // afterwards, so this method does not open that connection.
            daMG = new SqlDataAdapter(cmdMG);
            // A fresh DataSet is used on each run, so Tables[0] holds only this query's result and
            // no rows are left over from an earlier import.
            dsMG = new DataSet();
            daMG.Fill(dsMG);
            cmdSBPReporting2.Connection = conSBPReporting;
            // ExecuteNonQuery does not open the connection, so conSBPReporting must already be
            // open when this handler runs; otherwise every insert throws and ends up in the
            // per-row catch.
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;
            // When the source query returns no rows, both the row inserts and the summary insert
            // are skipped, so the range gets no summary rows at all.
            if (dsMG.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow rw in dsMG.Tables[0].Rows)
                {
                    // The insert text is set again on every pass because the summary step after
                    // the loop replaces CommandText on this shared command.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) values (@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName,@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel,@SwiftCode)";
                    // AddWithValue appends to the collection, so without this Clear each row's
                    // parameters would pile onto the previous row's and the statement would fail
                    // on the repeated names.
                    cmdSBPReporting.Parameters.Clear();
                    cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", rw["DatePeriod"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealingWith", rw["DealingWith"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionType", rw["TRANSACTIONTYPE"].ToString());
                    // TransDate is passed as the text DateTime.ToString gives under the current
                    // culture, and SQL Server converts that text to the column's type when it
                    // inserts it.
                    cmdSBPReporting.Parameters.AddWithValue("@TransDate", rw["TransDate"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@BranchCode", rw["BranchCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", rw["CurrencyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Math.Round(Convert.ToDouble(rw["TransactionAmount"].ToString()), 2));
                    // The fixed 286 from the query goes through the same double conversion and
                    // two-place rounding, so it is stored as 286.
                    cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Math.Round(Convert.ToDouble(rw["RatePKRPerFCY"].ToString()), 2));
                    cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", Math.Round(Convert.ToDouble(rw["RateFCYPerUSD"].ToString()), 2));
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerCNIC", rw["CustomerCNIC"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerName", rw["CustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@Address", rw["Address"].ToString());
                    // This column carries the source ReferenceNo, which the query aliases as
                    // CORPORATECUSTOMERNAME.
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateCustomerName", rw["CorporateCustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateBranchName", rw["CorporateBranchName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CounterPartyCode", rw["CounterPartyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@StatementCode", rw["StatementCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@PurposeCode", rw["PurposeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeCode", rw["TransactionTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeCode", rw["CustomerTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealTicketId", rw["DealTicketId"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@RoutingChannel", rw["RoutingChannel"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@SwiftCode", rw["SwiftCode"].ToString());
                    // Each row has its own try and no transaction is used, so a failed insert
                    // shows its message and the loop goes on; rows that were inserted earlier stay
                    // in the table. MessageBox.Show is modal and blocks this worker thread until
                    // the box is closed.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);

                    }
                }
                // Removes the last row's parameters, so the summary statement is left with only
                // the two date parameters.
                cmdSBPReporting.Parameters.Clear();
                // Both bounds are MM/dd/yyyy text that SQL Server converts when it compares them
                // with TransDate in BETWEEN, so rows on the To day are included.
                cmdSBPReporting.Parameters.AddWithValue("@FromDate", dateTimePicker1.Value.ToString("MM/dd/yyyy"));
                cmdSBPReporting.Parameters.AddWithValue("@ToDate", dateTimePicker2.Value.ToString("MM/dd/yyyy"));
                // Runs after the loop so the rows just inserted are included. It reads this
                // import's purpose code 2270 rows of the picked range, with one summary row per
                // TransDate, BranchCode and DatePeriod. TransactionAmount and RateFCYPerUSD are
                // both the sum of the commission in TransactionAmount.
                cmdSBPReporting.CommandText = "INSERT INTO [SBPReporting].[dbo].[DailyTransaction] (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode)  select dateperiod, 'InBond Commission MG BF To HO' as dealingwith, 'Sell' as TransactionType, TransDate, BranchCode, 'USD' as CurrencyCode, sum(TransactionAmount) as TransactionAmount, sum(RatePKRPerFCY) as RatePKRPerFCY, sum(TransactionAmount) as RateFCYPerUSD, '' as CustomerCNIC, '' as CustomerName, '' as Address, '' as CorporateCustomerName, '' as CorporateBranchName,  '' as CounterPartyCode, '2' as StatementCode, '2110' as PurposeCode, 'M' as TransactionType, '' as CustomerTypeCode, '' as DealTicketID, 'MG' as RoutingChannel, 'USA' as SwiftCode from dailytransaction where purposecode = 2270 and dealingwith = 'InBond Commission MG' and TransDate between @FromDate and @ToDate group by TransDate,BranchCode,dateperiod ";
                // A failed summary insert only shows its message; the detail rows inserted in the
                // loop above are kept.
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


        /// <summary>
        /// Imports outbound transfers: the rows are TransType SEN with origin other than PAK, one
        /// per transfer with no grouping, joined to CustomerData for receiver details. After all
        /// rows are inserted, a summary insert groups them per branch, day and period under purpose
        /// code 3110. Its connection and error handling follow the same steps as the inbound
        /// commission import.
        /// </summary>
        private void MGOBBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The INNER JOIN keeps only transfers whose TransId has a matching
            // CustomerData.ActivitySno, so a transfer with no customer row is not imported.
            // TRANSACTIONAMOUNT holds the PKR principal, and RATEFCYPERUSD holds the USD
            // principal, which the summary later adds up. RATEPKRPERFCY is the text '1', and
            // SwiftCode carries OrigCountry instead of a fixed value.
            cmdMG.CommandText= "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' AS DatePeriod,   'OutBond MG' as DEALINGWITH, 'Sell' as TRANSACTIONTYPE, Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) As TRANSDATE, (select ReportingBranch from branch_mapping where A.LegancyId = branch_mapping.LegacyId) as BRANCHCODE,   'PKR' as CURRENCYCODE,  PrincipalPKR  as TRANSACTIONAMOUNT,   '1' as RATEPKRPERFCY,  PrincipalUSD  as RATEFCYPERUSD, ReceiverID as CUSTOMERCNIC,  ReceiverName as CUSTOMERNAME,  ReceiverAddress as ADDRESS,  A.ReferenceNo as CORPORATECUSTOMERNAME, ' ' as CORPORATEBRANCHNAME,  ' ' as CounterPartyCode,   '1' as StatementCode,  '9999' as PurposeCode,  'M' as TransactionTypeCode,  'IND' as CustomerTypeCode,  'Home Remittance' as DealTicketId,   'MG' as RoutingChannel, OrigCountry as SwiftCode FROM Trans A INNER JOIN CustomerData ON A.TransId = CustomerData.ActivitySno  where Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and TransType in ('SEN') and OrigCountry not in ('PAK')";
            cmdMG.CommandTimeout = 5000;
            cmdMG.Connection = conMG;
            daMG = new SqlDataAdapter(cmdMG);
            dsMG = new DataSet();
            // Fill opens and closes conMG on its own, just as in the other imports, and replaces
            // dsMG with this query's result.
            daMG.Fill(dsMG);
            cmdSBPReporting2.Connection = conSBPReporting;
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;
            // An empty result skips both the row inserts and the summary.
            if (dsMG.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow rw in dsMG.Tables[0].Rows)
                {
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) values (@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName,@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel,@SwiftCode)";
                    cmdSBPReporting.Parameters.Clear();
                    cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", rw["DatePeriod"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealingWith", rw["DealingWith"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionType", rw["TRANSACTIONTYPE"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransDate", rw["TransDate"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@BranchCode", rw["BranchCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", rw["CurrencyCode"].ToString());
                    // Unlike the inbound commission import, these amounts are not rounded, so the
                    // full double value from the source goes to the insert.
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Convert.ToDouble(rw["TransactionAmount"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDouble(rw["RatePKRPerFCY"].ToString()));
                    // This holds PrincipalUSD; the summary statement below adds up this column,
                    // not TransactionAmount.
                    cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", Convert.ToDouble(rw["RateFCYPerUSD"].ToString()));
                    // Receiver ID, name and address come from CustomerData; a null value becomes
                    // an empty string through ToString.
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerCNIC", rw["CustomerCNIC"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerName", rw["CustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@Address", rw["Address"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateCustomerName", rw["CorporateCustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateBranchName", rw["CorporateBranchName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CounterPartyCode", rw["CounterPartyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@StatementCode", rw["StatementCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@PurposeCode", rw["PurposeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeCode", rw["TransactionTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeCode", rw["CustomerTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealTicketId", rw["DealTicketId"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@RoutingChannel", rw["RoutingChannel"].ToString());
                    // The country of origin goes into the SwiftCode column for these rows, while
                    // the summary rows use the fixed 'USA'.
                    cmdSBPReporting.Parameters.AddWithValue("@SwiftCode", rw["SwiftCode"].ToString());

                    // As in the other imports, there is one try per row and no transaction, so a
                    // failed insert shows its message and the remaining rows are still inserted.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);

                    }
                }
                // Clears the last row's parameters so that only @FromDate and @ToDate remain for
                // the summary statement.
                cmdSBPReporting.Parameters.Clear();
                cmdSBPReporting.Parameters.AddWithValue("@FromDate", dateTimePicker1.Value.ToString("MM/dd/yyyy"));
                cmdSBPReporting.Parameters.AddWithValue("@ToDate", dateTimePicker2.Value.ToString("MM/dd/yyyy"));
                // Sums RateFCYPerUSD, which for the rows above is PrincipalUSD, over this import's
                // rows of the picked range. Two transfers of 100 and 250 USD at one branch on one
                // day give one summary row with TransactionAmount 350.
                cmdSBPReporting.CommandText = "INSERT INTO [SBPReporting].[dbo].[DailyTransaction] (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode)  select dateperiod, 'OutBond MG Trans BF To HO' as dealingwith, 'Sell' as TransactionType, TransDate, BranchCode, 'USD' as CurrencyCode, sum(RateFCYPerUSD) as TransactionAmount, sum(RatePKRPerFCY) as RatePKRPerFCY, sum(RateFCYPerUSD) as RateFCYPerUSD, '' as CustomerCNIC, '' as CustomerName, '' as Address, '' as CorporateCustomerName, '' as CorporateBranchName,  '' as CounterPartyCode, '2' as StatementCode, '3110' as PurposeCode, 'M' as TransactionType, '' as CustomerTypeCode, '' as DealTicketID, 'MG' as RoutingChannel, 'USA' as SwiftCode from dailytransaction where purposecode = 9999 and dealingwith = 'OutBond MG' and TransDate between @FromDate and @ToDate group by TransDate,BranchCode,dateperiod ";
                // A summary failure shows its message and leaves the detail rows in place.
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

        /// <summary>
        /// Imports outbound commission. It runs the same grouped query as the inbound commission
        /// import, but for TransType SEN and with DealingWith 'OutBond Commission MG'. After the
        /// rows it writes a summary under purpose code 3110. The amounts are passed on without the
        /// two-place rounding that the inbound handler applies.
        /// </summary>
        private void MGOBCommBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            cmdMG.CommandText = "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' AS DatePeriod,   'OutBond Commission MG' as DEALINGWITH, 'Sell' as TRANSACTIONTYPE,  Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) As TRANSDATE,   (select ReportingBranch from branch_mapping where A.LegancyId = branch_mapping.LegacyId) as BRANCHCODE,   'USD' as CURRENCYCODE,  sum ((FXRateUSD + CommissionAmtUSD + MKT1USD + MKT2USD) )*-1  as TRANSACTIONAMOUNT,   286 as RATEPKRPERFCY,  '1' as RATEFCYPERUSD,  ' ' as CUSTOMERCNIC,  ' ' as CUSTOMERNAME,  ' ' as ADDRESS,   ReferenceNo as CORPORATECUSTOMERNAME, ' ' as CORPORATEBRANCHNAME,  ' ' as CounterPartyCode,  '1' as StatementCode,  '2270' as PurposeCode,  'M' as TransactionTypeCode,  'CE' as CustomerTypeCode,  'Home Remittance' as DealTicketId,  'MG' as RoutingChannel, 'USA' as SwiftCode  FROM Trans A where Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and TransType in ('SEN') and OrigCountry not in ('PAK')  group by LegancyId,Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)),A.TransType,A.OrigCountry,A.referenceno  order by Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)),LegancyId";
            cmdMG.CommandTimeout = 5000;
            cmdMG.Connection = conMG;
            daMG = new SqlDataAdapter(cmdMG);
            dsMG = new DataSet();
            // Fill opens and closes conMG itself and loads the result into a new dsMG.
            daMG.Fill(dsMG);
            cmdSBPReporting2.Connection = conSBPReporting;
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;
            // With no source rows, neither the detail inserts nor the summary run.
            if (dsMG.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow rw in dsMG.Tables[0].Rows)
                {
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) values (@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName,@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel,@SwiftCode)";
                    cmdSBPReporting.Parameters.Clear();
                    cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", rw["DatePeriod"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealingWith", rw["DealingWith"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionType", rw["TRANSACTIONTYPE"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransDate", rw["TransDate"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@BranchCode", rw["BranchCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", rw["CurrencyCode"].ToString());
                    // There is no rounding here, so a total of -4.456 is stored as -4.456 and not
                    // as -4.46.
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Convert.ToDouble(rw["TransactionAmount"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDouble(rw["RatePKRPerFCY"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", Convert.ToDouble(rw["RateFCYPerUSD"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerCNIC", rw["CustomerCNIC"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerName", rw["CustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@Address", rw["Address"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateCustomerName", rw["CorporateCustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateBranchName", rw["CorporateBranchName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CounterPartyCode", rw["CounterPartyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@StatementCode", rw["StatementCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@PurposeCode", rw["PurposeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeCode", rw["TransactionTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeCode", rw["CustomerTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealTicketId", rw["DealTicketId"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@RoutingChannel", rw["RoutingChannel"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@SwiftCode", rw["SwiftCode"].ToString());

                    // A failed row shows its message and the loop carries on; rows inserted
                    // earlier are kept.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);

                    }
                }
                // Removes the row parameters before the summary statement reuses the command.
                cmdSBPReporting.Parameters.Clear();
                cmdSBPReporting.Parameters.AddWithValue("@FromDate", dateTimePicker1.Value.ToString("MM/dd/yyyy"));
                cmdSBPReporting.Parameters.AddWithValue("@ToDate", dateTimePicker2.Value.ToString("MM/dd/yyyy"));
                // Same grouping as the inbound commission summary, over this import's purpose code
                // 2270 rows of the picked range.
                cmdSBPReporting.CommandText = "INSERT INTO [SBPReporting].[dbo].[DailyTransaction] (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode)  select dateperiod, 'OutBond Commission MG BF To HO' as dealingwith, 'Sell' as TransactionType, TransDate, BranchCode, 'USD' as CurrencyCode, sum(TransactionAmount) as TransactionAmount, sum(RatePKRPerFCY) as RatePKRPerFCY, sum(TransactionAmount) as RateFCYPerUSD, '' as CustomerCNIC, '' as CustomerName, '' as Address, '' as CorporateCustomerName, '' as CorporateBranchName,  '' as CounterPartyCode, '2' as StatementCode, '3110' as PurposeCode, 'M' as TransactionType, '' as CustomerTypeCode, '' as DealTicketID, 'MG' as RoutingChannel, 'USA' as SwiftCode from dailytransaction where purposecode = 2270 and dealingwith = 'OutBond Commission MG' and TransDate between @FromDate and @ToDate group by TransDate,BranchCode,dateperiod ";
                // If the summary insert fails, only the message is shown.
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

        /// <summary>
        /// Returns each calendar day from startDate to endDate, both included, with the time of day
        /// set to midnight. The iterator is lazy, so days are produced as the caller's foreach asks
        /// for them. A start after the end yields nothing, and days 3 to 5 yield 3, 4 and 5.
        /// </summary>
        public IEnumerable<DateTime> EachCalendarDay(DateTime startDate, DateTime endDate)
        {
            // Both sides compare only the Date part, so a time of day on endDate does not drop the
            // last day.
            for (var date = startDate.Date; date.Date <= endDate.Date; date = date.AddDays(1)) yield return date;
        }

        /// <summary>
        /// For each day, writes per-bank foreign-currency balances taken from voucher rows dated on
        /// or before that day, labelled as opening balances. With From on day 10 and To on day 12,
        /// the days run from 9 to 11, so each written balance stands one day before a day in the
        /// picked range. Every day runs its own Oracle query and its own set of inserts, so a
        /// failure on one day does not stop the next.
        /// </summary>
        private void BankOpeningBalance_DoWork(object sender, DoWorkEventArgs e)
        {
            // Moves the first day back by one, so the first balance covers everything up to the
            // day before From.
            DateTime startDate = dateTimePicker1.Value.Subtract(TimeSpan.FromDays(1));
            DateTime endDate = dateTimePicker2.Value;
            // The last day is also moved back by one; when From and To are the same day, only the
            // day before it is processed.
            foreach (DateTime day in EachCalendarDay(startDate, endDate.Subtract(TimeSpan.FromDays(1))))
            {
                dsForexter.Clear();
                daForexter = null;
                // Groups voucher rows with status 0 for the one account id, dated up to and
                // including the day, per branch, bank and currency. PKR and blank currencies, the
                // 'Cash On Hand' title and branch '000002' are excluded in HAVING. The outer join
                // on bankdetail keeps vouchers with no bank, whose bank columns are then null. The
                // day is inserted as dd-MMM-yyyy text, which To_Date and the createdate
                // comparisons read under the Oracle session's date settings. Amount is the sum of
                // FCdr minus FCcr.
                cmdForexter.CommandText = "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' as DataPeriod,  '170059' AS ExchangeCompanyCode, ' ' AS BranchName, '26419' AS BranchCode,  To_Date('" + day.ToString("dd-MMM-yyyy") + "') AS TransactionDate,  'Opening' || ' ' || (SELECT bankname || ' ' || currency  FROM bankdetail WHERE bankid = FKBankID) AS StatementName, '1' AS StatementCode,' ' as CurrencyName, vd.FKFCCode AS CurrencyCode, ' ' AS CountryName,  CASE WHEN vd.FKFCCode = 'USD' THEN 'USA' WHEN vd.FKFCCode = 'EUR' THEN 'ETH' END AS CountryCode,  ' ' AS PurposeName,'1320' AS PurposeCode,' ' AS DealTicketID,Sum(vd.FCdr - vd.FCcr) AS Amount,  CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END AS RatePKRPerFCY ,  Case When vd.FKFCCode <> 'USD' THEN CASE WHEN(SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + day.ToString("dd-MMM-yyyy") + "' AND  fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD') = 0 THEN 0 ELSE Nvl(Round(CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END / (SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + day.ToString("dd-MMM-yyyy") + "' AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD'),6),0) END ELSE 1 END AS RateFCYPerUSD,  (Sum(vd.FCdr - vd.FCcr)) * (CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END)  AS AmountInEquivalentPKR,  CASE WHEN vd.FKFCCode = 'USD' THEN Sum(vd.FCdr-vd.FCcr) ELSE(Sum(vd.FCdr - vd.FCcr)) * (Case When vd.FKFCCode <> 'USD' THEN CASE WHEN(SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + day.ToString("dd-MMM-yyyy") + "' AND  fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD') = 0 THEN 0 ELSE Nvl(Round(CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END / (SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + day.ToString("dd-MMM-yyyy") + "' AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD'),6),0) END ELSE 1 END)   END AS AmountInEquivalentUSD,  ' ' AS TransactionTypeName, 'B' AS TransactionTypeCode, ' ' AS CustomerTypeName, 'AD' AS CustomerTypeCode, ' ' AS CustomerNameIfCorporate, ' ' AS CustomerIDIfCorporate,  ' ' AS CustomerIDIfIndividual,  CASE WHEN bd.bankname like '%Bank A L Habib Ltd%' THEN '23'   WHEN bd.bankname like '%Habib Metro%' THEN '64'    WHEN bd.bankname like '%United Bank Ltd%' THEN '86' END AS CustomerID,  ' ' AS CustomerNameIfIndividual,' ' AS CustomerAddressIfIndividual, ' ' AS CustomerBranchNameIfCorporate,  CASE WHEN bd.bankname like '%Bank A L Habib Ltd%' THEN '355'   WHEN bd.bankname like '%Habib Metro%' THEN '245'    WHEN bd.bankname like '%United Bank Ltd%' THEN '103' END AS CustomerBranchCodeIfCorporate,  bd.bankaccountno AS AccountNo, 'Sample Remit Company'  AS AccountTitle, ' ' AS CounterPartyTypeName,  ' ' AS CounterPartyTypeCode,' ' AS CounterPartyID,' ' AS CounterPartyAddress,' ' AS RoutingChannelName,' ' AS RoutingChannelCode,' ' AS SWIFTMessageCode  FROM voucherdetail vd,chartofaccounts coa, branches br,bankdetail bd  WHERE vd.vdate <='" + day.ToString("dd-MMM-yyyy") + "' and vd.fkaccountid = '001001001004001'  AND vd.Status = 0 and coa.accountid = vd.fkaccountid AND br.brcode = vd.fkbrcode  AND bd.bankid(+) = vd.fkbankid  GROUP BY  vd.FKBRCode,vd.FKAccountID,vd.FKBankID,vd.FKFCCode,coa.AccountTitle,br.brcode,bd.bankname,bd.bankaccountno,bd.bankname || '[' || bd.Currency || '][' || bd.BankBranch || ']'  HAVING vd.FKFCCode NOT IN('PKR', ' ')  AND coa.AccountTitle <> 'Cash On Hand' AND vd.fkbrcode <> '000002' ORDER BY  br.brcode,vd.fkaccountid,bd.bankname || '[' || bd.Currency || '][' || bd.BankBranch || ']',vd.fkfccode ";
                // The Oracle query gets up to 1000 seconds per day.
                cmdForexter.CommandTimeout = 1000;
                cmdForexter.Connection = conForexter;
                // A new adapter is made for each day. Fill opens conForexter when it is closed and
                // closes it afterwards.
                daForexter = new OracleDataAdapter(cmdForexter);
                dsForexter = new DataSet();
                // A failed fill shows its message, and the loop goes on with the next day.
                try
                {
                    daForexter.Fill(dsForexter);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    continue;
                }
                // A day with no matching balances inserts nothing and goes on to the next day.
                if (dsForexter.Tables[0].Rows.Count >= 1)
                {
                    foreach (DataRow rw in dsForexter.Tables[0].Rows)
                    {
                        // These rows go to DailyTransactionBank, a different table from the MG
                        // imports, with columns named one for one after the Oracle query's
                        // aliases.
                        cmdSBPReporting.CommandText = "Insert into DailyTransactionBank (DataPeriod,ExchangeCompanyCode,BranchName,BranchCode,TransactionDate,StatementName,StatementCode,CurrencyName,CurrencyCode,CountryName,CountryCode,PurposeName,PurposeCode,DealTicketID,Amount,RatePKRPerFCY,RateFCYPerUSD,AmountInEquivalentPKR,AmountInEquivalentUSD,TransactionTypeName,TransactionTypeCode,CustomerTypeName,CustomerTypeCode,CustomerNameIfCorporate,CustomerIDIfCorporate,CustomerIDIfIndividual,CustomerID,CustomerNameIfIndividual,CustomerAddressIfIndividual,CustomerBranchNameIfCorporate,CustomerBranchCodeIfCorporate,AccountNo,AccountTitle,CounterPartyTypeName,CounterPartyTypeCode,CounterPartyID,CounterPartyAddress,RoutingChannelName,RoutingChannelCode,SWIFTMessageCode)  values (@DataPeriod,@ExchangeCompanyCode,@BranchName,@BranchCode,@TransactionDate,@StatementName,@StatementCode,@CurrencyName,@CurrencyCode,@CountryName,@CountryCode,@PurposeName,@PurposeCode,@DealTicketID,@Amount,@RatePKRPerFCY,@RateFCYPerUSD,@AmountInEquivalentPKR,@AmountInEquivalentUSD,@TransactionTypeName,@TransactionTypeCode,@CustomerTypeName,@CustomerTypeCode,@CustomerNameIfCorporate,@CustomerIDIfCorporate,@CustomerIDIfIndividual,@CustomerID,@CustomerNameIfIndividual,@CustomerAddressIfIndividual,@CustomerBranchNameIfCorporate,@CustomerBranchCodeIfCorporate,@AccountNo,@AccountTitle,@CounterPartyTypeName,@CounterPartyTypeCode,@CounterPartyID,@CounterPartyAddress,@RoutingChannelName,@RoutingChannelCode,@SWIFTMessageCode);";
                        cmdSBPReporting.Parameters.Clear();
                        cmdSBPReporting.Parameters.AddWithValue("@DataPeriod", rw["DataPeriod"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@ExchangeCompanyCode", rw["ExchangeCompanyCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@BranchName", rw["BranchName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@BranchCode", rw["BranchCode"].ToString());
                        // TransactionDate is the Oracle date, passed as the text ToString gives
                        // under the current culture.
                        cmdSBPReporting.Parameters.AddWithValue("@TransactionDate", rw["TransactionDate"].ToString());
                        // Built as 'Opening' plus the bank name and currency from bankdetail;
                        // Oracle's || treats a null as empty, so a voucher row with no bank gives
                        // 'Opening ' followed by a space.
                        cmdSBPReporting.Parameters.AddWithValue("@StatementName", rw["StatementName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@StatementCode", rw["StatementCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CurrencyName", rw["CurrencyName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", rw["CurrencyCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CountryName", rw["CountryName"].ToString());
                        // The query's CASE sets 'USA' for USD and 'ETH' for EUR; any other
                        // currency has no branch, so the value is null and ToString turns it into
                        // an empty string.
                        cmdSBPReporting.Parameters.AddWithValue("@CountryCode", rw["CountryCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@PurposeName", rw["PurposeName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@PurposeCode", rw["PurposeCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@DealTicketID", rw["DealTicketID"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@Amount", Convert.ToDouble(rw["Amount"].ToString()));
                        // Computed as the PKR sum of dr minus cr divided by the currency sum,
                        // rounded to two places: 100 units against 25050 PKR give 250.50. When the
                        // currency sum is 0 the rate is 0, which also keeps the query from
                        // dividing by zero.
                        cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDouble(rw["RatePKRPerFCY"].ToString()));
                        // This is 1 for USD. For another currency it is RatePKRPerFCY divided by
                        // that day's average USD fcrate from status 0 'Customer Dealing' rows,
                        // rounded to six places: 300 over an average of 250 gives 1.2. When that
                        // day has no such rows, nvl makes the average 0 and the rate 0.
                        cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", Convert.ToDouble(rw["RateFCYPerUSD"].ToString()));
                        // Amount times RatePKRPerFCY, so 100 units at 250.50 give 25050.
                        cmdSBPReporting.Parameters.AddWithValue("@AmountInEquivalentPKR", Convert.ToDouble(rw["AmountInEquivalentPKR"].ToString()));
                        // For USD this is Amount itself; for other currencies it is Amount times
                        // RateFCYPerUSD, so it is 0 whenever that rate came out as 0.
                        cmdSBPReporting.Parameters.AddWithValue("@AmountInEquivalentUSD", Convert.ToDouble(rw["AmountInEquivalentUSD"].ToString()));
                        cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeName", rw["TransactionTypeName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeCode", rw["TransactionTypeCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeName", rw["CustomerTypeName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeCode", rw["CustomerTypeCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerNameIfCorporate", rw["CustomerNameIfCorporate"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerIDIfCorporate", rw["CustomerIDIfCorporate"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerIDIfIndividual", rw["CustomerIDIfIndividual"].ToString());
                        // Set by a CASE that matches the bank name with LIKE patterns; a bank that
                        // matches no pattern gives null, which becomes an empty string here.
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerID", rw["CustomerID"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerNameIfIndividual", rw["CustomerNameIfIndividual"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerAddressIfIndividual", rw["CustomerAddressIfIndividual"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerBranchNameIfCorporate", rw["CustomerBranchNameIfCorporate"].ToString());
                        // Set by a second CASE on the same bank name patterns, so an unmatched
                        // bank leaves this empty as well.
                        cmdSBPReporting.Parameters.AddWithValue("@CustomerBranchCodeIfCorporate", rw["CustomerBranchCodeIfCorporate"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@AccountNo", rw["AccountNo"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@AccountTitle", rw["AccountTitle"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CounterPartyTypeName", rw["CounterPartyTypeName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CounterPartyTypeCode", rw["CounterPartyTypeCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CounterPartyID", rw["CounterPartyID"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@CounterPartyAddress", rw["CounterPartyAddress"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@RoutingChannelName", rw["RoutingChannelName"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@RoutingChannelCode", rw["RoutingChannelCode"].ToString());
                        cmdSBPReporting.Parameters.AddWithValue("@SWIFTMessageCode", rw["SWIFTMessageCode"].ToString());
                        // The connection is set on every row because this method sets it nowhere
                        // else; conSBPReporting must already be open for ExecuteNonQuery.
                        cmdSBPReporting.Connection = conSBPReporting;

                        // This timeout stays on the shared command afterwards; the MG handlers set
                        // their own 2000 seconds before they use it.
                        cmdSBPReporting.CommandTimeout = 500;
                        // A failed bank insert shows its message, and the remaining rows and days
                        // still run; nothing is rolled back.
                        try
                        {
                            cmdSBPReporting.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);

                        }
                    }
                    // Clears the last row's parameters once the day's rows are done, so the next
                    // command using this field starts empty.
                    cmdSBPReporting.Parameters.Clear();
                }
            }
        }

        /// <summary>
        /// The busy picture, which disables the buttons while it shows, is hidden in the completion
        /// handler.
        /// </summary>
        private void button15_Click(object sender, EventArgs e)
        {
            // The picture is shown before the worker starts, so it is already visible when DoWork
            // begins on the background thread.
            pictureBox1.Visible = true;
            // RunWorkerAsync returns at once; if this worker were still busy it would throw
            // InvalidOperationException.
            BankOpeningBalance.RunWorkerAsync();
        }

        /// <summary>
        /// Runs after DoWork returns, also when DoWork ended by an exception, which is passed in
        /// e.Error; its message then appears instead of the completion message.
        /// </summary>
        private void BankOpeningBalance_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clears the rows left from the last day processed, so the data set no longer holds
            // them after the import.
            dsForexter.Clear();
            // This handler runs on the UI thread, so the message box and the picture change here
            // are made from that thread and not from the worker.
            MessageBox.Show(e.Error == null ? "FC Data Import Completed !" : e.Error.Message);

            pictureBox1.Visible = false;
        }

        /// <summary>
        /// Same busy-picture pattern as the opening-balance button.
        /// </summary>
        private void button16_Click(object sender, EventArgs e)
        {
            // The closing-balance worker follows the same pattern: it starts right after the busy
            // picture is shown.
            pictureBox1.Visible = true;
            BankClosingBalance.RunWorkerAsync();
        }
    }
}
