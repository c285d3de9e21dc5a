// Stands in for the battle room server (which can't be had here), on 127.0.0.1. The lobby (port 4530) answers a
// client's request for a room server (1 create, 2 join) with the address in ROOM_SERVER_ADDRESS (default
// 127.0.0.1). The room (port 4510) takes TorokkoPhotonPeer's operations in the Photon stand-in's Frame: 1
// create-join (a room of the asked kind still waiting for a team, else a new one), 2 join (by room id), 3 leave
// (also when the connection ends), 100 command, 101 quest data, 102 sync-all, 103 phrase, 104 rematch. A room hosts
// 002's server GameCtrl of its kind (Kinds, by the client's room type; others are refused) and fills at the kind's
// teams; then it builds the quest (each team's user rides as main and sub: unit 1001, a normal attack, the phrases
// the client's menu lists, vehicle avatar 1; BattleRoom.Team; the tutorial adds 002's scripted enemy, team 10001),
// starts the GameCtrl with the treasure on the team in front (the first to join) and tells every peer the room is
// prepared. Step() takes the operations received since the last call and runs one frame of each battle, sending
// what its GameCtrl gives out as event 20 to every peer in the room (a rematch state to its own team's peers; once
// every team is at the goal, each user's THINKING, which takes the client to its result; a tournament's win, a
// tutorial's steps); Main steps every 11 ms, a test steps it itself. Each operation taken is printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ASBattleMasterData;
using ASClientOperations.Lobby;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Request;
using ExitGames.Client.Photon;
using JoinRoom = ASClientOperations.Room.Request.OperationRequestJoinRoom;

public sealed class RoomServer : IDisposable
{
    public const int LobbyPort = 4530, RoomPort = 4510;
    const byte Data = 0;            // the client's ParameterCode.Data
    const short TournamentRoom = 50, TutorialRoom = 99;

    /// <summary>The kinds a room hosts, by the client's eBattleRoomType: the teams it fills at, 002's server GameCtrl.</summary>
    static readonly Dictionary<short, (int Teams, Func<Outbox> Start)> Kinds = new Dictionary<short, (int, Func<Outbox>)>
    {
        { 11, (2, () => new NormalServer().Out) },                  // Normal
        { 40, (3, () => new ThreeServer().Out) },                   // Three: three lanes
        { TournamentRoom, (2, () => new TournamentServer().Out) },  // Tournament: 002 counts down when two teams stand by
        { TutorialRoom, (1, () => new TutorialServer().Out) },      // Tutorial: the user against 002's scripted enemy
    };

    public sealed class Peer
    {
        public TcpClient Tcp;
        public ulong TeamId, UserId;
        public Room Room;
    }

    public sealed class Room
    {
        public short Id, Type;      // Type: the client's eBattleRoomType
        public readonly List<Peer> Peers = new List<Peer>();
        public GameCtrlBase Ctrl;   // set once the room is full
        public Outbox Out;          // what Ctrl sends
        public byte[] Quest;
        public int Sent;            // Out entries sent so far
    }

    public readonly List<Room> Rooms = new List<Room>();
    readonly Action<string> m_Log;
    readonly TcpListener m_Lobby = new TcpListener(IPAddress.Loopback, LobbyPort), m_Room = new TcpListener(IPAddress.Loopback, RoomPort);
    readonly Queue<KeyValuePair<Peer, Frame>> m_Received = new Queue<KeyValuePair<Peer, Frame>>();
    readonly List<TcpClient> m_Connections = new List<TcpClient>();
    short m_LastRoomId;

    static void Main()
    {
        using (var server = new RoomServer(Console.WriteLine))
        {
            Console.WriteLine("RoomServer: lobby on 127.0.0.1:" + LobbyPort + ", rooms on 127.0.0.1:" + RoomPort);
            var clock = Stopwatch.StartNew();
            for (long frame = 1; ; frame++)
            {
                server.Step();
                Thread.Sleep((int)Math.Max(0, frame * 11 - clock.ElapsedMilliseconds));
            }
        }
    }

    public RoomServer(Action<string> log)
    {
        m_Log = log;
        m_Lobby.Start();
        m_Room.Start();
        new Thread(() => Accept(m_Lobby, false)) { IsBackground = true }.Start();
        new Thread(() => Accept(m_Room, true)) { IsBackground = true }.Start();
    }

    void Accept(TcpListener listener, bool room)
    {
        try
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                lock (m_Connections) m_Connections.Add(tcp);
                new Thread(() => Receive(tcp, room)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException) { }         // the listener was stopped
        catch (ObjectDisposedException) { }
    }

    void Receive(TcpClient tcp, bool room)
    {
        var peer = new Peer { Tcp = tcp };
        try
        {
            for (Frame op; (op = Frame.Read(tcp.GetStream())) != null; )
            {
                if (!room) Lobby(peer, op);
                else lock (m_Received) m_Received.Enqueue(new KeyValuePair<Peer, Frame>(peer, op));
            }
        }
        catch (Exception) { }               // the connection was closed mid-frame
        if (room) lock (m_Received) m_Received.Enqueue(new KeyValuePair<Peer, Frame>(peer, new Frame { Code = (byte)OperationCodeClientRoom.EXIT_ROOM }));
        tcp.Close();
    }

    void Lobby(Peer peer, Frame op)
    {
        string address = Environment.GetEnvironmentVariable("ROOM_SERVER_ADDRESS") ?? "127.0.0.1";
        m_Log("lobby " + op.Code + " " + (OperationCodeClientLobby)op.Code + ": room server " + address);
        var answer = new Frame { Kind = Frame.Response, Code = op.Code };
        answer.Parameters[Data] = new OperationResponseRoomServer { roomServerIPAddress = address }.Serialize();
        Send(peer, answer);
    }

    /// <summary>Takes the operations received since the last call, then runs one frame of each room's battle.</summary>
    public void Step()
    {
        BattleRoom.Side(true);
        while (true)
        {
            KeyValuePair<Peer, Frame> next;
            lock (m_Received)
            {
                if (m_Received.Count == 0) break;
                next = m_Received.Dequeue();
            }
            Take(next.Key, next.Value);
        }
        foreach (Room room in Rooms)
        {
            if (room.Ctrl == null) continue;
            BattleRoom.Frames(room.Ctrl, 1);
            for (; room.Sent < room.Out.Count; room.Sent++) Broadcast(room, room.Out[room.Sent]);
        }
    }

    void Take(Peer peer, Frame op)
    {
        byte[] data = op.Parameters.ContainsKey(Data) ? (byte[])op.Parameters[Data] : null;
        var code = (OperationCodeClientRoom)op.Code;
        Room room = peer.Room;
        string taken = "";
        switch (code)
        {
            case OperationCodeClientRoom.CREATE_JOIN_ROOM:
                var create = new OperationRequestCreateRoom();
                create.TryDeserialize(data);
                if (Kinds.ContainsKey(create.roomType))
                {
                    room = Rooms.FirstOrDefault(r => r.Ctrl == null && r.Type == create.roomType);
                    if (room == null) Rooms.Add(room = new Room { Id = ++m_LastRoomId, Type = create.roomType });
                }
                taken = Join(peer, op, room, create.teamId, create.userId) + " (type " + create.roomType + ")";
                break;
            case OperationCodeClientRoom.JOIN_ROOM:
                var join = new JoinRoom();
                join.TryDeserialize(data);
                taken = Join(peer, op, Rooms.FirstOrDefault(r => r.Id == join.roomId), join.teamId, join.userId);
                break;
            case OperationCodeClientRoom.EXIT_ROOM:
                if (room == null) return;
                room.Peers.Remove(peer);
                peer.Room = null;
                if (room.Peers.Count == 0) Rooms.Remove(room);
                taken = ": left room " + room.Id;
                break;
            default:
                if (room == null || room.Ctrl == null) taken = ": no battle yet, ignored";
                else taken = Play(peer, code, data, room);
                break;
        }
        m_Log("room " + op.Code + " " + code + " team " + peer.TeamId + taken);
    }

    string Join(Peer peer, Frame op, Room room, ulong teamId, ulong userId)
    {
        var answer = new Frame { Kind = Frame.Response, Code = op.Code };
        if (room == null) answer.ReturnCode = (short)ErrorCode.RoomNotFound;
        else if (room.Ctrl != null) answer.ReturnCode = (short)ErrorCode.JOIN_TEAM;
        else
        {
            peer.TeamId = teamId;
            peer.UserId = userId;
            peer.Room = room;
            room.Peers.Add(peer);
        }
        Send(peer, answer);
        if (answer.ReturnCode != 0) return ": refused, " + (ErrorCode)answer.ReturnCode;
        string taken = ": room " + room.Id + ", " + room.Peers.Count + " of " + Kinds[room.Type].Teams + " teams";
        if (room.Peers.Count == Kinds[room.Type].Teams) taken += Begin(room);
        return taken;
    }

    /// <summary>The full room's quest and battle; every peer is told the room is prepared.</summary>
    string Begin(Room room)
    {
        var teams = room.Peers.Select(p => (p.TeamId, p.UserId)).ToList();
        if (room.Type == TutorialRoom) teams.Add((NpcTeamCtrl.ENEMY_TEAM_ID_BASE + 1, (NpcTeamCtrl.ENEMY_TEAM_ID_BASE + 1) * 10)); // a MOB by its id
        room.Quest = BattleRoom.Quest(teams.Select((p, i) =>
        {
            // a tournament's two play from the same moment: 002 times each countdown from team number 2, the first to play alone wins
            var team = BattleRoom.Team(room.Type == TournamentRoom ? (byte)2 : (byte)(i + 1), p.TeamId, CommandID.NORMAL_ATTACK);
            team.leaderUserId = team.playerInfoArray[0].userId = team.playerInfoArray[0].uniqueUserId = p.UserId;
            // the user rides as main and sub (the client's battle menu has both), on the first vehicle avatar
            var sub = BattleRoom.Team(0, p.TeamId, CommandID.NORMAL_ATTACK).playerInfoArray[0];
            sub.no = 2; sub.playerType = PlayerType.SUB; sub.userId = p.UserId + 1; sub.uniqueUserId = p.UserId;
            team.playerInfoArray.Add(sub);
            team.vehicleInfo.avatarNo = 1;
            foreach (var rider in team.playerInfoArray)    // unit 1001, with the 19 phrases the client's phrase menu lists (ten texts, nine stamps)
            {
                rider.unitId = 1001;
                rider.phraseArray.AddRange(rider.phraseInstanceArray.Take(19));
                for (int n = 0; n < 19; n++) { rider.phraseArray[n].phraseNumber = (byte)(n + 1); rider.phraseArray[n].phraseString = ""; }
            }
            return team;
        }).ToArray());
        room.Ctrl = (room.Out = Kinds[room.Type].Start()).Ctrl;
        BattleRoom.Start(room.Ctrl, true);
        int result = room.Ctrl.SetQuestData(room.Quest);
        room.Ctrl.Treasure.ChangeOwner(room.Peers[0].TeamId);   // the treasure starts with the team in front (the first to join)
        room.Ctrl.ChangeState(GameCtrlState.IDLE);
        Broadcast(room, new Sent { Code = EventCode.GAME_SYNC, Frame = room.Ctrl.UpdateCountTotal, Data = new byte[] { 1 } }); // the client's eTorokkoType.PREPARATION_COMPLETE
        return "; quest " + (SetError)result + ", battle started, prepared";
    }

    string Play(Peer peer, OperationCodeClientRoom code, byte[] data, Room room)
    {
        switch (code)
        {
            case OperationCodeClientRoom.ROOM_COMMAND:
                // [short OperationCodeRoomCommand][payload]: the client sends commands (USE_COMMAND) this way
                var command = (OperationCodeRoomCommand)BitConverter.ToInt16(data, 0);
                if (command != OperationCodeRoomCommand.USE_COMMAND) return ": " + command + ", ignored";
                room.Ctrl.SetMessage(new OperationGameMessage(OperationGameCode.USE_COMMAND, data.Skip(2).ToArray(), peer.UserId, peer.TeamId));
                return ": " + command + " at frame " + room.Ctrl.UpdateCountTotal;
            case OperationCodeClientRoom.GET_QUEST_DATA:
                Send(peer, Event(new Sent { Code = EventCode.GET_QUEST_DATA, Frame = room.Ctrl.UpdateCountTotal, Data = room.Quest }));
                return ": quest sent";
            case OperationCodeClientRoom.GET_GAMESYNC_ALL:
                Send(peer, Event(new Sent { Code = EventCode.GAME_SYNC_ALL, Frame = room.Ctrl.UpdateCountTotal, Data = BattleRoom.SyncAll(room.Ctrl) }));
                return ": snapshot of frame " + room.Ctrl.UpdateCountTotal + " sent";
            case OperationCodeClientRoom.SEND_PHRASE:
                room.Ctrl.SetMessage(new OperationGameMessage(OperationGameCode.USE_PHRASE, data, peer.UserId, peer.TeamId));
                return "";
            case OperationCodeClientRoom.SEND_REMATCH_STATE:
                Broadcast(room, new Sent { Code = EventCode.RECEIVE_REMATCH_STATE, Frame = room.Ctrl.UpdateCountTotal, UserId = peer.UserId, TeamId = peer.TeamId, Data = data });
                return "";
        }
        return ", ignored";
    }

    static Frame Event(Sent e)
    {
        var frame = new Frame { Kind = Frame.Event, Code = (byte)EventOperationCode.EVENT };
        frame.Parameters[0] = BattleRoom.Wire(e);  // entries keyed 0..n-1: one here
        return frame;
    }

    /// <summary>To every peer in the room; a rematch state to the peers of its own team.</summary>
    void Broadcast(Room room, Sent e)
    {
        foreach (Peer p in room.Peers)
            if (e.Code != EventCode.RECEIVE_REMATCH_STATE || p.TeamId == e.TeamId) Send(p, Event(e));
    }

    static void Send(Peer peer, Frame frame)
    {
        try
        {
            lock (peer.Tcp) frame.Write(peer.Tcp.GetStream());
        }
        catch (Exception) { }   // the peer is gone; its connection's end takes it out of its room
    }

    public void Dispose()
    {
        m_Lobby.Stop();
        m_Room.Stop();
        lock (m_Connections) foreach (TcpClient tcp in m_Connections) tcp.Close();
    }
}
