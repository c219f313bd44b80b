using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using SmsEngine.IXNETOR3;

namespace SmsEngine.Tests
{
    /// <summary>
    /// Starts the web service's stand-in at the address of App.config once, and stops it after.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        private readonly Process service;

        public ServiceFixture()
        {
            service = Process.Start(new ProcessStartInfo("mono", "WebService3.exe " + new WebService3().Url) { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false });
            for (int tries = 0; ; tries++)
            {
                try
                {
                    // An empty ID list gives an empty reply, so this only proves the endpoint
                    // answers.
                    new WebService3().GetReport(new string[0]);
                    return;
                }
                catch (WebException)
                {
                    // tries starts at 0, so the 101st failure rethrows, after about 20 seconds of
                    // sleeps.
                    if (tries == 100)
                    {
                        service.Kill();
                        throw;
                    }
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            service.Kill();
        }
    }
}
