using System;
using System.Collections.Generic;
using System.IO;
using Garvibex;
using Garvibex.Player;
using GameServer = Garvibex.Server.GameServer;
using UnityEngine;

namespace Game.Tests
{
    // What the tests of the Player share: the server stand-in on a free loopback port, a data folder of their own,
    // the engine reset before and after, and the scenes built since the start.
    public abstract class PlayerTests : IDisposable
    {
        protected readonly GameServer m_Server = new GameServer();
        /// <summary>
        /// Each test instance gets a fresh folder, so saves never carry from one test to the next.
        /// </summary>
        protected readonly string m_Data = Path.Combine(Path.GetTempPath(), "garvibex-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> m_Scenes = new List<string>();

        protected PlayerTests()
        {
            EngineHost.Reset();
            // Port 0 lets the system pick a free port, and m_Server.Url then names it.
            m_Server.Start(0);
        }

        public void Dispose()
        {
            m_Server.Stop();
            EngineHost.Reset();
            Directory.Delete(m_Data, true);
        }

        protected static int Coins
        {
            get { return UserDataManager.Instance.UserCurrencyData.Coin; }
        }

        // Starts the Player and enters the map as a guest.
        protected void EnterWorld(string data = null)
        {
            StartPlayer(m_Server.Url, data);
            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);
            // A new player's first tutorial, skipped.
            Program.Run("call UIDialogueUnit OnSkipButtonClick");
        }

        protected void StartPlayer(string server, string data = null)
        {
            Program.Start(server, data ?? m_Data);
            // The wrapper is installed after Program.Start, so only scenes built from here on are
            // recorded. The previous builder is still called after recording, so scenes keep
            // getting built.
            Action<string> build = EngineHost.SceneBuilder;
            EngineHost.SceneBuilder = name =>
            {
                m_Scenes.Add(name);
                build(name);
            };
            EngineHost.RunSeconds(2f);
        }
    }
}
