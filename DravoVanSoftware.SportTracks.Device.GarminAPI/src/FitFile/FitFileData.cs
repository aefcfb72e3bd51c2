using System;
using System.Collections.Generic;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
    /// <summary>
    /// Contents of one .FIT file: the file header and every decoded message, in file order.
    /// </summary>
    public class FitFileData
    {
        /// <summary>
        /// Sport values of the FIT profile. The reader casts the raw enum byte, so values without a
        /// name here are kept as numbers.
        /// </summary>
        public enum SportType : byte
        {
            RUNNING = 1,
            CYCLING = 2,
            TRANSITION = 3,
            SWIMMING = 5
        }

        /// <summary>
        /// Event values of the FIT profile; INVALID is also the unset marker of EventData.
        /// </summary>
        public enum Events : byte
        {
            TIMER = 0,
            RECOVERY_HR = 21,
            INVALID = 0xFF
        }

        /// <summary>
        /// Event type values of the FIT profile; INVALID is also the unset marker of EventData.
        /// </summary>
        public enum EventTypes : byte
        {
            START = 0,
            STOP = 1,
            STOP_ALL = 4,
            INVALID = 0xFF
        }

        /// <summary>
        /// Lap intensity values of the FIT profile. Any value other than ACTIVE marks a rest lap.
        /// </summary>
        public enum LapIntensity : byte
        {
            ACTIVE = 0,
            REST = 1
        }

        /// <summary>
        /// Swim stroke values of the FIT profile; other values import as a mixed stroke.
        /// </summary>
        public enum StrokeTypes : byte
        {
            FREESTYLE = 0,
            BACKSTROKE = 1,
            BREASTSTROKE = 2,
            BUTTERFLY = 3
        }

        /// <summary>
        /// The fixed fields at the start of the file, in file order.
        /// </summary>
        public class FitFileHeader
        {
            /// <summary>
            /// Header size in bytes; 12 or more, the bytes after the fixed fields are skipped.
            /// </summary>
            public byte HeaderLength;
            public byte ProtocolVersion;
            public byte MinorProfileVersion;
            public byte MajorProfileVersion;
            /// <summary>
            /// Size in bytes of the records that follow the header.
            /// </summary>
            public uint DataSize;
            /// <summary>
            /// The four characters ".FIT".
            /// </summary>
            public char[] DataType;
        }

        public FitFileHeader FileHeader = new FitFileHeader();

        /// <summary>
        /// Decoded messages in the order they appear in the file.
        /// </summary>
        public IList<IDataRecord> Records = new List<IDataRecord>();
    }
}
