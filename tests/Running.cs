using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WebSocketSharp;
using Xunit;

namespace SoftPhone.Tests
{
    // The form as Program starts it, with the given config.ini beside the exe, and a web-app client on its port.
    public class Running : IDisposable
    {
        public static readonly string ConfigPath = Application.StartupPath + "\\config.ini";

        public readonly SoftPhone Form;
        public readonly WebSocket Client = new WebSocket("ws://127.0.0.1:9068/");
        readonly BlockingCollection<string> received = new BlockingCollection<string>();

        public Running(string config = "")
        {
            File.WriteAllText(ConfigPath, config);
            Form = new SoftPhone();
            Client.OnMessage += (sender, e) => received.Add(e.Data);
            Client.Connect();
            // The daemon adds the client to its broadcasts after the handshake, before it hands on the client's first message
            string hello = "hello " + Guid.NewGuid();
            Client.Send(hello);
            WaitForLog("WebApp", hello);
        }

        public string Next()
        {
            string message;
            Assert.True(received.TryTake(out message, 5000), "no message from the daemon");
            return message;
        }

        public void Dispose()
        {
            Client.Close();
            Form.FinalizeServer();
            Form.Dispose();
            File.Delete(ConfigPath);
        }

        // Today's log of that name (SoftPhone or WebApp), once it holds the text.
        public static string WaitForLog(string name, string text)
        {
            string path = Logger.LOG_PATH + "\\" + name + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            string log = "";
            for (int i = 0; i < 50 && !log.Contains(text); i++)
            {
                Thread.Sleep(100);
                if (!File.Exists(path)) continue;
                using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    log = reader.ReadToEnd();
                }
            }
            Assert.Contains(text, log);
            return log;
        }
    }
}
