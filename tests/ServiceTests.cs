// Top scores, Game Center, the online lobby and match, and the rules under them.
// The other copy of the game is a raw TCP peer speaking the wire format of stubs/Engine/Network.cs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the game against local services: a ScoreServer on a free port named by TOPSCORE_URL, a
/// fresh master server folder, and a Peer on a raw TCP socket. Environment settings are restored
/// and folders deleted through using blocks, and servers are stopped in finally blocks.
/// </summary>
public class ServiceTests
{
    /// <summary>The other copy of the game, one JSON line a message.</summary>
    sealed class Peer : IDisposable
    {
        readonly TcpClient tcp;
        readonly StreamWriter writer;
        /// <summary>
        /// Filled by the reader thread and drained by Expect on the test thread, hence a concurrent
        /// queue.
        /// </summary>
        readonly ConcurrentQueue<string> inbox = new ConcurrentQueue<string>();

        public Peer(TcpClient tcp)
        {
            this.tcp = tcp;
            // A "\n" newline with AutoFlush sends each message at once as a single line.
            writer = new StreamWriter(tcp.GetStream()) { NewLine = "\n", AutoFlush = true };
            StreamReader reader = new StreamReader(tcp.GetStream());
            // The background thread queues lines until the stream ends. The error raised when the
            // socket is closed is swallowed, and IsBackground keeps the thread from holding the
            // process open.
            new Thread(() => { try { for (string line; (line = reader.ReadLine()) != null; ) inbox.Enqueue(line); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        public void Send(string rpc, params object[] args)
        {
            // For example, Send("ModifyPlayersInGame", 1) writes
            // {"rpc":"ModifyPlayersInGame","view":"NetworkEngine","args":[1]}, which is why
            // replies are matched on text such as "[2]".
            Raw(JsonSerializer.Serialize(new Dictionary<string, object> { { "rpc", rpc }, { "view", "NetworkEngine" }, { "args", args } }));
        }

        /// <summary>
        /// Used for lines that are not RPC calls, such as {"connected":true}.
        /// </summary>
        public void Raw(string line) { writer.WriteLine(line); }

        /// <summary>Runs the game until the peer gets a line holding the text; returns it.</summary>
        public string Expect(Game game, string text)
        {
            string found = null, line;
            // Lines without the text are dropped, and draining stops at the first match. Calls to
            // Expect must therefore follow the order the game sends in, and lines after a match
            // are left for the next call.
            game.Until(() => { while (found == null && inbox.TryDequeue(out line)) if (line.Contains(text)) found = line; return found != null; });
            return found;
        }

        public void Dispose() { tcp.Close(); }
    }

    static int FreePort()
    {
        // Binding to port 0 lets the system pick a free port, which is read back and released so a
        // server can reuse it.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// Returns null when no object has that path.
    /// </summary>
    static string Text(string path) { GameObject go = GameObject.Find(path); return go ? go.GetComponent<TextMesh>().text : null; }

    /// <summary>
    /// Takes what follows "popup: ", which is 7 characters, on the screen dump's popup line.
    /// </summary>
    static string Popup(Game game) { return game.Screen().Split('\n').First(l => l.StartsWith("popup: ")).Substring(7).Trim(); }

    /// <summary>Writes a host entry in the master server folder, as another copy hosting would.</summary>
    static void Register(string dir, string name, int port)
    {
        Directory.CreateDirectory(dir);
        // The file is named "0_" plus the port, for example 0_30001.json, which the lobby test
        // uses to tell these entries from the game's own.
        File.WriteAllText(Path.Combine(dir, "0_" + port + ".json"), JsonSerializer.Serialize(new { gameType = "ArtilleryGame", gameName = name, comment = "ANDROID", ip = new[] { "127.0.0.1" }, port, playerLimit = 2, connectedPlayers = 1 }));
    }

    [Fact]
    public void TopScoresShowTheSavedTopTensAndTheServerBehindTheirChecks()
    {
        int port = FreePort();
        ScoreServer server = new ScoreServer(port);
        server.Start();
        using (new Setting("TOPSCORE_URL", "http://127.0.0.1:" + port + "/"))
        using (Game game = new Game())
            try
            {
                game.Home();
                // Keys are score_<mode>_<rank>. Values hold name, accuracy, an empty field,
                // difficulty and score, separated by |, as the row asserted below shows.
                PlayerPrefs.SetString("score_0_1", "ALICE|75||2|9000");
                PlayerPrefs.SetString("score_0_2", "AL|70||1|8000");
                PlayerPrefs.SetString("score_1_1", "BOB|60||0|7000");
                PlayerPrefs.SetString("score_3_1", "CAROL|50||1|4000");
                // An online score goes to the server the way a finished online game sends it.
                Game.Find<Global>("Global").CheckScore("DAVE", "80", "3/1", 12000, 0, 2, true);
                // The post is asynchronous, so this polls the server until its online list starts
                // with DAVE.
                game.Until(() => Scores(port).StartsWith("DAVE|"));
                game.Run("tap BtnTopScores", "wait 1");
                Assert.Equal(new[] { "ALICE", "75%", "9000", "2" }, new[] { Text("Scores/Score1/PlayerName"), Text("Scores/Score1/Accuracy"), Text("Scores/Score1/Score"), Text("Scores/Score1/Difficulty") });
                Assert.Equal("AL", Text("Scores/Score2/PlayerName"));
                // Only two single-player scores are saved, so there is no third row.
                Assert.Null(GameObject.Find("Scores/Score3"));

                // Unpaid: a locked tab opens the buy popup and keeps the list it shows.
                game.Run("tap BtnPlayHoard", "wait 1");
                Assert.Equal("PopupBuyFullVersion", Popup(game));
                // The locked tab leaves the single-player list on screen.
                Assert.Equal("ALICE", Text("Scores/Score1/PlayerName"));
                // Horde bought from that popup (the store says so), the full version by the test.
                ObjectiveC.SetPurchasedForTest("horde", true);
                game.Run("tap BtnBuyIt", "wait 0.5");
                Assert.Equal(1, PlayerPrefs.GetInt("purchasedHordeMode"));
                ObjectiveC.SetPurchasedForTest("fullversion", true);

                game.Run("tap BtnPlayPass", "wait 0.5");
                // Pass and play reads score_1_1, and horde reads score_3_1.
                Assert.Equal("BOB", Text("Scores/Score1/PlayerName"));
                game.Run("tap BtnPlayHoard", "wait 0.5");
                Assert.Equal("CAROL", Text("Scores/Score1/PlayerName"));
                game.Run("tap BtnPlayOnline");
                // The online tab loads from the server asynchronously, so the row is polled for.
                game.Until(() => Text("Scores/Score1/PlayerName") == "DAVE");
                Assert.Equal(new[] { "3/1", "80%", "12000" }, new[] { Text("Scores/Score1/WinLoss"), Text("Scores/Score1/Accuracy"), Text("Scores/Score1/Score") });
                Assert.Empty(Host.Errors);
            }
            finally { server.Stop(); }
    }

    [Fact]
    public void GameCenterButtonsAskTheBridgeOnlyWhenPaid()
    {
        using (Game game = new Game())
        {
            game.Home().Run("tap BtnTopScores", "wait 1", "tap BtnGameCenter", "wait 0.5");
            Assert.Equal("PopupBuyFullVersion", Popup(game));
            // While unpaid, nothing is sent to the bridge.
            Assert.Empty(ObjectiveC.requests);

            ObjectiveC.SetPurchasedForTest("fullversion", true);
            game.Run("tap BtnNoThanks", "wait 0.5", "tap BtnGameCenter", "wait 0.5");
            Assert.Equal("PopupGameCenter", Popup(game));
            game.Run("tap BtnScores", "tap BtnAchievements", "tap BtnClose", "wait 0.5");
            // Each button sends one request, in tap order, and closing sends none.
            Assert.Equal(new[] { "showLeaderboard", "showAchievements" }, ObjectiveC.requests);
            Assert.Equal("none", Popup(game));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void MultiplayerLobbyChecksHostsCancelsAndScrollsTheHostList()
    {
        using (MasterServerDir hosts = new MasterServerDir())
        using (Game game = new Game())
        {
            game.Home().Run("tap BtnMultiPlayer", "wait 1");
            Assert.Equal("PopupBuyFullVersion", Popup(game));
            game.Run("tap BtnNoThanks", "wait 0.5", "tap BtnMultiPlayer", "wait 1");
            // A second try is blocked the same way.
            Assert.Equal("PopupBuyFullVersion", Popup(game));
            Assert.Equal("Home", game.Section);
            game.Run("tap BtnNoThanks", "wait 0.5");

            ObjectiveC.SetPurchasedForTest("fullversion", true);
            // With no network the lobby is refused; carrier data only is refused with a wifi
            // message.
            Application.internetReachability = NetworkReachability.NotReachable;
            game.Run("tap BtnMultiPlayer", "wait 0.5");
            Assert.Equal("Unable to connect to the internet", Text("PopupMessage/Contents/TxtMessage"));
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            game.Run("tap BtnOk", "wait 0.5", "tap BtnMultiPlayer", "wait 0.5");
            Assert.Equal("Please connect through wifi to play", Text("PopupMessage/Contents/TxtMessage"));
            Assert.Equal("Home", game.Section);

            // Eleven hosts, HOST1 to HOST11, on ports 30001 to 30011.
            for (int i = 1; i <= 11; i++) Register(hosts.Dir, "HOST" + i, 30000 + i);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            game.Run("tap BtnOk", "wait 0.5", "tap BtnMultiPlayer", "wait 2");
            Assert.Equal("Multiplayer", game.Section);
            Assert.Equal(new[] { "HOST1", "ANDROID" }, new[] { Text("List/Score1/PlayerName"), Text("List/Score1/Device") });
            Assert.Equal("HOST11", Text("List/Score11/PlayerName"));
            // boundY = -519 + 44 + 50 a row + 50: eleven rows scroll 125 at most.
            Assert.True(GameObject.Find("ArrowBottom").renderer.enabled);
            game.Run("drag ListArea 0 400", "wait 0.2");
            // Worked through: -519 + 44 + 11 * 50 + 50 = 125, so the 400-pixel drag is clamped at
            // 125.
            Assert.Equal(125, GameObject.Find("List").transform.localPosition.y, 1);
            Assert.True(GameObject.Find("ArrowTop").renderer.enabled);
            Assert.False(GameObject.Find("ArrowBottom").renderer.enabled);
            // REFRESH lists a game hosted since the lobby opened at once, not at the 10-second fetch.
            Register(hosts.Dir, "HOST12", 30012);
            game.Run("tap BtnRefresh", "wait 1.5");
            Assert.Equal("HOST12", Text("List/Score12/PlayerName"));

            game.Run("tap BtnHost", "wait 0.5");
            Assert.True(Network.isServer);
            // This copy's own entry is the only file not named with the "0_" prefix.
            string entry = Directory.GetFiles(hosts.Dir).Single(f => !Path.GetFileName(f).StartsWith("0_"));
            Assert.Contains("\"gameName\":\"TESTER\"", File.ReadAllText(entry));
            Assert.Equal("WAITING FOR AN OPPONENT", Text("Waiting"));

            game.Run("tap BtnHostCancel", "wait 0.5");
            Assert.False(Network.isServer);
            // Cancelling removes the hosting entry and leaves the server.
            Assert.False(File.Exists(entry));
            Assert.Null(GameObject.Find("Waiting"));
            Assert.Empty(Host.Errors);
        }
    }

    /// <summary>From Home, hosts from the lobby; a raw peer joins and loads the game. Returns the peer.</summary>
    static Peer HostAndLetAPeerJoin(Game game, string dir)
    {
        ObjectiveC.SetPurchasedForTest("fullversion", true);
        game.Run("tap BtnMultiPlayer", "wait 1", "tap BtnHost", "wait 0.5");
        // The folder is fresh, so this copy's entry is its only file; the peer connects to the
        // port stored in it.
        int port = JsonDocument.Parse(File.ReadAllText(Directory.GetFiles(dir).Single())).RootElement.GetProperty("port").GetInt32();
        Peer peer = new Peer(new TcpClient("127.0.0.1", port));
        // A joining player takes the host straight into Gameplay.
        game.Until(() => game.Section == "Gameplay");
        peer.Expect(game, "{\"connected\":true}");
        // The host reports two players in the lobby as args [2].
        Assert.Contains("[2]", peer.Expect(game, "SetPlayersInLobby"));
        peer.Expect(game, "LoadGame");
        // The peer's own Gameplay announces itself; the host then builds and sends the world.
        peer.Send("ModifyPlayersInGame", 1);
        game.Until(() => Game.Find<NetworkEngine>("NetworkEngine").GetPlayersInGame() == 2);
        Assert.Contains("Base Sylvania(Clone)", peer.Expect(game, "NetworkBuildWorld"));
        peer.Send("NetworkSetOpponentName", "PEER");
        peer.Send("NetworkSetOpponentStats", "50%,3/1");
        peer.Send("NetworkSetGameLoaded");
        // The loading screen closes once the peer has reported its game loaded.
        game.Until(() => !GameObject.Find("LoadingScreen"));
        return peer;
    }

    [Fact]
    public void OnlineMatchAgainstAPeerUntilItLeaves()
    {
        using (MasterServerDir hosts = new MasterServerDir())
        using (Game game = new Game())
        {
            game.Home();
            using (Peer peer = HostAndLetAPeerJoin(game, hosts.Dir))
            {
                Assert.Equal(2, Game.Find<NetworkEngine>("NetworkEngine").GetPlayersInLobby());
                Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
                // Online is mode 2, and the host takes the first turn.
                Assert.Equal(2, gameplay.GetGameMode());
                Assert.True(gameplay.GetIsTurn());
                // Once the match starts, the host's entry is gone from the folder.
                Assert.Empty(Directory.GetFiles(hosts.Dir));
                // The peer's stats "50%,3/1" are split into accuracy and win/loss.
                Assert.Equal(new[] { "TESTER", "PEER", "50%", "3/1" }, new[] { Text("TextPlayer1"), Text("TextPlayer2"), Text("TextAccuracy2"), Text("TextWinLoss2") });

                // The peer jams the host on the host's turn.
                peer.Send("NetworkUseDefense", "jammer,Freedonia");
                game.Until(() => gameplay.GetJammerFreedoniaCount() == 1);
                Assert.Equal("JAMMED", Text("Jammer Player 1"));

                // The peer leaves.
                peer.Dispose();
                game.Until(() => Text("PopupMessage/Contents/TxtMessage") == "Opponent left the game");
                game.Run("tap BtnOk", "wait 1");
                Assert.Equal("Home", game.Section);
                Assert.Empty(Host.Errors);
            }
        }
    }

    [Fact]
    public void OnlineTabSaysUnableToConnectWhenTheServerFailsOrIsGone()
    {
        int port = FreePort();
        HttpListener broken = new HttpListener();
        broken.Prefixes.Add("http://127.0.0.1:" + port + "/");
        broken.Start();
        // A server whose database is missing answers the error text with a 200.
        byte[] error = Encoding.UTF8.GetBytes(ScoreServer.ErrorText);
        // Answers every request with the error text and the default 200 status; the loop ends on
        // the exception raised when the listener stops.
        new Thread(() => { try { while (true) { HttpListenerContext c = broken.GetContext(); c.Response.OutputStream.Write(error, 0, error.Length); c.Response.Close(); } } catch (Exception) { } }) { IsBackground = true }.Start();
        using (new Setting("TOPSCORE_URL", "http://127.0.0.1:" + port + "/"))
        using (Game game = new Game())
            try
            {
                ObjectiveC.SetPurchasedForTest("fullversion", true);
                game.Home().Run("tap BtnTopScores", "wait 1", "tap BtnPlayOnline");
                game.Until(() => Text("PopupMessage/Contents/TxtMessage") == "Unable to connect to the server");
                // No online columns were built after the failed request.
                Assert.Null(GameObject.Find("Scores/Categories/WinLoss"));
                game.Run("tap BtnOk", "wait 0.5");

                // With the listener stopped, the next request is refused.
                broken.Stop();
                game.Run("tap BtnPlayOnline");
                game.Until(() => Text("PopupMessage/Contents/TxtMessage") == "Unable to connect to the server");
                // The tabs take taps again after a failed request.
                Assert.True(GameObject.Find("BtnPlaySingle").collider.enabled);
                game.Run("tap BtnOk", "wait 0.5", "tap BtnPlaySingle", "wait 0.5");
                // The single-player tab loads normally again.
                Assert.Equal("RANK", Text("Scores/Categories/Rank"));
                Assert.Empty(Host.Errors);
            }
            finally { broken.Close(); }
    }

    [Fact]
    public void FullVersionChecksHoldUntilTheStoreSaysPaid()
    {
        using (Game game = new Game())
        {
            game.Home();
            // Horde bought through the buy popup, and saved settings, do not make a full version.
            ObjectiveC.SetPurchasedForTest("horde", true);
            // A saved "fullversion" pref is set to show it does not count.
            PlayerPrefs.SetInt("fullversion", 1);
            game.Run("tap BtnMultiPlayer", "wait 0.5", "tap BtnBuyIt", "wait 0.5");
            Assert.Equal(1, PlayerPrefs.GetInt("purchasedHordeMode"));
            // Only the store's answer decides the full version.
            Assert.False(Game.Find<Global>("Global").GetFullVersion());
            game.Run("tap BtnMultiPlayer", "wait 0.5");
            Assert.Equal("PopupBuyFullVersion", Popup(game));
            Assert.Equal("Home", game.Section);
            game.Run("tap BtnNoThanks", "wait 0.5", "tap BtnTopScores", "wait 1", "tap BtnGameCenter", "wait 0.5");
            Assert.Equal("PopupBuyFullVersion", Popup(game));

            // Paid, Game Center still needs the internet.
            ObjectiveC.SetPurchasedForTest("fullversion", true);
            Application.internetReachability = NetworkReachability.NotReachable;
            game.Run("tap BtnNoThanks", "wait 0.5", "tap BtnGameCenter", "wait 0.5");
            Assert.Equal("Unable to connect to the internet", Text("PopupMessage/Contents/TxtMessage"));
            // No show request reached the bridge while offline.
            Assert.DoesNotContain(ObjectiveC.requests, r => r.StartsWith("show"));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void NetworkEngineHandsTheHostsCallsToGameplay()
    {
        int port = FreePort();
        ScoreServer server = new ScoreServer(port);
        server.Start();
        TcpListener host = new TcpListener(IPAddress.Loopback, 0);
        host.Start();
        using (MasterServerDir hosts = new MasterServerDir())
        using (new Setting("TOPSCORE_URL", "http://127.0.0.1:" + port + "/"))
        using (Game game = new Game())
            try
            {
                // Lists the test's listener as a host so this copy can join it.
                Register(hosts.Dir, "HOSTER", ((IPEndPoint)host.LocalEndpoint).Port);
                ObjectiveC.SetPurchasedForTest("fullversion", true);
                // This copy joins the host from the list; the test plays the host.
                game.Home().Run("tap BtnMultiPlayer", "wait 2", "tap List/Score1/BtnSelect");
                // The listener's Pending method serves as the condition and turns true once this
                // copy's connection is waiting.
                game.Until(host.Pending);
                using (Peer peer = new Peer(host.AcceptTcpClient()))
                {
                    // The test writes the connected line itself, as a host would, and that makes
                    // this copy a client.
                    peer.Raw("{\"connected\":true}");
                    game.Until(() => Network.isClient);
                    peer.Send("SetPlayersInLobby", 2);
                    peer.Send("LoadGame");
                    peer.Expect(game, "ModifyPlayersInGame");
                    // Ten tiles at x = -600 + 232 * i, from -600 to 1488. Each entry is
                    // name,x,y,z,parent, entries are joined by |, and the two bases close the list
                    // at the usual x positions.
                    string world = string.Join("|", Enumerable.Range(0, 10).Select(i => "Tile Flat(Clone)," + (-600 + 232 * i) + ",-197,0,Tiles"))
                        + "|Base Freedonia(Clone),-374,-97,0,Tiles|Base Sylvania(Clone),1262,-97,0,Tiles";
                    peer.Send("ModifyPlayersInGame", 1);
                    peer.Send("NetworkSetOpponentName", "HOSTER");
                    peer.Send("NetworkBuildWorld", world);
                    game.Until(() => !GameObject.Find("LoadingScreen"));
                    peer.Expect(game, "NetworkSetGameLoaded");
                    Gameplay gameplay = Game.Find<Gameplay>("Gameplay");
                    // The joining copy does not take the first turn.
                    Assert.False(gameplay.GetIsTurn());
                    Assert.Equal("HOSTER", Text("TextPlayer1"));

                    // The host's shot flies off this copy's field and is gone from it too.
                    peer.Send("NetworkPlaceMissle", "1,150");
                    // Waits for the host's missile to appear on this copy's field and then to be
                    // gone.
                    game.Until(() => GameObject.Find("Missle Freedonia(Clone)"));
                    game.Until(() => !GameObject.Find("Missle Freedonia(Clone)"));

                    // The host's shot and bonus count for Freedonia, not for this player's own record.
                    peer.Send("NetworkModifyMissleAccuracy", "1,1");
                    peer.Send("NetworkShowBlitzBonus", "1,0,0");
                    peer.Send("NetworkModifyMissleToBaseCount", "2,3");
                    // Calls are handled in the order sent: once the last has landed, so have the others.
                    game.Until(() => Game.Find<AttacksMenu>("AttacksSylvania").GetMissleToBaseHitsInARow() == 3);
                    Assert.Equal("100", Game.Find<AttacksMenu>("AttacksFreedonia").GetAccuracy());
                    Assert.Equal("1000", Text("TextScore1"));
                    // This player's own saved shot count is untouched.
                    Assert.Equal(0, PlayerPrefs.GetInt("misslesShot"));
                    // Nothing has gone to the bridge from the host's play.
                    Assert.Empty(ObjectiveC.requests);

                    // Sylvania's troops took Freedonia's base: the host surrenders for Freedonia.
                    peer.Send("NetworkEndGameBySurrender", "Freedonia");
                    game.Until(() => gameplay.GetGameOver());
                    // A surrender for Freedonia makes Sylvania, this copy's side, the winner.
                    Assert.Equal("Sylvania", gameplay.GetWinner());
                    // After 6 s the game-over popup is showing.
                    game.Run("wait 6");
                    Assert.Equal("PopupGameOver", Popup(game));
                    // Accolades go to Game Center as achievements; the online score to the server.
                    Assert.Contains("achievement UnwelcomeGuest 4%", ObjectiveC.requests);
                    Assert.Contains("achievement PlaysWellWithOthers 1%", ObjectiveC.requests);
                    Assert.Equal(1, PlayerPrefs.GetInt("wins"));
                    // The online result is saved as score_2_1, with the win counted as 1/0.
                    Assert.StartsWith("TESTER|0|1/0|0|", PlayerPrefs.GetString("score_2_1"));
                    // The same online result also reaches the server.
                    game.Until(() => Scores(port).StartsWith("TESTER|0|1/0|0|"));

                    // Online the popup moves on to GameOver by itself. This copy gets there first; the
                    // host's count and name then come in one go, and this copy still sends its own name.
                    Assert.Contains("[-1]", peer.Expect(game, "ModifyPlayersInGame"));
                    peer.Send("ModifyPlayersInGame", -1);
                    peer.Send("NetworkSetOpponentName", "HOSTER");
                    Assert.Contains("[\"TESTER\"]", peer.Expect(game, "NetworkSetOpponentName"));
                    // Polls until the opponent's row is filled on the GameOver screen.
                    game.Until(() => Text("Score2/PlayerName") != "");
                    Assert.Equal("GameOver", game.Section);
                    // The host's 1000 matches the TextScore1 shown during the match.
                    Assert.Equal(new[] { "TESTER", "5000", "HOSTER", "1000" }, new[] { Text("Score1/PlayerName"), Text("Score1/Score"), Text("Score2/PlayerName"), Text("Score2/Score") });
                    Assert.Null(GameObject.Find("LoadingScreen"));
                    Assert.Empty(Host.Errors);
                }
            }
            finally { server.Stop(); host.Stop(); }
    }

    /// <summary>The server's online top ten, as the online tab asks for it.</summary>
    static string Scores(int port)
    {
        using (HttpClient client = new HttpClient())
        {
            // The same form the online tab sends, with the hash built by ScoreServer.Hash from
            // "artillerylive" and level "online" asking for the online list.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "game", "artillery" }, { "level", "online" }, { "environment", "live" }, { "hash", ScoreServer.Hash("artillerylive") } });
            // Blocks on Result and returns the raw response body, which starts with "DAVE|" once
            // that score is stored.
            return client.PostAsync("http://127.0.0.1:" + port + "/gethighscores.php", form).Result.Content.ReadAsStringAsync().Result;
        }
    }
}
