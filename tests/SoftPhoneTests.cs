/*
 * Drives the SoftPhone form end to end through Running. Each test writes a config.ini, then checks
 * what the tray icon shows and which menu items it offers. Other tests follow events raised from
 * the CTI controls to the web-app client and into the day's logs. The last test starts two
 * processes to check that a second start ends with exit code 0 while the first keeps serving.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WebSocketSharp;
using Xunit;

namespace SoftPhone.Tests
{
    public class SoftPhoneTests
    {
        [Fact]
        public void StartShowsCenterAndVersionAndTakesAClient()
        {
            using (var run = new Running("[APP_INFO]\nCENTERNAME=Seoul\n"))
            {
                string version = FileVersionInfo.GetVersionInfo(typeof(SoftPhone).Assembly.Location).FileVersion;
                // The tray text joins the CENTERNAME from [APP_INFO], the exe's file version and
                // today's date as yyyyMMdd.
                Assert.Equal("SoftPhone - Seoul (" + version + "-" + DateTime.Now.ToString("yyyyMMdd") + ")", run.Form.notifyIcon1.Text);
                Assert.Equal(WebSocketState.Open, run.Client.ReadyState);
                // Waits up to about five seconds for the start-up entry in today's SoftPhone log.
                Running.WaitForLog("SoftPhone", "InitializeServer");
            }
        }

        [Fact]
        public void CtiEventReachesTheClientAndClientMessageIsLogged()
        {
            using (var run = new Running())
            {
                // The form must pass event kind 7 to the daemon, which broadcasts it to the client
                // as the text "7".
                run.Form.axNXCAPI3XEvt1.RaiseNxcapieventget(7);
                Assert.Equal("7", run.Next());

                // A fresh id keeps this line apart from earlier runs that wrote to the same day's
                // log.
                string message = "web-app " + Guid.NewGuid();
                run.Client.Send(message);
                Running.WaitForLog("WebApp", message);
            }
        }

        [Fact]
        public void AgentStatusEventsAreLogged()
        {
            using (var run = new Running())
            {
                // A fresh agent id keeps these lines apart from earlier runs that wrote to the
                // same day's log.
                string agent = "A" + Guid.NewGuid().ToString("N");
                run.Form.axNXCAPI3X1.RaiseNxcapiagentStatusGetvalue(agent, 1, 2, 3);
                run.Form.axNXCAPI3X1.RaiseNxcapimultiagentgetvalue(agent, "4001");
                run.Form.axNXCAPI3X1.RaiseNxcapiagentStatusGetXvalue(agent, 4002, 5, 6, "Kim", 7);

                Running.WaitForLog("SoftPhone", "AgentStatus :: " + agent + ",1,2,3");
                // The multi-agent event is expected with no label, just after the "] " that closes
                // the line's prefix.
                Running.WaitForLog("SoftPhone", "] " + agent + ",4001");
                Running.WaitForLog("SoftPhone", "Agent Status :: " + agent + ",4002,5,6,Kim,7");
            }
        }

        [Fact]
        public void TestModeMenuSendsEachEventToTheClients()
        {
            using (var run = new Running("[CTI]\nUSE_MODE=T\n"))
            {
                ToolStripItemCollection items = run.Form.notifyIcon1.ContextMenuStrip.Items;
                // USE_MODE=T puts the event menu ahead of restart and exit, and this check also
                // fixes the order of the items.
                Assert.Equal(new[] { "이벤트생성", "재시작", "종료" }, items.Cast<ToolStripItem>().Select(item => item.Text));

                ToolStripItemCollection events = ((ToolStripMenuItem)items["이벤트생성"]).DropDownItems;
                // Each menu item sends a fixed event number: 통화연결 sends 10, 통화종료 sends 9 and 호인입
                // sends 2.
                events["통화연결"].PerformClick();
                // Next waits up to five seconds, so each click must have been broadcast by then.
                Assert.Equal("10", run.Next());
                events["통화종료"].PerformClick();
                Assert.Equal("9", run.Next());
                events["호인입"].PerformClick();
                Assert.Equal("2", run.Next());
            }
        }

        [Fact]
        public void OperatingModeMenuHasOnlyRestartAndExit()
        {
            using (var run = new Running("[CTI]\nUSE_MODE=O\n"))
            {
                ToolStripItemCollection items = run.Form.notifyIcon1.ContextMenuStrip.Items;
                // With USE_MODE=O the event menu is left out.
                Assert.Equal(new[] { "재시작", "종료" }, items.Cast<ToolStripItem>().Select(item => item.Text));
            }
        }

        // As the README starts it: the runtime copy named SoftPhone runs SoftPhone.exe
        static Process Start()
        {
            string dir = Path.GetDirectoryName(typeof(SoftPhone).Assembly.Location);
            // The exe's path is quoted so that a folder name with spaces stays one argument.
            return Process.Start(new ProcessStartInfo(Path.Combine(dir, "SoftPhone"), "\"" + Path.Combine(dir, "SoftPhone.exe") + "\"") { UseShellExecute = false });
        }

        [Fact]
        public void SecondStartEndsAtOnceWhileTheFirstRuns()
        {
            using (Process first = Start())
            using (var client = new WebSocket("ws://127.0.0.1:9068/"))
            {
                try
                {
                    // Retries the connection every 200 ms for up to 100 tries, about 20 seconds,
                    // while the first process comes up and opens port 9068.
                    for (int i = 0; i < 100 && client.ReadyState != WebSocketState.Open; i++)
                    {
                        Thread.Sleep(200);
                        client.Connect();
                    }
                    Assert.Equal(WebSocketState.Open, client.ReadyState);

                    using (Process second = Start())
                    {
                        // The second instance must end on its own within ten seconds with code 0,
                        // and the first must still be running afterwards.
                        Assert.True(second.WaitForExit(10000));
                        Assert.Equal(0, second.ExitCode);
                    }
                    Assert.False(first.HasExited);
                }
                finally
                {
                    // Runs in finally so that a failed assertion does not leave the first process
                    // holding port 9068 for later tests.
                    first.Kill();
                    first.WaitForExit();
                }
            }
        }
    }
}
