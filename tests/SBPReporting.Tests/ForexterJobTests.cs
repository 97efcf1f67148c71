/*
 * Checks the reporting job end to end. Each test seeds source rows in hqdb: accounts, vouchers,
 * foreign-currency deals, bank details and DD/TT applications. It then opens a Window for a date
 * range and a reporting period, clicks import buttons and compares the rows that land in
 * sbpreporting's dailytransaction or dailytransactionbank. Many expected rates divide by the day's
 * USD average. The tests set that average with USD customer deals at 279 and 281, or at 280, so it
 * comes to 280.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace SBPReporting.Tests
{
    public class ForexterJobTests
    {
        /// <summary>
        /// First day of the range in most tests. Vouchers strictly before it make opening balances,
        /// and vouchers up to and including it make closing ones.
        /// </summary>
        private static readonly DateTime First = new DateTime(2024, 3, 15);
        /// <summary>
        /// Comes back as dateperiod "03/31/2024" on daily rows and as dataperiod on bank rows. Memo
        /// rows instead carry the first day of the range as "15-Mar-2024".
        /// </summary>
        private static readonly DateTime Period = new DateTime(2024, 3, 31);

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test. Only
        /// branches 000001 and 000002 are seeded here.
        /// </summary>
        public ForexterJobTests()
        {
            Db.Clear("hqdb", "branches", "chartofaccounts", "bankdetail", "vouchermaster", "voucherdetail", "fctransaction", "applicationddtt");
            Db.Clear("sbpreporting", "dailytransaction", "dailytransactionbank");
            Db.Execute("hqdb", "INSERT INTO branches VALUES ('000001'), ('000002')");
        }

        /// <summary>
        /// The title names the row, as "Opening FC On Hand" shows: the opening label is joined to
        /// the account title.
        /// </summary>
        private static void Account(string id, string title)
        {
            Db.Execute("hqdb", "INSERT INTO chartofaccounts VALUES (@p0, @p1)", id, title);
        }

        /// <summary>
        /// Every line goes in as voucher 1 with rate and status 0, and bank stays null unless a
        /// bank balance needs it. fcdr/fccr are foreign amounts and dr/cr rupee amounts, so EUR
        /// 1500 - 500 against 450000 - 150000 gives a rate of 300.
        /// </summary>
        private static void Voucher(string branch, string account, string currency, DateTime date, decimal fcdr, decimal fccr, decimal dr, decimal cr, int? bank = null)
        {
            Db.Execute("hqdb", "INSERT INTO voucherdetail (fkbrcode, fkvno, vdate, fkaccountid, fkbankid, fkfccode, fcdr, fccr, dr, cr, rate, status) VALUES (@p0, 1, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 0, 0)",
                branch, date, account, bank, currency, fcdr, fccr, dr, cr);
        }

        // A USD customer deal of the day: the day's weighted average USD rate comes from these.
        private static void UsdCustomerRate(DateTime date, decimal quantity, decimal rate, string type = "Buy")
        {
            // Branch 000009 is not among the seeded branches. @p3 carries the type, while @p1 and
            // @p2 carry quantity and rate. Two deals of 100 at 279 and 281 average to (27900 +
            // 28100) / 200 = 280.
            Db.Execute("hqdb", "INSERT INTO fctransaction (fkbrcode, fkvno, createdate, status, dealingwith, transactiontype, fccode, fcqty, fcrate) VALUES ('000009', 999, @p0, 0, 'Customer Dealing', @p3, 'USD', @p1, @p2)", date, quantity, rate, type);
        }

        /// <summary>
        /// The order text is pasted into the SQL, so it can list several columns, as in
        /// "transactionamount, purposecode".
        /// </summary>
        private static DataTable Written(string order = "currencycode")
        {
            return Db.Rows("sbpreporting", "SELECT * FROM dailytransaction ORDER BY " + order);
        }

        /// <summary>
        /// Only the FC On Hand lines reach the balances: the FC In Bank and Cash On Hand USD lines
        /// leave USD at 1000. EUR nets 1000 at (450000 - 150000) / 1000 = 300, and JPY nets to 0.
        /// GBP is dated on the first day, so it shows in closing balances but not opening ones. The
        /// PKR and blank-currency lines never show.
        /// </summary>
        private static void SeedCashBalances()
        {
            Account("001001001001", "FC On Hand");
            Account("001001001002", "FC In Bank");
            Account("001001001003", "Cash On Hand");
            Voucher("000001", "001001001001", "USD", new DateTime(2024, 3, 10), 1000, 0, 280000, 0);
            Voucher("000001", "001001001001", "EUR", new DateTime(2024, 3, 14), 1500, 500, 450000, 150000);
            Voucher("000001", "001001001001", "JPY", new DateTime(2024, 3, 1), 100, 100, 1000, 0);
            Voucher("000001", "001001001001", "GBP", First, 500, 0, 180000, 0);
            Voucher("000001", "001001001001", "PKR", new DateTime(2024, 3, 1), 100, 0, 100, 0);
            Voucher("000001", "001001001001", " ", new DateTime(2024, 3, 1), 100, 0, 100, 0);
            Voucher("000001", "001001001002", "USD", new DateTime(2024, 3, 1), 70, 0, 19600, 0);
            Voucher("000001", "001001001003", "USD", new DateTime(2024, 3, 1), 80, 0, 22400, 0);
            UsdCustomerRate(First, 100, 279);
            UsdCustomerRate(First, 100, 281);
        }

        [Fact]
        public void OpeningBalancesTakeVouchersBeforeTheFirstDay()
        {
            SeedCashBalances();
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button1", "Data Import Completed !");
            }
            // Rows are sorted by currency code.
            DataTable rows = Written();
            Assert.Equal(new[] { "EUR", "JPY", "USD" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["currencycode"]));
            DataRow eur = rows.Rows[0];
            Assert.Equal("Opening FC On Hand", eur["dealingwith"]);
            Assert.Equal("03/31/2024", eur["dateperiod"]);
            Assert.Equal(First, eur["transdate"]);
            Assert.Equal("000001", eur["branchcode"]);
            Assert.Equal(1000.0, eur["transactionamount"]);
            Assert.Equal(300.0, eur["ratepkrperfcy"]);
            // 1000 EUR at 300 PKR, over the USD average of 280, gives 300000 / 280 = 1071.43.
            Assert.Equal(1071.43, eur["ratefcyperusd"]);
            // Opening rows use purpose 1420, and closing rows use 8420.
            Assert.Equal(new object[] { "4", "1420", "C" }, new[] { eur["statementcode"], eur["purposecode"], eur["transactiontypecode"] });
            DataRow jpy = rows.Rows[1];
            // JPY nets to 0 FC and 0 PKR, and all three values come out 0.
            Assert.Equal(new object[] { 0.0, 0.0, 0.0 }, new[] { jpy["transactionamount"], jpy["ratepkrperfcy"], jpy["ratefcyperusd"] });
            DataRow usd = rows.Rows[2];
            // USD gives 280000 / 1000 = 280 PKR per unit, and 280000 / 280 = 1000.
            Assert.Equal(new object[] { 1000.0, 280.0, 1000.0 }, new[] { usd["transactionamount"], usd["ratepkrperfcy"], usd["ratefcyperusd"] });
        }

        [Fact]
        public void ClosingBalancesCountTheLastDayItself()
        {
            SeedCashBalances();
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button2", "Data Import Completed !");
            }
            DataTable rows = Written();
            // GBP, dated on the last day itself, joins the list here.
            Assert.Equal(new[] { "EUR", "GBP", "JPY", "USD" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["currencycode"]));
            DataRow gbp = rows.Rows[1];
            Assert.Equal("Closing FC On Hand", gbp["dealingwith"]);
            Assert.Equal(500.0, gbp["transactionamount"]);
            // 180000 / 500 = 360.
            Assert.Equal(360.0, gbp["ratepkrperfcy"]);
            Assert.True(rows.Rows.Cast<DataRow>().All(r => (string)r["purposecode"] == "8420" && (string)r["transactiontypecode"] == "C"));
        }
        /// <summary>
        /// Keeps growing across the tests of a run, so each deal gets a voucher number of its own.
        /// </summary>
        private static int voucherNumber;

        // One deal on its own voucher of the given day.
        private static void Deal(DateTime day, string dealingWith, string type, string currency, decimal quantity, decimal rate, string purpose = null, string residence = null, decimal? equsd = null, string customer = null, string bank = null, string passport = null, string bankCode = null)
        {
            // Each deal gets a vouchermaster row with its number and day. The contrabranch
            // '000002' comes back as counterpartycode.
            int voucher = ++voucherNumber;
            Db.Execute("hqdb", "INSERT INTO vouchermaster VALUES ('000001', @p0, @p1, 0)", voucher, day);
            Db.Execute("hqdb", "INSERT INTO fctransaction (fkbrcode, fkvno, createdate, status, dealingwith, transactiontype, fccode, fcqty, fcrate, equsd, customerpurpose, residence, customername, bank_excco, id_passportno, fcinbankcode, contrabranch, address) VALUES ('000001', @p0, @p1, 0, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, '000002', 'Street 1')",
                voucher, day, dealingWith, type, currency, quantity, rate, equsd, purpose, residence, customer, bank, passport, bankCode);
        }

        [Fact]
        public void FcDealsCopiesTheDealsOfTheRange()
        {
            UsdCustomerRate(First, 100, 280);
            Deal(First, "Customer Dealing", "Buy", "USD", 500, 281, "Holding", "Residence", 500, "  Ali Khan  ", "  Some Corp  ", "12345-6789012-3");
            // This deal falls a day after the range and must not be written.
            Deal(First.AddDays(1), "Customer Dealing", "Buy", "USD", 7, 281, "Holding", "Residence", 7);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
                // Once the import has completed, pictureBox1 must not be visible.
                Assert.False(window.Control<System.Windows.Forms.PictureBox>("pictureBox1").Visible);
            }
            // The deal is picked out by its amount. The count check below proves the next day's 7
            // USD deal was left out.
            DataTable rows = Db.Rows("sbpreporting", "SELECT * FROM dailytransaction WHERE transactionamount = 500");
            Assert.Equal(1, Written().Rows.Count);
            DataRow deal = rows.Rows[0];
            Assert.Equal(new object[] { "03/31/2024", "Customer Dealing", "Buy", First, "000001", "USD" }, new[] { deal["dateperiod"], deal["dealingwith"], deal["transactiontype"], deal["transdate"], deal["branchcode"], deal["currencycode"] });
            // ratepkrperfcy is the deal rate 281, and ratefcyperusd matches the equsd of 500 given
            // to the deal.
            Assert.Equal(new object[] { 281.0, 500.0 }, new[] { deal["ratepkrperfcy"], deal["ratefcyperusd"] });
            // Dashes are stripped from the passport field. corporatecustomername is the bank
            // argument trimmed, while customername keeps its spaces.
            Assert.Equal("1234567890123", deal["customercnic"]);
            Assert.Equal("  Ali Khan  ", deal["customername"]);
            Assert.Equal("Some Corp", deal["corporatecustomername"]);
            Assert.Equal(new object[] { "000002", "4", "2411", "C", "IND" }, new[] { deal["counterpartycode"], deal["statementcode"], deal["purposecode"], deal["transactiontypecode"], deal["customertypecode"] });
        }

        [Fact]
        public void FcDealsPurposeCodesFollowDealingTypePurposeAndResidence()
        {
            // Each case maps dealing type, direction, purpose and residence to a purpose code, a
            // transaction type code and a customer type code. Residence changes the code only for
            // the two travelling purposes, and Medical gets "0".
            var cases = new[]
            {
                new { Dealing = "Exchange Company OutSide", Type = "Buy", Purpose = (string)null, Residence = (string)null, Code = "3530", TypeCode = "JIA", Customer = "FE" },
                new { Dealing = "Exchange Company A", Type = "Buy", Purpose = (string)null, Residence = (string)null, Code = "2510", TypeCode = "C", Customer = "ECA" },
                new { Dealing = "Exchange Company B", Type = "Sell", Purpose = (string)null, Residence = (string)null, Code = "3510", TypeCode = "C", Customer = "ECB" },
                new { Dealing = "I.B.T", Type = "Buy", Purpose = (string)null, Residence = (string)null, Code = "2550", TypeCode = "C", Customer = "ECA" },
                new { Dealing = "I.B.T", Type = "Sell", Purpose = (string)null, Residence = (string)null, Code = "3550", TypeCode = "C", Customer = "ECA" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Holding", Residence = (string)null, Code = "2411", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Travelling", Residence = "Residence", Code = "2350", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Travelling", Residence = "Non-Residence", Code = "2250", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Religious Travelling", Residence = "Residence", Code = "2310", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Religious Travelling", Residence = "Non-Residence", Code = "2210", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Education", Residence = (string)null, Code = "2470", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Family Support", Residence = (string)null, Code = "2411", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Deposit to FC Bank Account", Residence = (string)null, Code = "2410", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Deposit to FC Bank Account", Residence = (string)null, Code = "3410", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Holding", Residence = (string)null, Code = "3420", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Education", Residence = (string)null, Code = "3230", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Family Support", Residence = (string)null, Code = "3420", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Travelling", Residence = "Residence", Code = "3250", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Travelling", Residence = "Non-Residence", Code = "3350", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Religious Travelling", Residence = "Residence", Code = "3210", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Sell", Purpose = "Religious Travelling", Residence = "Non-Residence", Code = "3310", TypeCode = "C", Customer = "IND" },
                new { Dealing = "Customer Dealing", Type = "Buy", Purpose = "Medical", Residence = (string)null, Code = "0", TypeCode = "C", Customer = "IND" },
            };
            for (int i = 0; i < cases.Length; i++)
            {
                // Case i gets quantity and equsd i + 1, so ordering the written rows by
                // transactionamount lines them up with the cases.
                Deal(First, cases[i].Dealing, cases[i].Type, "USD", i + 1, 280, cases[i].Purpose, cases[i].Residence, i + 1);
            }
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
            }
            DataTable rows = Written("transactionamount");
            Assert.Equal(cases.Length, rows.Rows.Count);
            for (int i = 0; i < cases.Length; i++)
            {
                // Both sides carry the case's inputs, so a mismatch names the case that failed.
                Assert.Equal(cases[i].Dealing + " " + cases[i].Type + " " + cases[i].Purpose + " " + cases[i].Residence + ": " + cases[i].Code + " " + cases[i].TypeCode + " " + cases[i].Customer,
                    cases[i].Dealing + " " + cases[i].Type + " " + cases[i].Purpose + " " + cases[i].Residence + ": " + rows.Rows[i]["purposecode"] + " " + rows.Rows[i]["transactiontypecode"] + " " + rows.Rows[i]["customertypecode"]);
            }
        }

        [Fact]
        public void FcDealsWriteBankAndCardBuysAs2110AndSellsAs3520AndRateThemAgainstTheDaysUsdAverage()
        {
            // Sets the day's USD average to 280.
            UsdCustomerRate(First, 100, 279);
            UsdCustomerRate(First, 100, 281);
            // Bank Dealing Buy becomes purpose 2110, type B and customer AD. The bankCode 80 comes
            // back as dealticketid, with "64" and "245" as CNIC and branch for this bank name. The
            // unlisted card bank gets "0" for all three.
            Deal(First, "Bank Dealing", "Buy", "EUR", 10, 300, bank: "Habib Metro Ltd", bankCode: "80");
            Deal(First, "Credit Cards", "Sell", "USD", 20, 282, bank: "Unlisted Bank");
            Deal(First, "Exchange Company A", "Sell", "EUR", 30, 300, bank: "Exchange A");
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
            }
            DataTable rows = Written("transactionamount, purposecode");
            // Sorted by amounts 10, 20 and 30: bank buy 2110, card sell 3520, exchange company
            // sell 3510.
            Assert.Equal(new[] { "2110", "3520", "3510" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["purposecode"]));
            DataRow bank = rows.Rows[0];
            // Both EUR rows get 300 / 280 = 1.071429, while the USD card row gets 1.
            Assert.Equal(new object[] { 1.071429, "64", "Habib Metro Ltd", "245", "B", "AD", "80" }, new[] { bank["ratefcyperusd"], bank["customercnic"], bank["corporatecustomername"], bank["corporatebranchname"], bank["transactiontypecode"], bank["customertypecode"], bank["dealticketid"] });
            DataRow card = rows.Rows[1];
            Assert.Equal(new object[] { 1.0, "0", "0", "0" }, new[] { card["ratefcyperusd"], card["customercnic"], card["corporatebranchname"], card["dealticketid"] });
            Assert.Equal(1.071429, rows.Rows[2]["ratefcyperusd"]);
        }

        [Fact]
        public void FcDealsShowARefusedRowAndGoOnWithTheNext()
        {
            // The 60-character name is refused with "value too long". The import reports it and
            // still writes the next deal.
            Deal(First, "Customer Dealing", "Buy", "USD", 1, 280, "Holding", null, 1, new string('x', 60));
            Deal(First, "Customer Dealing", "Buy", "USD", 2, 280, "Holding", null, 2, "Fits");
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
                Assert.Contains(window.Messages, m => m.Contains("value too long"));
            }
            Assert.Equal(new object[] { "Fits" }, Written().Rows.Cast<DataRow>().Select(r => r["customername"]));
        }

        [Fact]
        public void FcDealsThatFailToReadShowTheErrorInsteadOfCompletion()
        {
            UsdCustomerRate(First, 100, 280);
            // A zero quantity makes reading the deals fail with a division by zero.
            Deal(First, "Bank Dealing", "Buy", "EUR", 0, 300, bank: "Habib Metro Ltd");
            using (Window window = new Window(First, First, Period))
            {
                // The completion text never comes in this test, so the button is pressed directly
                // and the test waits for two messages instead.
                window.Control<System.Windows.Forms.Button>("button3").PerformClick();
                window.Wait(() => window.Messages.Count == 2, "the failure");
                Assert.Contains(window.Messages, m => m.Contains("division by zero"));
                Assert.DoesNotContain("FC Data Import Completed !", window.Messages);
            }
        }

        // No USD customer deal on the day and no vouchers for most memo accounts: the NULL rates
        // and balances are written as 0.
        [Fact]
        public void ImportsWriteAMissingUsdRateOrBalanceAsZero()
        {
            // There is no USD customer deal, so the day's USD average is NULL and every rate that
            // divides by it is written as 0.
            Account("001001001001", "FC On Hand");
            Voucher("000001", "001001001001", "EUR", First.AddDays(-1), 1000, 0, 300000, 0);
            Deal(First, "Exchange Company A", "Sell", "EUR", 30, 300, bank: "Exchange A");
            // Paid Up Capital is credited 3500 USD against 1000000 PKR and comes back as amount
            // 1000000 with 3500.
            Voucher("000001", "003001001001001", "USD", First.AddDays(-1), 0, 3500, 0, 1000000);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button1", "Data Import Completed !");
                window.Click("button3", "FC Data Import Completed !");
                window.Click("button17", "Memo Items Import Completed !");
            }
            // The EUR opening balance and the exchange deal keep their amounts, but both get
            // ratefcyperusd 0.
            Assert.Equal(new[] { "Opening FC On Hand | EUR | 1000 | 0", "Exchange Company A | EUR | 30 | 0" },
                Db.Written("dealingwith, currencycode, transactionamount, ratefcyperusd", "WHERE statementcode = '4' ORDER BY transactionamount DESC"));
            // WU Advance Reserve has no vouchers, so its amount and rate are 0.
            Assert.Equal(new[] { "Paid Up Capital | 1000000 | 3500", "WU Advance Reserve | 0 | 0" },
                Db.Written("dealingwith, transactionamount, ratefcyperusd", "WHERE dealingwith IN ('Paid Up Capital', 'WU Advance Reserve') ORDER BY 1"));
        }

        [Fact]
        public void FcDealsWithNoDealsInTheRangeWriteNothingAndComplete()
        {
            // The only deal is a day before the range. Nothing is written, and the completion
            // message is the only message.
            Deal(First.AddDays(-1), "Customer Dealing", "Buy", "USD", 1, 280, "Holding", null, 1);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
                Assert.Single(window.Messages);
            }
            Assert.Equal(0, Written().Rows.Count);
        }
        /// <summary>
        /// Bank 1 holds EUR and bank 2 holds USD. Branch 000001 puts 100 and then 50 EUR in bank 1
        /// and 200 USD in bank 2. The 999 EUR of branch 000002 is absent from the expected rows.
        /// Only 1 March has a USD average.
        /// </summary>
        private static void SeedBankBalances()
        {
            Account("001001001004001", "FC In Bank");
            Db.Execute("hqdb", "INSERT INTO bankdetail VALUES (1, 'Bank A L Habib Ltd', 'EUR', 'Main', 'ACC-1'), (2, 'Habib Metro Bank', 'USD', 'Main', 'ACC-2')");
            Voucher("000001", "001001001004001", "EUR", new DateTime(2024, 3, 1), 100, 0, 30000, 0, 1);
            Voucher("000001", "001001001004001", "EUR", new DateTime(2024, 3, 2), 50, 0, 15000, 0, 1);
            Voucher("000001", "001001001004001", "USD", new DateTime(2024, 3, 1), 200, 0, 56000, 0, 2);
            Voucher("000002", "001001001004001", "EUR", new DateTime(2024, 3, 1), 999, 0, 299700, 0, 1);
            UsdCustomerRate(new DateTime(2024, 3, 1), 100, 280);
        }

        // Days 1 and 2 March: a running balance per day, rated against that day's USD average.
        private static void AssertBankBalances(string label, string purpose)
        {
            DataTable rows = Db.Rows("sbpreporting", "SELECT * FROM dailytransactionbank ORDER BY transactiondate, currencycode");
            // EUR runs from 100 on the 1st to 150 on the 2nd. EUR is rated 300 / 280 = 1.071429 on
            // the 1st but 0 on the 2nd, which has no USD deal, while USD is 1 on both days.
            Assert.Equal(
                new[] { "03/01/2024 EUR 100 1.071429", "03/01/2024 USD 200 1", "03/02/2024 EUR 150 0", "03/02/2024 USD 200 1" },
                rows.Rows.Cast<DataRow>().Select(r => ((DateTime)r["transactiondate"]).ToString("MM/dd/yyyy") + " " + r["currencycode"] + " " + r["amount"] + " " + r["ratefcyperusd"]));
            DataRow eur = rows.Rows[0];
            // 30000 PKR / 100 EUR = 300, and 30000 / 280 = 107.1429 USD. The statement name joins
            // the label, the bank name and the currency.
            Assert.Equal(new object[] { "03/31/2024", label + " Bank A L Habib Ltd EUR", purpose, 300.0, 30000.0, 107.1429, "23", "355", "ACC-1", "ETH" },
                new[] { eur["dataperiod"], eur["statementname"], eur["purposecode"], eur["ratepkrperfcy"], eur["amountinequivalentpkr"], eur["amountinequivalentusd"], eur["customerid"], eur["customerbranchcodeifcorporate"], eur["accountno"], eur["countrycode"] });
        }

        [Fact]
        public void BankOpeningBalancesRunOneQueryADayEndingTheDayBefore()
        {
            SeedBankBalances();
            // A range of 2 to 3 March gives rows for 1 and 2 March, so each day's balance ends the
            // day before; opening uses purpose 1320.
            using (Window window = new Window(new DateTime(2024, 3, 2), new DateTime(2024, 3, 3), Period))
            {
                window.Click("button15", "FC Data Import Completed !");
            }
            AssertBankBalances("Opening", "1320");
        }

        [Fact]
        public void BankClosingBalancesRunOneQueryADayStartingTheDayAfter()
        {
            SeedBankBalances();
            // A range of 29 February to 1 March gives rows for 1 and 2 March, one day after each;
            // closing uses purpose 8320.
            using (Window window = new Window(new DateTime(2024, 2, 29), new DateTime(2024, 3, 1), Period))
            {
                window.Click("button16", "FC Data Import Completed !");
            }
            AssertBankBalances("Closing", "8320");
        }

        [Fact]
        public void MemoItemsWriteEveryBlockFromItsOwnAccountsAndTables()
        {
            // Vouchers five days before the range make the 15 March balances. The vouchers on the
            // 16th give a second row for the two WU accounts they touch.
            DateTime before = First.AddDays(-5);
            DateTime inRange = First.AddDays(1);
            Voucher("000001", "002001001008001", "USD", before, 0, 100, 0, 28000);
            Voucher("000001", "002001001008001", "USD", inRange, 0, 50, 0, 14000);
            Voucher("000001", "001001002005001", "USD", before, 200, 0, 56000, 0);
            Voucher("000001", "001001002005001", "USD", inRange, 0, 300, 0, 84000);
            Voucher("000001", "002001001004002", "USD", before, 0, 40, 0, 11200);
            Voucher("000001", "002001001008002", "USD", before, 0, 10, 0, 2800);
            Voucher("000001", "001001002005002", "USD", before, 20, 0, 5600, 0);
            Voucher("000001", "002001001004004", "USD", before, 0, 30, 0, 8400);
            Voucher("000001", "003001001001001", "USD", before, 0, 3500, 0, 1000000);
            // Sets a USD average of 280 on the voucher day and on the day before the range, when
            // the TOM deals are created.
            UsdCustomerRate(before, 100, 280);
            UsdCustomerRate(First.AddDays(-1), 100, 280);
            // DD-1 has no value in its third column and comes back as Pending DD/TT. DD-2 has a
            // date there and is left out.
            Db.Execute("hqdb", "INSERT INTO applicationddtt VALUES ('DD-1', @p0, NULL, 0, 'EUR', 10, 300, 3000), ('DD-2', @p0, @p1, 0, 'EUR', 99, 300, 29700)", before, First.AddDays(-2));
            // Deals created before the range with a future date ten days on and tom 'False' become
            // Future rows. Deals created the day before, with the first day as future date and tom
            // 'True', become TOM rows.
            Db.Execute("hqdb", "INSERT INTO fctransaction (fkbrcode, fkvno, createdate, status, dealingwith, transactiontype, fccode, fcqty, fcrate, futuredate, tom) VALUES " +
                "('000001', 1, @p0, 0, 'Bank Dealing', 'Buy', 'USD', 60, 280, @p1, 'False'), ('000001', 2, @p0, 0, 'Bank Dealing', 'Sell', 'EUR', 70, 300, @p1, 'False'), " +
                "('000001', 3, @p2, 0, 'Bank Dealing', 'Buy', 'GBP', 80, 350, @p3, 'True'), ('000001', 4, @p2, 0, 'Bank Dealing', 'Sell', 'USD', 90, 280, @p3, 'True')",
                before, First.AddDays(10), First.AddDays(-1), First);
            using (Window window = new Window(First, First.AddDays(5), Period))
            {
                window.Click("button17", "Memo Items Import Completed !");
                Assert.Single(window.Messages);
            }
            DataTable rows = Written("dealingwith, transdate");
            // Each line reads dealingwith, date, currency, amount, ratepkrperfcy, ratefcyperusd
            // and purpose. The USD figure is PKR / 280, as with 21000 / 280 = 75 and 3000 / 280 =
            // 10.71. The 16 March rows hold only that day's movement: 50 on the reserve, and 0
            // where the receivable was credited 300.
            Assert.Equal(new[]
            {
                "Future Buy 03/15 USD 60 16800 60 3020",
                "Future Sell 03/15 EUR 70 21000 75 3020",
                "MG Advance Reserve 03/15 USD 10 2800 10 8510",
                "MG Advice Payable 03/15 USD 30 8400 30 8540",
                "MG Advice Receivable 03/15 USD 20 5600 20 8540",
                "Paid Up Capital 03/15 USD 1000000 1000000 3500 8570",
                "Pending DD/TT 03/15 EUR 10 3000 10.71 8560",
                "TOM Buy 03/15 GBP 80 28000 100 3020",
                "TOM Sell 03/15 USD 90 25200 90 3020",
                "WU Advance Reserve 03/15 USD 100 28000 100 8510",
                "WU Advance Reserve 03/16 USD 50 14000 50 8510",
                "WU Advice Payable 03/15 USD 40 11200 40 8540",
                "WU Advice Receivable 03/15 USD 200 56000 200 8540",
                "WU Advice Receivable 03/16 USD 0 0 0 8540",
            }, rows.Rows.Cast<DataRow>().Select(r => r["dealingwith"] + " " + ((DateTime)r["transdate"]).ToString("MM/dd") + " " + r["currencycode"] + " " + r["transactionamount"] + " " + r["ratepkrperfcy"] + " " + r["ratefcyperusd"] + " " + r["purposecode"]));
            // Every memo row carries the first day as dd-MMM-yyyy and statement code 5.
            Assert.True(rows.Rows.Cast<DataRow>().All(r => (string)r["dateperiod"] == "15-Mar-2024" && (string)r["statementcode"] == "5"));
        }
    }
}
