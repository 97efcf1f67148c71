/*
 * Fills a SQL Server reporting table with daily foreign-currency bank closing balances read from
 * an Oracle ledger, checks the daily currency position rows already in the reporting table,
 * repairs them, and starts background imports. The bank import runs on a BackgroundWorker. It
 * issues one grouped Oracle query per day and inserts each returned row with parameters. Its
 * completion handler clears the shared dataset and hides the busy image. The check button lists
 * groups whose closing is off from opening plus purchases minus sales, and the currency button
 * deletes zero rows, recomputes USD cross rates, drops offsetting opening and closing pairs and
 * maps currency codes to reporting codes. All of them share the form's commands, adapters,
 * datasets and two connections, so each method sets CommandText, parameters and connection again
 * before use.
 */
namespace SBPReporting
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;
    using Oracle.DataAccess;
    using Oracle.DataAccess.Client;
    using System.Data.SqlClient;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs on the worker thread and walks the picked date range one calendar day at a time,
        /// copying each day's rows from the Oracle ledger into DailyTransactionBank.
        /// </summary>
        private void BankClosingBalance_DoWork(object sender, DoWorkEventArgs e)
        {
            // The range starts the day after the first picked date, and the end passed on is one
            // day past the second: with pickers on 1 March and 5 March, FromDate is 2 March and
            // the end argument is 6 March.
            DateTime FromDate = this.dateTimePicker1.Value.AddDays(1.0);
            DateTime ToDate = this.dateTimePicker2.Value;
            // Each day's query sums every posted voucher dated up to and including that day on one
            // fixed account. Each row is therefore the running closing balance of one bank and
            // currency, not that day's movement. HAVING drops PKR and blank currencies, the
            // account titled Cash On Hand and branch 000002.
            foreach (DateTime Date in EachCalendarDay(FromDate, ToDate.AddDays(1.0)))
            {
                // The dataset and adapter are reset each day so rows from the previous day can't
                // be read again as part of this day.
                this.dsForexter.Clear();
                this.daForexter = null;
                // RatePKRPerFCY is the PKR total over the foreign total, rounded to 2, or 0 when
                // the foreign total is 0: PKR 2,850,000 over 10,000 gives 285.00. For non-USD
                // rows, RateFCYPerUSD divides that by the day's average USD customer-dealing rate,
                // rounded to 6, so 285 / 280 gives 1.017857. It is 0 when the day has no such USD
                // deals and 1 for USD. AmountInEquivalentPKR is the foreign total times
                // RatePKRPerFCY, 10,000 x 285 = 2,850,000, and AmountInEquivalentUSD is the
                // foreign total for USD, otherwise that total times RateFCYPerUSD.
                this.cmdForexter.CommandText = "SELECT '" + this.dateTimePicker3.Value.ToString("MM/dd/yyyy") + "' as DataPeriod,  '170059' AS ExchangeCompanyCode, ' ' AS BranchName, '26419' AS BranchCode,  To_Date('" + Date.ToString("dd-MMM-yyyy") + "') AS TransactionDate,  'Closing' || ' ' || (SELECT bankname || ' ' || currency  FROM bankdetail WHERE bankid = FKBankID) AS StatementName, '1' AS StatementCode,' ' as CurrencyName, vd.FKFCCode AS CurrencyCode, ' ' AS CountryName,  CASE WHEN vd.FKFCCode = 'USD' THEN 'USA' WHEN vd.FKFCCode = 'EUR' THEN 'ETH' END AS CountryCode,  ' ' AS PurposeName,'8320' AS PurposeCode,' ' AS DealTicketID,Sum(vd.FCdr - vd.FCcr) AS Amount,  CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END AS RatePKRPerFCY ,  Case When vd.FKFCCode <> 'USD' THEN CASE WHEN(SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + Date.ToString("dd-MMM-yyyy") + "' AND  fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD') = 0 THEN 0 ELSE Nvl(Round(CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END / (SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + Date.ToString("dd-MMM-yyyy") + "' AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD'),6),0) END ELSE 1 END AS RateFCYPerUSD,  (Sum(vd.FCdr - vd.FCcr)) * (CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END)  AS AmountInEquivalentPKR,  CASE WHEN vd.FKFCCode = 'USD' THEN Sum(vd.FCdr-vd.FCcr) ELSE(Sum(vd.FCdr - vd.FCcr)) * (Case When vd.FKFCCode <> 'USD' THEN CASE WHEN(SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + Date.ToString("dd-MMM-yyyy") + "' AND  fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD') = 0 THEN 0 ELSE Nvl(Round(CASE WHEN Sum(vd.FCdr-vd.FCcr) = 0 THEN 0 ELSE CAST(round((Sum(vd.dr-vd.cr)/ Sum(vd.FCdr - vd.FCcr)),2) AS NUMERIC(36,2)) END / (SELECT nvl(Round(Avg(fc1.fcrate), 2), 0) from fctransaction fc1 where fc1.status = 0 and fc1.createdate = '" + Date.ToString("dd-MMM-yyyy") + "' AND fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD'),6),0) END ELSE 1 END)   END AS AmountInEquivalentUSD,  ' ' AS TransactionTypeName, 'B' AS TransactionTypeCode, ' ' AS CustomerTypeName, 'AD' AS CustomerTypeCode, ' ' AS CustomerNameIfCorporate, ' ' AS CustomerIDIfCorporate,  ' ' AS CustomerIDIfIndividual,  CASE WHEN bd.bankname like '%Bank A L Habib Ltd%' THEN '23'   WHEN bd.bankname like '%Habib Metro%' THEN '64'    WHEN bd.bankname like  '%United Bank Ltd%' THEN '86' END AS CustomerID,  ' ' AS CustomerNameIfIndividual,' ' AS CustomerAddressIfIndividual, ' ' AS CustomerBranchNameIfCorporate,  CASE WHEN bd.bankname like '%Bank A L Habib Ltd%' THEN '355'   WHEN bd.bankname like '%Habib Metro%' THEN '245'    WHEN bd.bankname like '%United Bank Ltd%' THEN '103' END AS CustomerBranchCodeIfCorporate,  bd.bankaccountno AS AccountNo, 'Contoso Remittance House'  AS AccountTitle, ' ' AS CounterPartyTypeName,  ' ' AS CounterPartyTypeCode,' ' AS CounterPartyID,' ' AS CounterPartyAddress,' ' AS RoutingChannelName,' ' AS RoutingChannelCode,' ' AS SWIFTMessageCode  FROM voucherdetail vd,chartofaccounts coa, branches br,bankdetail bd  WHERE vd.vdate <='" + Date.ToString("dd-MMM-yyyy") + "' and vd.fkaccountid = '001001001004001'  AND vd.Status = 0 and coa.accountid = vd.fkaccountid AND br.brcode = vd.fkbrcode  AND bd.bankid(+) = vd.fkbankid  GROUP BY  vd.FKBRCode,vd.FKAccountID,vd.FKBankID,vd.FKFCCode,coa.AccountTitle,br.brcode,bd.bankname,bd.bankaccountno,bd.bankname || '[' || bd.Currency || '][' || bd.BankBranch || ']'  HAVING vd.FKFCCode NOT IN('PKR', ' ')  AND coa.AccountTitle <> 'Cash On Hand' AND vd.fkbrcode <> '000002' ORDER BY  br.brcode,vd.fkaccountid,bd.bankname || '[' || bd.Currency || '][' || bd.BankBranch || ']',vd.fkfccode ";
                this.cmdForexter.CommandTimeout = 1000;
                this.cmdForexter.Connection = this.conForexter;
                this.daForexter = new OracleDataAdapter(this.cmdForexter);
                this.dsForexter = new DataSet();
                try
                {
                    // Fill opens the Oracle connection if it is closed and closes it again
                    // afterwards.
                    this.daForexter.Fill(this.dsForexter);
                }
                catch (Exception exception)
                {
                    // The day's failure is shown, and the loop goes on with the next day.
                    MessageBox.Show(exception.Message);
                    continue;
                }
                // A day that returns no rows inserts nothing. Nothing here deletes rows already in
                // DailyTransactionBank, so each run adds its rows to whatever the table holds.
                if (this.dsForexter.Tables[0].Rows.Count >= 1)
                {
                    foreach (DataRow row in this.dsForexter.Tables[0].Rows)
                    {
                        // The values list names the same forty columns, in the same order, as the
                        // array below. A column added to one list must be added to the other and
                        // to the Oracle query, or the lookup by name fails.
                        this.cmdSBPReporting.CommandText = "Insert into DailyTransactionBank (DataPeriod,ExchangeCompanyCode,BranchName,BranchCode,TransactionDate,StatementName,StatementCode,CurrencyName,CurrencyCode,CountryName,CountryCode,PurposeName,PurposeCode,DealTicketID,Amount,RatePKRPerFCY,RateFCYPerUSD,AmountInEquivalentPKR,AmountInEquivalentUSD,TransactionTypeName,TransactionTypeCode,CustomerTypeName,CustomerTypeCode,CustomerNameIfCorporate,CustomerIDIfCorporate,CustomerIDIfIndividual,CustomerID,CustomerNameIfIndividual,CustomerAddressIfIndividual,CustomerBranchNameIfCorporate,CustomerBranchCodeIfCorporate,AccountNo,AccountTitle,CounterPartyTypeName,CounterPartyTypeCode,CounterPartyID,CounterPartyAddress,RoutingChannelName,RoutingChannelCode,SWIFTMessageCode)  values (@DataPeriod,@ExchangeCompanyCode,@BranchName,@BranchCode,@TransactionDate,@StatementName,@StatementCode,@CurrencyName,@CurrencyCode,@CountryName,@CountryCode,@PurposeName,@PurposeCode,@DealTicketID,@Amount,@RatePKRPerFCY,@RateFCYPerUSD,@AmountInEquivalentPKR,@AmountInEquivalentUSD,@TransactionTypeName,@TransactionTypeCode,@CustomerTypeName,@CustomerTypeCode,@CustomerNameIfCorporate,@CustomerIDIfCorporate,@CustomerIDIfIndividual,@CustomerID,@CustomerNameIfIndividual,@CustomerAddressIfIndividual,@CustomerBranchNameIfCorporate,@CustomerBranchCodeIfCorporate,@AccountNo,@AccountTitle,@CounterPartyTypeName,@CounterPartyTypeCode,@CounterPartyID,@CounterPartyAddress,@RoutingChannelName,@RoutingChannelCode,@SWIFTMessageCode);";
                        this.cmdSBPReporting.Parameters.Clear();
                        foreach (string column in new string[] { "DataPeriod", "ExchangeCompanyCode", "BranchName", "BranchCode", "TransactionDate", "StatementName", "StatementCode", "CurrencyName", "CurrencyCode", "CountryName", "CountryCode", "PurposeName", "PurposeCode", "DealTicketID", "Amount", "RatePKRPerFCY", "RateFCYPerUSD", "AmountInEquivalentPKR", "AmountInEquivalentUSD", "TransactionTypeName", "TransactionTypeCode", "CustomerTypeName", "CustomerTypeCode", "CustomerNameIfCorporate", "CustomerIDIfCorporate", "CustomerIDIfIndividual", "CustomerID", "CustomerNameIfIndividual", "CustomerAddressIfIndividual", "CustomerBranchNameIfCorporate", "CustomerBranchCodeIfCorporate", "AccountNo", "AccountTitle", "CounterPartyTypeName", "CounterPartyTypeCode", "CounterPartyID", "CounterPartyAddress", "RoutingChannelName", "RoutingChannelCode", "SWIFTMessageCode" })
                        {
                            // The five columns whose names start with Amount or Rate go in as
                            // doubles. This conversion sits outside the try, so a value that
                            // doesn't parse, such as an empty string from a null sum, ends the
                            // whole run, and the completion handler shows that error.
                            if (column.StartsWith("Amount") || column.StartsWith("Rate"))
                            {
                                this.cmdSBPReporting.Parameters.AddWithValue("@" + column, Convert.ToDouble(row[column].ToString()));
                            }
                            else
                            {
                                // Every other column goes in as text. The query leaves CustomerID
                                // and the branch code null for banks whose name matches none of
                                // its patterns, and a null comes through here as an empty string.
                                this.cmdSBPReporting.Parameters.AddWithValue("@" + column, row[column].ToString());
                            }
                        }
                        // The insert uses the SQL Server connection, apart from the Oracle
                        // connection the rows came from.
                        this.cmdSBPReporting.Connection = this.conSBPReporting;
                        this.cmdSBPReporting.CommandTimeout = 500;
                        try
                        {
                            // A failed insert is shown and skipped, and the loop goes on with the
                            // next row.
                            this.cmdSBPReporting.ExecuteNonQuery();
                        }
                        catch (Exception Ex)
                        {
                            MessageBox.Show(Ex.Message);
                        }
                        // Clearing the parameters after each row keeps them from being added twice
                        // when the next row builds them again.
                        this.cmdSBPReporting.Parameters.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Runs once the worker ends, whether DoWork finished or threw.
        /// </summary>
        private void BankClosingBalance_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.dsForexter.Clear();
            // e.Error holds an exception that escaped DoWork, such as a failed number conversion.
            // Errors already caught inside the loop were shown there and don't reach this point.
            MessageBox.Show(e.Error == null ? "FC Data Import Completed !" : e.Error.Message);
            this.pictureBox1.Visible = false;
        }

        /// <summary>
        /// Lists each date, branch and currency in the picked range whose reported closing differs
        /// from the closing calculated from its opening, purchases and sales.
        /// </summary>
        private void button14_Click(object sender, EventArgs e)
        {
            // Each statement-4 row is placed in one of four columns by purpose code: 1420 opening,
            // the 2xxx list purchase, the 3xxx list sales, 8420 closing. Only groups with a
            // nonzero difference are kept. For example, opening 1,000, purchase 500, sales 300 and
            // closing 1,150 give a calculated closing of 1,200 and a Diff of -50. Both picked
            // dates are inclusive under BETWEEN.
            this.cmdSBPReporting.CommandText = " select a.[TransDate] , a.[BranchCode] , a.[CurrencyCode], sum(a.opening) as Opening, sum(a.Purchase) Purchase, sum(a.sales) Sales, sum(a.closing) Closing,  sum(a.opening) + sum(a.Purchase) - sum(a.sales) CalculatedClosing, sum(a.closing) - (sum(a.opening) + sum(a.Purchase) - sum(a.sales)) Diff  from( select [TransDate], [BranchCode], [CurrencyCode], sum([TransactionAmount]) as Opening, 0 as Purchase,0 as Sales,0 as Closing  from DailyTransaction  where [StatementCode] = 4  and [PurposeCode] = '1420'  and [TransDate] between '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + this.dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' group by [TransDate], [BranchCode], [CurrencyCode]  union all  select [TransDate] , [BranchCode] , [CurrencyCode],0 as Opening,sum([TransactionAmount]) as Purchase,0 as Sales,0 as Closing  from DailyTransaction  where [StatementCode] = 4   and [PurposeCode] in ('2550','2210','2220','2230','2240','2250','2310','2320','2330','2340','2350','2410','2411','2420','2430','2440','2450','2460','2470','2510','2110','2540' )  and [TransDate] between '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + this.dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' group by [TransDate], [BranchCode], [CurrencyCode]  union all  select [TransDate] , [BranchCode] , [CurrencyCode],0 as Opening,0 as Purchase,sum([TransactionAmount]) as Sales,0 as Closing  from DailyTransaction  where [StatementCode] = 4  and [PurposeCode] in ('3550','3210', '3220','3230','3240','3250','3310', '3320','3330','3340','3350','3410', '3420','3510','3110','3520','3530' )  and [TransDate] between '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + this.dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' group by [TransDate], [BranchCode], [CurrencyCode]  union all  select [TransDate] , [BranchCode] , [CurrencyCode],0 as Opening,0 as Purchase,0 as Sales,sum([TransactionAmount]) as Closing  from DailyTransaction  where [StatementCode] = 4  and [PurposeCode] = '8420'  and [TransDate] between '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' and '" + this.dateTimePicker2.Value.ToString("MM/dd/yyyy") + "' group by [TransDate], [BranchCode], [CurrencyCode]  ) a  group by [TransDate] , [BranchCode] , [CurrencyCode]  having sum(a.closing) -(sum(a.opening) + sum(a.Purchase) - sum(a.sales)) <> 0 ";
            this.cmdSBPReporting.CommandTimeout = 5000;
            this.cmdSBPReporting.Connection = this.conSBPReporting;
            this.daSBPReporting = new SqlDataAdapter(this.cmdSBPReporting);
            this.dsSBPReporting = new DataSet();
            // Fill isn't wrapped in a try, so a query error leaves this click handler as an
            // exception.
            this.daSBPReporting.Fill(this.dsSBPReporting, "DailyOpeningClosingDiff");
            if (this.dsSBPReporting.Tables["DailyOpeningClosingDiff"].Rows.Count >= 1)
            {
                // The dialog gets the filled table and opens modally, so the form waits until it
                // is closed.
                FrmOpeningClosingDiff diff = new FrmOpeningClosingDiff(this.dsSBPReporting.Tables["DailyOpeningClosingDiff"]);
                diff.ShowDialog();
            }
            else
            {
                MessageBox.Show("All Transactions Are Valiated!");
            }
        }

        /// <summary>
        /// Cleans DailyTransaction in a fixed order: zero-amount rows first, then USD cross rates,
        /// then offsetting opening and closing pairs, then currency code mapping, and last the zero
        /// rates. Most steps run with no try, so a failure stops the handler with the earlier steps
        /// already saved.
        /// </summary>
        private void btnUpdateCurrency_Click(object sender, EventArgs e)
        {
            double RateOfUSD = 0.0;
            this.cmdSBPReporting.Connection = this.conSBPReporting;
            this.cmdSBPReporting2.Connection = this.conSBPReporting;
            this.cmdForexter.Connection = this.conForexter;
            // This delete runs before the rate lookup, so it stays done even when the lookup fails
            // and the handler returns.
            this.cmdSBPReporting.CommandText = "Delete from dailytransaction where transactionamount=0";
            this.cmdSBPReporting.ExecuteNonQuery();
            // The average of the day's USD sells on the first picked date, rounded to 2. Without
            // GROUP BY, the aggregate returns one row even on a day with no sells.
            this.cmdForexter.CommandText = "SELECT round(avg(fcrate),2) as USDRATE FROM fctransaction WHERE createdate='" + this.dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AND fccode='USD' AND transactiontype='Sell'";
            this.cmdForexter.CommandTimeout = 1000;
            this.daForexter = new OracleDataAdapter(this.cmdForexter);
            this.dsForexter = new DataSet();
            try
            {
                this.daForexter.Fill(this.dsForexter);
            }
            catch (Exception exception)
            {
                // The cleanup stops here: the steps below need the rate.
                MessageBox.Show(exception.Message);
                return;
            }
            // One row comes back whenever the query succeeds, so this check decides nothing on its
            // own; the value read from it is what matters.
            if (this.dsForexter.Tables[0].Rows.Count >= 1)
            {
                RateOfUSD = ToDoubleOrZero(this.dsForexter.Tables[0].Rows[0]["USDRATE"]);
            }
            // Applies only to opening and closing rows in non-USD currencies. The stored value is
            // amount times PKR rate over the USD rate, e.g. 10,000 x 300 / 280 = 10,714.29. With
            // no USD sell on the first picked date there is no rate, and the rates stay as imported.
            if (RateOfUSD != 0)
            {
                this.cmdSBPReporting2.CommandText = "update dailytransaction set  RateFCYPerUSD = ((TransactionAmount * RatePKRPerFCY) / " + RateOfUSD.ToString() + ") where statementcode='4' and purposecode in ('1420','8420') and currencycode not in ('USD') ";
                this.cmdSBPReporting2.ExecuteNonQuery();
            }
            // Finds each branch and currency on the first picked date whose opening, purchase,
            // sales and closing sums add up to 0, for example opening 100 and closing -100 with no
            // purchases or sales. The purchase and sales code lists here are shorter than those in
            // button14_Click, so rows with the other codes don't count toward this total.
            this.cmdSBPReporting.CommandText = " select TransDate , BranchCode,CurrencyCode , opening+purchase+sales+closing as Total from (  select a.[TransDate], a.[BranchCode], a.[CurrencyCode], sum(a.opening) as Opening, sum(a.Purchase) Purchase, sum(a.sales) Sales, sum(a.closing) Closing  from (  select[TransDate], [BranchCode], [CurrencyCode], sum([TransactionAmount]) as Opening, 0 as Purchase, 0 as Sales, 0 as Closing from DailyTransaction where [StatementCode] = 4 and[PurposeCode] = '1420' and[TransDate] = '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' group by[TransDate], [BranchCode], [CurrencyCode]  union all  select[TransDate], [BranchCode], [CurrencyCode], 0 as Opening, sum([TransactionAmount]) as Purchase,0 as Sales,0 as Closing from DailyTransaction where [StatementCode] = 4 and[PurposeCode] in ('2411', '2250', '2350', '2470', '2550', '2510', '2110', '2540') and[TransDate] = '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' group by[TransDate], [BranchCode], [CurrencyCode]  union all  select[TransDate] , [BranchCode] , [CurrencyCode],0 as Opening,0 as Purchase,sum([TransactionAmount]) as Sales,0 as Closing from DailyTransaction where [StatementCode] = 4 and[PurposeCode] in ('3230', '3250', '3420', '3510', '3530', '3550', '3410', '3350', '3110', '3520') and[TransDate] = '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' group by[TransDate], [BranchCode], [CurrencyCode]  union all  select[TransDate] , [BranchCode] , [CurrencyCode],0 as Opening,0 as Purchase,0 as Sales,sum([TransactionAmount]) as Closing from DailyTransaction where [StatementCode] = 4 and[PurposeCode] = '8420' and[TransDate] = '" + this.dateTimePicker1.Value.ToString("MM/dd/yyyy") + "' group by[TransDate], [BranchCode], [CurrencyCode] ) a   group by[TransDate] , [BranchCode] , [CurrencyCode] ) b where opening + purchase + sales + closing = 0 ";
            this.cmdSBPReporting.CommandTimeout = 500;
            this.daSBPReporting = new SqlDataAdapter(this.cmdSBPReporting);
            this.dsSBPReporting = new DataSet();
            this.daSBPReporting.Fill(this.dsSBPReporting);
            if (this.dsSBPReporting.Tables[0].Rows.Count >= 1)
            {
                // Deletes the opening and closing rows of each such branch and currency on that
                // date; the pair's rows on other dates stay.
                foreach (DataRow row in this.dsSBPReporting.Tables[0].Rows)
                {
                    // The same three parameters serve both deletes for this row. They are cleared
                    // first so that each pass holds only the current row's values.
                    this.cmdSBPReporting2.Parameters.Clear();
                    this.cmdSBPReporting2.Parameters.AddWithValue("@BranchCode", row["BranchCode"].ToString());
                    this.cmdSBPReporting2.Parameters.AddWithValue("@CurrencyCode", row["CurrencyCode"].ToString());
                    this.cmdSBPReporting2.Parameters.AddWithValue("@TransDate", row["TransDate"].ToString());
                    this.cmdSBPReporting2.CommandText = "Delete from dailytransaction where statementcode='4' and purposecode='1420' and branchcode = @BranchCode and CurrencyCode = @CurrencyCode and TransDate = @TransDate";
                    this.cmdSBPReporting2.ExecuteNonQuery();
                    this.cmdSBPReporting2.CommandText = "Delete from dailytransaction where statementcode='4' and purposecode='8420' and branchcode = @BranchCode and CurrencyCode = @CurrencyCode and TransDate = @TransDate";
                    this.cmdSBPReporting2.ExecuteNonQuery();
                }
                // Clears the last row's parameters so they don't stay on the shared command for
                // its next use.
                this.cmdSBPReporting2.Parameters.Clear();
            }
            this.cmdSBPReporting.CommandText = "update DailyTransaction set RatePKRPerFCY = (select top 1 B.RatePKRPerFCY from DailyTransaction B where B.statementcode = 4 and B.currencycode = DailyTransaction.CurrencyCode and B.transactionamount > 0 order by B.transactionamount), RateFCYPerUSD = (select top 1 C.TransactionAmount / C.RateFCYPerUSD from DailyTransaction C where C.statementcode = 4 and C.currencycode = DailyTransaction.CurrencyCode and C.transactionamount > 0 order by C.transactionamount) where statementcode = 4 and transactionamount = 0 ";
            this.cmdSBPReporting.ExecuteNonQuery();
            // Each statement maps one source currency code to its reporting code through
            // currencylookup. With no lookup row the subquery yields null, and with more than one
            // row SQL Server raises an error and stops the handler. These run after the USD rate
            // update, which matched on the old codes, none of which is USD.
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='AFR') where currencycode='AFR'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='CHY') where currencycode='CHY'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='NKR') where currencycode='NKR'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='SFR') where currencycode='SFR'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='SKR') where currencycode='SKR'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='SLR') where currencycode='SLR'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='YEN') where currencycode='YEN'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='TUL') where currencycode='TUL'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='BTA') where currencycode='BTA'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='KNY') where currencycode='KNY'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='CSK') where currencycode='CSK'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='MXP') where currencycode='MXP'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='UYP') where currencycode='UYP'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='ZMW') where currencycode='ZMW'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='JDR') where currencycode='JDR'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='MMK') where currencycode='MMK'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='XOF') where currencycode='XOF'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='BBO') where currencycode='BBO'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='MXP') where currencycode='MXP'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='ZMW') where currencycode='ZMW'";
            this.cmdSBPReporting.ExecuteNonQuery();
            this.cmdSBPReporting.CommandText = "update dailytransaction set CurrencyCode = (select reportingcurrencycode from currencylookup where ForexterCurrencyCode='MRU') where currencycode='MRU'";
            this.cmdSBPReporting.ExecuteNonQuery();
            // Rates still at 0 after the steps above, including rates left as imported when no USD
            // rate was found, are set to 1.
            this.cmdSBPReporting.CommandText = "update DailyTransaction set RateFCYPerUSD=1 where RateFCYPerUSD=0";
            this.cmdSBPReporting.ExecuteNonQuery();
            MessageBox.Show("All Currencies Updated!");
        }

        /// <summary>
        /// Shows the busy image, which disables the buttons until the worker ends, and starts the
        /// worker.
        /// </summary>
        private void button10_Click(object sender, EventArgs e)
        {
            this.pictureBox1.Visible = true;
            // RunWorkerAsync throws when this worker is still busy from an earlier run.
            this.MGIBBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Same steps as button10_Click, for MGIBCommBackgroundWorker.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {
            this.pictureBox1.Visible = true;
            this.MGIBCommBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Same steps as button10_Click, for MGOBBackgroundWorker.
        /// </summary>
        private void button12_Click(object sender, EventArgs e)
        {
            this.pictureBox1.Visible = true;
            this.MGOBBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Same steps as button10_Click, for MGOBCommBackgroundWorker.
        /// </summary>
        private void button13_Click(object sender, EventArgs e)
        {
            this.pictureBox1.Visible = true;
            this.MGOBCommBackgroundWorker.RunWorkerAsync();
        }
    }
}
