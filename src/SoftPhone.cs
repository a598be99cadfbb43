/*
 * Hidden tray-icon form that hosts two ActiveX controls and a WebSocketServerDaemon built around
 * them. The constructor reads config.ini through iniUtil, sets the tray tooltip, optionally runs
 * the self-update check, and builds the context menu. It then creates the server with 9068 and
 * both controls and calls Run. Events raised by the event control are forwarded to the server's
 * CheckEvent, while agent status events are only logged. The tray menu restarts through
 * ProcessUtil, exits by killing the process, or, in USE_MODE T, asks the server for test events.
 */
using AxNXCAPI3XLib;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SoftPhone
{
    public partial class SoftPhone : Form
    {
        private WebSocketServerDaemon server = null;

        /// <summary>
        /// These texts double as item names and are matched against the clicked item's Text in the
        /// click handlers, so their order fixes the actions: index 0 is the event submenu, index 1
        /// restarts, index 2 exits.
        /// </summary>
        string[] strMenu = new string[3] { "이벤트생성", "재시작", "종료" };
        /// <summary>
        /// Mapped in ToolSubMenu_Click, in this order, to the MakeEvent codes 10, 9 and 2.
        /// </summary>
        string[] strMenuSub = new string[3] { "통화연결", "통화종료", "호인입" };

        iniUtil ini = new iniUtil();


        /// <summary>
        /// Order matters here. InitializeComponent must run before notifyIcon1 or the ActiveX
        /// controls are touched. CheckVersion runs before InitializeServer, so a successful updater
        /// launch kills the process before any server is created.
        /// </summary>
        public SoftPhone()
        {
            String strNow = DateTime.Now.ToString("yyyyMMdd");
            String strCenterNm = ini.GetIniValue("APP_INFO", "CENTERNAME", "CallCenter"); //센터명

            String strUseVersion = ini.GetIniValue("SOFT_PHONE", "USE", "N");
            String strVersion = ini.GetIniValue("SOFT_PHONE", "VERSION", "1.0.0.1");
            String strOldVer = ini.GetIniValue("SOFT_PHONE", "OLDVERSION", "1.0.0.0");

            String strLocationExe = System.Reflection.Assembly.GetExecutingAssembly().Location;
            String strProgramVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(strLocationExe).FileVersion;

            String _ConfName = ini.GetIniValue("APP_INFO", "CONFNAME", "update"); //구성명
            Logger.log("CONFNAME: " + _ConfName + ", process Version: " + strProgramVersion);
            Logger.log("------------------------------------------------------------------------ Old ver" + strOldVer);
            

            // 윈도우 설정(뛰우기전)
            InitializeComponent();

            string strDescription = string.Empty;

            // version과 configuration정보를 표시한다.
            strDescription = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            strDescription = strDescription + " - " + strCenterNm;
            strDescription = strDescription + " (" + strProgramVersion + "-" + strNow + ")";

            // NotifyIcon이 가진 Text는 Windows 7 이하에서는 63byte의 제약이 있음
            if (strDescription.Length > 63)
            {
                // A 70-character description keeps its first 63 characters.
                strDescription = strDescription.Substring(0, 63);
            }
            notifyIcon1.Text = strDescription;

            Logger.log("Version USE " + strUseVersion);
            // Only the exact value Y enables the update check; the default N and any other text
            // skip it.
            if (strUseVersion.Equals("Y"))
            {
                CheckVersion();
            }

            // Minimize builds and attaches the context menu, so it runs once here; a second call
            // would add the menu items again.
            Minimize();
            InitializeServer();
            // Handed over last, so ProcessUtil.Restart can hide this icon before the process ends.
            ProcessUtil.nIcon = notifyIcon1;


        }

        ~SoftPhone()
        {
            FinalizeServer();
        }

        /// <summary>
        /// When USE_MODE is T, all three entries are shown and entry 0 becomes a submenu of event
        /// commands. Any other value (default O) drops entry 0, so the array is one shorter and is
        /// filled through iArr instead of i. For example, in mode O, i = 1 and i = 2 fill items[0]
        /// and items[1].
        /// </summary>
        private void InitContextMenu()
        {
            string strUseMode = ini.GetIniValue("CTI", "USE_MODE", "O");  //encbt->T overCTR->O

            int iArr = 0;
            int iLen = strMenu.Length;
            int iNewLen = iLen;

            if (!"T".Equals(strUseMode))
            {
                iNewLen = iLen - 1;
            }
            ToolStripMenuItem[] items = new ToolStripMenuItem[iNewLen];

            for (int i = 0; i < iLen; i++)
            {
                if (!"T".Equals(strUseMode) && i == 0)
                {
                    continue;
                }
                items[iArr] = new ToolStripMenuItem();
                items[iArr].Text = strMenu[i];
                items[iArr].Name = strMenu[i];

                //call 서브메뉴
                if (i == 0 && "T".Equals(strUseMode))
                {
                    ToolStripMenuItem[] itemsSub = new ToolStripMenuItem[strMenuSub.Length];

                    for (int j = 0; j < strMenuSub.Length; j++)
                    {
                        itemsSub[j] = new ToolStripMenuItem();
                        itemsSub[j].Text = strMenuSub[j];
                        itemsSub[j].Name = strMenuSub[j];

                        itemsSub[j].Click += new EventHandler(ToolSubMenu_Click);
                    }
                    
                    items[iArr].DropDownItems.AddRange(itemsSub);
                }
                else
                {
                    items[iArr].Click += new EventHandler(ToolMenu_Click);
                }
                

                iArr++;
            }

            contextMenuStrip1.Items.AddRange(items);
        }


        public void Minimize()
        {
            InitContextMenu();

            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            this.Visible = false;
            notifyIcon1.Visible = true;
            notifyIcon1.ContextMenuStrip = contextMenuStrip1;
        }


        private void CheckVersion()
        {
            String strLocationExe = System.Reflection.Assembly.GetExecutingAssembly().Location;
            String strProgramVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(strLocationExe).FileVersion;

            //URI 체크
            String DFLT_UPDATE_URI = "http://203.0.113.10:8080/SoftPhone/";

            String strUri = ini.GetIniValue("SOFT_PHONE", "FILE_URI", DFLT_UPDATE_URI); //업데이트 URI
            String _ExeNm = ini.GetIniValue("SOFT_PHONE", "SOFTPHONE", "SoftPhone.exe"); //실행파일명
            String _VerFile = ini.GetIniValue("SOFT_PHONE", "VERFILE", "version.txt");   //버전관리파일명
            // Both URLs are joined by concatenation, so FILE_URI must end with a slash.
            String _dUri = strUri + _ExeNm;     //파일URL
            String _VUri = strUri + _VerFile;    //버전URL

            System.Uri uriVer = new Uri(_VUri);
            System.Net.WebRequest requestVer = System.Net.WebRequest.CreateDefault(uriVer);
            string strRVer = "";

            Logger.log("Version uri " + uriVer?.ToString());

            try
            {
                using (System.Net.WebResponse response = requestVer.GetResponse())
                using (System.IO.Stream stream = response.GetResponseStream())
                using (System.IO.StreamReader reader= new System.IO.StreamReader(stream))
                {
                    // TrimEnd drops trailing whitespace after the version. An empty response makes
                    // ReadLine return null, and the resulting exception lands in the catch below.
                    strRVer = reader.ReadLine().TrimEnd();
                    Logger.log("Current Version[" + strProgramVersion + "] New Version [" + strRVer + "]");

                    if (strProgramVersion != strRVer && !strRVer.Equals("1.0.0.1"))
                    {
                        update(_ExeNm, strUri, strProgramVersion, strRVer);
                    }
                    else
                    {
                        ini.SetIniValue("SOFT_PHONE", "UPCHECK", "0");
                        Logger.log("Version Not Update SKIP!!");
                    }

                }
            }
            catch (Exception e)
            {
                Logger.log("Uri Check Exception!!" + uriVer?.ToString());
            }
        }


        /// <summary>
        /// Downloads the new executable into FILE_PATH as &lt;name&gt;.temp.exe and fetches an
        /// optional readme.txt. When UPDATE_RUN is Y, it then starts UPDATE_EXE from the startup
        /// folder, passing the remote version, and kills this process. UPCHECK counts attempts
        /// across runs and is reset only when CheckVersion finds no update. Attempts 1 to 10 launch
        /// the updater; the eleventh stores 99 and returns. From then on, 99 + 1 = 100 is still
        /// over 10, so it stays at 99 until a reset.
        /// </summary>
        private void update(String exeName, String strUri, String strCVer, String strRVer )
        {
            try
            {
                String _Path = ini.GetIniValue("SOFT_PHONE", "FILE_PATH", "C:\\softphone\\"); //파일 카피할 경로
                String _Run = ini.GetIniValue("SOFT_PHONE", "UPDATE_EXE", "softPhoneUpdate.exe"); //exit후 실행파일명
                String _ExeRun = ini.GetIniValue("SOFT_PHONE", "UPDATE_RUN", "Y"); //exit후 실행여부
                String loopCnt = ini.GetIniValue("SOFT_PHONE", "UPCHECK", "0"); //exit후 실행 갯수

                String _ExeNm = exeName.Replace(".exe", "");

                String strDel = "DEL " + _ExeNm + ".temp.exe ";
                Logger.log("DELETE >> " + strDel);

                try
                {
                    // The path is relative, so it resolves against the current working directory;
                    // File.Delete does nothing when the file is absent.
                    System.IO.File.Delete(_ExeNm + ".temp.exe");
                }
                catch (Exception e)
                {
                    Logger.log("Delete Exception " + e.Message);
                }


                System.Net.WebClient client = new System.Net.WebClient();

                // If this download fails, everything below is skipped; an HTTP error status
                // arrives as a ProtocolError WebException and is logged by the outer handler.
                client.DownloadFile(strUri + exeName, _Path + _ExeNm + ".temp.exe");
                Logger.log("DownloadFile >> " + strUri + exeName);


                try
                {
                    // readme.txt is optional: a WebException here is logged and the update goes
                    // on.
                    client.DownloadFile(strUri + "readme.txt", _Path + "readme.txt");
                    Logger.log("DownloadFile >> " + strUri + "readme.txt");
                }
                catch (System.Net.WebException e)
                {
                    Logger.log("WebException >> " + e?.Message);
                }

                try
                {
                    if (_ExeRun.Equals("Y"))
                    {

                        int iLoopCnt = 0;
                        // A non-numeric UPCHECK value parses to 0, so the count starts again at 1.
                        Int32.TryParse(loopCnt, out iLoopCnt);
                        iLoopCnt++;
                        ini.SetIniValue("SOFT_PHONE", "UPCHECK", iLoopCnt.ToString());

                        if (iLoopCnt > 10)
                        {
                            Logger.log("UPCHECK 99!! loopCnt >> " + iLoopCnt.ToString());
                            ini.SetIniValue("SOFT_PHONE", "UPCHECK", "99");
                            return;
                        }

                        // 업그레이드 루틴 호출
                        String fileExe = System.Windows.Forms.Application.StartupPath + "\\" + _Run;
                        Logger.log("Update Run >> " + fileExe);

                        // Saves the running version as OLDVERSION before the updater starts; the
                        // constructor logs that value on every start.
                        ini.SetIniValue("SOFT_PHONE", "OLDVERSION", strCVer);
                        // The updater receives the remote version as its only argument; then this
                        // process kills itself. If Kill throws, the error is logged and start-up
                        // continues.
                        System.Diagnostics.Process.Start(fileExe, strRVer);

                        try
                        {
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                        catch (Exception e)
                        {
                            Logger.log("Self kill Exception " + e.Message);
                        }

                    }
                }
                catch (Exception e)
                {
                   Logger.log("Restart error >> " + e?.Message);
                }
            }
            catch (System.Net.WebException webex)
            {
                switch (webex.Status)
                {
                    case System.Net.WebExceptionStatus.ProtocolError:
                        Logger.log("The server returned protocol error >> " + strUri);

                        // A ProtocolError carries the HTTP response, so the cast yields its
                        // status, logged as e.g. "404 - NotFound".
                        System.Net.HttpWebResponse httpResponse = (System.Net.HttpWebResponse)webex.Response;

                        Logger.log((int)httpResponse.StatusCode + " - " + httpResponse.StatusCode.ToString());
                        break;
                }

            }
            catch (Exception e)
            {
                Logger.log("The server returned error >> " + strUri);
            }


        }


        /// <summary>
        /// Works like FileUtil.FileControl, but the operation is chosen by the strings copy, move
        /// and delete, and paths are joined with a backslash.
        /// </summary>
        private static String Rename(string CopyMove, String filePath, String oldFile, String newFile)
        {
            oldFile = filePath + "\\" + oldFile;
            newFile = filePath + "\\" + newFile;
            if (FileUtil.checkFileExists(oldFile))
            {
                if (CopyMove.Equals("copy"))
                {
                    System.IO.File.Copy(oldFile, newFile);
                }
                else if (CopyMove.Equals("move"))
                {
                    System.IO.File.Move(oldFile, newFile);
                }
                else if (CopyMove.Equals("delete"))
                {
                    System.IO.File.Delete(oldFile);
                }

                return "FILE Name Change " + oldFile + " >> " + newFile;
            }
            else
            {
                return "File Not Exists";
            }

        }


        //기존 CTR 서버
        public void InitializeServer()
        {
            Logger.log("InitializeServer");
            // The server gets the call control and the event control created by
            // InitializeComponent, so this must run after it.
            server = new WebSocketServerDaemon(9068, axNXCAPI3X1, axNXCAPI3XEvt1);
            server.Run();
        }

        /// <summary>
        /// Called from the finalizer when the form is collected.
        /// </summary>
        public void FinalizeServer()
        {
            server.Close();
        }

        /// <summary>
        /// Matches the clicked item's Text against strMenu: entry 2 exits, entry 1 restarts, and
        /// the submenu parent has no handler of its own.
        /// </summary>
        private void ToolMenu_Click(System.Object sender, System.EventArgs e)
        {
            ToolStripMenuItem mnuSel = (ToolStripMenuItem)sender;

            String name = mnuSel.Text;

            if (strMenu[2].Equals(name))
            {
                Exit();
            }
            else if (strMenu[1].Equals(name))
            {
                ProcessUtil.Restart();
            }
            
        }

        private void ToolSubMenu_Click(System.Object sender, System.EventArgs e)
        {
            ToolStripMenuItem mnuSel = (ToolStripMenuItem)sender;

            String name = mnuSel.Text;

            // Each submenu text selects an event code for the server: 10, 9 or 2.
            if (strMenuSub[0].Equals(name))
            {
                server.MakeEvent(10);
            }
            else if (strMenuSub[1].Equals(name))
            {
                server.MakeEvent(9);
            }
            else if(strMenuSub[2].Equals(name))
            {
                server.MakeEvent(2);
            }
        }


        /// <summary>
        /// Hides the tray icon before the process is killed, so no stale icon stays in the
        /// notification area; Kill ends the process at once, without running the finalizer that
        /// closes the server.
        /// </summary>
        private void Exit()
        {
            notifyIcon1.Visible = false;
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Each event from the event control is forwarded to the server by its eventKind.
        /// </summary>
        private void axNXCAPI3XEvt1_nxcapieventget(object sender, _DNXCAPI3XEvtEvents_nxcapieventgetEvent e)
        {
            server.CheckEvent(e.eventKind);

        }

        private void axNXCAPI3X1_nxcapimultiagentgetvalue(object sender, _DNXCAPI3XEvents_nxcapimultiagentgetvalueEvent e)
        {
            Logger.log(e.agentid + "," + e.devicedn);
        }

        /// <summary>
        /// The agent status callbacks only write their fields to the log.
        /// </summary>
        private void axNXCAPI3X1_nxcapiagentStatusGetvalue(object sender, _DNXCAPI3XEvents_nxcapiagentStatusGetvalueEvent e)
        {
            Logger.log("AgentStatus :: " + e.agentid.ToString() + "," + e.group.ToString() + "," + e.part.ToString() + "," + e.mode.ToString());
        }

        private void axNXCAPI3X1_NxcapiagentStatusGetXvalue(object sender, _DNXCAPI3XEvents_NxcapiagentStatusGetXvalueEvent e)
        {
            Logger.log("Agent Status :: " + e.agentid + "," + e.dn.ToString() + "," + e.group.ToString() + "," + e.part.ToString() + "," + e.szname + "," + e.mode.ToString());
        }




    }
}
