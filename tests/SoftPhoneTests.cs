using System;
using System.Diagnostics;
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
                Assert.Equal("SoftPhone - Seoul (" + version + "-" + DateTime.Now.ToString("yyyyMMdd") + ")", run.Form.notifyIcon1.Text);
                Assert.Equal(WebSocketState.Open, run.Client.ReadyState);
                Running.WaitForLog("SoftPhone", "InitializeServer");
            }
        }

        [Fact]
        public void CtiEventReachesTheClientAndClientMessageIsLogged()
        {
            using (var run = new Running())
            {
                run.Form.axNXCAPI3XEvt1.RaiseNxcapieventget(7);
                Assert.Equal("7", run.Next());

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
                string agent = "A" + Guid.NewGuid().ToString("N");
                run.Form.axNXCAPI3X1.RaiseNxcapiagentStatusGetvalue(agent, 1, 2, 3);
                run.Form.axNXCAPI3X1.RaiseNxcapimultiagentgetvalue(agent, "4001");
                run.Form.axNXCAPI3X1.RaiseNxcapiagentStatusGetXvalue(agent, 4002, 5, 6, "Kim", 7);

                Running.WaitForLog("SoftPhone", "AgentStatus :: " + agent + ",1,2,3");
                Running.WaitForLog("SoftPhone", "] " + agent + ",4001");
                Running.WaitForLog("SoftPhone", "Agent Status :: " + agent + ",4002,5,6,Kim,7");
            }
        }
    }
}
