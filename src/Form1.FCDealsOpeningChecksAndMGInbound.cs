/*
 * Copies foreign-currency deals from an Oracle source and received money transfers from a SQL
 * Server source into the reporting database's DailyTransaction table, and checks that table's
 * statement 4 opening rows. Each import runs in a BackgroundWorker DoWork handler. It builds a
 * query with dateTimePicker1 and dateTimePicker2 as the range and dateTimePicker3 as the period
 * stamp, fills a DataSet field, then inserts row by row through the shared cmdSBPReporting
 * command. The matching RunWorkerCompleted handler empties that DataSet, reports the result and
 * hides pictureBox1. Two button handlers run on the UI thread: one inserts zero opening rows where
 * none exist, the other lists keys that fail the opening and closing check.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Oracle.DataAccess.Client;

namespace SBPReporting
{
    public partial class Form1 : Form
    {
        #region FC Transactions




        /// <summary>
        /// Runs on the worker thread. Anything it throws outside its try blocks reaches
        /// FCBackGroundWorker_RunWorkerCompleted as e.Error. Customer Dealing rows in the first
        /// SELECT take RateFCYPerUSD from equsd. For other non-USD deals the rate is the deal's PKR
        /// value, divided by that CreateDate's quantity-weighted average USD rate from customer
        /// deals, then divided by the quantity and rounded to 6 places. For example, 100 EUR at 300
        /// is 30000 PKR; with a USD average of 280 that is 107.142857 USD, so the rate is 1.071429.
        /// With no USD customer deals that day the subquery is NULL, and so is the rate.
        /// </summary>
        private void FCBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The second and third SELECTs read the bank and card deals: buys with PurposeCode
            // 2110 and sells with 3520. The first SELECT covers customer, exchange company and
            // I.B.T deals.
            cmdForexter.CommandText = "Select '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "'  AS DatePeriod, DEALINGWITH,  TRANSACTIONTYPE,   (SELECT Vdate FROM vouchermaster WHERE fkbrcode = A.fkbrcode AND vno = A.fkvno AND status = 0)  AS TransDate,  A.FKBRCODE AS BranchCode, A.FCCODE AS CurrencyCode, FCQTY AS TransactionAmount, FCRATE AS RatePKRPerFCY,  " +
                  "case when dealingwith = 'Customer Dealing' then equsd else CASE WHEN A.fccode = 'USD' THEN 1 ELSE Round(((A.FCQTY* A.FCRate) / (select Round(Sum(fc1.fcqty * fc1.FCRate) / Sum(fc1.FCQty), 2) from fctransaction fc1 where fc1.status = 0 and fc1.CreateDate = A.CreateDate AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD') ) / (A.fcqty),6)   End END " +
                  " AS RateFCYPerUSD,  replace(ID_PASSPORTNO, '-', '') AS CustomerCNIC,  " +
                  " CASE WHEN DEALINGWITH = 'Exchange Company OutSide' THEN replace(BANK_EXCCO, '''', '') ELSE replace(CUSTOMERNAME, '''', '') END as CUSTOMERNAME,  replace(ADDRESS, '''', '') as ADDRESS, " +
                  "  replace(BANK_EXCCO, '''', '') AS CorporateCustomerName, replace(BANK_EXCCO_LOCATION, '''', '') AS CorporateBranchName,   " +
                  "CONTRABRANCH as CounterPartyCode,   '4' as StatementCode,   CASE WHEN  DEALINGWITH = 'Exchange Company OutSide' THEN '3530'"
                  + " WHEN DEALINGWITH IN('Exchange Company A', 'Exchange Company B') and TRANSACTIONTYPE = 'Buy' THEN '2510' " +
                  " WHEN DEALINGWITH IN('Exchange Company A', 'Exchange Company B') and TRANSACTIONTYPE = 'Sell' THEN '3510' " +
                  " WHEN DEALINGWITH IN('I.B.T') and TRANSACTIONTYPE = 'Buy' THEN '2550'" +
                  " WHEN DEALINGWITH IN('I.B.T') and TRANSACTIONTYPE = 'Sell' THEN '3550'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' AND customerpurpose = 'Holding' THEN '2411'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' " +
                  " AND customerpurpose = 'Travelling' AND residence = 'Residence' THEN '2350'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' " +
                  " AND customerpurpose = 'Travelling' AND residence = 'Non-Residence' THEN '2250'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' " +
                  " AND customerpurpose = 'Religious Travelling' AND residence = 'Residence' THEN '2310'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' " +
                  " AND customerpurpose = 'Religious Travelling' AND residence = 'Non-Residence' THEN '2210'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' " +
                  " AND customerpurpose = 'Education' THEN '2470'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' " +
                  " AND customerpurpose = 'Family Support' THEN '2411'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Buy' " +
                  " AND customerpurpose = 'Deposit to FC Bank Account' THEN '2410'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Deposit to FC Bank Account' THEN '3410'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Holding' THEN '3420'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Education' THEN '3230'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Family Support' THEN '3420'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Travelling' AND residence = 'Residence' THEN '3250'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Travelling' AND residence = 'Non-Residence' THEN '3350'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Religious Travelling' AND residence = 'Residence' THEN '3210'" +
                  " WHEN DEALINGWITH = 'Customer Dealing' and TRANSACTIONTYPE = 'Sell' " +
                  " AND customerpurpose = 'Religious Travelling' AND residence = 'Non-Residence' THEN '3310'" +
                  " ELSE '0' END as PurposeCode,   CASE WHEN  DEALINGWITH = 'Exchange Company OutSide' THEN 'JIA'" +
                  " WHEN DEALINGWITH IN('Exchange Company A', 'Exchange Company B', 'Customer Dealing', 'I.B.T') THEN 'C'" +
                  " ELSE '0' END as TransactionTypeCode,  CASE WHEN DEALINGWITH = 'Exchange Company OutSide' " +
                  " THEN 'FE'  WHEN DEALINGWITH = 'Exchange Company A' THEN 'ECA'  WHEN DEALINGWITH = 'Exchange Company B' THEN 'ECB'" +
                  "  WHEN DEALINGWITH = 'Customer Dealing' THEN 'IND'  WHEN DEALINGWITH = 'I.B.T' THEN 'ECA'" +
                  " ELSE '0' END as CustomerTypeCode,   '' as DealTicketId,  ' ' as RoutingChannel " +
                  " from FCTransaction A   INNER JOIN vouchermaster vm on   vm.fkbrcode = A.fkbrcode AND vm.vno = A.fkvno " +
                  " where dealingwith IN('Exchange Company A', 'Exchange Company B', 'Exchange Company OutSide', 'Customer Dealing', 'I.B.T') " +
                  " and A.status = 0 " +
                  " and vm.vdate Between '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" + dateTimePicker2.Value.ToString("dd-MMM-yyyy") + "'" +




              " UNION ALL " +
              "Select '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "'  AS DatePeriod, DEALINGWITH, TRANSACTIONTYPE,  (SELECT Vdate FROM vouchermaster WHERE fkbrcode = A.fkbrcode AND vno = A.fkvno AND status = 0)  AS TransDate,  A.FKBRCODE AS BranchCode, A.FCCODE AS CurrencyCode, FCQTY AS TransactionAmount, FCRATE AS RatePKRPerFCY,  CASE WHEN A.fccode = 'USD' THEN 1 ELSE Round(((A.FCQTY* A.FCRate) / (select Round(Sum(fc1.fcqty * fc1.FCRate) / Sum(fc1.FCQty), 2) from fctransaction fc1 where fc1.status = 0 and fc1.CreateDate = A.CreateDate AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD') ) / (A.fcqty),6)  " +
                  " End AS RateFCYPerUSD,   CASE WHEN replace(BANK_EXCCO, '''', '') = 'Habib Metro Ltd' THEN '64'  " +
                  " WHEN replace(BANK_EXCCO,'''','') = 'Allied Bank Ltd' THEN '14'  WHEN replace(BANK_EXCCO,'''','') = 'Faysal Bank Ltd' THEN '60'  WHEN replace(BANK_EXCCO,'''','') = 'United Bank Ltd' THEN '86'  WHEN replace(BANK_EXCCO,'''','') = 'Al Baraka Bank (Pakistan)Limited' THEN '69'  WHEN replace(BANK_EXCCO,'''','') = 'Askari Bank Ltd' THEN '17'  WHEN replace(BANK_EXCCO,'''','') = 'Meezan Bank Ltd' THEN '67'  WHEN replace(BANK_EXCCO,'''','') = 'Bank AlFalah Ltd' THEN '53'  WHEN replace(BANK_EXCCO,'''','') = 'Silk Bank Ltd' THEN '66'  WHEN replace(BANK_EXCCO,'''','') = 'Burj Bank Ltd' THEN '89'  WHEN replace(BANK_EXCCO,'''','') = 'Bank A L Habib Ltd' THEN '23'  WHEN replace(BANK_EXCCO,'''','') = 'M C B Bank Ltd' THEN '62'  ELSE '0'  END AS CustomerCNIC,  '' as CUSTOMERNAME,  '' as ADDRESS,   replace(BANK_EXCCO, '''', '') AS CorporateCustomerName,  CASE WHEN replace(BANK_EXCCO,'''','') = 'Habib Metro Ltd' THEN '245' 	WHEN replace(BANK_EXCCO,'''','') = 'Allied Bank Ltd' THEN '138'  WHEN replace(BANK_EXCCO,'''','') = 'Faysal Bank Ltd' THEN '83'  WHEN replace(BANK_EXCCO,'''','') = 'United Bank Ltd' THEN '103'  WHEN replace(BANK_EXCCO,'''','') = 'Al Baraka Bank (Pakistan)Limited' THEN '27'  WHEN replace(BANK_EXCCO,'''','') = 'Askari Bank Ltd' THEN '678'  WHEN replace(BANK_EXCCO,'''','') = 'Meezan Bank Ltd' THEN '735'  WHEN replace(BANK_EXCCO,'''','') = 'Bank AlFalah Ltd' THEN '620'  WHEN replace(BANK_EXCCO,'''','') = 'Silk Bank Ltd' THEN '768'  WHEN replace(BANK_EXCCO,'''','') = 'Burj Bank Ltd' THEN '10'  WHEN replace(BANK_EXCCO,'''','') = 'Bank A L Habib Ltd' THEN '355'  WHEN replace(BANK_EXCCO,'''','') = 'M C B Bank Ltd' THEN '56'  ELSE '0' END AS CorporateBranchName,  CONTRABRANCH as CounterPartyCode,  '4' as StatementCode,  '2110' as PurposeCode,  'B' as TransactionTypeCode,  'AD' as CustomerTypeCode, " +
              " CASE WHEN fcinbankcode = '6' THEN '6' WHEN fcinbankcode = '80' THEN '80' WHEN fcinbankcode = '38' THEN '38' WHEN fcinbankcode = '81' THEN '81'  ELSE '0' END as DealTicketId, ' ' as RoutingChannel  from FCTransaction A   INNER JOIN vouchermaster vm on   vm.fkbrcode = A.fkbrcode AND vm.vno = A.fkvno  where dealingwith IN('Bank Dealing', 'Credit Cards', 'Debit Cards', 'InterBank CDC', 'Travel Services Fee','Disposal Of FCY','Haji Pilgrims')  and A.status = 0 and TRANSACTIONTYPE = 'Buy'" +
              " and vm.vdate Between '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" + dateTimePicker2.Value.ToString("dd-MMM-yyyy") + "'" +




              " UNION ALL " +
              "Select '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "'  AS DatePeriod, DEALINGWITH, TRANSACTIONTYPE,  (SELECT Vdate FROM vouchermaster WHERE fkbrcode = A.fkbrcode AND vno = A.fkvno AND status = 0)  AS TransDate,  A.FKBRCODE AS BranchCode, A.FCCODE AS CurrencyCode, FCQTY AS TransactionAmount, FCRATE AS RatePKRPerFCY,  CASE WHEN A.fccode = 'USD' THEN 1 ELSE Round(((A.FCQTY* A.FCRate) / (select Round(Sum(fc1.fcqty * fc1.FCRate) / Sum(fc1.FCQty), 2) from fctransaction fc1 where fc1.status = 0 and fc1.CreateDate = A.CreateDate AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD') ) / (A.fcqty),6)  " +
                  " End AS RateFCYPerUSD,   CASE WHEN replace(BANK_EXCCO, '''', '') = 'Habib Metro Ltd' THEN '64'  " +
                  " WHEN replace(BANK_EXCCO,'''','') = 'Allied Bank Ltd' THEN '14'  WHEN replace(BANK_EXCCO,'''','') = 'Faysal Bank Ltd' THEN '60'  WHEN replace(BANK_EXCCO,'''','') = 'United Bank Ltd' THEN '86'  WHEN replace(BANK_EXCCO,'''','') = 'Al Baraka Bank (Pakistan)Limited' THEN '69'  WHEN replace(BANK_EXCCO,'''','') = 'Askari Bank Ltd' THEN '17'  WHEN replace(BANK_EXCCO,'''','') = 'Meezan Bank Ltd' THEN '67'  WHEN replace(BANK_EXCCO,'''','') = 'Bank AlFalah Ltd' THEN '53'  WHEN replace(BANK_EXCCO,'''','') = 'Silk Bank Ltd' THEN '66'  WHEN replace(BANK_EXCCO,'''','') = 'Burj Bank Ltd' THEN '89'  WHEN replace(BANK_EXCCO,'''','') = 'Bank A L Habib Ltd' THEN '23'  WHEN replace(BANK_EXCCO,'''','') = 'M C B Bank Ltd' THEN '62'  ELSE '0'  END AS CustomerCNIC,  '' as CUSTOMERNAME,  '' as ADDRESS,  replace(BANK_EXCCO, '''', '') AS CorporateCustomerName,  CASE WHEN replace(BANK_EXCCO,'''','') = 'Habib Metro Ltd' THEN '245' 	WHEN replace(BANK_EXCCO,'''','') = 'Allied Bank Ltd' THEN '138'  WHEN replace(BANK_EXCCO,'''','') = 'Faysal Bank Ltd' THEN '83'  WHEN replace(BANK_EXCCO,'''','') = 'United Bank Ltd' THEN '103'  WHEN replace(BANK_EXCCO,'''','') = 'Al Baraka Bank (Pakistan)Limited' THEN '27'  WHEN replace(BANK_EXCCO,'''','') = 'Askari Bank Ltd' THEN '678'  WHEN replace(BANK_EXCCO,'''','') = 'Meezan Bank Ltd' THEN '735'  WHEN replace(BANK_EXCCO,'''','') = 'Bank AlFalah Ltd' THEN '620'  WHEN replace(BANK_EXCCO,'''','') = 'Silk Bank Ltd' THEN '768'  WHEN replace(BANK_EXCCO,'''','') = 'Burj Bank Ltd' THEN '10'  WHEN replace(BANK_EXCCO,'''','') = 'Bank A L Habib Ltd' THEN '355'  WHEN replace(BANK_EXCCO,'''','') = 'M C B Bank Ltd' THEN '56'  ELSE '0' END AS CorporateBranchName,  CONTRABRANCH as CounterPartyCode,  '4' as StatementCode,  '3520' as PurposeCode,  'B' as TransactionTypeCode, 'AD' as CustomerTypeCode, " +
              " CASE WHEN fcinbankcode = '6' THEN '6' WHEN fcinbankcode = '80' THEN '80' WHEN fcinbankcode = '38' THEN '38' WHEN fcinbankcode = '81' THEN '81'  ELSE '0' END as DealTicketId,  ' ' as RoutingChannel  from FCTransaction A   INNER JOIN vouchermaster vm on   vm.fkbrcode = A.fkbrcode AND vm.vno = A.fkvno  where dealingwith IN('Bank Dealing', 'Credit Cards', 'Debit Cards', 'InterBank CDC', 'Travel Services Fee','Disposal Of FCY','Haji Pilgrims')  and TRANSACTIONTYPE = 'Sell' and " +
              " A.status = 0 and vm.vdate Between '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" + dateTimePicker2.Value.ToString("dd-MMM-yyyy") + "'";



            // In the first SELECT, the customer PurposeCode comes from TRANSACTIONTYPE,
            // customerpurpose and residence. A Customer Dealing Buy for Travelling by a Residence
            // gives 2350, and any combination not listed gives '0'. Dashes are removed from
            // ID_PASSPORTNO and single quotes from names. In the bank and card parts, CustomerCNIC
            // and CorporateBranchName come from fixed lookups on BANK_EXCCO, with '0' for names
            // not listed. DealTicketId keeps fcinbankcode only for the four listed values. The
            // timeout is in seconds.
            cmdForexter.CommandTimeout = 1000;
            cmdForexter.Connection = conForexter;
            // A new adapter and DataSet are made on each run and kept in form fields;
            // FCBackGroundWorker_RunWorkerCompleted clears dsForexter afterwards. The voucher
            // range goes to Oracle as dd-MMM-yyyy text, while DatePeriod is MM/dd/yyyy text and is
            // stored as that string.
            daForexter = new OracleDataAdapter(cmdForexter);
            dsForexter = new DataSet();
            try
            {
                // Fill opens conForexter itself if it is closed and returns it to its prior state,
                // so no explicit Open is needed here.
                daForexter.Fill(dsForexter);
            }
            catch (Exception exc)
            {
                // The error is only shown, and execution goes on. If Fill failed before creating a
                // table, Tables[0] below throws, which ends DoWork and reaches the completed
                // handler as e.Error.
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }




            // With no rows nothing is inserted and DoWork ends without an error, so the completion
            // message still says the import completed.
            if (dsForexter.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsForexter.Tables[0].Rows)
                {
                    // The same command object serves every row, so its parameters are cleared
                    // first; otherwise AddWithValue would add a second set of the same names and
                    // the insert would fail.
                    cmdSBPReporting.Parameters.Clear();
                    // SwiftCode is not in this column list, unlike the money-transfer insert
                    // further down.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode," +
                    "CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address," +
                    "CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode," +
                    "CustomerTypeCode,DealTicketId,RoutingChannel) values " +
                    "(@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount," +
                    "@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName," +
                    "@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel)";
                    // DatePeriod is the MM/dd/yyyy text the query built from dateTimePicker3, so
                    // every row of one run carries the same value.
                    cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", dr["DatePeriod"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealingWith", dr["DealingWith"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionType", dr["TRANSACTIONTYPE"].ToString());
                    // TransDate is sent as the DateTime's text in the current culture and left to
                    // SQL Server to convert; a NULL voucher date becomes an empty string.
                    cmdSBPReporting.Parameters.AddWithValue("@TransDate", dr["TransDate"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@BranchCode", dr["BranchCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", dr["CurrencyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Convert.ToDouble(dr["TransactionAmount"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDouble(dr["RatePKRPerFCY"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", ToDoubleOrZero(dr["RateFCYPerUSD"]));
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerCNIC", dr["CustomerCNIC"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerName", dr["CustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@Address", dr["Address"].ToString());
                    // Only CorporateCustomerName is trimmed; the other text values are stored as
                    // read.
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateCustomerName", dr["CorporateCustomerName"].ToString().Trim());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateBranchName", dr["CorporateBranchName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CounterPartyCode", dr["CounterPartyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@StatementCode", dr["StatementCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@PurposeCode", dr["PurposeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeCode", dr["TransactionTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeCode", dr["CustomerTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealTicketId", dr["DealTicketId"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@RoutingChannel", dr["RoutingChannel"].ToString());




                    // ExecuteNonQuery does not open a connection, so conSBPReporting must already
                    // be open when this worker runs. It is shared with the button handlers and the
                    // transfer import.
                    cmdSBPReporting.Connection = conSBPReporting;
                    cmdSBPReporting.CommandTimeout = 500;
                    try
                    {
                        // A failed insert shows its message and the loop goes on with the next
                        // row. Rows already inserted stay, since nothing here groups them in a
                        // transaction.
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception exc)
                    {
                        System.Windows.Forms.MessageBox.Show(exc.Message);
                    }
                }
                // Leaves the shared command without parameters for whichever handler uses it next.
                cmdSBPReporting.Parameters.Clear();
            }
        }






        /// <summary>
        /// This handler runs on the UI thread. When DoWork threw, it shows e.Error's message instead
        /// of the completion message.
        /// </summary>
        private void FCBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Empties the rows of the DataSet the worker filled; the object itself stays in
            // dsForexter.
            dsForexter.Clear();
            System.Windows.Forms.MessageBox.Show(e.Error == null ? "FC Data Import Completed !" : e.Error.Message);

            // Hidden on success and on error alike.
            pictureBox1.Visible = false;
        }


        #endregion



        #region Opening Closing Null

        /// <summary>
        /// Runs synchronously on the UI thread, so the form does not respond until the query and
        /// all inserts finish. The scalar subqueries allow at most one 1420 and one 8420 row per
        /// key; a second one makes SQL Server reject the whole query. Running this again inserts
        /// nothing for keys it already filled, because they then have a 1420 row. The range is
        /// passed as MM/dd/yyyy text for comparison with transdate.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            // This returns one row per branch, currency and date of the range's statement 4
            // transactions that have no purpose 1420 row, so each such key gets one zero opening
            // below however many transactions it has.
            cmdSBPReporting.CommandText = "select distinct branchcode,statementcode,currencycode,transdate,opening,closing from (" +
                " select branchcode, statementcode, currencycode, transdate, " +
                 " (select transactionamount from dailytransaction where purposecode = 1420 and currencycode = A.currencycode and statementcode = a.statementcode and branchcode = a.branchcode and transdate = a.transdate ) as Opening" +
                 " ,   (select transactionamount from dailytransaction where purposecode = 8420 and currencycode = A.currencycode and statementcode = a.statementcode and transdate = a.transdate and branchcode = a.branchcode) as closing" +
                 " from dailytransaction A" +
                 " where A.transdate between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and A.statementcode = 4) B" +
                 " where B.opening is null";



            // Timeout in seconds, set on the shared command before it is bound to a new adapter.
            cmdSBPReporting.CommandTimeout = 5000;
            cmdSBPReporting.Connection = conSBPReporting;
            daSBPReporting = new SqlDataAdapter(cmdSBPReporting);
            dsSBPReporting = new DataSet();
            // Fill is not wrapped in a try, so a query error propagates out of the click handler
            // before any insert.
            daSBPReporting.Fill(dsSBPReporting, "OpeningClosingNull");

            if (dsSBPReporting.Tables["OpeningClosingNull"].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsSBPReporting.Tables["OpeningClosingNull"].Rows)
                {
                    // The inserts use cmdSBPReporting2 while cmdSBPReporting stays bound to
                    // daSBPReporting. Its parameters are cleared per row because the same names
                    // are added again for every key.
                    cmdSBPReporting2.Parameters.Clear();
                    // Only the date, branch and currency vary. Every other column is a literal,
                    // giving a zero-amount statement 4, purpose 1420, type C row named 'Opening FC
                    // On Hand' with an empty SwiftCode.
                    cmdSBPReporting2.CommandText = "insert into dailytransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode," +
                    "CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address," +
                    "CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode," +
                    "CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) values " +
                    "(@DatePeriod,'Opening FC On Hand','',@TransDate," +
                    "@BranchCode,@CurrencyCode,0,0,0,'','','',"
                    + "'','','','4','1420','C','','','','')";
                    // DatePeriod here is dateTimePicker3's full DateTime text in the current
                    // culture, not the MM/dd/yyyy form the imports write. These rows can therefore
                    // carry a different DatePeriod string than the imported rows of the same
                    // period.
                    cmdSBPReporting2.Parameters.AddWithValue("@DatePeriod", dateTimePicker3.Value.ToString());
                    // The values come straight from the query row, so the new opening matches that
                    // key's transdate, branch and currency exactly.
                    cmdSBPReporting2.Parameters.AddWithValue("@TransDate", dr["TransDate"].ToString());
                    cmdSBPReporting2.Parameters.AddWithValue("@BranchCode", dr["BranchCode"].ToString());
                    cmdSBPReporting2.Parameters.AddWithValue("@CurrencyCode", dr["CurrencyCode"].ToString());



                    cmdSBPReporting2.Connection = conSBPReporting;
                    cmdSBPReporting2.CommandTimeout = 500;
                    try
                    {
                        // A failed insert is shown and the next key is tried, leaving earlier
                        // openings in place.
                        cmdSBPReporting2.ExecuteNonQuery();
                    }
                    catch (Exception exc)
                    {
                        System.Windows.Forms.MessageBox.Show(exc.Message);
                    }
                }
                cmdSBPReporting2.Parameters.Clear();
            }
            // Shown after the loop even when no key needed an opening or some inserts failed.
            System.Windows.Forms.MessageBox.Show("Opening Balance Null Value Updated");
        }

        #endregion






        #region Check Opening Closing

        /// <summary>
        /// Only reads DailyTransaction; nothing is inserted here. Unlike the query in
        /// button4_Click, DatePeriod is part of the DISTINCT list, so a key whose rows carry two
        /// DatePeriod strings is listed once for each. The same limit of one 1420 and one 8420 row
        /// per key applies. For example, a key with opening 500 and closing -20 is listed, while
        /// one with opening 500 and closing 0 is not.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            // A key is flagged when it has no opening or its closing is below zero. A missing
            // closing is not flagged, because NULL < 0 is not true. Each flagged key is listed
            // once, however many transactions it has, so posting gives it one zero opening.
            cmdSBPReporting.CommandText = "select distinct DatePeriod,branchcode,statementcode,currencycode,transdate,opening,closing " +
                    " from ( " +
                    "  select DatePeriod, branchcode, statementcode, currencycode, transdate, " +
                    "  (select transactionamount from dailytransaction where purposecode = 1420 and currencycode = A.currencycode and statementcode = a.statementcode and branchcode = a.branchcode and transdate = a.transdate) as Opening" +
                    "  ,    (select transactionamount from dailytransaction where purposecode = 8420 and currencycode = A.currencycode and statementcode = a.statementcode and transdate = a.transdate and branchcode = a.branchcode) as closing" +
                    "  from dailytransaction A" +
                    "  where A.transdate between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and statementcode = 4 " +
                    " ) " +
                    " B where B.Opening is null or B.Closing < 0";

            // Timeout in seconds for the shared command.
            cmdSBPReporting.CommandTimeout = 5000;
            cmdSBPReporting.Connection = conSBPReporting;
            daSBPReporting = new SqlDataAdapter(cmdSBPReporting);
            dsSBPReporting = new DataSet();
            // Fill is not in a try; an error leaves the handler with no dialog and no message from
            // here.
            daSBPReporting.Fill(dsSBPReporting, "DailyOpeningClosing");

            if (dsSBPReporting.Tables["DailyOpeningClosing"].Rows.Count >= 1)
            {
                // The flagged rows go to FrmOpeningClosing as a DataTable, and ShowDialog blocks
                // this handler until that form closes.
                FrmOpeningClosing fc = new FrmOpeningClosing(dsSBPReporting.Tables["DailyOpeningClosing"]);
                fc.ShowDialog();
            }
            else
            {
                // Shown when no key in the range has a missing opening or a negative closing.
                System.Windows.Forms.MessageBox.Show("All Transactions Are Valiated!");
            }
        }
        #endregion










        #region MG Transaction
        /// <summary>
        /// Each of the four MG completion handlers empties the shared dsMG, shows either its own
        /// completion text or e.Error's message, and hides pictureBox1. They differ only in the
        /// message wording, and an exception thrown in the matching DoWork arrives here as e.Error.
        /// </summary>
        private void MGIBBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dsMG.Clear();
            System.Windows.Forms.MessageBox.Show(e.Error == null ? "MG IB Data Import Completed !" : e.Error.Message);

            pictureBox1.Visible = false;
        }

        /// <summary>
        /// The inbound commission counterpart of the handler above.
        /// </summary>
        private void MGIBCommBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dsMG.Clear();
            System.Windows.Forms.MessageBox.Show(e.Error == null ? "MG IB Comm Data Import Completed !" : e.Error.Message);

            pictureBox1.Visible = false;
        }

        /// <summary>
        /// The outbound counterpart; it clears the same shared dsMG.
        /// </summary>
        private void MGOBBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dsMG.Clear();
            System.Windows.Forms.MessageBox.Show(e.Error == null ? "MG OB Data Import Completed !" : e.Error.Message);
            pictureBox1.Visible = false;
        }

        /// <summary>
        /// The outbound commission counterpart; it clears the same shared dsMG.
        /// </summary>
        private void MGOBCommBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dsMG.Clear();
            System.Windows.Forms.MessageBox.Show(e.Error == null ? "MG OB Comm Data Import Completed !" : e.Error.Message);

            pictureBox1.Visible = false;
        }


        /// <summary>
        /// Imports received transfers (TransType REC) whose OrigCountry is not PAK, read from Trans
        /// joined to CustomerData through conMG. They are stored as statement 1, purpose 9999
        /// 'InBond MG' rows in PKR, and the USD roll-up rows are added after them. Only the inserts
        /// are guarded by try blocks; an exception elsewhere ends DoWork and reaches
        /// MGIBBackgroundWorker_RunWorkerCompleted as e.Error.
        /// </summary>
        private void MGIBBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Converting activitydate to style 101 text and back drops its time, so a transfer at
            // any hour of the range's last day is included. BRANCHCODE is looked up in
            // branch_mapping by LegancyId; it is NULL when no mapping exists and is then stored as
            // empty text. Amounts are negated: a 50000 PKR, 180 USD receipt gives
            // TransactionAmount -50000 and RateFCYPerUSD -180, while RatePKRPerFCY is the constant
            // 1.
            cmdMG.CommandText = "SELECT '" + dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' AS DatePeriod," +
                "   'InBond MG' as DEALINGWITH, 'Sell' as TRANSACTIONTYPE, Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) As TRANSDATE, " +
                " (select ReportingBranch from branch_mapping where A.LegancyId = branch_mapping.LegacyId) as BRANCHCODE, " +
                "   'PKR' as CURRENCYCODE,  PrincipalPKR * -1 as TRANSACTIONAMOUNT,   '1' as RATEPKRPERFCY,  PrincipalUSD * -1 as RATEFCYPERUSD, ReceiverID as CUSTOMERCNIC, " +
                " ReceiverName as CUSTOMERNAME,  ReceiverAddress as ADDRESS,  A.ReferenceNo as CORPORATECUSTOMERNAME, ' ' as CORPORATEBRANCHNAME,  ' ' as CounterPartyCode,  " +
                " '1' as StatementCode,  '9999' as PurposeCode,  'M' as TransactionTypeCode,  'IND' as CustomerTypeCode,  'Home Remittance' as DealTicketId,  " +
                " 'MG' as RoutingChannel, OrigCountry as SwiftCode " +
                " FROM Trans A INNER JOIN CustomerData ON A.TransId = CustomerData.ActivitySno  " +
                "  where Convert(datetime,CONVERT(VARCHAR(10),activitydate,101)) between '" + dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' and TransType in ('REC') and OrigCountry not in ('PAK')";



            // Timeout in seconds. Fill is unguarded and opens conMG itself if it is closed.
            cmdMG.CommandTimeout = 5000;
            cmdMG.Connection = conMG;
            daMG = new SqlDataAdapter(cmdMG);
            dsMG = new DataSet();
            daMG.Fill(dsMG);

            cmdSBPReporting2.Connection = conSBPReporting;
            // Unlike the FC import, the connection and timeout are set once before the loop rather
            // than per row. ExecuteNonQuery still needs conSBPReporting open.
            cmdSBPReporting.Connection = conSBPReporting;
            cmdSBPReporting.CommandTimeout = 2000;



            // With no received transfers in the range, the roll-up is skipped as well.
            if (dsMG.Tables[0].Rows.Count >= 1)
            {
                foreach (DataRow dr in dsMG.Tables[0].Rows)
                {
                    // Cleared per row because the same command and parameter names are reused for
                    // every insert.
                    cmdSBPReporting.Parameters.Clear();
                    // This column list includes SwiftCode, which receives OrigCountry from the
                    // query.
                    cmdSBPReporting.CommandText = "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode," +
                    "CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address," +
                    "CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode," +
                    "CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) values " +
                    "(@DatePeriod,@DealingWith,@TransactionType,@TransDate,@BranchCode,@CurrencyCode,@TransactionAmount," +
                    "@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address,@CorporateCustomerName,@CorporateBranchName," +
                    "@CounterPartyCode,@StatementCode,@PurposeCode,@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel,@SwiftCode)";
                    cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", dr["DatePeriod"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealingWith", dr["DealingWith"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionType", dr["TRANSACTIONTYPE"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransDate", dr["TransDate"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@BranchCode", dr["BranchCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", dr["CurrencyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount", Convert.ToDouble(dr["TransactionAmount"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY", Convert.ToDouble(dr["RatePKRPerFCY"].ToString()));
                    cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD", Convert.ToDouble(dr["RateFCYPerUSD"].ToString()));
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
                    cmdSBPReporting.Parameters.AddWithValue("@SwiftCode", dr["SwiftCode"].ToString());
                    try
                    {
                        // A failed insert is shown and the loop continues; rows already inserted
                        // remain and feed the roll-up.
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception exc)
                    {
                        System.Windows.Forms.MessageBox.Show(exc.Message);
                    }
                }
                // The detail parameters are replaced by the two range parameters the roll-up uses,
                // in the same MM/dd/yyyy form as the detail query's range.
                cmdSBPReporting.Parameters.Clear();
                cmdSBPReporting.Parameters.AddWithValue("@FromDate", dateTimePicker1.Value.ToString("MM/dd/yyyy"));
                cmdSBPReporting.Parameters.AddWithValue("@ToDate", dateTimePicker2.Value.ToString("MM/dd/yyyy"));



                // The inbound PurposeCode 9999 rows of the picked range are rolled up, so rows of
                // other days and the other imports' 9999 rows stay out. Each TransDate, BranchCode
                // and DatePeriod gets one statement 2, purpose 2110 USD row. Summary rows carry
                // 2110, so they never feed a later roll-up.
                cmdSBPReporting.CommandText = "INSERT INTO [SBPReporting].[dbo].[DailyTransaction] (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel,SwiftCode) " +
                    "select dateperiod, 'InBond MG Trans BF To HO' as dealingwith, 'Sell' as TransactionType, TransDate, BranchCode, 'USD' as CurrencyCode, sum(RateFCYPerUSD) as TransactionAmount, sum(RatePKRPerFCY) as RatePKRPerFCY, sum(RateFCYPerUSD) as RateFCYPerUSD, '' as CustomerCNIC, '' as CustomerName, '' as Address, '' as CorporateCustomerName, '' as CorporateBranchName, " +
                    "'' as CounterPartyCode, '2' as StatementCode, '2110' as PurposeCode, 'M' as TransactionType, '' as CustomerTypeCode, '' as DealTicketID, 'MG' as RoutingChannel, 'USA' as SwiftCode from dailytransaction where purposecode = 9999 and dealingwith = 'InBond MG' and TransDate between @FromDate and @ToDate " +
                    "group by TransDate,BranchCode,dateperiod ";
                // RatePKRPerFCY in each summary row is a sum of the constant 1s, so it equals the
                // number of receipts grouped. For example, receipts of -100 and -250 USD at one
                // branch on one day give TransactionAmount and RateFCYPerUSD of -350 and
                // RatePKRPerFCY of 2. Values go in by position, so the second 'TransactionType'
                // alias still lands in TransactionTypeCode as 'M'.
                try
                {
                    // Re-running for a range already imported adds the detail rows again. This sum
                    // then counts both copies, and a second summary row is added for each group.
                    cmdSBPReporting.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    // The error is shown, and the detail rows inserted by this run stay in the
                    // table.
                    System.Windows.Forms.MessageBox.Show(exc.Message);
                }
            }
        }
        #endregion
    }
}
