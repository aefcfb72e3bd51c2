/*
 * Builds a FIT file in memory for the import tests. Define writes a definition message and stores
 * its byte order per local number, and Data writes values in that stored order, so a local number
 * must be defined before its data. Save prepends the 12-byte header with the body length and
 * writes the file.
 */
using System;
using System.IO;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Tests
{
    /// <summary>
    /// Writes small FIT files: a 12-byte header, definition and data messages, and a CRC.
    /// </summary>
    class FitWriter
    {
        public static readonly DateTime Epoch = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);
        private MemoryStream body = new MemoryStream();
        /// <summary>
        /// One byte-order flag per local message number; the 16 slots cover local numbers 0 to 15.
        /// </summary>
        private bool[] bigEndian = new bool[16];

        public static uint Time(DateTime utc)
        {
            // Whole seconds since the FIT epoch; the cast drops fractions.
            return (uint)(utc - Epoch).TotalSeconds;
        }

        public static int Semicircles(double degrees)
        {
            // Converts degrees to FIT semicircles, at 2^31 per 180 degrees: 8.0 degrees gives
            // 95443717.
            return (int)(degrees * Math.Pow(2, 31) / 180.0);
        }

        /// <summary>
        /// Defines a local message; fields are (number, size, base type) triples.
        /// </summary>
        public FitWriter Define(byte local, ushort global, bool isBigEndian, params byte[] fields)
        {
            bigEndian[local] = isBigEndian;
            // 0x40 marks a definition record. A reserved zero byte, the architecture byte (1 for
            // big-endian) and the global number follow.
            body.WriteByte((byte)(0x40 | local));
            body.WriteByte(0);
            body.WriteByte((byte)(isBigEndian ? 1 : 0));
            Write(BitConverter.GetBytes(global), isBigEndian);
            body.WriteByte((byte)(fields.Length / 3));
            body.Write(fields, 0, fields.Length);
            return this;
        }

        public FitWriter Data(byte local, params object[] values)
        {
            body.WriteByte(local);
            foreach (object value in values)
            {
                if (value is byte) body.WriteByte((byte)value);
                else if (value is ushort) Write(BitConverter.GetBytes((ushort)value), bigEndian[local]);
                else if (value is uint) Write(BitConverter.GetBytes((uint)value), bigEndian[local]);
                else if (value is int) Write(BitConverter.GetBytes((int)value), bigEndian[local]);
                else throw new ArgumentException(value.GetType().Name);
            }
            return this;
        }

        private void Write(byte[] bytes, bool reverse)
        {
            // BitConverter yields the machine's byte order, little-endian on common hosts, so
            // reversing the bytes gives big-endian.
            if (reverse) Array.Reverse(bytes);
            body.Write(bytes, 0, bytes.Length);
        }

        public string Save(string path)
        {
            MemoryStream file = new MemoryStream();
            file.Write(new byte[] { 12, 0x10, 100, 0 }, 0, 4);
            // The data size is taken before the two trailing bytes are added, so it counts only
            // the messages.
            file.Write(BitConverter.GetBytes((uint)body.Length), 0, 4);
            file.Write(new byte[] { (byte)'.', (byte)'F', (byte)'I', (byte)'T' }, 0, 4);
            body.WriteTo(file);
            file.Write(new byte[2], 0, 2);
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }
    }
}
