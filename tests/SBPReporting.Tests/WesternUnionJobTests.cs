/*
 * Drives the Western Union import buttons against seeded Voyager tables and checks the rows
 * written to dailytransaction. Entry adds a txnentry row with an encrypted MTCN, Template adds
 * encrypted personal details, and Charges fills the charge and fx columns afterwards. EarlierRow
 * plants a report row of an earlier period. Run builds the window, clicks with the expected
 * completion text and disposes it. Written returns the table ordered by statement code, day and
 * amount.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace SBPReporting.Tests
{
    /// <summary>
    /// The WU workers end the program (Application.Exit) once their completion message is shown;
    /// each test reads what was written after that.
    /// </summary>
    public class WesternUnionJobTests
    {
        private static readonly DateTime First = new DateTime(2024, 3, 15);
        private static readonly DateTime Last = new DateTime(2024, 3, 16);
        private static readonly DateTime Period = new DateTime(2024, 3, 31);

        public WesternUnionJobTests()
        {
            Db.Clear("voyager", "txnentry", "txntemplate", "nacaccount", "naclocation", "txnadjustment", "txnadjustmentreason", "txnadjustmenttype", "qryexplanation1000", "qrycountry");
            Db.Clear("sbpreporting", "dailytransaction");
        }

        private static void Entry(int id, string repDate, string account, string indicator, string currency, decimal principalPay, decimal principalUsd, string direction = "I", string source = "2", decimal principalRec = 0)
        {
            // Receive country US and pay country AE are fixed: inbound rows take US as their swift
            // code and outbound detail rows take AE. The defaults make an inbound entry with
            // source 2 and no receive principal.
            Db.Execute("voyager", "INSERT INTO txnentry (id, repdate, account, source, direction, sendpayindicator, reccountrycode, reccurrencycode, paycountrycode, paydateloc, mtcn, clearprincipalpay, clearprincipalrec, clearprincipalusd) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 'US', @p6, 'AE', now(), stand_in_encrypt(@p7), @p8, @p9, @p10)",
                id, repDate, account, source, direction, indicator, currency, "MTCN" + id, principalPay, principalRec, principalUsd);
        }

        private static void Charges(int id, decimal rec, decimal fxRec, decimal usd, decimal fxUsd, decimal pay, decimal fxPay)
        {
            // Must run after Entry, because it updates the row by id.
            Db.Execute("voyager", "UPDATE txnentry SET clearchargesrec = @p1, clearfxrec = @p2, clearchargesusd = @p3, clearfxusd = @p4, clearchargespay = @p5, clearfxpay = @p6 WHERE id = @p0", id, rec, fxRec, usd, fxUsd, pay, fxPay);
        }

        // The receiver's (inbound) and sender's (outbound) details, encrypted as Voyager holds them.
        private static void Template(int entry, string id, string first, string last, string address, string purpose)
        {
            // The same values fill both the receiver and the sender columns, so one call serves
            // both inbound and outbound tests.
            Db.Execute("voyager", "INSERT INTO txntemplate (entry_id, p_rec_idnumber, p_rec_firstname, p_rec_lastname, p_rec_address, p_rec_purpose_trans, s_sen_idnumber, s_sen_firstname, s_sen_lastname, s_sen_address, s_sen_reason) " +
                "VALUES (@p0, stand_in_encrypt(@p1), stand_in_encrypt(@p2), stand_in_encrypt(@p3), stand_in_encrypt(@p4), stand_in_encrypt(@p5), stand_in_encrypt(@p1), stand_in_encrypt(@p2), stand_in_encrypt(@p3), stand_in_encrypt(@p4), stand_in_encrypt(@p5))",
                entry, id, first, last, address, purpose);
        }

        // A row an earlier run stored for a day outside the range: the totals leave it out.
        private static void EarlierRow(string purpose)
        {
            Db.Execute("sbpreporting", "INSERT INTO dailytransaction (dateperiod, dealingwith, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, statementcode, purposecode, customertypecode, routingchannel) VALUES ('02/29/2024', 'Earlier', '2024-02-20', 'APK1', 'PKR', 5000, 1, 20, '1', @p0, 'IND', 'WU')", purpose);
        }

        private static Window Run(string button, string completion)
        {
            // Dispose is called directly here, so the returned window is already disposed and only
            // its Messages are read.
            Window window = new Window(First, Last, Period);
            window.Click(button, completion);
            window.Dispose();
            return window;
        }

        private static string[] Written(string columns)
        {
            // Ordering by statement code puts detail rows ahead of head-office totals, and the
            // amount breaks ties within a day.
            return Db.Written(columns, "ORDER BY statementcode, transdate, transactionamount");
        }

        [Fact]
        public void WuInboundWritesForeignPayoutsOfTheRangeThenHeadOfficeTotals()
        {
            // Entry 1's rep date carries a time of day and still counts. Entries 4 (PKR currency),
            // 5 (indicator S) and 6 (a day past Last) are left out.
            Entry(1, "20240315123000", "APK1", "P", "USD", 28000, 100);
            Template(1, "ABCDEFGHIJKLMNOPQRST", "O'Brien", "Smith", "House 1", "Family's support");
            Entry(2, "20240315", "APK1", "P", "EUR", 14000, 50);
            Template(2, "ID2", "Sara", null, null, null);
            Entry(3, "20240316", "APK2", "P", "USD", 2800, 10);
            Entry(4, "20240315", "APK1", "P", "PKR", 999, 9);
            Entry(5, "20240315", "APK1", "S", "USD", 998, 8);
            Entry(6, "20240317", "APK1", "P", "USD", 997, 7);
            EarlierRow("9999");
            Run("button5", "WU IB Data Import Completed !");
            // Detail rows negate the pay principal in PKR and the USD principal as the third rate.
            // They cut the ID number to its first 16 characters, drop apostrophes from names and
            // purpose, and put the MTCN into corporatecustomername. A null last name empties the
            // whole name, even when the first name is set. Each day's total is booked on
            // APK190029: -100 + -50 = -150 USD against -28000 + -14000 = -42000 PKR.
            Assert.Equal(new[]
            {
                "03/31/2024 | InBond WU | Sell | 2024-03-15 00:00:00 | APK1 | PKR | -28000 | 1 | -100 | ABCDEFGHIJKLMNOP | OBrien Smith | House 1  | MTCN1 | 9999 | M | IND | Familys support | WU | US",
                "03/31/2024 | InBond WU | Sell | 2024-03-15 00:00:00 | APK1 | PKR | -14000 | 1 | -50 | ID2 |  |   | MTCN2 | 9999 | M | IND |  | WU | US",
                "03/31/2024 | InBond WU | Sell | 2024-03-16 00:00:00 | APK2 | PKR | -2800 | 1 | -10 |  |  |   | MTCN3 | 9999 | M | IND |  | WU | US",
                "03/31/2024 | InBond WU Trans BF To HO | Sell | 2024-03-15 00:00:00 | APK190029 | USD | -150 | -42000 | -150 |  |  |  |  | 2110 | M | CE |  | WU | US",
                "03/31/2024 | InBond WU Trans BF To HO | Sell | 2024-03-16 00:00:00 | APK190029 | USD | -10 | -2800 | -10 |  |  |  |  | 2110 | M | CE |  | WU | US",
            }, Written("dateperiod, dealingwith, transactiontype, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, customercnic, customername, address, corporatecustomername, purposecode, transactiontypecode, customertypecode, dealticketid, routingchannel, swiftcode").Where(r => !r.Contains("Earlier")));
        }

        [Fact]
        public void WuInboundCommissionSumsEachRepDateAndWritesAHeadOfficeCopy()
        {
            Entry(1, "20240315", "APK1", "P", "USD", 28000, 100);
            Charges(1, -5, 0, -2, 0, -300, 0);
            Entry(2, "20240315", "APK1", "P", "USD", 14000, 50);
            Charges(2, 0, 0, -7, 0, -700, 0);
            Run("button6", "WU IB Comm Data Import Completed !");
            // 2 and 300 are entry 1's USD and pay charges with the sign flipped; entry 2, whose
            // receive charge is zero, adds nothing. The head-office copy repeats these figures
            // with statement 2 and purpose 2110.
            Assert.Equal(new[]
            {
                "InBond Commission WU | 2024-03-15 00:00:00 | APK190029 | USD | 2 | 300 | 2 | 1 | 2270 | CE | US",
                "InBond Commission WU BF To HO | 2024-03-15 00:00:00 | APK190029 | USD | 2 | 300 | 2 | 2 | 2110 | CE | US",
            }, Written("dealingwith, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, statementcode, purposecode, customertypecode, swiftcode"));
        }

        [Fact]
        public void WuOutboundWritesEachOutboundEntryWithAnAccountThenHeadOfficeTotals()
        {
            // APK9 is not in nacaccount, so entry 15 is left out.
            Db.Execute("voyager", "INSERT INTO nacaccount VALUES ('APK3', 1), ('APK4', 1)");
            Db.Execute("voyager", "INSERT INTO naclocation VALUES (1)");
            // Entries 13 (source 1) and 14 (direction I) are also left out, while entries 11 and
            // 12, with sources 2 and 3, are written.
            Entry(11, "20240315", "APK3", "S", "USD", 0, 600, "O", "2", 100000);
            Template(11, "SENDER-ID-0123456789", "Ali", "O'Neil", "Lane 2", "Gift");
            Entry(12, "20240315", "APK4", "S", "USD", 0, 300, "O", "3", 50000);
            Template(12, "S2", null, "Khan", null, null);
            Entry(13, "20240315", "APK3", "S", "USD", 0, 1, "O", "1", 999);
            Entry(14, "20240315", "APK3", "S", "USD", 0, 2, "I", "2", 998);
            Entry(15, "20240315", "APK9", "S", "USD", 0, 3, "O", "2", 997);
            EarlierRow("8888");
            Run("button7", "WU OB  Data Import Completed !");
            // Outbound rows keep the receive principal positive in PKR, use the USD principal as
            // the third rate, and put the sender's purpose into dealticketid. The total on
            // APK310129 adds 600 + 300 = 900 USD and 100000 + 50000 = 150000 PKR.
            Assert.Equal(new[]
            {
                "OutBond WU | 2024-03-15 00:00:00 | APK4 | PKR | 50000 | 1 | 300 | S2 |  |  | MTCN12 | 1 | 8888 |  | AE",
                "OutBond WU | 2024-03-15 00:00:00 | APK3 | PKR | 100000 | 1 | 600 | SENDER-ID-012345 | Ali ONeil | Lane 2 | MTCN11 | 1 | 8888 | Gift | AE",
                "OutBond WU Trans BF To HO | 2024-03-15 00:00:00 | APK310129 | USD | 900 | 150000 | 900 |  |  |  |  | 3 | 3110 |  | US",
            }, Written("dealingwith, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, customercnic, customername, address, corporatecustomername, statementcode, purposecode, dealticketid, swiftcode").Where(r => !r.StartsWith("Earlier")));
        }

        [Fact]
        public void WuOutboundCommissionSumsEachRepDateWithoutNegating()
        {
            Db.Execute("voyager", "INSERT INTO nacaccount VALUES ('APK3', 1)");
            Entry(11, "20240315", "APK3", "S", "USD", 0, 600, "O", "2", 100000);
            // Entry 11 adds up to 5 + 1 = 6 USD and 1500 + 300 = 1800 PKR, kept positive. Entry 12
            // is inbound and is ignored.
            Charges(11, 1500, 300, 5, 1, 0, 0);
            Entry(12, "20240315", "APK3", "S", "USD", 0, 300, "I", "2", 50000);
            Charges(12, 99, 99, 99, 99, 0, 0);
            Run("button8", "WU OB Comm Data Import Completed !");
            Assert.Equal(new[]
            {
                "OutBond Commission WU | 2024-03-15 00:00:00 | APK310129 | USD | 6 | 1800 | 6 | 1 | 3271",
                "OutBond Commission WU BF To HO | 2024-03-15 00:00:00 | APK310129 | USD | 6 | 1800 | 6 | 3 | 3110",
            }, Written("dealingwith, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, statementcode, purposecode"));
        }

        [Fact]
        public void WuInboundShowsARefusedRowAndGoesOn()
        {
            // The account is too long for the branch code column, so that insert fails with "value
            // too long". The job shows the error and still writes entry 2 and a single head-office
            // total.
            Entry(1, "20240315", "APK-ACCOUNT-TOO-LONG-FOR-IT", "P", "USD", 28000, 100);
            Entry(2, "20240316", "APK2", "P", "USD", 2800, 10);
            Window window = Run("button5", "WU IB Data Import Completed !");
            Assert.Contains(window.Messages, m => m.Contains("value too long"));
            Assert.Equal(new[] { "APK2 | 1", "APK190029 | 2" }, Written("branchcode, statementcode"));
        }

        [Fact]
        public void WuInboundImportsThatFailToReadShowTheErrorInsteadOfCompletion()
        {
            foreach (string button in new[] { "button5", "button6" })
            {
                // Neither inbound job can read a rep date with dashes, and each shows one message
                // that is not the completion. The entry is seeded and cleared on each pass because
                // the constructor runs only once per test.
                Entry(1, "2024-03-15", "APK1", "P", "USD", 28000, 100);
                using (Window window = new Window(First, Last, Period))
                {
                    window.Control<System.Windows.Forms.Button>(button).PerformClick();
                    window.Wait(() => window.Messages.Count == 1, "the failure");
                    Assert.DoesNotContain("Completed", window.Messages[0]);
                }
                Db.Clear("voyager", "txnentry");
            }
        }

        [Fact]
        public void WuOutboundWithAnEmptyRangeWritesNoRowAndNoTotal()
        {
            Db.Execute("voyager", "INSERT INTO nacaccount VALUES ('APK3', 1)");
            // The only outbound entry is dated after Last, so the completion message is the only
            // message and nothing is written, not even a total.
            Entry(11, "20240320", "APK3", "S", "USD", 0, 600, "O", "2", 100000);
            Window window = Run("button7", "WU OB  Data Import Completed !");
            Assert.Single(window.Messages);
            Assert.Empty(Written("branchcode"));
        }
    }
}
