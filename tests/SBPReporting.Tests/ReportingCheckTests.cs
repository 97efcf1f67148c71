/*
 * Seeds dailytransaction rows and checks four reporting jobs: posting zero openings, listing
 * missing openings and negative closings, reconciling each day's movements, and recomputing USD
 * figures from head-office sell rates. Row marks every seed with the dealing name Seeded, so a
 * filter on that name keeps only what a job wrote. Grid reads the dialog a check opens, and
 * OnDialog lets a test act inside that dialog, such as pressing its post button, while the job
 * runs.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SBPReporting.Tests
{
    public class ReportingCheckTests
    {
        private static readonly DateTime First = new DateTime(2024, 3, 15);
        private static readonly DateTime Period = new DateTime(2024, 3, 31);

        public ReportingCheckTests()
        {
            Db.Clear("sbpreporting", "dailytransaction", "currencylookup");
            Db.Clear("hqdb", "fctransaction");
        }

        /// <summary>
        /// The defaults give a PKR rate of 300, a USD figure of 0 and statement code 4.
        /// </summary>
        private static void Row(string purpose, string branch, string currency, DateTime day, double amount, double pkrRate = 300, double usdRate = 0, string statement = "4")
        {
            Db.Execute("sbpreporting", "INSERT INTO dailytransaction (dateperiod, dealingwith, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, statementcode, purposecode) VALUES ('03/31/2024', 'Seeded', @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                day, branch, currency, amount, pkrRate, usdRate, statement, purpose);
        }

        private static string[] Written(string columns, string where = "true")
        {
            // The where text is pasted into the SQL as it stands, and ORDER BY 1 sorts on the
            // first listed column only.
            return Db.Written(columns, "WHERE " + where + " ORDER BY 1");
        }

        private static string[] Grid(Form dialog, params string[] columns)
        {
            // Skips the grid's new-row placeholder, formats date cells as month/day and sorts the
            // joined lines, so the expected arrays do not depend on grid order.
            DataGridView grid = (DataGridView)dialog.Controls["grdData"];
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => string.Join(" ", columns.Select(c => r.Cells[c].Value is DateTime ? ((DateTime)r.Cells[c].Value).ToString("MM/dd") : r.Cells[c].Value.ToString())))
                .OrderBy(s => s).ToArray();
        }

        [Fact]
        public void ZeroOpeningsAddOneZeroOpeningPerKeyWithoutOne()
        {
            // EUR has purchase and sales rows but no 1420 row, and USD already has one. The GBP
            // row lies five days past the one-day range, so only EUR gets a zero opening.
            Row("2510", "000001", "EUR", First, 500);
            Row("3510", "000001", "EUR", First, 300);
            Row("1420", "000001", "USD", First, 100);
            Row("2510", "000001", "USD", First, 50);
            Row("2510", "000001", "GBP", First.AddDays(5), 70);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button4", "Opening Balance Null Value Updated");
            }
            // The written opening has zero amount and rates, statement 4, purpose 1420 and type
            // code C.
            Assert.Equal(new[]
            {
                "03/31/2024 00:00:00 | Opening FC On Hand |  | 2024-03-15 00:00:00 | 000001 | EUR | 0 | 0 | 0 | 4 | 1420 | C",
            }, Written("dateperiod, dealingwith, transactiontype, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, statementcode, purposecode, transactiontypecode", "dealingwith <> 'Seeded'"));
        }

        [Fact]
        public void ZeroOpeningsSayTheyUpdatedEvenWhenNothingWasMissing()
        {
            Row("1420", "000001", "USD", First, 100);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button4", "Opening Balance Null Value Updated");
            }
            // The message appears even though nothing is added: only the seeded row is in the
            // table.
            Assert.Single(Written("purposecode"));
        }

        [Fact]
        public void CheckOpeningsListsMissingOpeningsAndNegativeClosingsAndPostsZeroOpenings()
        {
            // EUR lacks a 1420 row and USD closes at -5 under 8420, so both are flagged. GBP has
            // an opening and no negative closing, so it is passed over.
            Row("2510", "000001", "EUR", First, 500);
            Row("1420", "000001", "USD", First, 100);
            Row("8420", "000001", "USD", First, -5);
            Row("2510", "000001", "GBP", First, 50);
            Row("1420", "000001", "GBP", First, 50);
            string[] flagged = null;
            string[] flaggedAgain = null;
            using (Window window = new Window(First, First, Period))
            {
                // The first run captures the grid and presses post, which adds a zero opening only
                // for the key that has none.
                window.OnDialog = dialog =>
                {
                    flagged = Grid(dialog, "BranchCode", "CurrencyCode", "TransDate", "Opening", "Closing");
                    ((Button)dialog.Controls["btnPostOpening"]).PerformClick();
                };
                window.Click("button9", "Data Uploaded Successfully");
                // On the second run EUR has its zero opening and drops out, while USD's negative
                // closing still shows.
                window.OnDialog = dialog => flaggedAgain = Grid(dialog, "CurrencyCode", "Opening", "Closing");
                window.Control<Button>("button9").PerformClick();
                window.Wait(() => flaggedAgain != null, "the check run again");
                Assert.DoesNotContain(window.Messages, m => m.StartsWith("Error"));
            }
            // The EUR line ends in two spaces because its opening and closing cells are empty.
            Assert.Equal(new[] { "000001 EUR 03/15  ", "000001 USD 03/15 100 -5" }, flagged);
            Assert.Equal(new[] { " 03/31/2024 | Opening FC On Hand | 2024-03-15 00:00:00 | 000001 | EUR | 0 | 4 | 1420 | C" },
                Written("dateperiod, dealingwith, transdate, branchcode, currencycode, transactionamount, statementcode, purposecode, transactiontypecode", "dealingwith <> 'Seeded'"));
            Assert.Equal(new[] { "USD 100 -5" }, flaggedAgain);
        }

        [Fact]
        public void CheckOpeningsWithNothingFlaggedSaysAllAreValidated()
        {
            Row("2510", "000001", "GBP", First, 50);
            Row("1420", "000001", "GBP", First, 50);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button9", "All Transactions Are Valiated!");
            }
        }

        [Fact]
        public void ReconciliationListsUnbalancedDaysAndPostsTheDifferenceForBranch000001()
        {
            // The grid shows 1420 as Opening, 2510 as Purchase, 3510 as Sales and 8420 as Closing.
            // Diff is the closing minus (opening + purchase - sales): EUR gives 1150 - (1000 + 500
            // - 300) = -50, JPY gives 30 - 10 = 20, and USD nets to 0 and is not listed.
            Row("1420", "000001", "EUR", First, 1000, 300, 1500);
            Row("2510", "000001", "EUR", First, 500, 300, 750);
            Row("3510", "000001", "EUR", First, 300, 300, 450);
            Row("8420", "000001", "EUR", First, 1150, 300, 1725);
            Row("1420", "000001", "JPY", First, 10, 2, 1);
            Row("8420", "000001", "JPY", First, 30, 2, 3);
            Row("1420", "000001", "USD", First, 100, 280, 100);
            Row("8420", "000001", "USD", First, 100, 280, 100);
            // Branch 000003 is listed with a difference of 20 but gets no posting. The
            // null-currency row is likewise listed with -10 and no posting.
            Row("1420", "000003", "GBP", First, 100, 350, 120);
            Row("8420", "000003", "GBP", First, 120, 350, 144);
            Row("1420", "000001", null, First, 10, 1, 1);
            string[] listed = null;
            using (Window window = new Window(First, First, Period))
            {
                window.OnDialog = dialog =>
                {
                    listed = Grid(dialog, "BranchCode", "CurrencyCode", "Opening", "Purchase", "Sales", "Closing", "Diff");
                    ((Button)dialog.Controls["btnPostDifference"]).PerformClick();
                };
                // The job ends with this error message instead of the success message, yet both
                // branch 000001 postings are written.
                window.Click("button14", "Error in Savning Opening Balance");
                Assert.DoesNotContain("Data Uploaded Successfully", window.Messages);
            }
            Assert.Equal(new[] { "000001  10 0 0 0 -10", "000001 EUR 1000 500 300 1150 -50", "000001 JPY 10 0 0 30 20", "000003 GBP 100 0 0 120 20" }, listed);
            // A positive difference posts a Buy with purpose 2550 and a negative one a Sell with
            // purpose 3550, both as positive amounts against counterparty 000002. The USD rate
            // matches the seed ratio: 1500 / 1000 = 1.5 for EUR and 1 / 10 = 0.1 for JPY.
            Assert.Equal(new[]
            {
                " 03/31/2024 | I.B.T | Buy | 2024-03-15 00:00:00 | 000001 | JPY | 20 | 2 | 0.1 | 000002 | 4 | 2550 | C | ECA",
                " 03/31/2024 | I.B.T | Sell | 2024-03-15 00:00:00 | 000001 | EUR | 50 | 300 | 1.5 | 000002 | 4 | 3550 | C | ECA",
            }, Written("dateperiod, dealingwith, transactiontype, transdate, branchcode, currencycode, transactionamount, ratepkrperfcy, ratefcyperusd, counterpartycode, statementcode, purposecode, transactiontypecode, customertypecode", "dealingwith <> 'Seeded'"));
        }

        [Fact]
        public void ReconciliationWithBalancedDaysSaysAllAreValidated()
        {
            // 100 + 50 - 0 = 150 equals the closing, so nothing is listed.
            Row("1420", "000001", "USD", First, 100, 280, 100);
            Row("2510", "000001", "USD", First, 50, 280, 50);
            Row("8420", "000001", "USD", First, 150, 280, 150);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button14", "All Transactions Are Valiated!");
            }
        }

        [Fact]
        public void UpdateCurrenciesCleansRatesAndMapsCodes()
        {
            // The two USD sells of branch 000001 average (279 + 281) / 2 = 280. The buy at 100
            // takes no part, as the EUR figure below bears out.
            Db.Execute("hqdb", "INSERT INTO fctransaction (fkbrcode, createdate, status, dealingwith, transactiontype, fccode, fcqty, fcrate) VALUES ('000001', @p0, 0, 'Customer Dealing', 'Sell', 'USD', 1, 279), ('000001', @p0, 0, 'Customer Dealing', 'Sell', 'USD', 1, 281), ('000001', @p0, 0, 'Customer Dealing', 'Buy', 'USD', 1, 100)", First);
            Db.Execute("sbpreporting", "INSERT INTO currencylookup VALUES ('CHY', 'CNY')");
            Row("2510", "000001", "EUR", First, 0);
            Row("1420", "000001", "EUR", First, 10000, 300, 0);
            Row("1420", "000001", "USD", First, 500, 280, 500);
            Row("1420", "000002", "GBP", First, 100, 350, 100);
            Row("8420", "000002", "GBP", First, -100, 350, -100);
            Row("8420", "000002", "GBP", First.AddDays(-1), 40, 350, 40);
            Row("2510", "000001", "CHY", First, 70, 40, 9);
            Row("2510", "000001", "YEN", First, 80, 2, 9);
            Row("9999", "000001", "PKR", First, 90, 1, 0, "1");
            using (Window window = new Window(First, First, Period))
            {
                window.Click("btnUpdateCurrency", "All Currencies Updated!");
            }
            // Rows with purpose 1420 or 8420 get amount × PKR rate ÷ 280 as their USD figure. EUR
            // gives 10000 × 300 ÷ 280 = 10714.29, and the GBP closing dated a day before the range
            // gives 40 × 350 ÷ 280 = 50. The 2510 rows keep their rate of 9, CHY becomes CNY
            // through the lookup, and YEN shows no currency code. The PKR row gets rate 1, while
            // the zero-amount EUR row and both first-day GBP rows of branch 000002 are gone.
            Assert.Equal(new[]
            {
                "1420 | 000001 | EUR | 10000 | 10714.29",
                "1420 | 000001 | USD | 500 | 500",
                "2510 | 000001 | 80 | 9",
                "2510 | 000001 | CNY | 70 | 9",
                "8420 | 000002 | GBP | 40 | 50",
                "9999 | 000001 | PKR | 90 | 1",
            }, Written("purposecode, branchcode, currencycode, transactionamount, round(ratefcyperusd::numeric, 2)::float8"));
        }

        [Fact]
        public void UpdateCurrenciesWithoutAUsdSellRateLeaveTheRatesAsImportedAndFinish()
        {
            Db.Execute("sbpreporting", "INSERT INTO currencylookup VALUES ('CHY', 'CNY')");
            Row("1420", "000001", "EUR", First, 10000, 300, 10500);
            Row("2510", "000001", "CHY", First, 70, 40, 9);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("btnUpdateCurrency", "All Currencies Updated!");
            }
            // Without fctransaction rows the USD figures stay as seeded, but CHY is still mapped
            // to CNY and completion is still reported.
            Assert.Equal(new[] { "1420 | EUR | 10500", "2510 | CNY | 9" }, Written("purposecode, currencycode, ratefcyperusd"));
        }
    }
}
