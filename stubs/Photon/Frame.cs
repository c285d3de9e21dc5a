// Stand-in for the Photon client library (ExitGames.Client.Photon): the stand-in's own frame for what crosses
// the TCP connection, written and read alike by PhotonPeer and by the room server stand-in (stubs/RoomServer):
// [int length of the rest][byte kind][byte code][short return code][byte count], then count parameters, each
// [byte key][int length, -1 for null][bytes]. Parameter values are byte arrays (or null): all that
// TorokkoPhotonPeer and the room put in them.
using System.Collections.Generic;
using System.IO;

namespace ExitGames.Client.Photon
{
    public class Frame
    {
        public const byte Operation = 0, Response = 1, Event = 2;

        public byte Kind;
        public byte Code;
        public short ReturnCode;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        /// <summary>Writes the whole frame in one call.</summary>
        public void Write(Stream stream)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write(Kind);
            w.Write(Code);
            w.Write(ReturnCode);
            w.Write((byte)Parameters.Count);
            foreach (KeyValuePair<byte, object> p in Parameters)
            {
                var value = (byte[])p.Value;
                w.Write(p.Key);
                w.Write(value == null ? -1 : value.Length);
                if (value != null) w.Write(value);
            }
            var frame = new MemoryStream();
            frame.Write(System.BitConverter.GetBytes((int)body.Length), 0, 4);
            body.WriteTo(frame);
            stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
        }

        /// <summary>The next frame; null when the other side closed the connection between frames.</summary>
        public static Frame Read(Stream stream)
        {
            byte[] length = new byte[4];
            if (!Fill(stream, length, true)) return null;
            byte[] body = new byte[System.BitConverter.ToInt32(length, 0)];
            Fill(stream, body, false);
            var r = new BinaryReader(new MemoryStream(body));
            var frame = new Frame { Kind = r.ReadByte(), Code = r.ReadByte(), ReturnCode = r.ReadInt16() };
            for (int count = r.ReadByte(); count > 0; count--)
            {
                byte key = r.ReadByte();
                int size = r.ReadInt32();
                frame.Parameters[key] = size < 0 ? null : r.ReadBytes(size);
            }
            return frame;
        }

        static bool Fill(Stream stream, byte[] buffer, bool endAllowed)
        {
            for (int done = 0; done < buffer.Length; )
            {
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n <= 0)
                {
                    if (done == 0 && endAllowed) return false;
                    throw new EndOfStreamException();
                }
                done += n;
            }
            return true;
        }
    }
}
