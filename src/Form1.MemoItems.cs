/*
 * Imports memo items for a chosen date range from the Oracle database on conForexter into the
 * DailyTransaction table on conSBPReporting, in the background. button17_Click shows pictureBox1
 * and starts the MemoItems worker. MemoItems_DoWork builds one UNION ALL query from
 * dateTimePicker1 and dateTimePicker2, fills dsForexter with it and inserts each result row
 * through cmdSBPReporting. MemoItems_RunWorkerCompleted then clears dsForexter, shows a completion
 * or error message and hides pictureBox1. The rows come from balances of fixed voucherdetail
 * accounts, pending DD/TT applications, and future and TOM deals, all reshaped into one common
 * column layout; dsForexter is the data the two worker handlers share.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;

using System.Data.OleDb;
using Oracle.DataAccess.Client;

namespace SBPReporting
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs on the MemoItems worker thread in two phases: one Oracle query that yields every
        /// memo row for the picked dates, then one insert per row. Ledger branches use
        /// dateTimePicker1 as the start and dateTimePicker2 as the end. DatePeriod, the
        /// opening-balance date and every DD/TT, future and TOM filter use only the start date.
        /// Each date is spliced in as dd-MMM-yyyy text, which Oracle converts using the session's
        /// date settings. The month abbreviation produced under the current culture must therefore
        /// be one that session can read.
        /// </summary>
        private void MemoItems_DoWork(object sender, DoWorkEventArgs e)
        {
            // Seven branches each net one voucherdetail account: status-0 lines dated between the
            // pickers, plus one row dated at the start date that folds all earlier lines into a
            // single balance, grouped by VDate and description. Receivable branches report
            // max(debit − credit, 0) per group and Payable ones max(credit − debit, 0). For
            // example, earlier debits 500 and credits 200 open at fcdr 300 and fccr 0, giving 300.
            // Reserve branches sum only credit columns, so a net debit opening becomes 0. Paid Up
            // Capital takes TransactionAmount from local cr − dr.
            cmdForexter.CommandText = "SELECT '" +
                dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AS DatePeriod," +
                "DESCRIPTION AS DealingWith, " +
                "' ' AS TRANSACTIONTYPE,  " +
                "VDATE AS TransDate,'000001' AS BranchCode,  " +
                "'USD' AS CurrencyCode, " +
                "Sum(fccr) AS TransactionAmount, " +
                "Sum(cr) AS RatePKRPerFCY, " +
                "Sum(fccr) AS RateFCYPerUSD,  " +
                "' ' AS CustomerCNIC, " +
                "' ' AS CustomerName, " +
                "' ' AS Address, " +
                "' ' AS CorporateCustomerName,' ' AS CorporateBranchName,  " +
                "' ' AS CounterPartyCode,'5' AS StatementCode,  " +
                "'8510' AS PurposeCode,'M' AS TransactionTypeCode,'CE' AS CustomerTypeCode,'' AS DealTicketId, 'WU' AS " +
                "RoutingChannel,  ' ' AS SwiftCode    from( " +
                "SELECT Vd.VDate, 'WU Advance Reserve' As Description,  Vd.FCCr, Vd.Cr " +
                "from voucherdetail Vd  " +
                "left JOIN vouchermaster vm " +
                "ON vm.fkbrcode = vd.fkbrcode AND vm.vno = vd.fkvno AND vm.status = vd.status  " +
                    "where  Vd.status = 0  and   Vd.fkaccountid = '002001001008001' " +
                    " and Vd.VDate Between '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "' and '" + dateTimePicker2.Value.ToString("dd-MMM-yyyy") +
                    "' Union All  SELECT To_Date('" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "') AS VDATE, 'WU Advance Reserve' AS DESCRIPTION, Case When SUM(FCDR - FCCR) > 0  then  0 else SUM(FCCR - FCDR) End AS fccr, Case When SUM(Dr - Cr) > 0 Then 0 else Sum(Cr - Dr) End AS cr FROM VOUCHERDETAIL "
                + "where status = 0  and fkaccountid = '002001001008001'  and VDate< '" +
                dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' ) " +
                "DERIVEDTBL group by VDate, DESCRIPTION  UNION ALL  SELECT '" +
                dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AS DatePeriod, " +
                "DESCRIPTION AS DealingWith, ' ' AS TRANSACTIONTYPE, " +
                "VDATE AS TransDate,'000001' AS BranchCode,  'USD' AS CurrencyCode, " +
                "CASE WHEN Sum(fcdr)-Sum(fccr) < 0 THEN 0 else Sum(fcdr) - Sum(fccr) end AS TransactionAmount,  " +
                "CASE WHEN Sum(dr) - Sum(cr) < 0 THEN 0 ELSE Sum(dr)-Sum(cr) end AS RatePKRPerFCY,  " +
                "CASE WHEN Sum(fcdr) - Sum(fccr) < 0 THEN 0 else Sum(fcdr) - Sum(fccr) end AS RateFCYPerUSD,  " +
                "' ' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS Address, " +
                "' ' AS CorporateCustomerName," +
                "' ' AS CorporateBranchName, " +
                "' ' AS CounterPartyCode,'5' AS StatementCode,  '8540' AS PurposeCode,'M' AS TransactionTypeCode," +
                "'CE' AS CustomerTypeCode,'' AS DealTicketId, 'WU' AS RoutingChannel, ' ' AS SwiftCode  " +
                "from( " +
                "Select Vd.VDate,  'WU Advice Receivable' As Description,  Vd.FCDr, Vd.Dr, Vd.FCCr, Vd.Cr, " +
                "Vd.Rate from voucherdetail Vd  left JOIN vouchermaster vm ON vm.fkbrcode = vd.fkbrcode AND vm.vno = " +
                    "vd.fkvno AND vm.status = vd.status  where  Vd.status = 0  and   Vd.fkaccountid = '001001002005001'" +
                    "  and Vd.VDate Between '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "' and '" + dateTimePicker2.Value.ToString("dd-MMM-yyyy") +
                    "' Union All  SELECT To_Date('" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "') AS VDATE, 'WU Advice Receivable' AS DESCRIPTION,  Case When SUM(FCDR - FCCR) > 0  then  SUM(" +
                    "FCDR - FCCR) else 0 End AS fcdr, Case When SUM(DR - Cr) > 0 Then Sum(DR-CR) else 0 End AS dr," +
                    "Case When SUM(FCDR - FCCR) > 0  then  0 else SUM(FCCR - FCDR) End AS fccr,  Case When SUM(Dr" +
                    " - Cr) > 0 Then 0 else Sum(Cr - Dr) End AS cr, 0 AS Rate FROM VOUCHERDETAIL  " +
                "where status = 0  and fkaccountid = '001001002005001'  and VDate< '" +
                dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' )" +
                " DERIVEDTBL group by VDate, DESCRIPTION  UNION ALL  SELECT '" +
                dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' " +
                "AS DatePeriod, DESCRIPTION AS DealingWith, ' ' AS TRANSACTIONTYPE, VDATE AS TransDate," +
                "'000001' AS BranchCode,  'USD' AS CurrencyCode, " +
                "CASE WHEN Sum(fccr)-Sum(fcdr) < 0 THEN 0 else Sum(fccr) - Sum(fcdr) end AS TransactionAmount, " +
                " CASE WHEN Sum(cr) - Sum(dr) < 0 THEN 0 ELSE Sum(cr)-Sum(dr) end AS RatePKRPerFCY,  " +
                "CASE WHEN Sum(fccr) - Sum(fcdr) < 0 THEN 0 else Sum(fccr) - Sum(fcdr) end AS RateFCYPerUSD,  " +
                "' ' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS Address, ' ' AS CorporateCustomerName," +
                "' ' AS CorporateBranchName,  ' ' AS CounterPartyCode,'5' AS StatementCode,  '8540' AS PurposeCode," +
                "'M' AS TransactionTypeCode,'CE' AS CustomerTypeCode,'' AS DealTicketId, 'WU' AS RoutingChannel, " +
                "' ' AS SwiftCode  from( Select Vd.VDate,  'WU Advice Payable' As Description,  Vd.FCDr, Vd.Dr, Vd.FCCr" +
                ", Vd.Cr, Vd.Rate from voucherdetail Vd  " +
                    "left JOIN vouchermaster vm ON vm.fkbrcode = vd.fkbrcode AND vm.vno = vd.fkvno AND vm.status = " +
                    "vd.status  where  Vd.status = 0  and  Vd.fkaccountid = '002001001004002'  and Vd.VDate Between '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" +
                    dateTimePicker2.Value.ToString("dd-MMM-yyyy") + "' Union All  SELECT To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "') AS VDATE, 'WU Advice Payable' AS DESCRIPTION,  "
                    + "Case When SUM(FCDR - FCCR) > 0  then  SUM(FCDR - FCCR) else 0 End AS fcdr, Case When SUM(DR - " +
                    "Cr) > 0 Then Sum(DR-CR) else 0 End AS dr,Case When SUM(FCDR - FCCR) > 0  then  0 else SUM(FCCR - " +
                    "FCDR) End AS fccr,  Case When SUM(Dr - Cr) > 0 Then 0 else Sum(Cr - Dr) End AS cr, 0 AS Rate" +
                    " FROM VOUCHERDETAIL  where status = 0  and fkaccountid = '002001001004002'  and VDate< '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' ) DERIVEDTBL " +
                    "group by VDate, DESCRIPTION  UNION ALL  " +
                    "SELECT '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "' AS DatePeriod, DESCRIPTION AS DealingWith, ' ' AS TRANSACTIONTYPE," +
                    " VDATE AS TransDate,'000001' AS BranchCode,  'USD' AS CurrencyCode, " +
                    "Sum(fccr) AS TransactionAmount, Sum(cr) AS RatePKRPerFCY, Sum(fccr) AS RateFCYPerUSD," +
                    "  ' ' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS Address," +
                    " ' ' AS CorporateCustomerName,' ' AS CorporateBranchName,  ' ' AS CounterPartyCode," +
                    "'5' AS StatementCode,  '8510' AS PurposeCode,'M' AS TransactionTypeCode,'CE' AS CustomerTypeCode," +
                    "'' AS DealTicketId, 'MG' AS RoutingChannel,  ' ' AS SwiftCode    from( SELECT Vd.VDate, 'MG Advance Reserve' As Description,  Vd.FCCr, Vd.Cr from voucherdetail Vd  left JOIN vouchermaster vm ON vm.fkbrcode = vd.fkbrcode AND vm.vno = vd.fkvno AND vm.status = vd.status  where  Vd.status = 0  and   Vd.fkaccountid = '002001001008002'  and Vd.VDate Between '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" + dateTimePicker2.Value.ToString("dd-MMM-yyyy") + "' Union All  SELECT To_Date('" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "') AS VDATE, 'MG Advance Reserve' AS DESCRIPTION, Case When SUM(FCDR - FCCR) > 0  then  0 else SUM(" +
                    "FCCR - FCDR) End AS fccr,  Case When SUM(Dr - Cr) > 0 Then 0 else Sum(Cr - Dr) End AS cr" +
                    " FROM VOUCHERDETAIL where status = 0  and fkaccountid = '002001001008002'  and VDate< '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' ) DERIVEDTBL group" +
                    " by VDate, DESCRIPTION  UNION ALL " +
                    "SELECT '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' " +
                    "AS DatePeriod, DESCRIPTION AS DealingWith, ' ' AS TRANSACTIONTYPE," +
                    " VDATE AS TransDate,'000001' AS BranchCode, 'USD' AS CurrencyCode, " +
                    "CASE WHEN Sum(fcdr)-Sum(fccr) < 0 THEN 0 else Sum(fcdr) - Sum(fccr) end AS TransactionAmount," +
                    " CASE WHEN Sum(dr) - Sum(cr) < 0 THEN 0 ELSE Sum(dr)-Sum(cr) end AS RatePKRPerFCY, " +
                    "CASE WHEN Sum(fcdr) - Sum(fccr) < 0 THEN 0 else Sum(fcdr) - Sum(fccr) end AS RateFCYPerUSD, " +
                    "' ' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS Address, ' ' AS CorporateCustomerName,' ' " +
                    "AS CorporateBranchName, ' ' AS CounterPartyCode,'5' AS StatementCode, '8540' AS PurposeCode," +
                    "'M' AS TransactionTypeCode,'CE' AS CustomerTypeCode,'' AS DealTicketId, 'MG' AS RoutingChannel," +
                    " ' ' AS SwiftCode from( Select Vd.VDate,  'MG Advice Receivable' As Description, " +
                    " Vd.FCDr, Vd.Dr, Vd.FCCr, Vd.Cr, Vd.Rate from voucherdetail Vd  " +
                    "left JOIN vouchermaster vm ON vm.fkbrcode = vd.fkbrcode AND vm.vno = vd.fkvno AND vm.status = vd" +
                    ".status  " +
                    "where  Vd.status = 0  and Vd.fkaccountid = '001001002005002'  and Vd.VDate Between '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" +
                    dateTimePicker2.Value.ToString("dd-MMM-yyyy") +
                    "' Union All  SELECT To_Date('" +
                    "" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "') AS VDATE, 'MG " +
                    "Advice Receivable' AS DESCRIPTION,  Case When SUM(FCDR - FCCR) > 0  then  SUM(FCDR - FCCR) else 0 " +
                    "End AS fcdr, Case When SUM(DR - Cr) > 0 Then Sum(DR-CR) else 0 End AS dr,Case When SUM(FCDR - FCCR)" +
                    " > 0  then  0 else SUM(FCCR - FCDR) End AS fccr,  Case When SUM(Dr - Cr) > 0 Then 0 else Sum(Cr -" +
                    " Dr) End AS cr, 0 AS Rate FROM VOUCHERDETAIL  where status = 0  and fkaccountid = '001001002005002'" +
                    " and VDate< '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "')" +
                    " DERIVEDTBL group by VDate, DESCRIPTION UNION ALL " +
                    "SELECT '" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "' AS DatePeriod, DESCRIPTION AS DealingWith, ' ' AS TRANSACTIONTYPE, VDATE AS TransDate," +
                    "'000001' AS BranchCode, 'USD' AS CurrencyCode, CASE WHEN Sum(fccr)-Sum" +
                    "(fcdr) < 0 THEN 0 else Sum(fccr) - Sum(fcdr) end AS TransactionAmount, CASE WHEN Sum(cr) - Sum(dr) " +
                    "< 0 THEN 0 ELSE Sum(cr)-Sum(dr) end AS RatePKRPerFCY, CASE WHEN Sum(fccr) - Sum(fcdr) < 0 THEN 0 " +
                    "else Sum(fccr) - Sum(fcdr) end AS RateFCYPerUSD, ' ' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS " +
                    "Address, ' ' AS CorporateCustomerName,' ' AS CorporateBranchName, ' ' AS CounterPartyCode,'5' AS" +
                    " StatementCode, '8540' AS PurposeCode,'M' AS TransactionTypeCode,'CE' AS CustomerTypeCode,'' " +
                    "AS DealTicketId, 'MG' AS RoutingChannel, ' ' AS SwiftCode from( Select Vd.VDate,  'MG Advice " +
                    "Payable' As Description,  Vd.FCDr, Vd.Dr, Vd.FCCr, Vd.Cr, Vd.Rate from voucherdetail Vd  left " +
                    "JOIN vouchermaster vm ON vm.fkbrcode = vd.fkbrcode AND vm.vno = vd.fkvno AND vm.status = vd.status" +
                    "  where  Vd.status = 0  and  Vd.fkaccountid = '002001001004004'  and Vd.VDate Between '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" +
                    dateTimePicker2.Value.ToString("dd-MMM-yyyy") + "' Union All SELECT To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "') AS VDATE, 'MG Advice Payable' AS DESCRIPTION,  Case When SUM(FCDR - FCCR) > 0  then  SUM(" +
                    "FCDR - FCCR) else 0 End AS fcdr, Case When SUM(DR - Cr) > 0 " +
                    "Then Sum(DR-CR) else 0 End AS dr,Case When SUM(FCDR - FCCR) > 0  then  0 else SUM(FCCR - FCDR) " +
                    "End AS fccr,  Case When " +
                    "SUM(Dr - Cr) > 0 Then 0 else Sum(Cr - Dr) End AS cr, 0 AS Rate FROM VOUCHERDETAIL  where status = 0 " +
                    " and fkaccountid = '002001001004004' and VDate< '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' ) DERIVE" +
                    "DTBL group by VDate, DESCRIPTION UNION ALL  SELECT '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AS DatePeriod, DESCRIPTION " +
                    "AS DealingWith, ' ' AS TRANSACTIONTYPE, VDATE AS TransDate,'000001' AS BranchCode, 'USD' AS " +
                    "CurrencyCode, CASE WHEN Sum(cr) - Sum(dr) < 0 THEN 0 ELSE Sum(cr)" +
                    "-Sum(dr) end AS TransactionAmount," +
                    " CASE WHEN Sum(cr) - Sum(dr) < 0 THEN 0 ELSE Sum(cr)-Sum(dr) end AS RatePKRPerFCY, " +
                    "CASE WHEN Sum(fccr) - Sum(fcdr) < 0 THEN 0 else " +
                    "Sum(fccr) - Sum(fcdr) end AS RateFCYPerUSD, ' ' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS" +
                    " Address, ' ' AS CorporateCustomerName,' ' AS CorporateBranchName, ' ' AS CounterPartyCode," +
                    "'5' AS StatementCode, '8570' AS PurposeCode,'C' AS TransactionTypeCode,' ' AS CustomerTypeCode," +
                    "' ' AS DealTicketId, ' ' AS RoutingChannel, ' ' AS SwiftCode from( Select Vd.VDate, " +
                    " 'Paid Up Capital' As Description,  Vd.FCDr, Vd.Dr, Vd.FCCr, Vd.Cr, Vd.Rate from voucherdetail" +
                    " Vd  left JOIN vouchermaster vm ON vm.fkbrcode = vd.fkbrcode AND vm.vno = vd.fkvno AND vm.status = " +
                    "vd.status  where  Vd.status = 0  and  Vd.fkaccountid = '003001001001001'  and Vd.VDate Between '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' and '" +
                    dateTimePicker2.Value.ToString("dd-MMM-yyyy") + "' Union All SELECT To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "') AS VDATE, " +
                    "'Paid Up Capital' AS DESCRIPTION,  Case When SUM(FCDR - FCCR) > 0  " +
                    "then  SUM(FCDR - FCCR) else 0 End AS fcdr, Case When SUM(DR - Cr) > 0 Then Sum(DR-CR) else 0 End " +
                    "AS dr,Case When SUM(FCDR - FCCR) > 0  then  0 else SUM(FCCR - FCDR) End AS fccr,  Case When SUM" +
                    "(Dr - Cr) > 0 Then 0 else Sum(Cr - Dr) End AS cr, 0 AS Rate FROM VOUCHERDETAIL  where status = 0  " +
                    "and fkaccountid = '003001001001001' and VDate< '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' ) " +
                    "DERIVEDTBL group by VDate, DESCRIPTION UNION ALL SELECT '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "' AS DatePeriod,'Pending DD/TT' AS DealingWith, ' ' AS TRANSACTIONTYPE, To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "', 'dd-Mon-yyyy') AS " +
                    "TransDate," +
                    "'000001' AS BranchCode, fkfccode AS CurrencyCode, fcamount AS TransactionAmount,   fcamount *fcrate" +
                    " AS RatePKRPerFCY, EQUSD AS RateFCYPerUSD, '64' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS Address," +
                    " ' ' AS CorporateCustomerName,' ' AS CorporateBranchName, ' ' AS CounterPartyCode,'5' AS " +
                    "StatementCode, '8560' AS PurposeCode,'B' AS TransactionTypeCode,'AD' AS CustomerTypeCode,' ' AS " +
                    "DealTicketId, ' ' AS RoutingChannel, ' ' AS SwiftCode from( SELECT ddtt, createdate, fkfccode, " +
                    "fcamount, fcrate,  Round(lcamount / (select Round(Sum(fc1.fcqty * fc1.FCRate) / Sum(fc1.FCQty), " +
                    "2) from fctransaction fc1 where fc1.status = 0 and fc1.CreateDate = applicationddtt.CreateDate AND " +
                    " fc1.dealingwith = 'Customer Dealing' and fc1.FCCode = 'USD'), 2) AS EQUSD FROM applicationddtt" +
                    " WHERE      status = 0 AND createdate <= '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AND senddate IS NULL " +
                    "OR status = 0 AND createdate <= '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AND senddate > '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "'  )  UNION ALL SELECT '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AS DatePeriod,'Future Buy' " +
                    "AS DealingWith, ' ' AS TRANSACTIONTYPE, To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "', 'dd-Mon-yyyy') AS TransDate," +
                    "'000001' AS BranchCode, fccode AS CurrencyCode, fcqty AS TransactionAmount, EQPKR AS RatePKRPerFCY" +
                    ", EQUSD AS RateFCYPerUSD, '64' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS Address, ' ' AS " +
                    "CorporateCustomerName,' ' AS CorporateBranchName, ' ' AS CounterPartyCode,'5' AS StatementCode, " +
                    "'3020' AS PurposeCode,'B' AS TransactionTypeCode,'AD' AS CustomerTypeCode,' ' AS DealTicketId, " +
                    "' ' AS RoutingChannel, ' ' AS SwiftCode from( SELECT FC.createdate, FC.bank_excco, FC.fccode, " +
                    "FC.fcqty,  fc.fcqty * fc.fcrate AS EQPKR,  CASE WHEN fc.FCCode = 'USD' THEN fcqty else " +
                    "Round((FCQty * FCRate) / (select Sum(fcqty * FCRate) / "
                    + "Sum(fc1.FCQty) AvgRateUSD from fctransaction fc1   where fc1.status = 0 and fc1.CreateDate = FC" +
                    ".CreateDate AND fc1.dealingwith = 'Customer Dealing'   and fc1.FCCode = 'USD' group by " +
                    "fc1.FCCode),2) End as EQUSD, FC.FutureDate as futdate FROM fctransaction FC WHERE FC.Status = 0 " +
                    "and FC.FutureDate is not null and  FC.TransactionType = 'Buy' " +
                    "and FC.dealingwith NOT in ('Customer Dealing', 'I.B.T') and FC.FutureDate > '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AND FC.createdate < '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "'  " +
                    "order by FC.createdate,FC.bank_excco,FC.FCCode  )  UNION all SELECT '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AS DatePeriod," +
                    "'Future Sell' AS DealingWith, ' ' AS TRANSACTIONTYPE, To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "', 'dd-Mon-yyyy') AS TransDate" +
                    "," +
                    "'000001' AS BranchCode, fccode AS CurrencyCode, fcqty AS TransactionAmount,  EQPKR AS " +
                    "RatePKRPerFCY,  " +
                    "EQUSD AS RateFCYPerUSD, '64' AS CustomerCNIC, ' ' AS CustomerName, ' ' AS Address, " +
                    "' ' AS CorporateCustomerName,' ' AS CorporateBranchName, ' ' AS CounterPartyCode,'5' AS " +
                    "StatementCode, '3020' " +
                    "AS PurposeCode,'B' AS TransactionTypeCode,'AD' AS CustomerTypeCode,' ' AS DealTicketId, " +
                    "' ' AS RoutingChannel, ' ' AS SwiftCode from( SELECT FC.createdate, FC.bank_excco, FC.fccode, FC" +
                    ".fcqty,  fc.fcqty * fc.fcrate AS EQPKR,  CASE WHEN fc.FCCode = 'USD' THEN fcqty else Round((" +
                    "FCQty * FCRate) / (select Sum(fcqty * FCRate) / Sum(fc1.FCQty) AvgRateUSD from fctransaction fc1 " +
                    "  where fc1.status = 0 and fc1.CreateDate = FC.CreateDate AND fc1.dealingwith = " +
                    "'Customer Dealing'   and fc1.FCCode = 'USD' group by fc1.FCCode),2) End as EQUSD," +
                    " FC.FutureDate as futdate FROM fctransaction FC WHERE FC.Status = 0 and FC.FutureDate is not null" +
                    " and  FC.TransactionType = 'Sell' and FC.dealingwith NOT in ('Customer Dealing', 'I.B.T') and FC" +
                    ".FutureDate > '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AND FC.createdate < '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "'   " +
                    "order by FC.createdate,FC.bank_excco,FC.FCCode  )  UNION ALL SELECT '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' " +
                    "AS DatePeriod,'TOM Buy' AS DealingWith, ' ' AS TRANSACTIONTYPE, To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "', 'dd-Mon-yyyy') AS TransDate,'000001' AS BranchCode, fccode AS CurrencyCode, fcqty AS" +
                    " TransactionAmount, EQPKR AS RatePKRPerFCY, EQUSD AS RateFCYPerUSD, '64' AS CustomerCNIC, " +
                    "' ' AS CustomerName, ' ' AS Address, ' ' AS CorporateCustomerName,' ' AS CorporateBranchName," +
                    " ' ' AS CounterPartyCode,'5' AS StatementCode, '3020' AS PurposeCode,'B' AS TransactionTypeCode," +
                    "'AD' AS CustomerTypeCode,' ' AS DealTicketId, ' ' AS RoutingChannel, ' ' AS SwiftCode " +
                    "from( SELECT FC.createdate, FC.bank_excco, FC.fccode, FC.fcqty,  fc.fcqty * fc.fcrate AS EQPKR, " +
                    " CASE WHEN fc.FCCode = 'USD' THEN fcqty else Round((FCQty * FCRate) / " +
                    "(select Sum(fcqty * FCRate) / Sum(fc1.FCQty) AvgRateUSD from fctransaction fc1   where fc1.status " +
                    "= 0 and fc1.CreateDate = FC.CreateDate AND fc1.dealingwith = 'Customer Dealing' " +
                    "  and fc1.FCCode = 'USD' group by fc1.FCCode),2) End as EQUSD, FC.FutureDate as futdate " +
                    "FROM fctransaction FC WHERE FC.Status = 0 and FC.FutureDate is not null and  FC.TransactionType = " +
                    "'Buy' and FC.dealingwith NOT in ('Customer Dealing', 'I.B.T') and FC.TOM = 'True' AND " +
                    "FC.createdate = To_Date('" + dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "', 'dd-Mon-yyyy') - 1  order by FC.createdate,FC.bank_excco,FC.FCCode  )  UNION ALL SELECT '" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "' AS DatePeriod," +
                    "'TOM Sell' AS DealingWith, ' ' AS TRANSACTIONTYPE, To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") + "', 'dd-Mon-yyyy') AS " +
                    "TransDate,'000001' AS BranchCode, fccode AS CurrencyCode, fcqty AS TransactionAmount, EQPKR AS " +
                    "RatePKRPerFCY, EQUSD AS RateFCYPerUSD, '64' AS CustomerCNIC, ' ' AS CustomerName, " +
                    "' ' AS Address, ' ' AS CorporateCustomerName,' ' AS CorporateBranchName, " +
                    "' ' AS CounterPartyCode,'5' AS StatementCode, '3020' AS PurposeCode,'B' AS TransactionTypeCode," +
                    "'AD' AS CustomerTypeCode,' ' AS DealTicketId, ' ' AS RoutingChannel, ' ' AS SwiftCode from( " +
                    "SELECT FC.createdate, FC.bank_excco, FC.fccode, FC.fcqty,  fc.fcqty * fc.fcrate AS EQPKR,  CASE" +
                    " WHEN fc.FCCode = 'USD' THEN fcqty else Round((FCQty * FCRate) / (select Sum(fcqty * FCRate) / " +
                    "Sum(fc1.FCQty) AvgRateUSD from fctransaction fc1   where fc1.status = 0 and fc1.CreateDate = FC" +
                    ".CreateDate AND fc1.dealingwith = 'Customer Dealing'   and fc1.FCCode = 'USD' group by " +
                    "fc1.FCCode),2) End as EQUSD," +
                    " FC.FutureDate as futdate FROM fctransaction FC WHERE FC.Status = 0 and FC.FutureDate is not null" +
                    " and  FC.TransactionType = 'Sell' and FC.dealingwith NOT in ('Customer Dealing', 'I.B.T') and FC" +
                    ".TOM = 'True' AND FC.createdate = To_Date('" +
                    dateTimePicker1.Value.ToString("dd-MMM-yyyy") +
                    "', 'dd-Mon-yyyy') - 1  order by FC.createdate,FC.bank_excco,FC.FCCode  )  ";

            // 500 seconds for the Oracle query, which stacks twelve branches and runs correlated
            // average-rate subqueries for the deal and DD/TT rows.
            cmdForexter.CommandTimeout = 500;
            // Must be set before Fill so the query runs against the Oracle connection rather than
            // whatever connection the command last held.
            cmdForexter.Connection = conForexter;

            // A new adapter is made each run around cmdForexter, so it always executes the query
            // text just built above.
            daForexter = new OracleDataAdapter(cmdForexter);

            // A fresh DataSet per run keeps rows from an earlier run out of this one; it is a
            // field because MemoItems_RunWorkerCompleted clears it afterwards.
            dsForexter = new DataSet();

            // Fill opens conForexter if it is closed and closes it again afterwards, and a failure
            // here leaves DoWork and reaches e.Error. Pending DD/TT rows are status-0
            // applicationddtt entries created by the start date and unsent by it. AND binds before
            // OR, so each half of that WHERE stands complete. Future Buy/Sell and TOM Buy/Sell
            // rows are fctransaction deals outside Customer Dealing and I.B.T. Futures must be
            // created before the start date and fall due after it, while TOM deals must be created
            // the day before. A non-USD deal's EQUSD is its PKR value divided by that day's
            // average USD rate: 300000 / 283 = 1060.07.
            daForexter.Fill(dsForexter);

            // ExecuteNonQuery does not open a closed connection, unlike Fill, so conSBPReporting
            // must already be open when the worker reaches the loop.
            cmdSBPReporting.Connection = conSBPReporting;
            // 2000 seconds applies separately to each single-row ExecuteNonQuery, not to the loop
            // as a whole.
            cmdSBPReporting.CommandTimeout = 2000;

            // Tables[0] is the single table Fill creates for the one SELECT; with no rows nothing
            // is inserted and the worker still completes normally.
            if (dsForexter.Tables[0].Rows.Count >= 1)
            {
                // Rows are inserted one per ExecuteNonQuery in the order the query returned them;
                // running the same dates again inserts them again, as DailyTransaction is not
                // checked for existing rows.
                foreach (DataRow r in dsForexter.Tables[0].Rows)
                {

                    // The text is identical for every row and only parameter values change; its 21
                    // columns match the 21 parameters below and leave out the query's SwiftCode
                    // column.
                    cmdSBPReporting.CommandText =
                        "Insert into DailyTransaction (DatePeriod,DealingWith,TRANSACTIONTYPE,TransDate,BranchCode,CurrencyCode,TransactionAmount,RatePKRPerFCY,RateFCYPerUSD,CustomerCNIC,CustomerName,Address,CorporateCustomerName,CorporateBranchName,CounterPartyCode,StatementCode,PurposeCode,TransactionTypeCode,CustomerTypeCode,DealTicketId,RoutingChannel) values (" +
                        "@DatePeriod,@DealingWith,@TRANSACTIONTYPE,@TransDate,@BranchCode,@CurrencyCode," +
                        "@TransactionAmount,@RatePKRPerFCY,@RateFCYPerUSD,@CustomerCNIC,@CustomerName,@Address," +
                        "@CorporateCustomerName,@CorporateBranchName,@CounterPartyCode,@StatementCode,@PurposeCode," +
                        "@TransactionTypeCode,@CustomerTypeCode,@DealTicketId,@RoutingChannel)";
                    // AddWithValue appends, so without clearing, the second row would carry two
                    // sets of parameters with the same names.
                    cmdSBPReporting.Parameters.Clear();
                    // Text columns go through ToString(), which turns a database NULL (DBNull)
                    // into an empty string rather than a null parameter; DatePeriod is already the
                    // start date as dd-MMM-yyyy text.
                    cmdSBPReporting.Parameters.AddWithValue("@DatePeriod", r["DatePeriod"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@DealingWith", r["DealingWith"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TRANSACTIONTYPE", r["TRANSACTIONTYPE"].ToString());
                    // TransDate arrives as a DateTime and is sent as the text DateTime.ToString()
                    // produces under the current culture, so the stored or parsed value depends on
                    // that culture.
                    cmdSBPReporting.Parameters.AddWithValue("@TransDate", r["TransDate"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@BranchCode", r["BranchCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CurrencyCode", r["CurrencyCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionAmount",
                        ToDoubleOrZero(r["TransactionAmount"]));
                    cmdSBPReporting.Parameters.AddWithValue("@RatePKRPerFCY",
                        ToDoubleOrZero(r["RatePKRPerFCY"]));
                    // RateFCYPerUSD carries EQUSD for DD/TT and deal rows, where USD deals pass
                    // fcqty through unchanged. The divisor for other currencies is Sum(qty × rate)
                    // / Sum(qty) over that day's USD Customer Dealing rows. For example, 100 at
                    // 280 and 300 at 284 give 113200 / 400 = 283.
                    cmdSBPReporting.Parameters.AddWithValue("@RateFCYPerUSD",
                        ToDoubleOrZero(r["RateFCYPerUSD"]));
                    // CustomerCNIC is a blank for ledger rows and the literal '64' for DD/TT and
                    // deal rows; it is copied as text either way.
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerCNIC", r["CustomerCNIC"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerName", r["CustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@Address", r["Address"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateCustomerName", r["CorporateCustomerName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CorporateBranchName", r["CorporateBranchName"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CounterPartyCode", r["CounterPartyCode"].ToString());
                    // StatementCode, PurposeCode, TransactionTypeCode and CustomerTypeCode are
                    // constants set per branch in the query, not values read from source tables.
                    // For example, PurposeCode is 8510 for reserves, 8540 for receivables and
                    // payables, 8570 for capital, 8560 for DD/TT and 3020 for deals.
                    cmdSBPReporting.Parameters.AddWithValue("@StatementCode", r["StatementCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@PurposeCode", r["PurposeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@TransactionTypeCode", r["TransactionTypeCode"].ToString());
                    cmdSBPReporting.Parameters.AddWithValue("@CustomerTypeCode", r["CustomerTypeCode"].ToString());
                    // Oracle treats the '' literal as NULL, so DealTicketId from the WU and MG
                    // branches arrives as DBNull and is sent as an empty string; the other
                    // branches send a single space.
                    cmdSBPReporting.Parameters.AddWithValue("@DealTicketId", r["DealTicketId"].ToString());
                    // RoutingChannel is WU or MG for the two ledger families and a single space
                    // for Paid Up Capital, DD/TT and deal rows.
                    cmdSBPReporting.Parameters.AddWithValue("@RoutingChannel", r["RoutingChannel"].ToString());
                    // Each insert is tried on its own so that one failing row does not stop the
                    // remaining rows from being inserted.
                    try
                    {
                        cmdSBPReporting.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // MessageBox.Show blocks this worker thread until the box is closed, then
                        // the loop moves to the next row. The exception is swallowed here, so it
                        // never reaches e.Error and the completion handler still reports
                        // completion.
                        MessageBox.Show(ex.Message);
                    }

                }
            }
        }

        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException when the worker is already busy, so a
        /// second click during a run raises that exception here on the UI thread.
        /// </summary>
        private void button17_Click(object sender, EventArgs e)
        {
            // pictureBox1 stays visible for the whole run and is hidden only in
            // MemoItems_RunWorkerCompleted.
            pictureBox1.Visible = true;
            // Returns at once; the query and inserts run on the worker's background thread while
            // the form keeps handling input.
            MemoItems.RunWorkerAsync();
        }

        /// <summary>
        /// Runs once MemoItems_DoWork has ended, whether it returned or threw; e.Error then holds
        /// any exception that left DoWork, such as a failed or timed-out Fill.
        /// </summary>
        private void MemoItems_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Empties the tables filled by the finished run to release their rows; the DataSet
            // object itself stays in dsForexter until the next run replaces it.
            dsForexter.Clear();
            // Shows the success text whenever DoWork did not throw, even if individual inserts
            // failed and were already reported inside the loop.
            MessageBox.Show(e.Error == null ? "Memo Items Import Completed !" : e.Error.Message);
            // Hidden only after the message box is dismissed, because MessageBox.Show blocks until
            // then.
            pictureBox1.Visible = false;
        }
    }
}
