using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Data.Sqlite;
using SmsEngine.IXNETOR3;
using Xunit;

namespace SmsEngine.Tests
{
    /// <summary>
    /// The jobs through the web service's stand-in; balances change as the tests send, so each
    /// test asks only for what its own calls decide.
    /// </summary>
    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// The OleDb classes here open this file through SQLite, so the tests create and read it
        /// with SQLite too.
        /// </summary>
        private const string LogFile = @"D:\sents.accdb";
        private readonly ClassUsersActions actions = new ClassUsersActions();

        private static string[] Numbers(int count)
        {
            // Example: Numbers(3) gives 09120000001, 09120000002 and 09120000003. D7 pads to seven
            // digits, so each number is 11 digits long.
            return Enumerable.Range(1, count).Select(i => "0912" + i.ToString("D7")).ToArray();
        }

        private static void FreshLog()
        {
            // File.Delete does nothing when the file is absent, so a first run works too.
            File.Delete(LogFile);
            // Without FailIfMissing, SQLite creates the file on open, which the OleDb connection
            // does not.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + LogFile))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // Sents.sql is read from the test output directory and run as a single command to
                // create the table.
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sents.sql"));
                command.ExecuteNonQuery();
            }
        }

        // MobileNumber, SendingStatus and SendingReport of each row of Sents, in the order logged.
        private static List<string[]> Sents()
        {
            List<string[]> rows = new List<string[]>();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + LogFile))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // rowid follows insertion order, so rows line up with the order the numbers were
                // sent.
                command.CommandText = "select MobileNumber, SendingStatus, SendingReport from Sents order by rowid";
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(new[] { reader.GetString(0), reader.GetString(1), reader.GetString(2) });
            }
            return rows;
        }

        [Fact]
        public void Send_logs_each_number_with_its_ID_and_returns_the_reply()
        {
            FreshLog();
            // Arguments: user, password, sender number, mobiles, text, status "1", count.
            string reply = actions.SendMessage("demo", "demo123", 3000, Numbers(3), "سلام دوست عزیز", "1", 3);
            List<string[]> rows = Sents();
            Assert.Equal(Numbers(3), rows.Select(r => r[0]));
            // Right after sending, every row's SendingReport is expected to read noreply.
            Assert.All(rows, r => Assert.Equal("noreply", r[2]));
            Assert.Equal("3 messages accepted, IDs " + rows[0][1] + " to " + rows[2][1], reply);
        }

        [Fact]
        public void Send_goes_out_in_batches_of_70()
        {
            FreshLog();
            string reply = actions.SendMessage("demo", "demo123", 3000, Numbers(150), "Hello", "1", 150);
            List<string[]> rows = Sents();
            // 150 numbers in batches of 70 go out as 70, 70 and 10, and the reply is expected to
            // be that of the last batch.
            Assert.StartsWith("10 messages accepted, IDs ", reply);
            Assert.Equal(Numbers(150), rows.Select(r => r[0]));
            Assert.Equal(150, rows.Select(r => r[1]).Distinct().Count());
        }

        [Fact]
        public void Send_without_the_log_file_appends_the_notice()
        {
            // With no file, the OleDb connection fails to open. The reply is then expected to
            // carry the provider's text and a Persian notice that the sends were kept only on the
            // site.
            File.Delete(LogFile);
            string reply = actions.SendMessage("demo", "demo123", 3000, Numbers(2), "سلام", "1", 2);
            Assert.StartsWith("2 messages accepted, IDs ", reply);
            Assert.EndsWith("اما به دلیل نبودن فایل اکسس در ابتدای درایو D فرستاده های شما فقط در سایت ذخیره شده اند ", reply);
        }

        // poor has 1500 rials and pays 150 a Persian part: 11 numbers are too many, 10 cost it all.
        [Fact]
        public void Send_beyond_the_balance_is_refused_and_nothing_is_sent()
        {
            FreshLog();
            Assert.Equal("کاربر گرامی شما موجودی کافی در حساب خود ندارید ", actions.SendMessage("poor", "poor123", 3000, Numbers(11), "سلام", "1", 11));
            // An empty log shows the refusal came before anything was logged.
            Assert.Empty(Sents());
        }

        [Fact]
        public void Send_costing_the_whole_balance_is_allowed()
        {
            FreshLog();
            // Equality with the balance passes the check, and all ten numbers are logged.
            Assert.StartsWith("10 messages accepted, IDs ", actions.SendMessage("poor", "poor123", 3000, Numbers(10), "سلام", "1", 10));
            Assert.Equal(10, Sents().Count);
        }

        private void Estelam(string UserName, string Password)
        {
            // Clearing both fields lets the wait tell fresh results from those of an earlier test.
            ClassMessenger.stringlabelbaghimandehesab = null;
            ClassMessenger.MessageForUSerFromIXNETOR = null;
            actions.UserEstelam(UserName, Password);
            // Waits at most 300 × 100 ms, about 30 seconds, then returns even if a field is still
            // null, leaving the assertion to fail.
            for (int i = 0; i < 300 && (ClassMessenger.stringlabelbaghimandehesab == null || ClassMessenger.MessageForUSerFromIXNETOR == null); i++)
                Thread.Sleep(100);
        }

        [Fact]
        public void Estelam_fills_the_balance_text_and_the_notices()
        {
            // The balance is read from the service first, because send tests in this class lower
            // demo's balance.
            string balance = new WebService3().EstelameUserName("demo", "demo123")[0];
            Estelam("demo", "demo123");
            // The expected text embeds the current balance and demo's Persian and English rates,
            // 150 and 120 rials.
            Assert.Equal("موجودي شمااكنون  " + balance + "  ريال است شما نماینده هستید و نرخ فارسی   150 ریال است و نرخ انگلیسی برای شما 120  ریال است  ", ClassMessenger.stringlabelbaghimandehesab);
            Assert.Equal("Notices for demo", ClassMessenger.MessageForUSerFromIXNETORTitle);
            // Every notice but the last is expected to end in five asterisks and a newline. The
            // sent count depends on earlier tests, so any digits pass.
            Assert.Matches(@"^Account: demo\*{5}\nBalance: " + balance + @" rials\*{5}\nMessages sent: \d+$", ClassMessenger.MessageForUSerFromIXNETOR);
        }

        [Fact]
        public void Estelam_with_a_wrong_password_shows_the_service_message()
        {
            Estelam("demo", "wrong");
            Assert.Equal("Wrong user name or password", ClassMessenger.stringlabelbaghimandehesab);
        }

        [Fact]
        public void Send_and_estelam_outlive_a_failed_service()
        {
            string url = new WebService3().Url;
            // Points proxies made after this line at a port expected to refuse connections;
            // finally puts the address back for later tests.
            ConfigurationManager.AppSettings["SmsEngine_IXNETOR3_WebService3"] = "http://localhost:1/";
            try
            {
                // A Persian connection-error text is expected at the start of the reply.
                Assert.StartsWith("خطا در اتصال", actions.SendMessage("demo", "demo123", 3000, Numbers(1), "سلام", "1", 1));
                Estelam("demo", "demo123");
                // With no service, the notices are expected to be only two separators, each five
                // asterisks and a newline.
                Assert.Equal("*****\n*****\n", ClassMessenger.MessageForUSerFromIXNETOR);
            }
            finally
            {
                ConfigurationManager.AppSettings["SmsEngine_IXNETOR3_WebService3"] = url;
            }
        }

        [Fact]
        public void Report_gives_the_status_of_sent_IDs_and_flags_unknown_ones()
        {
            FreshLog();
            actions.SendMessage("demo", "demo123", 3000, Numbers(2), "سلام", "1", 2);
            string[] ids = Sents().Select(r => r[1]).ToArray();
            Assert.Equal(new[] { "delivered to " + Numbers(2)[0], "delivered to " + Numbers(2)[1], "unknown ID 0" }, actions.GetReport(new[] { ids[0], ids[1], "0" }));
        }
    }
}
