// Stands in for the SMS provider's SOAP web service WebService3, which can't be had here: it serves
// the four operations that the program calls, doing the provider's work in memory for the accounts
// of accounts.txt. Start: mono WebService3.exe http://localhost:8080/WebService3.asmx
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace ProviderStandIn
{
    [ServiceContract(Namespace = "http://tempuri.org/")]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WebService3
    {
        class Account
        {
            public string Password, CustomerType;
            public long Balance, FarsiRate, EnglishRate;
            public int Sent;
        }

        // What a sent message keeps under its ID.
        class Message
        {
            public string Mobile;
        }

        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Message> kept = new Dictionary<string, Message>();
        private long lastID = 0;

        public WebService3(string accountsFile)
        {
            foreach (string line in File.ReadAllLines(accountsFile).Where(l => l.Trim() != ""))
            {
                string[] f = line.Split('\t');
                accounts[f[0]] = new Account { Password = f[1], Balance = long.Parse(f[2]), CustomerType = f[3], FarsiRate = long.Parse(f[4]), EnglishRate = long.Parse(f[5]) };
            }
        }

        private Account Login(string UserName, string Password)
        {
            Account account;
            if (UserName != null && accounts.TryGetValue(UserName, out account) && account.Password == Password)
                return account;
            return null;
        }

        [OperationContract(Action = "http://tempuri.org/EstelameUserName"), XmlSerializerFormat]
        public string[] EstelameUserName(string UserName, string Password)
        {
            Account account = Login(UserName, Password);
            if (account == null)
                return new string[] { "Wrong user name or password", null, null, null };
            return new string[] { account.Balance.ToString(), account.CustomerType, account.FarsiRate.ToString(), account.EnglishRate.ToString() };
        }

        [OperationContract(Action = "http://tempuri.org/SendMessageForIxredex"), XmlSerializerFormat]
        public string[] SendMessageForIxredex(string UserName, string Password, string SMS, string[] Mobiles, int count, long shomarehEkhtesasi, string status, out string[] sendinstatus)
        {
            Account account = Login(UserName, Password);
            if (account == null)
            {
                sendinstatus = new string[0];
                return new string[] { "Wrong user name or password: nothing was sent" };
            }
            bool english = (SMS ?? "").All(ch => char.GetUnicodeCategory(ch) != UnicodeCategory.OtherLetter);
            sendinstatus = new string[count];
            for (int i = 0; i < count; i++)
            {
                sendinstatus[i] = (++lastID).ToString();
                kept[sendinstatus[i]] = new Message { Mobile = Mobiles[i] };
            }
            account.Balance -= count * (english ? account.EnglishRate : account.FarsiRate);
            account.Sent += count;
            return new string[] { count + " messages accepted, IDs " + sendinstatus.FirstOrDefault() + " to " + sendinstatus.LastOrDefault() };
        }

        [OperationContract(Action = "http://tempuri.org/GetReport"), XmlSerializerFormat]
        public string[] GetReport(string[] IDs)
        {
            // An accepted message counts as delivered.
            return (IDs ?? new string[0]).Select(id => kept.ContainsKey(id ?? "") ? "delivered to " + kept[id].Mobile : "unknown ID " + id).ToArray();
        }

        [OperationContract(Action = "http://tempuri.org/MessagesForUser2"), XmlSerializerFormat]
        public void MessagesForUser2(string UserName, string Password, out string title, out string[] messages)
        {
            Account account = Login(UserName, Password);
            if (account == null)
            {
                title = "Wrong user name or password";
                messages = new string[] { "", "", "" };
                return;
            }
            title = "Notices for " + UserName;
            messages = new string[] { "Account: " + UserName, "Balance: " + account.Balance + " rials", "Messages sent: " + account.Sent };
        }

        static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(new WebService3(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt")));
            host.AddServiceEndpoint(typeof(WebService3), new BasicHttpBinding(), args[0]);
            host.Open();
            Console.WriteLine("WebService3 stand-in serving at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
