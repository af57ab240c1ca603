// Multiplay scene (N1-N7). This process is one player (the engine is static); the other is the built host in a
// second process, fed typed commands on stdin. Both talk to the stand-in game server (TestKit) in real time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Host;
using QuasaBex;
using UnityEngine;
using Xunit;
using static Tests.TestKit;

namespace Tests
{
    /// <summary>
    /// Each test plays this process's Multiplay scene through typed commands while a second player
    /// runs as its own process, seen only through the lines it prints. Dispose clears both players
    /// and the network connection, so every test starts disconnected.
    /// </summary>
    public class MultiplayTests : IDisposable
    {
        /// <summary>
        /// A fresh lookup on every use, never cached, so it follows the controller of whatever
        /// scene is loaded now, including after a scene is reloaded.
        /// </summary>
        static NetworkUIController Ui => Find<NetworkUIController>();
        static NetworkGameManager Gm => NetworkGameManager.Instance;
        /// <summary>
        /// This stays null until Second runs. Until and Dispose both reach it through ?. for tests
        /// that play alone.
        /// </summary>
        Remote remote;
        /// <summary>
        /// Only Occupy sets this. It is kept as a field so its connection stays open until Dispose.
        /// </summary>
        TcpClient occupant;

        /// <summary>
        /// The other process and the extra connection are dropped first, then this player is reset
        /// and disconnected. The short run at the end lets callbacks queued by the disconnect be
        /// dispatched before the next test.
        /// </summary>
        public void Dispose()
        {
            remote?.Dispose();
            occupant?.Dispose();
            Player.Reset();
            PhotonNetwork.Disconnect();
            Player.Run(0.1f);
        }

        // Launcher (first launch, English), a later launch, Main, then Multiplay: connected, in the lobby.
        void ToMultiplay()
        {
            ToMain();
            Run("click HandleMultiplayGame");
            // The scene load and the lobby panel each get up to five seconds. The lobby panel only
            // shows once the connection has reached the lobby.
            Assert.True(Until(() => Player.CurrentScene == "Multiplay", 5));
            Assert.True(Until(() => Active("Lobby Panel"), 5));
        }

        // ... and named (the name window opens on the first entry)
        void ToLobby(string name = "Alice")
        {
            ToMultiplay();
            // The text is set on the input field directly instead of typed. The save handler reads
            // it from there.
            Ui.multiplayNameInputField.text = name;
            Run("click HandleSaveExitSetMultiplayName\nwait 0.5");
        }

        // Local frames (paced to real time while connected) until done; the other player's frames run meanwhile.
        bool Until(Func<bool> done, float seconds) => TestKit.Until(done, seconds, () => remote?.Pump());

        /// <summary>
        /// The condition never holds, so this always runs the full time. The other player is still
        /// pumped, and the false result is ignored.
        /// </summary>
        void Wait(float seconds) => Until(() => false, seconds);

        // The other player: the built host with a copy of this player's saves under its own name, in the lobby.
        void Second(string name = "Bob")
        {
            // The other player's saves file is this player's file path with a dot and the name
            // appended.
            string mine = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"), prefs = mine + "." + name;
            // Copies every saved line except the multiplayer name. It then appends that key with
            // the given name in the same tab-separated layout, so the other player enters
            // Multiplay already named and its name window does not ask.
            File.WriteAllLines(prefs, File.ReadAllLines(mine).Where(l => !l.StartsWith(NetworkGameManager.MULTIPLAYNAME_KEY))
                .Append(NetworkGameManager.MULTIPLAYNAME_KEY + "\ts\t" + name));
            remote = new Remote(prefs);
            // The waits give its launcher and Main scenes time to load before each click.
            remote.Send("wait 4\nclick StartButton\nwait 2.5\nclick HandleMultiplayGame");
            // Up to thirty seconds for the other process to reach the lobby. On failure the
            // message carries all of its output.
            Assert.True(Until(() => remote.Saw("Joined Lobby") > 0, 30), remote.Output);
        }

        // A command of the other player and what it printed.
        string Ask(string command)
        {
            // The line count is marked before sending, so the result holds only what this command
            // produced, starting with its own echo.
            int from = remote.Lines;
            remote.Send(command);
            // This only works for a single-line command. A command with a line break is sent as
            // several lines, so its full text never appears as one echo and the wait fails after
            // five seconds.
            Assert.True(Until(() => remote.Answered(from, command), 5));
            return remote.Since(from);
        }

        /// <summary>
        /// Wraps the other player's process. Its output arrives on a reader thread, so the lines
        /// and both counters are only touched under a lock on the line list.
        /// </summary>
        sealed class Remote : IDisposable
        {
            readonly Process p;
            readonly List<string> lines = new List<string>();
            /// <summary>
            /// sent counts lines written to its input. echoed counts output lines starting "&gt; ",
            /// one printed per command read, so echoed reaching sent means it has read everything
            /// and is idle.
            /// </summary>
            int sent, echoed;
            public Remote(string prefs)
            {
                // Runs the host assembly under dotnet, found through the location of
                // Host.Program's assembly. Input and output are redirected so commands can be
                // typed and results read.
                var info = new ProcessStartInfo("dotnet", typeof(Host.Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
                // Its own saves file and its own database file keep the two players from writing
                // each other's data.
                info.Environment["UNITY_PLAYERPREFS"] = prefs;
                info.Environment["FIREBASE_DATABASE_FILE"] = prefs + ".db";
                p = Process.Start(info);
                // A null line marks the end of the stream and is skipped.
                p.OutputDataReceived += (_, e) => { if (e.Data != null) lock (lines) { lines.Add(e.Data); if (e.Data.StartsWith("> ")) echoed++; } };
                p.BeginOutputReadLine();
            }
            /// <summary>
            /// Every piece of a multi-line command becomes one input line and one count. The lock
            /// keeps Pump from slipping a wait between the pieces.
            /// </summary>
            public void Send(string commands) { lock (lines) foreach (var c in commands.Split('\n')) { p.StandardInput.WriteLine(c); sent++; } }
            /// <summary>
            /// Only when everything sent has been echoed does it add a tenth-second wait, so the
            /// other player keeps running frames. The fresh echo of that wait is also what lets
            /// Answered see a command after the one asked.
            /// </summary>
            public void Pump() { lock (lines) if (echoed >= sent) Send("wait 0.1"); }   // its frames go on between commands
            public int Lines { get { lock (lines) return lines.Count; } }
            public int Saw(string text) { lock (lines) return lines.Count(l => l.Contains(text)); }
            public string Since(int from) { lock (lines) return string.Join("\n", lines.Skip(from)); }
            public string Output => Since(0);
            // the command was read and the next one too, so its output is all there
            public bool Answered(int from, string command)
            {
                // Looks from the mark for the exact echo of the command, then for any later echo.
                // That later echo proves the command finished and its lines were printed.
                lock (lines) { int at = lines.FindIndex(from, l => l == "> " + command); return at >= 0 && lines.Skip(at + 1).Any(l => l.StartsWith("> ")); }
            }
            /// <summary>
            /// Kills the whole process tree and waits up to five seconds. Errors, such as from a
            /// process that has already exited, are swallowed, and the handle is released either
            /// way.
            /// </summary>
            public void Dispose() { try { p.Kill(true); p.WaitForExit(5000); } catch (Exception) { } p.Dispose(); }
        }

        // Another client of the game server holding a room of one, so that room is full.
        void Occupy(string room)
        {
            // PHOTON_SERVER holds host and port separated by a colon.
            var server = Environment.GetEnvironmentVariable("PHOTON_SERVER").Split(':');
            occupant = new TcpClient(server[0], int.Parse(server[1]));
            // With AutoFlush on, each message reaches the server as soon as it is written. Each
            // message is one JSON object on a line ending in "\n".
            var w = new StreamWriter(occupant.GetStream()) { AutoFlush = true, NewLine = "\n" };
            // The hello carries this game's own version, sent before the room request.
            w.WriteLine("{\"t\":\"hello\",\"version\":\"" + VersionCheckManager.Instance.CurrentVersion + "\"}");
            // A room of at most one, already holding this client, is full. Making it not visible
            // also keeps it out of random matching.
            w.WriteLine("{\"t\":\"create\",\"name\":\"" + room + "\",\"max\":1,\"open\":true,\"visible\":false,\"publish\":false}");
        }

        // Both players in one room by random match: this one creates it (master), the other joins.
        void RandomRoom()
        {
            ToLobby();
            Second();
            // No other room is open, so this player's random match creates a room and it becomes
            // the master client, which N3 checks.
            Run("click HandleJoinRandomRoom\nclick HandleRandomMatchButton");
            Assert.True(Until(() => Active("Room Panel"), 5));
            // Sent only once this side shows the room panel, so the other player's random match
            // finds that room.
            remote.Send("click HandleJoinRandomRoom\nclick HandleRandomMatchButton");
            Assert.True(Until(() => Active("Player 2 Panel") && remote.Saw("Joined Room") > 0, 10), remote.Output);
        }

        // The guest readies, the master starts; play begins after the round notice and the countdown ("Go").
        void ReadyAndStart(Action beforeStart = null)
        {
            // The other player readies first, then this side waits for its own start button to be
            // shown.
            remote.Send("click HandleReadyOrStartButton");
            Assert.True(Until(() => Active("Ready Or Start Button"), 5));
            Wait(0.2f);   // the guest's map choice, sent right after its ready, is here too
            beforeStart?.Invoke();
            Run("click HandleReadyOrStartButton");
            // Each countdown object is active only briefly, so every one seen on any step is
            // gathered until play starts.
            var shown = new HashSet<string>();
            string[] countdown = { "Round 1", "Count 3", "Count 2", "Count 1", "Go" };
            Assert.True(Until(() => { shown.UnionWith(countdown.Where(Active)); return Gm.isGameStart; }, 20));
            // Filtering the array by what was seen keeps the array's order. So this checks only
            // that all five appeared, and a missed step fails.
            Assert.Equal(countdown, countdown.Where(shown.Contains));
        }

        // One jump onto the next plane, on its side (the buttons swap after an exchange obstacle), as `show` tells.
        void Jump()
        {
            var npc = Gm.networkPlayerController;
            // The plane index before the jump, to spot a jump that moved the player back.
            int at = Gm.currentJumpIndex;
            // With the next plane on the right and the buttons exchanged, XOR gives false and Left
            // is pressed. Without an exchange, Right is pressed.
            var side = NextIsRight() ^ Exchanged() ? "Right" : "Left";   // steered by `show` alone
            // Press then release, as one tap of that side's button.
            Run("click Handle" + side + "ButtonPointDown\nclick Handle" + side + "ButtonPointUp");
            // The jump is over once jumping is enabled again and touch is no longer disabled.
            Assert.True(Until(() => npc.enableJump && !npc.disableTouch, 3));
            // An index that did not grow means the player was moved back. The extra wait lets that
            // move end before the next jump.
            if (Gm.currentJumpIndex <= at) Wait(0.3f);   // a back-off obstacle moved the player back
        }

        /// <summary>
        /// Stops early once the index reaches the plane count, so the default of 99 plays the
        /// course to its end.
        /// </summary>
        void Steer(int jumps = 99) { for (int i = 0; i < jumps && Gm.currentJumpIndex < Gm.MaxPlaneAmount(); i++) Jump(); }

        // A match the other player quits after "Go": this one plays the round alone and wins it.
        void SoloWin()
        {
            RandomRoom();
            ReadyAndStart();
            Steer(3);
            // After three jumps the other player leaves the match and the room.
            remote.Send("click HandleExitPlayGame\nclick HandleLeaveRoom");
            // isDual turns false once this side sees it is now alone.
            Assert.True(Until(() => !Gm.isDual, 5));
            Steer();
            Assert.True(Until(() => Active("Win Panel"), 8));
            // Alone, the win panel offers only the confirm button, with no rematch.
            Assert.True(Active("Win Confirm Button") && !Active("Win Rematch Button"));
        }

        [Fact]
        public void N1_EnterFromMain_ConnectsToTheLobby_WithRoomAndPlayerCounts()
        {
            ToMultiplay();
            Assert.True(PhotonNetwork.insideLobby);
            Assert.Equal(NetworkGameManager.State.Lobby, Gm.state);
            Assert.Equal("MULTIPLAY", PlayerPrefs.GetString(NetworkGameManager.PLAYTYPE_KEY));
            Assert.True(Active("Lobby Statistics Panel") && Active("Initial Screen"));
            Assert.Equal(PersistentScene.DefaultCharacter, CharacterManager.Instance.currentCharacter.GetComponent<Character>().englishName);
            // The counts are taken before the occupying client arrives. The wait below expects
            // each of them to grow by exactly one.
            int rooms = PhotonNetwork.countOfRooms, players = PhotonNetwork.countOfPlayers;
            Assert.True(players >= 1);
            Occupy("elsewhere");   // someone else comes online and opens a room
            Assert.True(Until(() => PhotonNetwork.countOfRooms == rooms + 1 && PhotonNetwork.countOfPlayers == players + 1, 3));
            // Gives the statistics labels frames to pick up the new counts before show reads them.
            Wait(0.1f);
            Assert.Contains("text roomsStatisticsAmount: " + (rooms + 1), Run("show"));
            Assert.Contains("text playersStatisticsAmount: " + (players + 1), Run("show"));
            NoErrors();
        }

        [Fact]
        public void N2_MultiplayerName_AskedOnTheFirstEntry_EmptyRefused_SavedAndShownInTheRoom()
        {
            ToMultiplay();
            Assert.True(Active("Multiplay Name Window"));
            // An empty name keeps the window open and saves no key.
            Run("click HandleSaveExitSetMultiplayName\nwait 0.5");   // nothing typed
            Assert.True(Active("Multiplay Name Window"));
            Assert.False(PlayerPrefs.HasKey(NetworkGameManager.MULTIPLAYNAME_KEY));
            Ui.multiplayNameInputField.text = "Alice";
            Run("click HandleSaveExitSetMultiplayName\nwait 0.5");
            Assert.False(Active("Multiplay Name Window"));
            Assert.Equal("Alice", PlayerPrefs.GetString(NetworkGameManager.MULTIPLAYNAME_KEY));

            Run("click HandleSetMultiplayName\nwait 0.5");   // edit: opens with the name; leaving without saving keeps it
            Assert.Equal("Alice", Ui.multiplayNameInputField.text);
            Ui.multiplayNameInputField.text = "Alicia";
            Run("click HandleExitSetMultiplayName\nwait 0.5");
            Assert.False(Active("Multiplay Name Window"));
            // Leaving without saving kept the saved name, not the edited text.
            Assert.Equal("Alice", Gm.MyPlayerName());

            Run("click HandleJoinRandomRoom\nclick HandleRandomMatchButton");
            Assert.True(Until(() => Active("Room Panel"), 5));
            Assert.Equal("Alice", Ui.player1Name.text);
            Run("click HandleLeaveRoom\nwait 0.5\nclick HandleSingleplay\nwait 1\nclick HandleMultiplayGame\nwait 0.5");   // a later entry does not ask again
            Assert.Equal("Multiplay", Player.CurrentScene);
            Assert.False(Active("Multiplay Name Window"));
            NoErrors();
        }

        [Fact]
        public void N3_RandomMatchAndFriendRoom_EmptyRoomNameRefused_TheMasterKicksTheGuest()
        {
            RandomRoom();
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.Equal(2, PhotonNetwork.room.PlayerCount);
            Assert.True(Until(() => Ui.player2Name.text == "Bob", 3));
            // The answer is read from the other player's show output.
            Assert.Contains("text player1Name: Alice", Ask("show"));   // the guest sees the master as player 1
            Assert.False(Active("Kick Button"));   // random rooms have no kick
            Run("click HandleLeaveRoom");
            // The other process prints "Player Disconnected" when this master leaves the room.
            Assert.True(Until(() => Active("Lobby Panel") && remote.Saw("Player Disconnected") > 0, 5));

            Run("click HandleWithFriend\nclick HandleWithFriendJoinOrCreate\nwait 0.5");   // no room name typed
            Assert.True(Active("Enter Room Name Window") && !Active("Select Map Window"));
            Assert.Null(PhotonNetwork.room);
            Ui.withFriendInputField.text = "friends";
            Run("click HandleExitPleaseEnterRoomName\nclick HandleWithFriendJoinOrCreate\nwait 0.5");
            Assert.True(Active("Select Map Window"));
            Run("click HandleWithFriendGoMatchButton");
            Assert.True(Until(() => Active("Room Panel"), 5));
            Assert.Equal("friends", Ui.roomName.text);
            Assert.False(PhotonNetwork.room.IsVisible);   // random matching does not find it
            remote.Send("click HandleLeaveRoom\nwait 0.5\nclick HandleWithFriend\nclick WithFriendGoMatch friends");   // the friend types the name
            // The kick button appears once the friend has joined this master's friend room.
            Assert.True(Until(() => Active("Kick Button"), 10), remote.Output);
            Run("click HandleWithFriendKickButton");
            // The kicked guest prints "Leave Room", and the room holds only this player.
            Assert.True(Until(() => !Active("Player 2 Panel") && remote.Saw("Leave Room") > 0, 5));
            Assert.Equal(1, PhotonNetwork.room.PlayerCount);

            Run("click HandleLeaveRoom\nwait 0.5");   // a friend room that is full: the message, no room
            Occupy("full");
            Ui.withFriendInputField.text = "full";
            Run("click HandleWithFriendJoinOrCreate\nclick HandleWithFriendGoMatchButton");
            // The occupied room is full, so the attempt shows a message and joins nothing.
            Assert.True(Until(() => Active("Already Created Window"), 5));
            Assert.Null(PhotonNetwork.room);
            Run("click HandleExitSmallMessage \"Already Created Window\"\nwait 1");   // the window's button hands it in
            Assert.True(!Active("Already Created Window") && Active("With Friend Panel"));
            NoErrors();
        }

        [Fact]
        public void N4_AMatch_CountdownJumpsAttack_BestOfThree_RecordsKept_ThenARematch()
        {
            RandomRoom();
            // The index is the map's enum value, so map 0 picks the first name. Both the popgun
            // and the character are set before the start click.
            var forMap = new[] { "Cubie", "Shelly", "Prism" };   // a character of the map can fire the popgun there
            ReadyAndStart(() =>
            {
                ItemManager.Instance.AddPopgun(2);
                PlayerPrefs.SetString(CharacterManager.CURRENT_CHARACTER_KEY, forMap[(int)Gm.gameMap]);
            });
            // Exactly one of the two button layouts is shown.
            Assert.True(Active("Two Buttons Panel") ^ Active("Four Buttons Panel"));
            var gap = Gm.networkPlayerController.transform.position - Find<NetworkCameraController>().transform.position;
            Assert.True(gap.x > 9 && gap.x < 11 && gap.z > 9 && gap.z < 11, gap.ToString());   // the camera follows 10 back
            Assert.Equal(Gm.MaxPlaneAmount(), Gm.parentCreatedPlane.transform.childCount);   // the master's course, the same on both
            Assert.Contains("<color=yellow>Win 0</color> / Lose 0", Ask("show"));
            // A loss is counted when the match starts and taken back only on a win, as
            // NetworkRecordManager keeps it.
            Assert.Equal(1, NetworkRecordManager.Instance.NetworkLose);   // counted in advance
            // The other player makes two left jumps, so it moves along and can be hit.
            remote.Send("wait 0.5\nclick HandleLeftButtonPointDown\nclick HandleLeftButtonPointUp\nwait 2.5\nclick HandleLeftButtonPointDown\nclick HandleLeftButtonPointUp");
            Steer(4);
            Run("click HandleAttackButton");
            // Firing used one of the two popguns added before the start.
            Assert.Equal(1, ItemManager.Instance.Popgun);
            Assert.Equal("1", Ui.specialAmount.text);
            Assert.True(Until(() => Active("Left Rainbow"), 2));   // the other player was hit and said so
            Steer();
            Assert.True(Until(() => Active("Round Win"), 4));
            // The other player's progress bar reached its end.
            Assert.True(Ui.otherSlider.value >= 1);   // the other player's progress
            Assert.Equal("<color=yellow>Win 1</color> / Lose 0", Ui.playRoundScore.text);
            var first = Gm.round1MapName;

            // Round two gets up to twenty-five seconds to start, on a map other than round one's.
            Assert.True(Until(() => Gm.currentRound == 2 && Gm.isGameStart, 25));   // round 2 on another map
            Assert.NotEqual(first, Gm.Map());
            Steer();
            Assert.True(Until(() => Active("Win Panel"), 8));   // 2-0 decides the best of three
            Assert.Equal("<color=yellow>Win 2</color> / Lose 0", Ui.playRoundScore.text);
            // The win took back the loss counted at the start: one win and zero losses.
            Assert.Equal(1, NetworkRecordManager.Instance.NetworkWin);
            Assert.Equal(0, NetworkRecordManager.Instance.NetworkLose);
            // One win out of one match gives 100.0%.
            Assert.Equal("W 1 / L 0 (100.0%)", Ui.gameEndPlayerTotalRecord.text);
            foreach (var (map, record) in new[] { (Gm.round1MapName, Gm.round1Record), (Gm.round2MapName, Gm.round2Record) })
            {
                Assert.InRange(record, 1f, 60f);
                // The key is built like NetworkRecordManager's: a map named Zigzag gives
                // NETWORK_ZIGZAG_RECORD. A fresh save holds 9999 for a map, so any first win
                // replaces it.
                Assert.Equal(record, PlayerPrefs.GetFloat("NETWORK_" + map.ToUpper() + "_RECORD"));
            }
            // The label shows the time with two decimals, as N2 formats it.
            Assert.Equal(Gm.round1Record.ToString("N2"), Ui.round1Record.text);
            Assert.True(Until(() => Ask("show").Contains("window Lose Panel"), 3));
            // The losing player keeps the loss it counted at the start.
            Assert.Contains("NETWORK_LOSE=1", Ask("prefs"));

            remote.Send("click HandleRematch");
            Run("click HandleRematch");
            // Both players ask for a rematch, and both come back to the room.
            Assert.True(Until(() => Active("Room Panel") && remote.Saw("Rematch Room") > 0, 5));
            Assert.Equal(NetworkGameManager.State.Ready, Gm.state);
            Assert.False(Active("Win Or Lose Panel"));
            NoErrors();
            Assert.Equal(0, remote.Saw("[error]"));
        }

        [Fact]
        public void N5_LeaveTheRoom_QuitAMatch_BackToMainsListShopAndOptions()
        {
            RandomRoom();
            remote.Send("click HandleLeaveRoom");   // the other leaves: waiting for a player again
            // The other player leaves, and this master waits alone in the room again.
            Assert.True(Until(() => !Active("Player 2 Panel") && !Gm.isDual, 5));
            // A second "Joined Lobby" line means the other player is back in the lobby.
            Assert.True(Until(() => remote.Saw("Joined Lobby") == 2, 5));
            remote.Send("click HandleJoinRandomRoom\nclick HandleRandomMatchButton");
            Assert.True(Until(() => Active("Player 2 Panel"), 10));

            ReadyAndStart();
            Steer(2);
            Run("click HandleExitPlayGame\nwait 0.5");   // quit the match: asked, then out to the lobby
            Assert.True(Active("Exit Message Window"));
            Run("click HandleLeaveRoom\nwait 0.5");
            Assert.True(Until(() => Active("Lobby Panel") && PhotonNetwork.insideLobby, 5));
            Assert.False(Active("Exit Message Window") || Active("Play Canvas"));
            Assert.Equal(NetworkGameManager.State.Lobby, Gm.state);
            // Quitting a started match keeps the loss counted at its start.
            Assert.Equal(1, NetworkRecordManager.Instance.NetworkLose);
            Assert.True(Until(() => remote.Saw("Player Disconnected") > 0, 3));
            // Set to null, so Until stops pumping it and Dispose skips it.
            remote.Dispose(); remote = null;

            Run("click HandleWithFriend\nclick HandleNetworkShop\nwait 1");   // Main's shop, and back
            Assert.Equal("Main", Player.CurrentScene);
            // Going to Main's shop disconnects from the network.
            Assert.False(PhotonNetwork.connected);
            Assert.True(Find<UIController>().shop.activeSelf);
            Run("click HandleShopExitButton\nwait 1");
            Assert.Equal("Multiplay", Player.CurrentScene);
            // Returning from the shop reconnects and opens the panel it left from.
            Assert.True(Until(() => Active("With Friend Panel") && PhotonNetwork.insideLobby, 5));   // on the tab it left from
            Run("click HandleNetworkOption\nwait 1");
            Assert.True(Find<UIController>().optionUI.activeSelf);
            Run("click HandleExitOption\nwait 1");
            Assert.Equal("Multiplay", Player.CurrentScene);
            Run("click HandleNetworkCharacterList\nwait 1");
            Assert.True(Find<UIController>().characterList.activeSelf, string.Join("\n", Player.Errors));
            Run("click HandleCharacterListExitButton\nwait 1");
            Assert.Equal("Multiplay", Player.CurrentScene);
            Run("click HandleSingleplay\nwait 1");
            Assert.Equal("Main", Player.CurrentScene);
            // Leaving for single play stores Normal as the start mode.
            Assert.Equal("Normal", PlayerPrefs.GetString(NetworkUIController.START_MODE));
            NoErrors();
        }

        [Fact]
        public void N6_AfterTheMatch_ARewardByAdThenASoloRematch_OrWithTheAdsPassBackToTheLobby()
        {
            SoloWin();
            Assert.Equal(1, NetworkRecordManager.Instance.NetworkWin);
            // Any of the possible rewards raises this sum, so its growth shows a reward was
            // granted.
            int Wealth() => CoinManager.Instance.Coins + ItemManager.Instance.NormalCard + ItemManager.Instance.GoldCard + PointManager.Instance.Points + RainbowDiamondManager.Instance.RainbowDiamonds;
            int before = Wealth();
            // Captures what the click prints, to see whether an ad was shown.
            var printed = Console(() => Run("click HandleConfirmButtonInGameEnd\nwait 1"));
            Assert.Contains("[ads] rewarded ad shown", printed);
            Assert.True(Active("Reward Window"));
            // Exactly one kind of reward is shown.
            Assert.Single(new[] { "Reward Coin", "Reward Dice", "Reward Gold Dice", "Reward Point", "Reward Rainbow Diamond" }, Active);
            Assert.True(Wealth() > before);
            Assert.True(Active("Room Panel"));   // then a solo rematch: back in the room
            Assert.Equal(NetworkGameManager.State.Ready, Gm.state);
            Run("click HandleExitRewardWindow\nwait 0.5");
            Assert.False(Active("Reward Window"));

            // With the ads pass, the reward is given without any ad being shown.
            AdsPassManager.Instance.OnAdsPass();
            before = Wealth();
            printed = Console(() => Run("click HandleGoLobbyButtonInGameEnd\nwait 1"));
            Assert.DoesNotContain("[ads]", printed);
            Assert.True(Active("Reward Window") && Wealth() > before);
            Assert.Contains("thanksforAdsPass", Ui.rewardThankYouFor.text);
            Assert.True(Until(() => Active("Lobby Panel") && PhotonNetwork.insideLobby, 5));
            NoErrors();
        }

        [Fact]
        public void N8_TheOtherLeavesAfterRoundOne_RoundTwoIsPlayedAlone()
        {
            RandomRoom();
            ReadyAndStart();
            Steer();
            Assert.True(Until(() => Active("Round Win"), 4));
            remote.Send("click HandleExitPlayGame\nclick HandleLeaveRoom");
            // The other player left after round one, so round two starts with this player alone.
            Assert.True(Until(() => Gm.currentRound == 2 && Gm.isGameStart && !Gm.isDual, 25));
            Steer();
            Assert.True(Until(() => Active("Win Panel"), 8));
            NoErrors();
        }

        [Fact]
        public void N7_ShareTheMatchResult()
        {
            SoloWin();
            // The screenshot is read at the end of a frame after the death, so it gets up to one
            // second.
            Assert.True(Until(() => NetworkScreenshotSharer.Instance.CapturedScreenshot != null, 1));
            // The preview is shown 405 units high.
            Assert.Equal(405, Ui.sharerTexture2d.GetComponent<UnityEngine.UI.Image>().sprite.rect.height);   // the preview
            // The click shares the captured picture at 720 by 720.
            Assert.Contains("[share] 720x720", Console(() => Run("click HandleShareButton")));
            NoErrors();
        }
    }
}
