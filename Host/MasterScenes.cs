// Part of the start (Host/): builds "Master Scene" in code - the master-start screen, the client-connect screen
// with the guest login, and the admin counts panel.
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static class MasterScenes
    {
        public static void Build()
        {
            var canvas = Add<Canvas>("Canvas", null).transform;

            Add<MasterServerBehaviour>(Obj("Master Server Behaviour", null, false));
            var starter = Obj("Master Starter", canvas);
            Add<BasicsMsfStarterUi>(starter, s =>
            {
                s.Port = Input("Master Port", starter.transform, null, Program.MasterPort.ToString());
                s.StartMasterButton = Button("Start Master", starter.transform, null, "Start Master");
            });

            var connector = Obj("Client Connector", canvas);
            Add<BasicsClientConnector>(connector, c =>
            {
                c.Ip = Input("Connect Ip", connector.transform, null, "127.0.0.1");
                c.Port = Input("Connect Port", connector.transform, null, Program.MasterPort.ToString());
                c.ConnectBtn = Button("Connect", connector.transform, null, "Connect");
                c.StatusText = Text("Connection Status", connector.transform);
            });
            Add<FakeGuestLoginScript>(Obj("Guest Login", null, false));

            // The admin panel asks for the counts once it starts (and gives up on a failed answer), so it shows once connected.
            var panel = Obj("Remote Control Panel", canvas, true, false);
            Add<RemoteControlPanel>(panel, p =>
            {
                Set(p, "_panel", panel.AddComponent<Image>());
                Set(p, "_onlineText", Text("Online Count", panel.transform));
                Set(p, "_inGameText", Text("In Game Count", panel.transform));
                Set(p, "_killButton", Button("Kill Server", panel.transform, null, "Kill"));
                Set(p, "getGamesButton", Button("Get Games", panel.transform, null, "Games"));
                Set(p, "key", "quiz-admin");
            });
            Msf.Connection.Connected += () => { if (panel) panel.SetActive(true); };
        }
    }
}
