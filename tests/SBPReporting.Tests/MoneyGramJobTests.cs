/*
 * Drives the MoneyGram import buttons of the main window against seeded moneygram tables and
 * checks the rows each import writes to dailytransaction. xUnit builds a new instance per test, so
 * the constructor resets both databases and maps the legacy codes L1 and L2 to branches before
 * every test. Transfer and Commission seed source rows, and EarlierTransferRow plants a report row
 * that already exists. Run presses a button and hands back the window, and Written reads the table
 * back in a fixed order so the expected arrays line up.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SBPReporting.Tests
{
    public class MoneyGramJobTests
    {
        private static readonly DateTime First = new DateTime(2024, 3, 15);
        private static readonly DateTime Last = new DateTime(2024, 3, 16);
        private static readonly DateTime Period = new DateTime(2024, 3, 31);

        public MoneyGramJobTests()
        {
            Db.Clear("moneygram", "trans", "customerdata", "branch_mapping");
            Db.Clear("sbpreporting", "dailytransaction");
            // A legacy code outside L1 and L2, such as L9, has no mapping, and its rows are
            // written with an empty branch code.
            Db.Execute("moneygram", "INSERT INTO branch_mapping VALUES ('L1', 'APK500'), ('L2', 'APK600')");
        }

        private static void Transfer(int id, DateTime activity, string type, string origin, string legacy, decimal pkr, decimal usd, params string[] receivers)
        {
            // The row carries the reference "R" plus the id and the PKR and USD principals, with
            // zeros in the four trailing amount columns that Commission fills instead.
            Db.Execute("moneygram", "INSERT INTO trans VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 0, 0, 0, 0)", id, activity, type, origin, legacy, "R" + id, pkr, usd);
            // One customerdata row is added per receiver. A transfer with no receiver gets none,
            // and the outbound test shows that such a transfer writes nothing.
            foreach (string receiver in receivers)
            {
                Db.Execute("moneygram", "INSERT INTO customerdata VALUES (@p0, @p1, @p2, 'Addr')", id, "CNIC" + id, receiver);
            }
        }

        private static void Commission(int id, DateTime activity, string type, string legacy, string reference, decimal fx, decimal commission, decimal market1, decimal market2)
        {
            // The origin is fixed to USA and both principals are zero, so only the fx, commission
            // and two market amounts carry value.
            Db.Execute("moneygram", "INSERT INTO trans VALUES (@p0, @p1, @p2, 'USA', @p3, @p4, 0, 0, @p5, @p6, @p7, @p8)", id, activity, type, legacy, reference, fx, commission, market1, market2);
        }

        // A transfer row another import or an earlier run left: each summary rolls up only its own
        // import's rows of the range.
        private static void EarlierTransferRow(string dealingWith = "InBond MG", string day = "2024-03-15")
        {
            // The row has purpose 9999, amount -28000 and R0 as corporate name, so tests can drop
            // it with a filter on R0 or on its dealing name.
            Db.Execute("sbpreporting", "INSERT INTO dailytransaction (dateperiod, dealingwith, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, corporatecustomername, statementcode, purposecode) VALUES ('03/31/2024', @p0, @p1::timestamp, 'APK500', 'PKR', -28000, 1, -100, 'R0', '1', '9999')", dealingWith, day);
        }

        private static Window Run(string button, string completion)
        {
            // The window is disposed when the using block ends, and callers only read its Messages
            // afterwards.
            using (Window window = new Window(First, Last, Period))
            {
                window.Click(button, completion);
                return window;
            }
        }

        private static string[] Written(string columns)
        {
            // Statement code leads the sort, so detail rows with code 1 come before summary rows
            // with code 2. Customer name breaks ties between rows of one transfer.
            return Db.Written(columns, "ORDER BY statementcode, transdate, transactionamount, customername");
        }

        [Fact]
        public void MgInboundWritesReceivedTransfersOfWholeDaysThenASummary()
        {
            // Transfer 1 and transfer 2, which falls at 23:59 of the last day, are in range.
            // Transfer 3 (origin PAK), 4 (SEN) and 5 (the day after Last) stay out.
            Transfer(1, First.AddHours(14.5), "REC", "USA", "L1", 28000, 100, "Receiver One");
            Transfer(2, Last.AddHours(23.99), "REC", "GBR", "L9", 14000, 50, "Receiver Two");
            Transfer(3, First, "REC", "PAK", "L1", 999, 9, "From Home");
            Transfer(4, First, "SEN", "USA", "L1", 998, 8, "Sent");
            Transfer(5, Last.AddDays(1), "REC", "USA", "L1", 997, 7, "Too Late");
            // Neither planted row is rolled up, so each summary equals its own day's single
            // transfer: -100 and -50.
            EarlierTransferRow("InBond MG", "2024-03-10");
            EarlierTransferRow("OutBond MG");
            using (Window window = new Window(First, Last, Period))
            {
                window.Control<Button>("button10").PerformClick();
                // While the import runs, buttons 14, 12 and 16 are disabled. Button14 is enabled
                // again once the completion message shows.
                Assert.False(window.Control<Button>("button14").Enabled || window.Control<Button>("button12").Enabled || window.Control<Button>("button16").Enabled);
                window.Wait(() => window.Messages.Contains("MG IB Data Import Completed !"), "the import");
                Assert.True(window.Control<Button>("button14").Enabled);
            }
            // Detail rows negate the PKR principal as the amount and the USD principal as the
            // third rate, date the row at midnight, and copy the origin into the swift code. The
            // per-day summary is in USD with an amount equal to that day's USD sum, but its swift
            // code is USA even on the GBR day.
            Assert.Equal(new[]
            {
                "03/31/2024 | InBond MG | Sell | 2024-03-15 00:00:00 | APK500 | PKR | -28000 | 1 | -100 | CNIC1 | Receiver One | Addr | R1 | 1 | 9999 | M | IND | Home Remittance | MG | USA",
                "03/31/2024 | InBond MG | Sell | 2024-03-16 00:00:00 |  | PKR | -14000 | 1 | -50 | CNIC2 | Receiver Two | Addr | R2 | 1 | 9999 | M | IND | Home Remittance | MG | GBR",
                "03/31/2024 | InBond MG Trans BF To HO | Sell | 2024-03-15 00:00:00 | APK500 | USD | -100 | 1 | -100 |  |  |  |  | 2 | 2110 | M |  |  | MG | USA",
                "03/31/2024 | InBond MG Trans BF To HO | Sell | 2024-03-16 00:00:00 |  | USD | -50 | 1 | -50 |  |  |  |  | 2 | 2110 | M |  |  | MG | USA",
            }, Written("dateperiod, dealingwith, transactiontype, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, customercnic, customername, address, corporatecustomername, statementcode, purposecode, transactiontypecode, customertypecode, dealticketid, routingchannel, swiftcode").Where(r => !r.Contains("R0")));
        }

        [Fact]
        public void MgInboundCommissionSumsEachBranchDayAndReferenceThenSummarizesTheCommissions()
        {
            EarlierTransferRow();
            // Each branch, day and reference adds fx, commission and both market values. REF1
            // gives 10.004 + 2 + 0.5 + 0 = 12.504, written as -12.5, and REF2's two rows give 1 +
            // 1 = 2. The SEN row is left out.
            Commission(1, First.AddHours(10), "REC", "L1", "REF1", 10.004m, 2, 0.5m, 0);
            Commission(2, First.AddHours(11), "REC", "L1", "REF2", 1, 0, 0, 0);
            Commission(3, First.AddHours(12), "REC", "L1", "REF2", 1, 0, 0, 0);
            Commission(4, First, "SEN", "L1", "REF3", 100, 0, 0, 0);
            Run("button11", "MG IB Comm Data Import Completed !");
            // The summary adds -12.5 + -2 = -14.5. Its PKR rate of 572 is 286 for each of the two
            // reference groups, and the planted row stays outside the sum.
            Assert.Equal(new[]
            {
                "InBond MG | 2024-03-15 00:00:00 | APK500 | PKR | -28000 | 1 | -100 | R0 | 9999",
                "InBond Commission MG | 2024-03-15 00:00:00 | APK500 | USD | -12.5 | 286 | 1 | REF1 | 2270",
                "InBond Commission MG | 2024-03-15 00:00:00 | APK500 | USD | -2 | 286 | 1 | REF2 | 2270",
                "InBond Commission MG BF To HO | 2024-03-15 00:00:00 | APK500 | USD | -14.5 | 572 | -14.5 |  | 2110",
            }, Written("dealingwith, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, corporatecustomername, purposecode"));
        }

        [Fact]
        public void MgOutboundWritesOneRowPerCustomerDataRowAndSumsTheUsdPrincipal()
        {
            // Transfer 3 has two receivers, so it writes two rows, each carrying the full 11200
            // and 40. Transfer 4 has no receiver and writes none.
            Transfer(1, First.AddHours(9), "SEN", "ARE", "L1", 28000, 100, "Receiver One");
            Transfer(2, First.AddHours(10), "SEN", "ARE", "L1", 70000, 250, "Receiver Two");
            Transfer(3, Last, "SEN", "ARE", "L2", 11200, 40, "Receiver A", "Receiver B");
            Transfer(4, First, "SEN", "ARE", "L1", 999, 9);
            EarlierTransferRow();
            Run("button12", "MG OB Data Import Completed !");
            // Outbound rows keep positive signs. Each day's summary adds the USD of the written
            // rows: 100 + 250 = 350, then 40 + 40 = 80 because both customer rows of transfer 3
            // count.
            Assert.Equal(new[]
            {
                "OutBond MG | 2024-03-15 00:00:00 | APK500 | 28000 | 100 | Receiver One | 9999",
                "OutBond MG | 2024-03-15 00:00:00 | APK500 | 70000 | 250 | Receiver Two | 9999",
                "OutBond MG | 2024-03-16 00:00:00 | APK600 | 11200 | 40 | Receiver A | 9999",
                "OutBond MG | 2024-03-16 00:00:00 | APK600 | 11200 | 40 | Receiver B | 9999",
                "OutBond MG Trans BF To HO | 2024-03-15 00:00:00 | APK500 | 350 | 350 |  | 3110",
                "OutBond MG Trans BF To HO | 2024-03-16 00:00:00 | APK600 | 80 | 80 |  | 3110",
            }, Written("dealingwith, transdate, branchcode, transactionamount, ratefcyperusd, customername, purposecode").Where(r => r.StartsWith("Out")));
        }

        [Fact]
        public void MgOutboundCommissionSumsSentTransfersThenSummarizesTheCommissions()
        {
            EarlierTransferRow();
            // Only the SEN row counts: 5 + 7 = 12, written as -12. With a single group, the
            // summary's PKR rate stays 286.
            Commission(1, First.AddHours(10), "SEN", "L2", "REF1", 5, 7, 0, 0);
            Commission(2, First, "REC", "L2", "REF2", 100, 0, 0, 0);
            Run("button13", "MG OB Comm Data Import Completed !");
            Assert.Equal(new[]
            {
                "InBond MG | APK500 | PKR | -28000 | 1 | -100 | 9999",
                "OutBond Commission MG | APK600 | USD | -12 | 286 | 1 | 2270",
                "OutBond Commission MG BF To HO | APK600 | USD | -12 | 286 | -12 | 3110",
            }, Written("dealingwith, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, purposecode"));
        }

        [Fact]
        public void MgInboundShowsARefusedRowAndGoesOn()
        {
            // The database refuses the 60-character name with a "value too long" error. The job
            // shows that error and still writes the other transfer and the summary.
            Transfer(1, First, "REC", "USA", "L1", 28000, 100, new string('x', 60));
            Transfer(2, First, "REC", "USA", "L1", 14000, 50, "Fits");
            Window window = Run("button10", "MG IB Data Import Completed !");
            Assert.Contains(window.Messages, m => m.Contains("value too long"));
            Assert.Equal(new[] { "Fits | 9999", " | 2110" }, Written("customername, purposecode"));
        }

        [Fact]
        public void MgInboundWithAnEmptyRangeSkipsTheRowsAndTheSummary()
        {
            // With no transfer in range, the completion message is the only message. Only the
            // planted row's 9999 remains, so no summary is written.
            EarlierTransferRow();
            Transfer(1, Last.AddDays(1), "REC", "USA", "L1", 28000, 100, "Receiver One");
            Window window = Run("button10", "MG IB Data Import Completed !");
            Assert.Single(window.Messages);
            Assert.Equal(new[] { "9999" }, Written("purposecode"));
        }
    }
}
