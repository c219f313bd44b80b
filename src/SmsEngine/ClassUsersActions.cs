/*
 * Sends one SMS text to a list of mobile numbers through the WebService3 proxy and logs each
 * recipient to a local Access file. SendMessage first sizes the text with IsEnglish and
 * YekiChandtaMisheh. It then checks credit with CanSendThisMessages and sends in batches of 70,
 * inserting one row per number after each batch succeeds. UserEstelam stores the credentials in
 * instance fields and starts two threads. Those threads put a balance line and the service notices
 * into static ClassMessenger fields.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Threading;
using System.Globalization;

namespace SmsEngine
{
    class ClassUsersActions
    {
       
        /// <summary>
        /// SendMessage and UserEstelam set these two fields before CanSendThisMessages or the
        /// worker threads read them, so that order of calls must be kept.
        /// </summary>
        private string UserName = "";
        private string Password = "";
        public static string shomarehEkhtesasiString ;
        public static int tedadersalhadeAksar = 10001;
        
        public string[] GetReport(string[] IDsforReport)
        {
            SmsEngine.IXNETOR3.WebService3 getreport = new SmsEngine.IXNETOR3.WebService3();
            return getreport.GetReport(IDsforReport);
        }
        /// <summary>
        /// Only the first tedad entries of Mobiles are sent, and status is passed to the service
        /// unchanged. It returns either a fixed error string or entry 0 of the service's reply to
        /// the last batch.
        /// </summary>
        public string SendMessage(string UserName,string Password, long shomarehEkhtesasi, string[] Mobiles, string SMS, string status,int tedad)
        {
            string farsiOrenglisi= "فارسی";
            bool isEnglish = IsEnglish(SMS);
            if (isEnglish)
                farsiOrenglisi = "انگلیسی";
            this.UserName = UserName;
            this.Password = Password;
            // The part count is worked out once for the whole text and is used both for the credit
            // check and for every logged row.
            int yekichandta = YekiChandtaMisheh(SMS, isEnglish);
            bool MojoodiKafiDarad;
            try
            {
                // If the lookup fails in any way, including a balance or rate that is not numeric,
                // the method returns the connection error before anything is sent.
                MojoodiKafiDarad = this.CanSendThisMessages(farsiOrenglisi,tedad,yekichandta);
            }
            catch
            {
                return "خطا در اتصال به وب سرويس  اتصال كامپيوتر به اينترنت را كنترل كنيد   آمادگي وب سرويس را كنترل كنيد::: لطفا فرستادههای خود راروی سایت چک کنید::";
            }
            if (!MojoodiKafiDarad)
            {
                return "کاربر گرامی شما موجودی کافی در حساب خود ندارید ";
            }
            SmsEngine.IXNETOR3.WebService3 WebService = new SmsEngine.IXNETOR3.WebService3();
            WebService.Timeout = 500000;
            // With tedad 150, the loop runs k = 0, 70 and 140, and sends batches of 70, 70 and 10
            // numbers.
            int k = 0, max = 70;
            string[] Onemessage = new string[max];
            int tedadarsaldarhalearsal = 0;
            int counter = 0, lenrecently = 0;
            // Each successful batch overwrites this reply, so only the last batch's reply is
            // returned.
            string[] jawbechi = new string[max+1];
            for (k = 0; k < tedad; k += max)
            {
                // The timestamp is taken again for each batch, so every row in one batch shares
                // the same send time.
                string TMmisheh = TimeErsal();
                counter = tedad - tedadarsaldarhalearsal;
                if (counter >= max)
                    lenrecently = max;
                else
                    lenrecently = counter;                
                // The buffer is reused, and only its first lenrecently slots are copied from
                // Mobiles starting at position k.
                Array.Copy(Mobiles, k, Onemessage, 0, lenrecently);
                try
                {
                    string[] sendinstatus = new string[lenrecently];
                    // sendinstatus receives one status for each number, and the loop below logs
                    // these by index.
                    jawbechi = WebService.SendMessageForIxredex(UserName, Password, SMS, Onemessage, lenrecently, shomarehEkhtesasi, status, out sendinstatus);
                    tedadarsaldarhalearsal += lenrecently;
                    ClassUsersDB MUDB = new ClassUsersDB();
                    try
                    {
                        // The log opens a new connection to a fixed Access file through the ACE
                        // OLE DB provider for every batch.
                        string path = @"D:\sents.accdb";
                        string connectionstring = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path;
                        MUDB.ConnectionDB = new OleDbConnection(connectionstring);
                        MUDB.ConnectionDB.Open();
                        MUDB.CommandDB = MUDB.ConnectionDB.CreateCommand();
                        for (int i = 0; i < lenrecently; i++)
                        {
                            // OLE DB binds the ? placeholders by position and ignores the @ names,
                            // so the AddWithValue calls must stay in the same order as the column
                            // list. SendingReport is always written as 'noreply'.
                            MUDB.CommandDB.CommandText = "insert into Sents (UserName,MobileNumber,TextSMS,TimeErsal,SenderNumber,EnglishFarsi,YekiChandTa,SendingStatus,SendingReport)values(?,?,?,?,?,?,?,?,'noreply');";
                            // The same command object is reused for every row, so the previous
                            // row's parameters must be removed first.
                            MUDB.CommandDB.Parameters.Clear();
                            MUDB.CommandDB.Parameters.AddWithValue("@UserName", UserName ?? "");
                            MUDB.CommandDB.Parameters.AddWithValue("@MobileNumber", Onemessage[i] ?? "");
                            MUDB.CommandDB.Parameters.AddWithValue("@TextSMS", SMS ?? "");
                            MUDB.CommandDB.Parameters.AddWithValue("@TimeErsal", TMmisheh ?? "");
                            MUDB.CommandDB.Parameters.AddWithValue("@SenderNumber", shomarehEkhtesasi.ToString());
                            MUDB.CommandDB.Parameters.AddWithValue("@EnglishFarsi", farsiOrenglisi ?? "");
                            MUDB.CommandDB.Parameters.AddWithValue("@YekiChandTa", yekichandta.ToString());
                            MUDB.CommandDB.Parameters.AddWithValue("@SendingStatus", sendinstatus[i] ?? "");
                            MUDB.CommandDB.ExecuteNonQuery();
                        }
                        MUDB.ConnectionDB.Close();
                    }
                    catch
                    {
                        // A logging failure does not stop sending: rows already inserted stay, a
                        // fixed notice is appended to reply entry 0, and the next batch still goes
                        // out.
                        MUDB.ConnectionDB?.Close();
                        jawbechi[0] += "اما به دلیل نبودن فایل اکسس در ابتدای درایو D فرستاده های شما فقط در سایت ذخیره شده اند ";
                    }
                }
                catch
                {
                    // A service failure in a later batch still returns the error text, even though
                    // the earlier batches were already sent and logged.
                    return "خطا در اتصال به وب سرويس  اتصال كامپيوتر به اينترنت را كنترل كنيد   آمادگي وب سرويس را كنترل كنيد::: لطفا فرستادههای خود راروی سایت چک کنید::";
                }
            }
            return jawbechi[0];

        }
        public void UserEstelam(string UserName, string Password)
        {
            this.UserName = UserName;
            this.Password = Password;
            // The two threads run at the same time and report only through static ClassMessenger
            // fields. They do not return values to the caller.
            Thread threadforget = new Thread(threadforgetremainding);
            threadforget.Start();
            Thread thread_IXNETOR_msg = new Thread(payamhayeIXNETOR);
            thread_IXNETOR_msg.Start();
        }
        private void payamhayeIXNETOR()
        {
            SmsEngine.IXNETOR3.WebService3 WebService = new SmsEngine.IXNETOR3.WebService3();
            // This call and the balance lookup each wait up to 120000 ms, which is two minutes.
            WebService.Timeout = 120000;
            string[] MessageForUserFromIXNETOR = new string[3];
            for(int i=0;i<MessageForUserFromIXNETOR.Length;i++)
                MessageForUserFromIXNETOR[i]="";
            try
            {
                // The title goes straight into a static ClassMessenger field through the out
                // parameter.
                WebService.MessagesForUser2(UserName, Password, out  ClassMessenger.MessageForUSerFromIXNETORTitle,out MessageForUserFromIXNETOR);
            }
            catch
            {
                // The notices stay empty when the call fails.
            }
            // The three notice entries are joined with "*****" followed by a newline between them.
            ClassMessenger.MessageForUSerFromIXNETOR =  MessageForUserFromIXNETOR[0] + "*****\n" + MessageForUserFromIXNETOR[1] + "*****\n" + MessageForUserFromIXNETOR[2];
        }
        public void threadforgetremainding()
        {
            SmsEngine.IXNETOR3.WebService3 WebService = new SmsEngine.IXNETOR3.WebService3();
            WebService.Timeout = 120000;
            string[] estelamVase;
            try
            {
                estelamVase = WebService.EstelameUserName(UserName, Password);
                // When entries 1 to 3 are null, only entry 0 is shown. Otherwise the message is
                // built from entries 0 to 3: the balance, two more values, and the two rates.
                if (estelamVase[1] == null || estelamVase[2] == null || estelamVase[3] == null)
                    ClassMessenger.stringlabelbaghimandehesab =estelamVase[0];
                else
                    ClassMessenger.stringlabelbaghimandehesab = "موجودي شمااكنون  " + estelamVase[0] + "  ريال است شما " + estelamVase[1] + " هستید و نرخ فارسی   " + estelamVase[2] + " ریال است و نرخ انگلیسی برای شما " + estelamVase[3] + "  ریال است  "; 
            }
            catch
            {
                ClassMessenger.stringlabelbaghimandehesab = "خطا در اتصال به وب سرويس اتصال کامپیوتر به اینترنت را کنترل کنید  آمادگی وب سرویس را کنترل کنید ";
            }


        }
        /// <summary>
        /// Length limits per part count are 70, 126 and 189 characters for non-English text, and
        /// 158, 306 and 459 for English. For example, 100 non-English characters or 200 English
        /// characters give 2, and anything longer than the third limit is capped at 4.
        /// </summary>
        public int YekiChandtaMisheh(string SMS, bool IsEnglish)
        {
            if (!(IsEnglish))
            {
                if (SMS.Length <= 70)
                    return 1;
                else if (SMS.Length <= 126)
                    return 2;
                else if (SMS.Length <= 189)
                    return 3;
                else
                    return 4;
            }
            else
            {
                if (SMS.Length <= 158)
                    return 1;
                else if (SMS.Length <= 306)
                    return 2;
                else if (SMS.Length <= 459)
                    return 3;
                else
                    return 4;
            }
        }
        /// <summary>
        /// A single character in UnicodeCategory.OtherLetter, meaning a letter with no case such as
        /// Arabic-script letters, makes the text count as non-English. Latin letters, digits and
        /// punctuation do not. A null text counts as English.
        /// </summary>
        public bool IsEnglish(string SMS)
        {
            if(SMS==null)
                return true;
            for (int i = 0; i < SMS.Length; i++)
            {
                if (Char.GetUnicodeCategory(SMS[i]) == UnicodeCategory.OtherLetter)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The time is built from the Persian calendar as year/month/day, then a newline, then
        /// hour:minute:second. No zero padding is added, so month 3 is written "3".
        /// </summary>
        public string TimeErsal()
        {
            PersianCalendar cal = new PersianCalendar();
            DateTime dtm;
            dtm = DateTime.Now;
            string TMmisheh;
            TMmisheh = cal.GetYear(dtm).ToString(); 
            TMmisheh = TMmisheh + "/" + cal.GetMonth(dtm).ToString();
            TMmisheh = TMmisheh + "/" + cal.GetDayOfMonth(dtm).ToString();
            TMmisheh = TMmisheh + "\n" + cal.GetHour(dtm).ToString();
            TMmisheh = TMmisheh + ":" + cal.GetMinute(dtm).ToString();
            TMmisheh = TMmisheh + ":" + cal.GetSecond(dtm).ToString();
            return TMmisheh;
        }
        public bool CanSendThisMessages(string farsiOrenglisi, int tedad,int yekichandta)
        {
            SmsEngine.IXNETOR3.WebService3 WebService = new SmsEngine.IXNETOR3.WebService3();
            // This reads the same array layout used by the balance thread: entry 0 is the balance,
            // and entries 2 and 3 are the two per-part rates.
            string[] gr = WebService.EstelameUserName(UserName, Password);
            int baghimandeh = Convert.ToInt32(gr[0]);
            int ghimatfarsi = Convert.ToInt32(gr[2]);
            int ghimateng = Convert.ToInt32(gr[3]);
            int ghimat = ghimatfarsi;
            // The English rate is used only when farsiOrenglisi equals the exact literal that
            // SendMessage sets for English text.
            if(farsiOrenglisi=="انگلیسی")
                ghimat = ghimateng;
            // For example, 3 numbers × 2 parts × a rate of 100 gives 600. Sending is allowed when
            // the balance is at least 600.
            int rial = tedad * yekichandta*ghimat;

            if (baghimandeh >= rial)
                return true;
            else
                return false;
            
        }
    }
}
