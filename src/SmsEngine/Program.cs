/*
 * Console front end that takes the job from the first argument and hands it to ClassUsersActions:
 * send a text, estelam (balance and notices), or report on message IDs. An unknown job or a wrong
 * argument count prints the usage line.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;

namespace SmsEngine
{
    static class Program
    {
        static void Main(string[] args)
        {
            // UTF-8 without a byte-order mark, so Persian text prints as is and no BOM comes
            // before the output.
            Console.OutputEncoding = new UTF8Encoding(false);
            ClassUsersActions actions = new ClassUsersActions();
            string command = args.Length > 0 ? args[0] : "";
            if (command == "send" && args.Length >= 7)
            {
                string[] mobiles = args.Skip(6).ToArray();
                // Example: send demo demo123 3000 1 TEXT m1 m2 passes sender 3000, then the
                // mobiles, then TEXT (args[5]) before status "1" (args[4]), and a count of 2.
                // long.Parse throws if the sender is not a number.
                Console.WriteLine(actions.SendMessage(args[1], args[2], long.Parse(args[3]), mobiles, args[5], args[4], mobiles.Length));
            }
            else if (command == "estelam" && args.Length == 3)
            {
                actions.UserEstelam(args[1], args[2]);
                // UserEstelam leaves its results in ClassMessenger, so this polls every 100 ms
                // until the balance text and the notices are both set; there is no timeout.
                while (ClassMessenger.stringlabelbaghimandehesab == null || ClassMessenger.MessageForUSerFromIXNETOR == null)
                    Thread.Sleep(100);
                Console.WriteLine(ClassMessenger.stringlabelbaghimandehesab);
                Console.WriteLine(ClassMessenger.MessageForUSerFromIXNETORTitle);
                Console.WriteLine(ClassMessenger.MessageForUSerFromIXNETOR);
            }
            else if (command == "report" && args.Length >= 2)
            {
                foreach (string status in actions.GetReport(args.Skip(1).ToArray()))
                    Console.WriteLine(status);
            }
            else
            {
                Console.WriteLine("usage: SmsEngine send USER PASSWORD SENDER STATUS TEXT MOBILE [MOBILE...] | estelam USER PASSWORD | report ID [ID...]");
            }
        }
    }
}
