/*
 * Hosts a WebSocket server on the given port with one service at "/". In that service, each WebApp
 * session writes what its client sends to the WebApp log. CheckEvent broadcasts a CTI event number
 * as text to every connected session. Run must come before CheckEvent or MakeEvent, because the
 * "/" service exists only after AddWebSocketService.
 */
using AxNXCAPI3XLib;
using System;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace SoftPhone
{
    class WebSocketServerDaemon
    {
        private WebSocketServer wssv = null;
        private AxNXCAPI3X axNXCAPI3X = null;
        private AxNXCAPI3XEvt axNXCAPI3XEvt = null;

        public WebSocketServerDaemon(int port, AxNXCAPI3X ax, AxNXCAPI3XEvt axEvt)
        {
            axNXCAPI3X = ax;
            axNXCAPI3XEvt = axEvt;
            wssv = new WebSocketServer(port);
        }

        public void Run()
        {
            wssv.AddWebSocketService<WebApp>("/");
            wssv.Start();
        }

        public void Close()
        {
            wssv.Stop();
        }

        // 테스트 메뉴: CTI가 보낸 것처럼 이벤트를 만든다
        public void MakeEvent(int eventKind)
        {
            CheckEvent(eventKind);
        }

        // CTI 이벤트를 웹앱 전체에 보낸다
        public void CheckEvent(int eventKind)
        {
            Logger.log("CheckEvent :: " + eventKind.ToString());
            // Clients receive only the decimal text of the number, so event 7 arrives as "7".
            wssv.WebSocketServices["/"].Sessions.Broadcast(eventKind.ToString());
        }
    }

    class WebApp : WebSocketBehavior
    {
        protected override void OnMessage(MessageEventArgs e)
        {
            Logger.ctilog(e.Data);
        }
    }
}
