/*
 * Checks the start-up version check against a small HTTP server on a loopback port, which serves
 * whatever each test put in files. Each test fills files first. Running then writes a config.ini
 * that points FILE_URI at that server and FILE_PATH at a fresh temp folder. Once the form is up,
 * the test reads back the config or the downloaded files. Dispose stops the listener, which ends
 * Serve through its exception, and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WebSocketSharp;
using Xunit;

namespace SoftPhone.Tests
{
    // CheckVersion at start, against a version server on 127.0.0.1; UPDATE_RUN=N, or more than ten updates in a row, starts and ends nothing.
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which the constructor reads back into uri.
        /// </summary>
        readonly TcpListener http = new TcpListener(IPAddress.Loopback, 0);
        readonly Dictionary<string, string> files = new Dictionary<string, string>();
        readonly string uri;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and its own
        /// server.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "softphone-update-" + Guid.NewGuid().ToString("N"));

        public UpdateTests()
        {
            Directory.CreateDirectory(dir);
            http.Start();
            uri = "http://127.0.0.1:" + ((IPEndPoint)http.LocalEndpoint).Port + "/";
            new Thread(Serve) { IsBackground = true }.Start();
        }

        // A plain static file server: one request a connection
        void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = http.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream()))
                    {
                        // Takes the path from the request line, so "GET /version.txt HTTP/1.1"
                        // gives "version.txt".
                        string name = reader.ReadLine().Split(' ')[1].TrimStart('/');
                        // Skips the headers up to the blank line that ends them; a request body is
                        // never read.
                        while (reader.ReadLine() != "") { }
                        string body;
                        // A name that is not in files gets a 404 with an empty body.
                        string head = files.TryGetValue(name, out body) ? "200 OK" : "404 Not Found";
                        byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                        // Content-Length and Connection: close let the client read exactly the
                        // body, and the socket closes when the using block ends.
                        byte[] response = Encoding.ASCII.GetBytes("HTTP/1.0 " + head + "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                        client.GetStream().Write(response, 0, response.Length);
                        client.GetStream().Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception)
            {
                // the listener was stopped
            }
        }

        public void Dispose()
        {
            http.Stop();
            Directory.Delete(dir, true);
        }

        string Config(string updateRun = "N", string upcheck = "5")
        {
            // The defaults give USE=Y, UPDATE_RUN=N and UPCHECK=5, and FILE_PATH gets a trailing
            // slash.
            return "[SOFT_PHONE]\nUSE=Y\nUPDATE_RUN=" + updateRun + "\nUPCHECK=" + upcheck + "\nFILE_URI=" + uri + "\nFILE_PATH=" + dir + "/\n";
        }

        [Fact]
        public void SameVersionSetsUpcheckToZero()
        {
            // Serves the test build's own file version, followed by a line break.
            files["version.txt"] = FileVersionInfo.GetVersionInfo(typeof(SoftPhone).Assembly.Location).FileVersion + "\r\n";
            using (var run = new Running(Config()))
            {
                // When the served version matches, the check writes UPCHECK=0 back into the
                // config.
                Assert.Contains("UPCHECK=0", File.ReadAllText(Running.ConfigPath));
            }
        }

        [Fact]
        public void NewVersionDownloadsTheExeAndReadme()
        {
            files["version.txt"] = "9.9.9.9\n";
            files["SoftPhone.exe"] = "new exe";
            files["readme.txt"] = "what is new";
            using (var run = new Running(Config()))
            {
                // The new exe is saved as SoftPhone.temp.exe in FILE_PATH, and readme.txt is saved
                // beside it.
                Assert.Equal("new exe", File.ReadAllText(Path.Combine(dir, "SoftPhone.temp.exe")));
                Assert.Equal("what is new", File.ReadAllText(Path.Combine(dir, "readme.txt")));
            }
        }

        [Fact]
        public void PastTenUpdatesInARowTheFormComesUpWithoutUpdating()
        {
            files["version.txt"] = "9.9.9.9\n";
            files["SoftPhone.exe"] = "new exe";
            // Here UPDATE_RUN=Y and UPCHECK=10. The config is expected to come back with
            // UPCHECK=99 while the form still takes a client.
            using (var run = new Running(Config("Y", "10")))
            {
                Assert.Contains("UPCHECK=99", File.ReadAllText(Running.ConfigPath));
                Assert.Equal(WebSocketState.Open, run.Client.ReadyState);
            }
        }

        [Fact]
        public void NoServerStillBringsTheFormUp()
        {
            // Stopping the listener before start makes the version request fail. The failure is
            // logged with the full version.txt URI, and start-up goes on.
            http.Stop();
            using (var run = new Running(Config()))
            {
                Running.WaitForLog("SoftPhone", "Uri Check Exception!!" + uri + "version.txt");
                Assert.Equal(WebSocketState.Open, run.Client.ReadyState);
            }
        }
    }
}
