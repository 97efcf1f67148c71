using System;
using System.Data;
using System.Linq;
using Xunit;

namespace SBPReporting.Tests
{
    public class ForexterJobTests
    {
        private static readonly DateTime First = new DateTime(2024, 3, 15);
        private static readonly DateTime Period = new DateTime(2024, 3, 31);

        public ForexterJobTests()
        {
            Db.Clear("hqdb", "branches", "chartofaccounts", "bankdetail", "vouchermaster", "voucherdetail", "fctransaction", "applicationddtt");
            Db.Clear("sbpreporting", "dailytransaction", "dailytransactionbank");
            Db.Execute("hqdb", "INSERT INTO branches VALUES ('000001'), ('000002')");
        }

        private static void Account(string id, string title)
        {
            Db.Execute("hqdb", "INSERT INTO chartofaccounts VALUES (@p0, @p1)", id, title);
        }

        private static void Voucher(string branch, string account, string currency, DateTime date, decimal fcdr, decimal fccr, decimal dr, decimal cr, int? bank = null)
        {
            Db.Execute("hqdb", "INSERT INTO voucherdetail (fkbrcode, fkvno, vdate, fkaccountid, fkbankid, fkfccode, fcdr, fccr, dr, cr, rate, status) VALUES (@p0, 1, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 0, 0)",
                branch, date, account, bank, currency, fcdr, fccr, dr, cr);
        }

        // A USD customer deal of the day: the day's weighted average USD rate comes from these.
        private static void UsdCustomerRate(DateTime date, decimal quantity, decimal rate, string type = "Buy")
        {
            Db.Execute("hqdb", "INSERT INTO fctransaction (fkbrcode, fkvno, createdate, status, dealingwith, transactiontype, fccode, fcqty, fcrate) VALUES ('000009', 999, @p0, 0, 'Customer Dealing', @p3, 'USD', @p1, @p2)", date, quantity, rate, type);
        }

        private static DataTable Written(string order = "currencycode")
        {
            return Db.Rows("sbpreporting", "SELECT * FROM dailytransaction ORDER BY " + order);
        }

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
            DataTable rows = Written();
            Assert.Equal(new[] { "EUR", "JPY", "USD" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["currencycode"]));
            DataRow eur = rows.Rows[0];
            Assert.Equal("Opening FC On Hand", eur["dealingwith"]);
            Assert.Equal("03/31/2024", eur["dateperiod"]);
            Assert.Equal(First, eur["transdate"]);
            Assert.Equal("000001", eur["branchcode"]);
            Assert.Equal(1000.0, eur["transactionamount"]);
            Assert.Equal(300.0, eur["ratepkrperfcy"]);
            Assert.Equal(1071.43, eur["ratefcyperusd"]);
            Assert.Equal(new object[] { "4", "1420", "C" }, new[] { eur["statementcode"], eur["purposecode"], eur["transactiontypecode"] });
            DataRow jpy = rows.Rows[1];
            Assert.Equal(new object[] { 0.0, 0.0, 0.0 }, new[] { jpy["transactionamount"], jpy["ratepkrperfcy"], jpy["ratefcyperusd"] });
            DataRow usd = rows.Rows[2];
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
            Assert.Equal(new[] { "EUR", "GBP", "JPY", "USD" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["currencycode"]));
            DataRow gbp = rows.Rows[1];
            Assert.Equal("Closing FC On Hand", gbp["dealingwith"]);
            Assert.Equal(500.0, gbp["transactionamount"]);
            Assert.Equal(360.0, gbp["ratepkrperfcy"]);
            Assert.True(rows.Rows.Cast<DataRow>().All(r => (string)r["purposecode"] == "8420" && (string)r["transactiontypecode"] == "C"));
        }
        private static int voucherNumber;

        // One deal on its own voucher of the given day.
        private static void Deal(DateTime day, string dealingWith, string type, string currency, decimal quantity, decimal rate, string purpose = null, string residence = null, decimal? equsd = null, string customer = null, string bank = null, string passport = null, string bankCode = null)
        {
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
            Deal(First.AddDays(1), "Customer Dealing", "Buy", "USD", 7, 281, "Holding", "Residence", 7);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
                Assert.False(window.Control<System.Windows.Forms.PictureBox>("pictureBox1").Visible);
            }
            DataTable rows = Db.Rows("sbpreporting", "SELECT * FROM dailytransaction WHERE transactionamount = 500");
            Assert.Equal(1, Written().Rows.Count);
            DataRow deal = rows.Rows[0];
            Assert.Equal(new object[] { "03/31/2024", "Customer Dealing", "Buy", First, "000001", "USD" }, new[] { deal["dateperiod"], deal["dealingwith"], deal["transactiontype"], deal["transdate"], deal["branchcode"], deal["currencycode"] });
            Assert.Equal(new object[] { 281.0, 500.0 }, new[] { deal["ratepkrperfcy"], deal["ratefcyperusd"] });
            Assert.Equal("1234567890123", deal["customercnic"]);
            Assert.Equal("  Ali Khan  ", deal["customername"]);
            Assert.Equal("Some Corp", deal["corporatecustomername"]);
            Assert.Equal(new object[] { "000002", "4", "2411", "C", "IND" }, new[] { deal["counterpartycode"], deal["statementcode"], deal["purposecode"], deal["transactiontypecode"], deal["customertypecode"] });
        }

        [Fact]
        public void FcDealsPurposeCodesFollowDealingTypePurposeAndResidence()
        {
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
                Assert.Equal(cases[i].Dealing + " " + cases[i].Type + " " + cases[i].Purpose + " " + cases[i].Residence + ": " + cases[i].Code + " " + cases[i].TypeCode + " " + cases[i].Customer,
                    cases[i].Dealing + " " + cases[i].Type + " " + cases[i].Purpose + " " + cases[i].Residence + ": " + rows.Rows[i]["purposecode"] + " " + rows.Rows[i]["transactiontypecode"] + " " + rows.Rows[i]["customertypecode"]);
            }
        }

        [Fact]
        public void FcDealsWriteBankAndCardDealsTwiceAndRateThemAgainstTheDaysUsdAverage()
        {
            UsdCustomerRate(First, 100, 279);
            UsdCustomerRate(First, 100, 281);
            Deal(First, "Bank Dealing", "Buy", "EUR", 10, 300, bank: "Habib Metro Ltd", bankCode: "80");
            Deal(First, "Credit Cards", "Sell", "USD", 20, 282, bank: "Unlisted Bank");
            Deal(First, "Exchange Company A", "Sell", "EUR", 30, 300, bank: "Exchange A");
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
            }
            DataTable rows = Written("transactionamount, purposecode");
            Assert.Equal(5, rows.Rows.Count);
            Assert.Equal(new[] { "2110", "3520", "2110", "3520" }, rows.Rows.Cast<DataRow>().Take(4).Select(r => (string)r["purposecode"]));
            DataRow bank = rows.Rows[0];
            Assert.Equal(new object[] { 1.071429, "64", "Habib Metro Ltd", "245", "B", "AD", "80" }, new[] { bank["ratefcyperusd"], bank["customercnic"], bank["corporatecustomername"], bank["corporatebranchname"], bank["transactiontypecode"], bank["customertypecode"], bank["dealticketid"] });
            DataRow card = rows.Rows[2];
            Assert.Equal(new object[] { 1.0, "0", "0", "0" }, new[] { card["ratefcyperusd"], card["customercnic"], card["corporatebranchname"], card["dealticketid"] });
            Assert.Equal(1.071429, rows.Rows[4]["ratefcyperusd"]);
        }

        [Fact]
        public void FcDealsShowARefusedRowAndGoOnWithTheNext()
        {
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
        public void FcDealsWithNoDealsInTheRangeWriteNothingAndComplete()
        {
            Deal(First.AddDays(-1), "Customer Dealing", "Buy", "USD", 1, 280, "Holding", null, 1);
            using (Window window = new Window(First, First, Period))
            {
                window.Click("button3", "FC Data Import Completed !");
                Assert.Single(window.Messages);
            }
            Assert.Equal(0, Written().Rows.Count);
        }
    }
}
