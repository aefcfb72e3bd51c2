// Stand-in for the map server's cursor files (mapfiles/openhand.cur and closedhand.cur) that the map controls load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace DravoVanSoftware.Stubs.Servers
{
    /// <summary>
    /// Serves the open-hand and closed-hand drag cursors as Windows .cur files (32x32, 1 bit, hot
    /// spot in the middle), built from the patterns below: '#' black, '.' white, ' ' transparent.
    /// </summary>
    public class MapCursorHandler : IHandler
    {
        private static readonly Dictionary<string, string[]> Patterns = new Dictionary<string, string[]>
        {
            { "openhand.cur", new string[] {
                "       ##       ",
                "   ## #..###    ",
                "  #..##..#..#   ",
                "  #..##..#..# # ",
                "   #..#..#..##.#",
                "   #..#..#..#..#",
                " ## #........#.#",
                "#..##..........#",
                "#...#.........# ",
                " #............# ",
                "  #...........# ",
                "  #..........#  ",
                "   #.........#  ",
                "    #.......#   ",
                "     #......#   ",
                "     #......#   " } },
            { "closedhand.cur", new string[] {
                "                ",
                "                ",
                "                ",
                "    ## ## ##    ",
                "   #..#..#..##  ",
                "   #.........#.#",
                "    #..........#",
                "   ##..........#",
                "  #............#",
                "  #...........# ",
                "   #..........# ",
                "   #.........#  ",
                "    #........#  ",
                "     #......#   ",
                "     #......#   ",
                "                " } }
        };

        public string Prefix
        {
            get { return "/mapfiles/"; }
        }

        public void Handle(HttpListenerContext context)
        {
            string name = context.Request.Url.AbsolutePath.Substring(Prefix.Length);
            string[] pattern;
            if (!Patterns.TryGetValue(name, out pattern))
            {
                Program.Reply(context, 404, "text/plain", "No cursor " + name + "; there are " + string.Join(", ", new List<string>(Patterns.Keys).ToArray()));
                return;
            }
            byte[] cursor = BuildCursor(pattern, 16, 16);
            context.Response.StatusCode = 200;
            context.Response.ContentType = "image/x-icon";
            context.Response.ContentLength64 = cursor.Length;
            context.Response.OutputStream.Write(cursor, 0, cursor.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// A 32x32 monochrome cursor with the pattern in its middle: icon directory, bitmap header
        /// (double height for the two masks), black/white palette, XOR mask, AND mask, rows bottom-up.
        /// </summary>
        public static byte[] BuildCursor(string[] pattern, int hotX, int hotY)
        {
            const int size = 32;
            int offset = (size - pattern.Length) / 2;
            byte[] xor = new byte[size * 4];
            byte[] and = new byte[size * 4];
            for (int y = 0; y < size; y++)
            {
                int row = (size - 1 - y) * 4;
                for (int x = 0; x < size; x++)
                {
                    int py = y - offset, px = x - offset;
                    char c = py >= 0 && py < pattern.Length && px >= 0 && px < pattern[py].Length ? pattern[py][px] : ' ';
                    byte bit = (byte)(0x80 >> (x % 8));
                    if (c == ' ')
                        and[row + x / 8] |= bit;
                    else if (c == '.')
                        xor[row + x / 8] |= bit;
                }
            }
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write((short)0); w.Write((short)2); w.Write((short)1);
            w.Write((byte)size); w.Write((byte)size); w.Write((byte)2); w.Write((byte)0);
            w.Write((short)hotX); w.Write((short)hotY);
            w.Write(40 + 8 + xor.Length + and.Length); w.Write(22);
            w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)1);
            w.Write(0); w.Write(xor.Length + and.Length); w.Write(0); w.Write(0); w.Write(2); w.Write(0);
            w.Write(0); w.Write(0x00FFFFFF);
            w.Write(xor);
            w.Write(and);
            w.Flush();
            return stream.ToArray();
        }
    }
}
