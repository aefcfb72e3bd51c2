/*
 * Parses a binary FIT activity file, read from a path or a caller's stream, into a FitFileData
 * object that holds the header values and a list of typed records. Read first takes the file
 * header, then loops over record headers. A definition record stores a field layout under a local
 * message type; a data record looks that layout up, ReadDataFields pulls one raw value per field,
 * and a per-message reader converts the values with the Get… translators and appends a record to
 * file.Records. The readerPosition byte counter must grow by every byte read, because it alone
 * ends the loop. Compressed-timestamp records need a reference time set earlier by a session start
 * time or a compressed-header-time event, and compressed speed/distance values accumulate until
 * the next activity message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DravoVanSoftware.Common.Data.GPS;
using System.Diagnostics;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.FitFile
{
    // Reader for .FIT binary deviceData files
    public class FitFileReader
    {
        /// <summary>
        /// Largest signed 32-bit value (int.MaxValue). GetGeoCoord reads it as an absent latitude
        /// or longitude, and the static constructor also uses it as the unspecified value for every
        /// SINT32 field.
        /// </summary>
        const int INVALID_GEO_COORD = 2147483647;
        /// <summary>
        /// Set only by the path constructor. When it is non-null, Read opens the stream itself and
        /// disposes it again in its finally block.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Stream wrapped by the BinaryReader in Read. Disposing that BinaryReader at the end of
        /// the using block also closes this stream, so a stream passed in by the caller is closed
        /// after one Read.
        /// </summary>
        private Stream fileStream;
        /// <summary>
        /// Result under construction. Read creates it anew, and the per-message readers fill it by
        /// adding to file.Records and setting FileHeader values.
        /// </summary>
        private FitFileData file;
        /// <summary>
        /// Counts the data-section bytes consumed after the file header and is compared with
        /// FileHeader.DataSize to end the read loop. Every reader must add exactly the bytes it
        /// takes, or the loop stops at the wrong place. The catch blocks in the two data-message
        /// methods also use it to work out how much of a message body is left.
        /// </summary>
        private uint readerPosition;
        /// <summary>
        /// Set by a compressed-header-time event so that the next compressed-timestamp record gets
        /// a total offset of zero, landing exactly on the new reference time.
        /// </summary>
        private bool zeroNextCompressedRollover;
        /// <summary>
        /// Seconds added to the 5-bit header offset to undo its wraparound. It grows by 32 whenever
        /// an offset is smaller than the one before, and is set to minus the first offset after a
        /// new reference.
        /// </summary>
        private long compressedOffsetRollover;
        /// <summary>
        /// Time offset of the previous compressed-timestamp record. A drop below it shows that the
        /// 0–31 counter has wrapped.
        /// </summary>
        private byte priorCompressedOffset;
        /// <summary>
        /// Base time for compressed-timestamp records. DateTime.MinValue means no reference has
        /// been seen yet, and in that state Read throws as soon as a compressed record appears.
        /// </summary>
        private System.DateTime compressedTimeReference = DateTime.MinValue;
        /// <summary>
        /// Running distance in sixteenths of a meter, rebuilt from the 12-bit distance inside
        /// compressed speed/distance fields. Each activity message resets it to zero.
        /// </summary>
        private uint accumulated_distance16;
        /// <summary>
        /// Previous raw 12-bit distance. Only the forward difference modulo 4096 from this value is
        /// added to the running total.
        /// </summary>
        private uint last_distance16;

        /// <summary>
        /// Turns on all Trace output. It also decides whether a message with an unknown number is
        /// dumped field by field or skipped as a whole.
        /// </summary>
        private static bool debugMessages = false;
        /// <summary>
        /// Scales a signed 32-bit position to degrees, with 2^31 standing for 180. Example: a raw
        /// value of 2^30 becomes 90.0 and −2^30 becomes −90.0.
        /// </summary>
        private static double geoCoordMultiplier = 180.0 / Math.Pow(2, 31);
        /// <summary>
        /// Maps each base type to the value that FieldDefinition.IsUnspecified treats as "no data".
        /// The static constructor fills it once for all instances.
        /// </summary>
        private static IDictionary<BaseTypes, object> unspecifiedFieldValues = new Dictionary<BaseTypes, object>();

        /// <summary>
        /// Boxes each sentinel with the CLR type that ReadDataFields produces for that base type:
        /// byte, sbyte, short, ushort, int or uint. This matters because IsUnspecified compares
        /// with object.Equals, and a boxed ushort 0xFFFF never equals a boxed int 0xFFFF.
        /// </summary>
        static FitFileReader()
        {
            unspecifiedFieldValues.Add(BaseTypes.ENUM, (byte)0xFF);
            unspecifiedFieldValues.Add(BaseTypes.SINT8, (sbyte)0x7F);
            unspecifiedFieldValues.Add(BaseTypes.UINT8, (byte)0xFF);
            unspecifiedFieldValues.Add(BaseTypes.SINT16, (short)0x7FFF);
            unspecifiedFieldValues.Add(BaseTypes.UINT16, (ushort)0xFFFF);
            // SINT32 reuses the geo-coordinate sentinel, so GetGeoCoord and IsUnspecified agree on
            // which positions are absent.
            unspecifiedFieldValues.Add(BaseTypes.SINT32, INVALID_GEO_COORD);
            unspecifiedFieldValues.Add(BaseTypes.UINT32, uint.MaxValue);
            // The three Z types use zero, rather than all bits set, as their no-data value.
            unspecifiedFieldValues.Add(BaseTypes.UINT8Z, (byte)0);
            unspecifiedFieldValues.Add(BaseTypes.UINT16Z, (ushort)0);
            unspecifiedFieldValues.Add(BaseTypes.UINT32Z, (uint)0);
        }

        /// <summary>
        /// filePath stays null, so the finally block in Read leaves this stream to the caller. The
        /// BinaryReader's disposal at the end of Read still closes it.
        /// </summary>
        public FitFileReader(Stream inputStream)
        {
            fileStream = inputStream;
        }

        /// <summary>
        /// Only stores the path. The file is opened in Read and closed in that call's finally
        /// block, so it is held open only while one parse runs.
        /// </summary>
        public FitFileReader(string path)
        {
            filePath = path;
        }

        /// <summary>
        /// Parses the whole data section and returns the filled FitFileData. A compressed record
        /// with no time reference or no definition throws out of this method. So does any stream
        /// error outside the per-message catch blocks, after the finally block has released a
        /// stream it opened itself. The compressed-time and distance fields are not reset here, so
        /// they carry over if Read is called again on the same instance.
        /// </summary>
        public FitFileData Read()
        {
            try
            {
                if (filePath != null)
                {
                    // FileShare.ReadWrite lets the open succeed even while another handle on the
                    // file is open for writing.
                    fileStream = System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }

                // A fresh result object for each call; records from an earlier Read are not
                // carried into it.
                file = new FitFileData();
                using (BinaryReader fileReader = new BinaryReader(fileStream))
                {
                    ReadFileHeader(fileReader);

                    // Maps each local message type, 0–15 for normal headers and 0–3 for compressed
                    // ones, to the most recent definition for it. The map lives only for this
                    // call.
                    IDictionary<byte, DefinitionMessage> localMessageTypes = new Dictionary<byte, DefinitionMessage>();
                    // Counting starts after the file header because DataSize covers only the
                    // records that follow it. Bytes after DataSize are never read.
                    readerPosition = 0;

                    // Each pass consumes one record header byte plus that record's body. The loop
                    // ends once the counted bytes reach the declared data size.
                    while (readerPosition < file.FileHeader.DataSize)
                    {
                        byte headerByte = fileReader.ReadByte();
                        // Header type and local type are both decoded from the same byte, and the
                        // bit layout differs for compressed headers.
                        RecordHeaderType headerType = DecodeRecordHeaderType(headerByte);
                        byte localMessageType = DecodeRecordHeaderLocalMessageType(headerByte);
                        // Counts the header byte; the definition and message readers add the bytes
                        // of the body.
                        readerPosition++;

                        switch (headerType)
                        {
                            case RecordHeaderType.Definition:
                                DefinitionMessage definition = ReadDefinitionMessage(fileReader);
                                // Dictionary.Add throws on a duplicate key, so an earlier
                                // definition for the same local type is removed first. Data
                                // records after this point use the new layout, while records
                                // before it were already read with the old one.
                                if (localMessageTypes.ContainsKey(localMessageType))
                                {
                                    localMessageTypes.Remove(localMessageType);
                                }
                                localMessageTypes.Add(localMessageType, definition);
                                if (debugMessages)
                                {
                                    Trace.WriteLine("Definition: " + (MessageNums)definition.GlobalMessageNumber);
                                    Trace.WriteLine("   local msg=" + localMessageType);
                                }
                                break;

                            case RecordHeaderType.Data:
                                // A data record whose local type was never defined is reported
                                // through Trace, even when debugMessages is off.
                                if (localMessageTypes.ContainsKey(localMessageType))
                                {
                                    ReadDataMessage(fileReader, localMessageTypes[localMessageType]);
                                }
                                else
                                {
                                    Trace.WriteLine("Data field missing definition. Local message type: " + localMessageType);
                                }
                                break;

                            case RecordHeaderType.CompressedTimestampData:
                                // A compressed timestamp is only an offset, so it cannot be placed
                                // without a reference from a session START_TIME or a
                                // compressed-header-time event. The exception is not caught in
                                // this method and ends the whole read.
                                if (compressedTimeReference == DateTime.MinValue)
                                {
                                    throw new Exception("Missing compressed header start time.");
                                }
                                if (localMessageTypes.ContainsKey(localMessageType))
                                {
                                    // The low five bits of a compressed header hold the seconds
                                    // offset, 0–31.
                                    byte offset = DecodeCompressedRecordHeaderTimeOffset(headerByte);
                                    ReadCompressedDataMessage(fileReader, localMessageTypes[localMessageType], offset);
                                }
                                else
                                {
                                    // Unlike a normal data record, a compressed record without a
                                    // definition aborts the read.
                                    throw new Exception("Data field missing definition. Local message type: " + localMessageType);
                                }
                                break;
                        }
                    }
                }

                // Returned only after the loop has counted exactly DataSize bytes or more.
                return file;
            }
            finally
            {
                // Disposes only a stream that was opened here from filePath. The null check covers
                // File.Open having thrown before fileStream was set.
                if (filePath != null && fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
        }

        /// <summary>
        /// Reads the fixed 12-byte start of the header: four single bytes, a 32-bit data size and
        /// four type characters. It then skips the rest of HeaderLength. Example: HeaderLength 14
        /// skips 2 more bytes, and 12 skips none. None of these bytes are added to readerPosition.
        /// </summary>
        private void ReadFileHeader(BinaryReader fileReader)
        {
            file.FileHeader.HeaderLength = fileReader.ReadByte();
            file.FileHeader.ProtocolVersion = fileReader.ReadByte();
            file.FileHeader.MinorProfileVersion = fileReader.ReadByte();
            file.FileHeader.MajorProfileVersion = fileReader.ReadByte();
            file.FileHeader.DataSize = fileReader.ReadUInt32();
            // ReadChars(4) decodes with the reader's default UTF-8 encoding, where ASCII type
            // characters take one byte each.
            file.FileHeader.DataType = fileReader.ReadChars(4);

            // A HeaderLength below 12 gives a negative remainder, and then nothing is skipped.
            int headerByteRemainder = file.FileHeader.HeaderLength - 12;
            if (headerByteRemainder > 0)
            {
                fileReader.ReadBytes(headerByteRemainder);
            }
        }

        /// <summary>
        /// Bit 7 marks a compressed-timestamp record whatever bit 6 holds; otherwise bit 6
        /// separates a definition from a data record. Example: 0xA3 is compressed, 0x41 is a
        /// definition and 0x01 is data.
        /// </summary>
        private RecordHeaderType DecodeRecordHeaderType(byte b)
        {
            if ((b & 0x80) != 0)
            {
                return RecordHeaderType.CompressedTimestampData;
            }
            if ((b & 0x40) != 0)
            {
                return RecordHeaderType.Definition;
            }
            return RecordHeaderType.Data;
        }

        /// <summary>
        /// Compressed headers keep the local type in bits 5–6 (0–3), normal headers in bits 0–3
        /// (0–15). Example: 0xA3 &amp; 0x60 is 0x20, which shifts down to 1; 0x41 &amp; 0x0F is
        /// also 1.
        /// </summary>
        private byte DecodeRecordHeaderLocalMessageType(byte b)
        {
            if ((b & 0x80) != 0)
            {
                return (byte)((b & 0x60) >> 5);
            }
            return (byte)(b & 0xF);
        }

        /// <summary>
        /// Example: 0xA3 &amp; 0x1F is 3, meaning three seconds past the reference plus any
        /// accumulated rollover.
        /// </summary>
        private byte DecodeCompressedRecordHeaderTimeOffset(byte b)
        {
            return (byte)(b & 0x1F);
        }

        /// <summary>
        /// Reads a definition record body in this order: a reserved byte, an architecture byte, the
        /// global message number, a field count, then three bytes for each field. readerPosition
        /// grows by 5 + 3 × count. Example: a definition with 4 fields takes 17 bytes.
        /// </summary>
        private DefinitionMessage ReadDefinitionMessage(BinaryReader fileReader)
        {
            DefinitionMessage definition = new DefinitionMessage();

            fileReader.ReadByte(); // reserved
            readerPosition++;

            // An architecture byte of 0 means little-endian; any other value is handled as
            // big-endian.
            definition.LittleEndian = (fileReader.ReadByte() == 0);
            readerPosition++;

            if (definition.LittleEndian)
            {
                definition.GlobalMessageNumber = fileReader.ReadUInt16();
            }
            else
            {
                // For big-endian, the number is built high byte first. C# evaluates operands left
                // to right, so the first byte read is the high one. Example: bytes 0x00 then 0x14
                // give 20, which is RECORD.
                definition.GlobalMessageNumber = (ushort)(fileReader.ReadByte() * 256 + fileReader.ReadByte());
            }

            readerPosition += 2;

            // Number of three-byte field entries that follow. The loop reads that many entries,
            // not that many bytes.
            byte fieldsTotalSize = fileReader.ReadByte();
            readerPosition++;

            for (int i = 0; i < fieldsTotalSize; i++)
            {
                FieldDefinition fieldDefinition = new FieldDefinition();
                fieldDefinition.FieldDefinitionNumber = fileReader.ReadByte();
                fieldDefinition.DataSize = fileReader.ReadByte();
                // Raw base-type byte. It is cast to BaseTypes later, in ReadDataFields and in
                // IsUnspecified.
                fieldDefinition.BaseType = fileReader.ReadByte();
                readerPosition += 3;
                definition.FieldDefinitions.Add(fieldDefinition);
            }

            return definition;
        }

        /// <summary>
        /// Handles a data record with a compressed-timestamp header. It turns the 5-bit offset into
        /// an absolute time, which only ReadRecordFieldData receives; other supported messages are
        /// read as usual. It covers fewer message numbers than ReadDataMessage, so weight-scale
        /// messages, compressed-header-time events and unknown numbers all take the skip branch
        /// here, even with debugMessages on.
        /// </summary>
        private void ReadCompressedDataMessage(BinaryReader fileReader, DefinitionMessage definition, byte timeOffset)
        {
            // Snapshot used by the catch block to see how many body bytes were already counted.
            uint startPosition = readerPosition;
            try
            {
                // Just after a new reference, the rollover becomes minus the first offset, so this
                // record's total is 0. Example: with reference T and a first offset of 28,
                // rollover is −28 and the time is T. A next offset of 30 gives T+2. A next offset
                // of 1 is below 30, so rollover becomes 4 and the time is T+5.
                if (zeroNextCompressedRollover)
                {
                    zeroNextCompressedRollover = false;
                    compressedOffsetRollover = -timeOffset;
                }
                else if (timeOffset < priorCompressedOffset)
                {
                    // An offset below the previous one means the counter passed 31, so one full
                    // 32-second cycle is added; each wrap counts as exactly one cycle.
                    compressedOffsetRollover += 32;
                }
                priorCompressedOffset = timeOffset;

                // Example without a pending reset, after a session START_TIME: rollover and prior
                // offset start at 0, so a first offset of 7 gives reference + 7 s.
                long totalOffset = compressedOffsetRollover + timeOffset;
                DateTime time = this.compressedTimeReference.AddSeconds(totalOffset);

                MessageNums messageNum = (MessageNums)definition.GlobalMessageNumber;
                if (debugMessages)
                {
                    Trace.WriteLine("-------------------------------------------------------------------------------------------");
                }
                if (debugMessages)
                {
                    Trace.WriteLine("Message: " + messageNum);
                }
                if (debugMessages)
                {
                    Trace.WriteLine("Compressed offest = " + totalOffset + ", time = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                }

                // Only RECORD uses the computed time; the other readers take their timestamps from
                // their own fields.
                switch (messageNum)
                {
                    case MessageNums.FILE_ID: ReadDataFields(fileReader, definition); break;
                    case MessageNums.FILE_CREATOR: ReadDataFields(fileReader, definition); break;
                    case MessageNums.DEVICE_INFO: ReadDataFields(fileReader, definition); break;
                    case MessageNums.ACTIVITY: ReadActivityFieldData(fileReader, definition); break;
                    case MessageNums.SESSION: ReadSessionFieldData(fileReader, definition); break;
                    case MessageNums.LAP: ReadLapFieldData(fileReader, definition); break;
                    case MessageNums.RECORD: ReadRecordFieldData(time, fileReader, definition); break;
                    case MessageNums.EVENT: ReadEventFieldData(fileReader, definition); break;
                    case MessageNums.POOL_LENGTH: ReadPoolLengthFieldData(fileReader, definition); break;
                    default:
                        // We'll have to skip records we don't need to see
                        fileReader.ReadBytes((int)definition.FieldsTotalDataSize);
                        // Keeps the byte count in step with the skipped body, so the next header
                        // byte is read from the right place.
                        readerPosition += definition.FieldsTotalDataSize;
                        break;
                }
            }
            catch
            {
                // Recovers after any exception in a message reader. readerPosition already
                // includes every field that ReadDataFields started, so only fields not yet reached
                // are skipped. Example: a 12-byte body that throws in its second 4-byte field has
                // counted 8 bytes, so 4 more are read. If the exception came while interpreting
                // values, 0 bytes remain. A record already added to file.Records stays there with
                // whatever was set.
                uint remaining = definition.FieldsTotalDataSize - (readerPosition - startPosition);
                fileReader.ReadBytes((int)remaining);
                readerPosition += remaining;
            }
        }

        /// <summary>
        /// Sends an ordinary data record to the reader for its global message number. Each reader
        /// takes exactly FieldsTotalDataSize bytes through ReadDataFields. Unknown numbers are
        /// skipped as a whole unless debugMessages is on, in which case ReadUnrecognizedData dumps
        /// them.
        /// </summary>
        private void ReadDataMessage(BinaryReader fileReader, DefinitionMessage definition)
        {
            uint startPosition = readerPosition;
            try
            {
                MessageNums messageNum = (MessageNums)definition.GlobalMessageNumber;
                if (debugMessages)
                {
                    Trace.WriteLine("-------------------------------------------------------------------------------------------");
                }
                if (debugMessages)
                {
                    Trace.WriteLine("Message: " + messageNum);
                }

                switch (messageNum)
                {
                    case MessageNums.FILE_ID: ReadDataFields(fileReader, definition); break;
                    case MessageNums.FILE_CREATOR: ReadDataFields(fileReader, definition); break;
                    case MessageNums.DEVICE_INFO: ReadDataFields(fileReader, definition); break;
                    case MessageNums.ACTIVITY: ReadActivityFieldData(fileReader, definition); break;
                    case MessageNums.SESSION: ReadSessionFieldData(fileReader, definition); break;
                    case MessageNums.LAP: ReadLapFieldData(fileReader, definition); break;
                    // An ordinary record has no header time, so MinValue is passed and the
                    // timestamp can only come from field 253.
                    case MessageNums.RECORD: ReadRecordFieldData(DateTime.MinValue, fileReader, definition); break;
                    case MessageNums.EVENT: ReadEventFieldData(fileReader, definition); break;
                    // Sets the reference time for later compressed-timestamp records; this message
                    // adds nothing to file.Records.
                    case MessageNums.COMPRESSED_HEADER_TIME_EVENT: ReadCompressedTimeEventData(fileReader, definition); break;
                    case MessageNums.WEIGHT_SCALE: ReadWeightScaleFieldData(fileReader, definition); break;
                    case MessageNums.POOL_LENGTH: ReadPoolLengthFieldData(fileReader, definition); break;
                    default:
                        // With debugging on, unknown messages are still fully consumed, through
                        // ReadDataFields inside ReadUnrecognizedData, so the byte count stays
                        // correct.
                        if (debugMessages)
                        {
                            ReadUnrecognizedData(fileReader, definition);
                        }
                        else
                        {
                            // We'll have to skip records we don't need to see
                            fileReader.ReadBytes((int)definition.FieldsTotalDataSize);
                            readerPosition += definition.FieldsTotalDataSize;
                        }
                        break;
                }
            }
            catch
            {
                // Same recovery as in ReadCompressedDataMessage: whatever part of the body was not
                // yet counted is read and dropped, so the next header byte lines up.
                uint remaining = definition.FieldsTotalDataSize - (readerPosition - startPosition);
                fileReader.ReadBytes((int)remaining);
                readerPosition += remaining;
            }
        }

        #region Field Data Readers

        // Activity fields
        enum ActivityFields : byte
        {
            // Unchangeable
            TOTAL_TIMER_TIME = 0,
            NUM_SESSIONS = 1,
            TYPE = 2,
            EVENT = 3,
            EVENT_TYPE = 4,
            LOCAL_TIMESTAMP = 5,
            EVENT_GROUP = 6,
            /// <summary>
            /// Field number 253 is the timestamp in every message enum here.
            /// ReadCompressedTimeEventData and ReadUnrecognizedData match it as a plain literal.
            /// </summary>
            TIMESTAMP = 253,
        }

        // Activity types
        enum ActivityTypes : byte
        {
            /// <summary>
            /// Used only to label the TYPE field in debug output.
            /// </summary>
            MANUAL = 0,
            AUTO_MULTI_SPORT = 1,
        }

        // Session fields
        enum SessionFields : byte
        {
            // Unchangeable
            EVENT = 0,
            EVENT_TYPE = 1,
            START_TIME = 2,
            START_POSITION_LAT = 3,
            START_POSITION_LONG = 4,
            SPORT = 5,
            SUB_SPORT = 6,
            TOTAL_ELAPSED_TIME = 7,
            TOTAL_TIMER_TIME = 8,
            TOTAL_DISTANCE = 9,
            TOTAL_CYCLES = 10,
            TOTAL_CALORIES = 11,
            TOTAL_FAT_CALORIES = 13,
            AVG_SPEED = 14,
            MAX_SPEED = 15,
            AVG_HEART_RATE = 16,
            MAX_HEART_RATE = 17,
            AVG_CADENCE = 18,
            MAX_CADENCE = 19,
            AVG_POWER = 20,
            MAX_POWER = 21,
            TOTAL_ASCENT = 22,
            TOTAL_DESCENT = 23,
            TOTAL_TRAINING_EFFECT = 24, // scale factor 10
            FIRST_LAP_INDEX = 25,
            NUM_LAPS = 26,
            EVENT_GROUP = 27,
            TRIGGER = 28,
            NEC_LAT = 29,
            NEC_LONG = 30,
            SWC_LAT = 31,
            SWC_LONG = 32,
            NORMALIZED_POWER = 34,
            TRAINING_STRESS_SCORE = 35, // scale factor 10
            INTENSITY_FACTOR = 36, // scale factor 1000
            LEFT_RIGHT_BALANCE = 37, // left-right balance mask
            AVG_STROKE_DISTANCE = 42,
            SWIM_STROKE = 43,
            POOL_LENGTH = 44,
            POOL_LENGTH_UNIT = 46,
            NUM_ACTIVE_LENGTHS = 47,
            MIN_HEART_RATE = 64,
            TIMESTAMP = 253,
            MESSAGE_INDEX = 254,
        }

        // Session Sport Types
        enum SubSportType : byte
        {
            /// <summary>
            /// Used only to label SUB_SPORT values in trace output; numbers not listed print as
            /// plain numbers.
            /// </summary>
            GENERIC = 0,
            TREADMILL = 1,
            STREET = 2,
            TRAIL = 3,
            TRACK = 4,
            SPIN = 5,
            INDOOR_CYCLING = 6,
            ROAD = 7,
            MOUNTAIN = 8,
            DOWNHILL = 9,
            RECUMBENT = 10,
            CYCLOCROSS = 11,
            HAND_CYCLING = 12,
            TRACK_CYCLING = 13,
            INDOOR_ROWING = 14,
            ELLIPTICAL = 15,
            STAIR_CLIMBING = 16,
            LAP_SWIMMING = 17,
            OPEN_WATER = 18,
            ALL = 254,
            UNSPECIFIED = 255,
        }

        // Session Trigger Types
        enum SessionTriggerType : byte
        {
            /// <summary>
            /// Used only for debug printing of the session TRIGGER field.
            /// </summary>
            ACTIVITY_END = 0,
            MANUAL = 1,
            AUTO_MULTI_SPORT = 2,
            FITNESS_EQUIPMENT = 3,
        }

        // Lap fields
        enum LapFields : byte
        {
            // Unchangeable
            EVENT = 0,
            EVENT_TYPE = 1,
            START_TIME = 2,
            START_POSITION_LAT = 3,
            START_POSITION_LONG = 4,
            END_POSITION_LAT = 5,
            END_POSITION_LONG = 6,
            TOTAL_ELAPSED_TIME = 7,
            TOTAL_TIMER_TIME = 8,
            TOTAL_DISTANCE = 9,
            TOTAL_CYCLES = 10,
            TOTAL_CALORIES = 11,
            TOTAL_FAT_CALORIES = 12,
            AVG_SPEED = 13,
            MAX_SPEED = 14,
            AVG_HEART_RATE = 15,
            MAX_HEART_RATE = 16,
            AVG_CADENCE = 17,
            MAX_CADENCE = 18,
            AVG_POWER = 19,
            MAX_POWER = 20,
            TOTAL_ASCENT = 21,
            TOTAL_DESCENT = 22,
            INTENSITY = 23,
            LAP_TRIGGER = 24,
            SPORT = 25,
            EVENT_GROUP = 26,
            NEC_LAT = 27,
            NEC_LONG = 28,
            SWC_LAT = 29,
            SWC_LONG = 30,
            NUM_LENGTHS = 32,
            NORMALIZED_POWER = 33,
            LEFT_RIGHT_BALANCE = 34, // left-right balance mask
            FIRST_LENGTH_INDEX = 35,
            AVG_STROKE_DISTANCE = 37,
            SWIM_STROKE = 38,
            SUB_SPORT = 39,
            NUM_POOL_LENGTHS = 40,
            TIMESTAMP = 253,
            MESSAGE_INDEX = 254,
        }

        // Lap triggers
        enum LapTrigger : byte
        {
            /// <summary>
            /// Used only for debug printing of LAP_TRIGGER.
            /// </summary>
            MANUAL = 0,
            TIME = 1,
            DISTANCE = 2,
            POSITION_START = 3,
            POSITION_LAP = 4,
            POSITION_WAYPOINT = 5,
            POSITION_MARKED = 6,
            SESSION_END = 7,
            FITNESS_EQUIPMENT = 8,
        }

        // Record fields
        enum RecordFields : byte
        {
            // Unchangeable
            POSITION_LAT = 0,
            POSITION_LONG = 1,
            ALTITUDE = 2,
            HEART_RATE = 3,
            CADENCE = 4,
            DISTANCE = 5,
            SPEED = 6,
            POWER = 7,
            /// <summary>
            /// Three bytes that pack a 12-bit speed and a 12-bit distance, decoded in
            /// ReadRecordFieldData.
            /// </summary>
            COMPRESSED_SPEED_DISTANCE = 8,
            GRADE = 9,
            RESISTANCE = 10,
            TIME_FROM_COURSE = 11,
            CYCLE_LENGTH = 12,
            TEMPERATURE = 13,
            SPEED_1S = 17,
            CYCLES = 18,
            TOTAL_CYCLES = 19,
            COMPRESSED_ACCUMULATED_POWER = 28,
            ACCUMULATED_POWER = 29,
            LEFT_RIGHT_BALANCE = 30,
            TIMESTAMP = 253,
        }

        // Event fields
        enum EventFields : byte
        {
            // Unchangeable
            EVENT = 0,
            EVENT_TYPE = 1,
            /// <summary>
            /// Traced only; the 32-bit DATA field is the one stored on EventData.
            /// </summary>
            DATA16 = 2,
            DATA = 3,
            EVENT_GROUP = 4,
            TIMESTAMP = 253,
        }

        // Device Info records
        enum DeviceInfoFields : byte
        {
            DEVICE_INDEX = 0,
            DEVICE_TYPE = 1,
            MANUFACTURER = 2,
            SERIAL_NUMBER = 3,
            PRODUCT = 4,
            SOFTWARE_VERSION = 5,
            HARDWARE_VERSION = 6,
            BATTERY_VOLTAGE = 10,
            BATTERY_STATUS = 11,
            TIMESTAMP = 253,
        }

        // File Id records
        enum FileIdFields : byte
        {
            // Unchangeable
            TYPE = 0,
            MANUFACTURER = 1,
            PRODUCT = 2,
            SERIAL_NUMBER = 3,
            TIME_CREATED = 4,
            NUMBER = 5,
        }

        // Pool Length records
        enum PoolLengthFields : byte
        {
            EVENT = 0,
            EVENT_TYPE = 1,
            START_TIME = 2,
            TOTAL_ELAPSED_TIME = 3,
            TOTAL_TIMER_TIME = 4,
            TOTAL_STROKES = 5,
            AVG_SPEED = 6,
            SWIM_STROKE = 7,
            AVG_SWIMMING_CADENCE = 9,
            EVENT_GROUP = 10,
            TOTAL_CALORIES = 11,
            /// <summary>
            /// Read in ReadPoolLengthFieldData, where only the value 1 marks a length as active.
            /// </summary>
            LENGTH_TYPE = 12,
            TIMESTAMP = 253,
            MESSAGE_INDEX = 254,
        }

        // Weight Scale fields
        enum WeightScaleFields : byte
        {
            /// <summary>
            /// Weight and percentage fields are stored in hundredths; see ReadWeightScaleFieldData.
            /// </summary>
            WEIGHT = 0,
            PERCENT_FAT = 1,
            PERCENT_HYDRATION = 2,
            VICERAL_FAT_MASS = 3,
            BONE_MASS = 4,
            MUSCLE_MASS = 5,
            BASAL_MET = 7,
            PHYSIQUE_RATING = 8,
            ACTIVE_MET = 9,
            METABOLIC_AGE = 10,
            VICERAL_FAT_RATING = 11,
            USER_PROFILE_INDEX = 12,
            TIMESTAMP = 253,
        }

        /// <summary>
        /// Builds an ActivityData record. It first clears the compressed distance state, so
        /// compressed speed/distance samples after this message count from zero again. When
        /// TIMESTAMP and LOCAL_TIMESTAMP are both valid, whichever comes later in the definition's
        /// field order wins, because each one overwrites Timestamp.
        /// </summary>
        private void ReadActivityFieldData(BinaryReader fileReader, DefinitionMessage definition)
        {
            accumulated_distance16 = 0;
            last_distance16 = 0;

            IList<Object> values = ReadDataFields(fileReader, definition);

            ActivityData activityData = new ActivityData();
            // The record is added before its fields are read, so it stays in the list even if a
            // cast further down throws.
            file.Records.Add(activityData);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                // An unknown field number becomes an unnamed enum value and falls to the default
                // case.
                ActivityFields activityField = (ActivityFields)field.FieldDefinitionNumber;

                switch (activityField)
                {
                    case ActivityFields.TIMESTAMP:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (time != DateTime.MinValue)
                            {
                                activityData.Timestamp = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(activityField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case ActivityFields.LOCAL_TIMESTAMP:
                        {
                            // Same epoch as GetDateTime, but the result is marked
                            // DateTimeKind.Local.
                            DateTime localTime = GetLocalDateTime(field, values[i]);
                            if (localTime != DateTime.MinValue)
                            {
                                activityData.Timestamp = localTime; // prefer local timestamp
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(activityField + " = " + localTime.ToLongDateString() + " " + localTime.ToLongTimeString());
                            }
                            break;
                        }

                    case ActivityFields.TOTAL_TIMER_TIME:
                        // An unspecified timer time becomes TimeSpan.Zero rather than being left
                        // unset.
                        activityData.TotalTimerTime = GetTimeSpan(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(activityField + " = " + activityData.TotalTimerTime);
                        }
                        break;

                    case ActivityFields.NUM_SESSIONS:
                        // An unspecified session count gives 0.
                        activityData.NumSessions = GetActivityNumSessions(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(activityField + " = " + activityData.NumSessions);
                        }
                        break;

                    case ActivityFields.TYPE:
                        if (debugMessages)
                        {
                            // Unboxing a boxed byte to a byte-based enum works, but a field of
                            // another base type would throw InvalidCastException here.
                            // ReadDataMessage catches it, and no further fields of this message
                            // are set.
                            Trace.WriteLine(activityField + " = " + ((ActivityTypes)values[i]));
                        }
                        break;

                    case ActivityFields.EVENT:
                        if (debugMessages)
                        {
                            Trace.WriteLine(activityField + " = " + ((FitFileData.Events)values[i]));
                        }
                        break;

                    case ActivityFields.EVENT_TYPE:
                        if (debugMessages)
                        {
                            Trace.WriteLine(activityField + " = " + ((FitFileData.EventTypes)values[i]));
                        }
                        break;

                    case ActivityFields.EVENT_GROUP:
                        if (debugMessages)
                        {
                            Trace.WriteLine(activityField + " = " + ((byte)values[i]));
                        }
                        break;

                    default:
                        if (debugMessages)
                        {
                            Trace.WriteLine(activityField + " = " + values[i]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a SessionData record and also sets compressedTimeReference from START_TIME, so
        /// compressed-timestamp records after a session can be timed. Distance, calories, ascent
        /// and descent are left unset when unspecified. Speed, power, heart rate and cadence are
        /// assigned directly and can therefore hold NaN.
        /// </summary>
        private void ReadSessionFieldData(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            SessionData sessionData = new SessionData();
            // Latitude and longitude come as separate fields in either order. The location is
            // built once both are non-NaN, by whichever of the two comes second.
            float lat = float.NaN, lon = float.NaN; // Temporary values needed only to create the start location
            file.Records.Add(sessionData);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                SessionFields sessionField = (SessionFields)field.FieldDefinitionNumber;

                switch (sessionField)
                {
                    case SessionFields.TIMESTAMP:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (debugMessages)
                            {
                                Trace.WriteLine(sessionField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case SessionFields.START_TIME:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            // Assigned even when the start time is unspecified. The reference then
                            // goes back to MinValue, and a following compressed record makes Read
                            // throw.
                            this.compressedTimeReference = time;
                            if (time != DateTime.MinValue)
                            {
                                sessionData.StartTime = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(sessionField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case SessionFields.START_POSITION_LAT:
                        lat = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(lat) && !double.IsNaN(lon))
                        {
                            sessionData.StartLocation = new GPSLocation(lat, lon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + lat);
                        }
                        break;

                    case SessionFields.START_POSITION_LONG:
                        lon = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(lat) && !double.IsNaN(lon))
                        {
                            sessionData.StartLocation = new GPSLocation(lat, lon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + lon);
                        }
                        break;

                    // The bounding-box corners are only converted for tracing and are not stored.
                    case SessionFields.NEC_LAT:
                    case SessionFields.NEC_LONG:
                    case SessionFields.SWC_LAT:
                    case SessionFields.SWC_LONG:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + GetGeoCoord(field, values[i]));
                        }
                        break;

                    case SessionFields.TOTAL_ELAPSED_TIME:
                        // Milliseconds turned into a TimeSpan by GetTimeSpan; unspecified gives
                        // zero.
                        sessionData.TotalElapsedTime = GetTimeSpan(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.TotalElapsedTime);
                        }
                        break;

                    case SessionFields.TOTAL_TIMER_TIME:
                        sessionData.TotalTimerTime = GetTimeSpan(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.TotalTimerTime);
                        }
                        break;

                    case SessionFields.TOTAL_DISTANCE:
                        {
                            // Centimeters to meters; NaN when unspecified, and then DistanceMeters
                            // keeps its default.
                            double d = GetDistanceMeters(field, values[i]);
                            if (!double.IsNaN(d))
                            {
                                sessionData.DistanceMeters = d;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(sessionField + " = " + d);
                            }
                            break;
                        }

                    case SessionFields.FIRST_LAP_INDEX:
                        // Zero when unspecified.
                        sessionData.FirstLapIndex = GetFirstLapIndex(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.FirstLapIndex);
                        }
                        break;

                    case SessionFields.NUM_LAPS:
                        // An unspecified lap count becomes 1, not 0.
                        sessionData.NumLaps = GetNumLaps(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.NumLaps);
                        }
                        break;

                    case SessionFields.MESSAGE_INDEX:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + GetMessageIndex(field, values[i]));
                        }
                        break;

                    case SessionFields.TOTAL_CYCLES:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + GetTotalCycles(field, values[i]));
                        }
                        break;

                    case SessionFields.TOTAL_CALORIES:
                        {
                            // The cast inside GetTotalCalories needs a UINT16 field; an
                            // unspecified 0xFFFF leaves Calories untouched.
                            float calories = GetTotalCalories(field, values[i]);
                            if (!float.IsNaN(calories))
                            {
                                sessionData.Calories = calories;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(sessionField + " = " + calories);
                            }
                            break;
                        }

                    case SessionFields.TOTAL_FAT_CALORIES:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + GetTotalCalories(field, values[i]));
                        }
                        break;

                    case SessionFields.AVG_SPEED:
                        // Stored even when NaN, so an unspecified average speed shows up as NaN on
                        // the session.
                        sessionData.AvgSpeedMetersPerSecond = GetSpeedMetersPerSecond(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.AvgSpeedMetersPerSecond);
                        }
                        break;

                    case SessionFields.MAX_SPEED:
                        sessionData.MaxSpeedMetersPerSecond = GetSpeedMetersPerSecond(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.MaxSpeedMetersPerSecond);
                        }
                        break;

                    case SessionFields.AVG_POWER:
                        sessionData.AvgPowerWatts = GetPowerWatts(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.AvgPowerWatts);
                        }
                        break;

                    case SessionFields.MAX_POWER:
                        sessionData.MaxPowerWatts = GetPowerWatts(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.MaxPowerWatts);
                        }
                        break;

                    case SessionFields.TOTAL_ASCENT:
                        {
                            // Whole meters from a 16-bit field; 0xFFFF yields NaN and the property
                            // is not set.
                            double m = GetAscendDescendMeters(field, values[i]);
                            if (!double.IsNaN(m))
                            {
                                sessionData.AscendMeters = m;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(sessionField + " = " + m);
                            }
                            break;
                        }

                    case SessionFields.TOTAL_DESCENT:
                        {
                            double m = GetAscendDescendMeters(field, values[i]);
                            if (!double.IsNaN(m))
                            {
                                sessionData.DescendMeters = m;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(sessionField + " = " + m);
                            }
                            break;
                        }

                    case SessionFields.AVG_HEART_RATE:
                        sessionData.AvgHeartRateBpm = GetHeartRateBpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.AvgHeartRateBpm);
                        }
                        break;

                    case SessionFields.MAX_HEART_RATE:
                        sessionData.MaxHeartRateBpm = GetHeartRateBpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.MaxHeartRateBpm);
                        }
                        break;

                    case SessionFields.AVG_CADENCE:
                        sessionData.AvgCadenceRpm = GetCadenceRpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.AvgCadenceRpm);
                        }
                        break;

                    case SessionFields.MAX_CADENCE:
                        sessionData.MaxCadenceRpm = GetCadenceRpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.MaxCadenceRpm);
                        }
                        break;

                    case SessionFields.EVENT:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + ((FitFileData.Events)values[i]));
                        }
                        break;

                    case SessionFields.EVENT_TYPE:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + ((FitFileData.EventTypes)values[i]));
                        }
                        break;

                    case SessionFields.EVENT_GROUP:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + ((byte)values[i]));
                        }
                        break;

                    case SessionFields.SPORT:
                        // Unboxing to the sport enum requires a byte field, and no unspecified
                        // check is made, so 0xFF is stored as the enum value 255.
                        sessionData.SportType = (FitFileData.SportType)values[i];
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + sessionData.SportType);
                        }
                        break;

                    case SessionFields.SUB_SPORT:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + ((SubSportType)values[i]));
                        }
                        break;

                    case SessionFields.TRIGGER:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + ((SessionTriggerType)values[i]));
                        }
                        break;

                    case SessionFields.TOTAL_TRAINING_EFFECT:
                        // The raw byte is stored, then divided by ten. Example: 35 becomes 3.5.
                        // The unspecified value 0xFF leaves TrainingEffect unchanged.
                        if (!field.IsUnspecified(values[i]))
                        {
                            sessionData.TrainingEffect = (byte)values[i];
                            sessionData.TrainingEffect /= (float)10.0;
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + values[i]);
                        }
                        break;

                    default:
                        if (debugMessages)
                        {
                            Trace.WriteLine(sessionField + " = " + values[i]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a LapData record. Start and end positions are assembled from separate latitude
        /// and longitude fields, as for the session start. TOTAL_CYCLES is kept in a local only,
        /// for the swim-rest test at the end.
        /// </summary>
        private void ReadLapFieldData(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            LapData lapData = new LapData();
            float startLat = float.NaN, startLon = float.NaN; // Temporary values needed only to create the start location
            float endLat = float.NaN, endLon = float.NaN; // Temporary values needed only to create the end location
            // Stays 0 when TOTAL_CYCLES is absent or unspecified, which the swim-rest test treats
            // the same as zero strokes.
            double totalCycles = 0;
            file.Records.Add(lapData);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                LapFields lapField = (LapFields)field.FieldDefinitionNumber;

                switch (lapField)
                {
                    case LapFields.TIMESTAMP:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (debugMessages)
                            {
                                Trace.WriteLine(lapField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case LapFields.START_TIME:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (time != DateTime.MinValue)
                            {
                                lapData.StartTime = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(lapField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case LapFields.START_POSITION_LAT:
                        startLat = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(startLat) && !double.IsNaN(startLon))
                        {
                            lapData.StartLocation = new GPSLocation(startLat, startLon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + startLat);
                        }
                        break;

                    case LapFields.START_POSITION_LONG:
                        startLon = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(startLat) && !double.IsNaN(startLon))
                        {
                            lapData.StartLocation = new GPSLocation(startLat, startLon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + startLon);
                        }
                        break;

                    case LapFields.END_POSITION_LAT:
                        endLat = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(endLat) && !double.IsNaN(endLon))
                        {
                            lapData.EndLocation = new GPSLocation(endLat, endLon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + endLat);
                        }
                        break;

                    case LapFields.END_POSITION_LONG:
                        endLon = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(endLat) && !double.IsNaN(endLon))
                        {
                            lapData.EndLocation = new GPSLocation(endLat, endLon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + endLon);
                        }
                        break;

                    case LapFields.NEC_LAT:
                    case LapFields.NEC_LONG:
                    case LapFields.SWC_LAT:
                    case LapFields.SWC_LONG:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + GetGeoCoord(field, values[i]));
                        }
                        break;

                    case LapFields.TOTAL_ELAPSED_TIME:
                        lapData.TotalElapsedTime = GetTimeSpan(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.TotalElapsedTime);
                        }
                        break;

                    case LapFields.TOTAL_TIMER_TIME:
                        lapData.TotalTimerTime = GetTimeSpan(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.TotalTimerTime);
                        }
                        break;

                    case LapFields.TOTAL_DISTANCE:
                        {
                            double d = GetDistanceMeters(field, values[i]);
                            if (!double.IsNaN(d))
                            {
                                lapData.DistanceMeters = d;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(lapField + " = " + d);
                            }
                            break;
                        }

                    case LapFields.MESSAGE_INDEX:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + GetMessageIndex(field, values[i]));
                        }
                        break;

                    case LapFields.TOTAL_CYCLES:
                        // Kept only in this local; LapData itself gets no cycle count.
                        totalCycles = GetTotalCycles(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + totalCycles);
                        }
                        break;

                    case LapFields.TOTAL_CALORIES:
                        {
                            float calories = GetTotalCalories(field, values[i]);
                            if (!float.IsNaN(calories))
                            {
                                lapData.Calories = calories;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(lapField + " = " + calories);
                            }
                            break;
                        }

                    case LapFields.TOTAL_FAT_CALORIES:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + GetTotalCalories(field, values[i]));
                        }
                        break;

                    case LapFields.AVG_SPEED:
                        lapData.AvgSpeedMetersPerSecond = GetSpeedMetersPerSecond(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.AvgSpeedMetersPerSecond);
                        }
                        break;

                    case LapFields.MAX_SPEED:
                        lapData.MaxSpeedMetersPerSecond = GetSpeedMetersPerSecond(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.MaxSpeedMetersPerSecond);
                        }
                        break;

                    case LapFields.AVG_POWER:
                        lapData.AvgPowerWatts = GetPowerWatts(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.AvgPowerWatts);
                        }
                        break;

                    case LapFields.MAX_POWER:
                        lapData.MaxPowerWatts = GetPowerWatts(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.MaxPowerWatts);
                        }
                        break;

                    case LapFields.TOTAL_ASCENT:
                        {
                            double m = GetAscendDescendMeters(field, values[i]);
                            if (!double.IsNaN(m))
                            {
                                lapData.AscendMeters = m;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(lapField + " = " + m);
                            }
                            break;
                        }

                    case LapFields.TOTAL_DESCENT:
                        {
                            double m = GetAscendDescendMeters(field, values[i]);
                            if (!double.IsNaN(m))
                            {
                                lapData.DescendMeters = m;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(lapField + " = " + m);
                            }
                            break;
                        }

                    case LapFields.AVG_HEART_RATE:
                        lapData.AvgHeartRateBpm = GetHeartRateBpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.AvgHeartRateBpm);
                        }
                        break;

                    case LapFields.MAX_HEART_RATE:
                        lapData.MaxHeartRateBpm = GetHeartRateBpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.MaxHeartRateBpm);
                        }
                        break;

                    case LapFields.AVG_CADENCE:
                        lapData.AvgCadenceRpm = GetCadenceRpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.AvgCadenceRpm);
                        }
                        break;

                    case LapFields.MAX_CADENCE:
                        lapData.MaxCadenceRpm = GetCadenceRpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.MaxCadenceRpm);
                        }
                        break;

                    case LapFields.EVENT:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + ((FitFileData.Events)values[i]));
                        }
                        break;

                    case LapFields.EVENT_TYPE:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + ((FitFileData.EventTypes)values[i]));
                        }
                        break;

                    case LapFields.EVENT_GROUP:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + ((byte)values[i]));
                        }
                        break;

                    case LapFields.INTENSITY:
                        // The type test protects the unboxing to the intensity enum, which
                        // succeeds only for a boxed byte.
                        if (!field.IsUnspecified(values[i]) && values[i] is byte)
                        {
                            lapData.Intensity = (FitFileData.LapIntensity)values[i];
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.Intensity);
                        }
                        break;

                    case LapFields.LAP_TRIGGER:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + ((LapTrigger)values[i]));
                        }
                        break;

                    case LapFields.SPORT:
                        // Same unchecked unboxing as the session SPORT field; its value feeds the
                        // swim-rest test below.
                        lapData.SportType = (FitFileData.SportType)values[i];
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + lapData.SportType);
                        }
                        break;

                    default:
                        if (debugMessages)
                        {
                            Trace.WriteLine(lapField + " = " + values[i]);
                        }
                        break;
                }
            }

            // Runs after all fields, so it overrides any INTENSITY value read above. Example: a
            // swimming lap with distance 0 and no cycles becomes REST. A swimming lap with
            // distance 0 but 12 cycles keeps its intensity.
            if (lapData.SportType == FitFileData.SportType.SWIMMING && lapData.DistanceMeters == 0 && totalCycles == 0)
            {
                // Swim laps that are rests appear to be marked as "StrokesCompleted" (aka totalCycles = 0) and no DistanceMeters (distance = 0)
                lapData.Intensity = FitFileData.LapIntensity.REST;
            }
        }

        /// <summary>
        /// Builds one RecordData sample. headerTime is the compressed-header time or MinValue, and
        /// a valid field 253 replaces it. DISTANCE and COMPRESSED_SPEED_DISTANCE both write
        /// DistanceMeters, and SPEED and the compressed form both write SpeedMetersPerSecond, so
        /// the later field in definition order wins.
        /// </summary>
        private void ReadRecordFieldData(System.DateTime headerTime, BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            RecordData recordData = new RecordData();
            // Set before the fields are read, so compressed records keep their header time when no
            // timestamp field is present.
            recordData.Timestamp = headerTime;

            float lat = float.NaN, lon = float.NaN; // Temporary values needed only to create the start location

            file.Records.Add(recordData);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                RecordFields recordField = (RecordFields)field.FieldDefinitionNumber;

                switch (recordField)
                {
                    // An unspecified field 253 returns MinValue and leaves the header time in
                    // place.
                    case RecordFields.TIMESTAMP:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (time != DateTime.MinValue)
                            {
                                recordData.Timestamp = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(recordField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case RecordFields.POSITION_LAT:
                        lat = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(lat) && !double.IsNaN(lon))
                        {
                            recordData.Location = new GPSLocation(lat, lon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + lat);
                        }
                        break;

                    case RecordFields.POSITION_LONG:
                        lon = GetGeoCoord(field, values[i]);
                        if (!double.IsNaN(lat) && !double.IsNaN(lon))
                        {
                            recordData.Location = new GPSLocation(lat, lon);
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + lon);
                        }
                        break;

                    case RecordFields.DISTANCE:
                        {
                            double d = GetDistanceMeters(field, values[i]);
                            // Absolute distance in centimeters. It does not touch the compressed
                            // accumulator, so the two distance sources stay independent.
                            if (!double.IsNaN(d))
                            {
                                recordData.DistanceMeters = d;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(recordField + " = " + d);
                            }
                            break;
                        }

                    case RecordFields.TIME_FROM_COURSE:
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + GetSignedTimeSpan(field, values[i]));
                        }
                        break;

                    case RecordFields.COMPRESSED_SPEED_DISTANCE:
                        {
                            double speed = double.NaN;
                            double distance = double.NaN;
                            // An all-0xFF byte array marks the value as absent. Then neither speed
                            // nor distance is written, and the accumulator keeps its state.
                            if (!field.IsUnspecified(values[i]))
                            {
                                // The cast requires a BYTE field. Any other base type throws, and
                                // the caller's catch skips the rest of the body.
                                byte[] speedDist = (byte[])values[i];
                                // Speed is the low 12 bits, byte 0 plus the low nibble of byte 1,
                                // in hundredths of m/s. Example: bytes 0xF4 and 0x11 give 0x1F4 =
                                // 500, which is 5.00 m/s.
                                ushort speed12 = (ushort)(speedDist[0] | ((speedDist[1] & 0xF) << 8));
                                speed = speed12 / 100.0;
                                // Distance is the high 12 bits: the high nibble of byte 1, joined
                                // with byte 2 shifted left by 4. Example: bytes 0x11 and 0x02 give
                                // 1 | 0x20 = 33.
                                uint distance12 = (uint)(speedDist[1] >> 4 | (speedDist[2] << 4));
                                // The uint subtraction wraps around and the 0xfff mask keeps the
                                // step modulo 4096, so a counter wrap still adds a small forward
                                // step. Example: last 4090 and new 5 add (5 − 4090) & 0xfff = 11.
                                this.accumulated_distance16 += ((distance12 - this.last_distance16) & 0xfff);
                                this.last_distance16 = distance12;
                                // The total is in sixteenths of a meter, so 160 becomes 10.0 m. It
                                // covers every compressed sample since the last activity message.
                                distance = this.accumulated_distance16 / 16.0;
                            }

                            if (!double.IsNaN(distance))
                            {
                                recordData.DistanceMeters = distance;
                            }
                            if (!double.IsNaN(speed))
                            {
                                recordData.SpeedMetersPerSecond = speed;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(recordField + " = " + speed + " / " + distance);
                            }
                        }
                        break;

                    case RecordFields.HEART_RATE:
                        // Stored even when NaN, so a sample without heart rate carries NaN.
                        recordData.HeartRateBpm = GetHeartRateBpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + recordData.HeartRateBpm);
                        }
                        break;

                    case RecordFields.ALTITUDE:
                        {
                            // The stored value is scaled and offset; GetAltitude does the
                            // conversion.
                            double m = GetAltitude(field, values[i]);
                            if (!double.IsNaN(m))
                            {
                                recordData.AltitudeMeters = m;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(recordField + " = " + m);
                            }
                            break;
                        }

                    case RecordFields.SPEED:
                        {
                            double speed = GetSpeedMetersPerSecond(field, values[i]);
                            if (!double.IsNaN(speed))
                            {
                                recordData.SpeedMetersPerSecond = speed;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(recordField + " = " + speed);
                            }
                            break;
                        }

                    case RecordFields.POWER:
                        recordData.PowerWatts = GetPowerWatts(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + recordData.PowerWatts);
                        }
                        break;

                    case RecordFields.GRADE:
                        // Grade is only traced, never stored on the record.
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + GetGrade(field, values[i]));
                        }
                        break;

                    case RecordFields.CADENCE:
                        // Like heart rate, cadence is assigned directly and can be NaN.
                        recordData.CadenceRpm = GetCadenceRpm(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + recordData.CadenceRpm);
                        }
                        break;

                    default:
                        if (debugMessages)
                        {
                            Trace.WriteLine(recordField + " = " + values[i]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds an EventData record with timestamp, event, event type and the 32-bit data value;
        /// other fields are only traced.
        /// </summary>
        private void ReadEventFieldData(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            EventData eventData = new EventData();

            file.Records.Add(eventData);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                EventFields eventField = (EventFields)field.FieldDefinitionNumber;

                switch (eventField)
                {
                    case EventFields.TIMESTAMP:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (time != DateTime.MinValue)
                            {
                                eventData.Timestamp = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(eventField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case EventFields.DATA:
                        if (!field.IsUnspecified(values[i]))
                        {
                            // Unboxing to uint requires a UINT32 field; another base type throws
                            // and is handled by the caller's catch.
                            eventData.Data = (uint)values[i];
                        }
                        if (debugMessages)
                        {
                            Trace.WriteLine(eventField + " = " + values[i]);
                        }
                        break;

                    case EventFields.DATA16:
                        // Traced only; it never reaches EventData.
                        if (debugMessages)
                        {
                            Trace.WriteLine(eventField + " = " + values[i]);
                        }
                        break;


                    case EventFields.EVENT:
                        // Unlike DATA, there is no unspecified check here; the raw byte becomes
                        // the enum value.
                        eventData.Event = (FitFileData.Events)values[i];
                        if (debugMessages)
                        {
                            Trace.WriteLine(eventField + " = " + eventData.Event);
                        }
                        break;

                    case EventFields.EVENT_TYPE:
                        eventData.EventType = (FitFileData.EventTypes)values[i];
                        if (debugMessages)
                        {
                            Trace.WriteLine(eventField + " = " + eventData.EventType);
                        }
                        break;

                    case EventFields.EVENT_GROUP:
                        if (debugMessages)
                        {
                            Trace.WriteLine(eventField + " = " + ((byte)values[i]));
                        }
                        break;

                    default:
                        if (debugMessages)
                        {
                            Trace.WriteLine(eventField + " = " + values[i]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a PoolLengthData record for one swim length: start and end times, durations,
        /// stroke count, stroke type, and whether the length was swum.
        /// </summary>
        private void ReadPoolLengthFieldData(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            PoolLengthData poolData = new PoolLengthData();

            file.Records.Add(poolData);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                PoolLengthFields poolField = (PoolLengthFields)field.FieldDefinitionNumber;

                switch (poolField)
                {
                    case PoolLengthFields.TIMESTAMP:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (time != DateTime.MinValue)
                            {
                                poolData.Timestamp = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(poolField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case PoolLengthFields.START_TIME:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (time != DateTime.MinValue)
                            {
                                poolData.StartTime = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(poolField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case PoolLengthFields.TOTAL_ELAPSED_TIME:
                        poolData.TotalElapsedTime = GetTimeSpan(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(poolField + " = " + poolData.TotalElapsedTime);
                        }
                        break;

                    case PoolLengthFields.TOTAL_TIMER_TIME:
                        poolData.TotalTimerTime = GetTimeSpan(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine(poolField + " = " + poolData.TotalTimerTime);
                        }
                        break;

                    case PoolLengthFields.TOTAL_STROKES:
                        // An unspecified count becomes 0; any other value must be a boxed ushort,
                        // or the cast throws.
                        poolData.NumStrokes = field.IsUnspecified(values[i]) ? 0 : (ushort)values[i];
                        if (debugMessages)
                        {
                            Trace.WriteLine(poolField + " = " + poolData.NumStrokes);
                        }
                        break;

                    case PoolLengthFields.SWIM_STROKE:
                        // Unboxed without a check, like the sport fields, so the field must be a
                        // byte.
                        poolData.StrokeType = (FitFileData.StrokeTypes)values[i];
                        if (debugMessages)
                        {
                            Trace.WriteLine(poolField + " = " + poolData.StrokeType);
                        }
                        break;

                    case PoolLengthFields.LENGTH_TYPE:
                        poolData.IsActive = ((byte)values[i] == 1);  //Enum is 0 for unknown, 1 for actively swam, and 2 for idle. If unknown we'll say inactive.
                        if (debugMessages)
                        {
                            Trace.WriteLine(poolField + " = " + poolData.IsActive);
                        }
                        break;

                    default:
                        if (debugMessages)
                        {
                            Trace.WriteLine(poolField + " = " + values[i]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a compressed-header-time event. Field 253 becomes the new compressedTimeReference,
        /// and the next compressed record is aligned to an offset of zero. Nothing is added to
        /// file.Records.
        /// </summary>
        private void ReadCompressedTimeEventData(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                byte fieldDefinitionNumber = field.FieldDefinitionNumber;

                // Only field 253 is used. Any other fields of this message were still read and
                // counted by ReadDataFields.
                switch (fieldDefinitionNumber)
                {
                    case 253:
                        DateTime time = GetDateTime(field, values[i]);
                        // An unspecified timestamp sets the reference back to MinValue, so a
                        // following compressed record makes Read throw.
                        this.compressedTimeReference = time;
                        // Makes ReadCompressedDataMessage reset its rollover on the next
                        // compressed record.
                        this.zeroNextCompressedRollover = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a WeightScaleData record. Weight and body fat are read as hundredths; all other
        /// fields are only traced.
        /// </summary>
        private void ReadWeightScaleFieldData(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            WeightScaleData weightData = new WeightScaleData();

            file.Records.Add(weightData);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                WeightScaleFields weightField = (WeightScaleFields)field.FieldDefinitionNumber;

                switch (weightField)
                {
                    case WeightScaleFields.TIMESTAMP:
                        {
                            DateTime time = GetDateTime(field, values[i]);
                            if (time != DateTime.MinValue)
                            {
                                weightData.Timestamp = time;
                            }
                            if (debugMessages)
                            {
                                Trace.WriteLine(weightField + " = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                            }
                            break;
                        }

                    case WeightScaleFields.WEIGHT:
                        // The cast requires a UINT16 field.
                        ushort weightPoints = (ushort)values[i];
                        // This continue moves on to the next field of the for loop, so
                        // WeightKilograms stays unset and nothing is traced for this field.
                        if (weightPoints == 0xFFFE)
                        {
                            // Indicates device in standby, no valid weight
                            continue;
                        }
                        // Example: 7250 becomes 72.5 kg.
                        double weight = weightPoints / 100.0;
                        weightData.WeightKilograms = weight;
                        if (debugMessages)
                        {
                            Trace.WriteLine(weightField + " = " + weight + " kg");
                        }
                        break;

                    case WeightScaleFields.PERCENT_FAT:
                        // Example: 2150 becomes 21.5 %; the cast needs a UINT16 field.
                        double bodyFat = ((ushort)values[i]) / 100.0;
                        weightData.BodyFatPercentage = bodyFat;
                        if (debugMessages)
                        {
                            Trace.WriteLine(weightField + " = " + bodyFat + " %");
                        }
                        break;

                    default:
                        if (debugMessages)
                        {
                            Trace.WriteLine(weightField + " = " + values[i]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Debug dump for a message with an unknown number. It reads the body like any other
        /// message, then traces each field's number, base type, size and value, showing field 253
        /// as a date.
        /// </summary>
        private void ReadUnrecognizedData(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = ReadDataFields(fileReader, definition);

            for (int i = 0; i < definition.FieldDefinitions.Count; i++)
            {
                FieldDefinition field = definition.FieldDefinitions[i];
                // Written without checking debugMessages, but ReadDataMessage calls this method
                // only when debugMessages is on.
                Trace.WriteLine("Field Definition # = " + field.FieldDefinitionNumber + ", Base Type = " + field.BaseType + ", Data Size = " + field.DataSize);
                byte fieldDefinitionNumber = field.FieldDefinitionNumber;

                switch (fieldDefinitionNumber)
                {
                    case 253: // timestamp
                        DateTime time = GetDateTime(field, values[i]);
                        if (debugMessages)
                        {
                            Trace.WriteLine("Value = " + time.ToLongDateString() + " " + time.ToLongTimeString());
                        }
                        break;

                    default:
                        // A null value comes from an unknown base type.
                        string valueString = values[i] == null ? "NULL" : values[i].ToString();
                        Trace.WriteLine("Value = " + valueString);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads one value per field definition, in definition order. The returned list's index i
        /// always matches FieldDefinitions[i], and every message reader relies on that pairing.
        /// Each field's DataSize is added to readerPosition before its bytes are read, so if a
        /// branch throws, the caller's recovery treats that field as already consumed.
        /// </summary>
        private IList<Object> ReadDataFields(BinaryReader fileReader, DefinitionMessage definition)
        {
            IList<Object> values = new List<Object>();

            foreach (FieldDefinition fieldDefinition in definition.FieldDefinitions)
            {
                BaseTypes baseType = (BaseTypes)fieldDefinition.BaseType;
                readerPosition += fieldDefinition.DataSize;
                switch (baseType)
                {
                    case BaseTypes.ENUM:
                    case BaseTypes.UINT8:
                    case BaseTypes.UINT8Z:
                        // Single-byte types are boxed as byte, matching the byte sentinels in
                        // unspecifiedFieldValues.
                        values.Add(fileReader.ReadByte());
                        break;

                    case BaseTypes.SINT8:
                        {
                            byte b = fileReader.ReadByte();
                            // Example: 200 maps to 200 − 256 = −56, while 127 stays 127.
                            if (b <= 127)
                            {
                                values.Add((sbyte)b);
                            }
                            else
                            {
                                // 128-255 map to -128 to -1
                                values.Add((sbyte)(b - 256)); 
                            }
                            break;
                        }

                    case BaseTypes.SINT16:
                        // Big-endian multi-byte values are not decoded. The field's bytes are
                        // consumed, null is added, and the exception ends this message; the caller
                        // then skips the fields not yet counted. The other multi-byte branches
                        // work the same way.
                        if (definition.LittleEndian)
                        {
                            values.Add(fileReader.ReadInt16());
                        }
                        else
                        {
                            fileReader.ReadBytes((int)fieldDefinition.DataSize);
                            values.Add(null);
                            throw new Exception("Cannot import big endian short data");
                        }
                        break;

                    case BaseTypes.UINT16:
                    case BaseTypes.UINT16Z:
                        if (definition.LittleEndian)
                        {
                            values.Add(fileReader.ReadUInt16());
                        }
                        else
                        {
                            fileReader.ReadBytes((int)fieldDefinition.DataSize);
                            values.Add(null);
                            throw new Exception("Cannot import big endian ushort data");
                        }
                        break;

                    case BaseTypes.SINT32:
                        if (definition.LittleEndian)
                        {
                            values.Add(fileReader.ReadInt32());
                        }
                        else
                        {
                            fileReader.ReadBytes((int)fieldDefinition.DataSize);
                            values.Add(null);
                            throw new Exception("Cannot import big endian int data");
                        }
                        break;

                    case BaseTypes.UINT32:
                    case BaseTypes.UINT32Z:
                        if (definition.LittleEndian)
                        {
                            values.Add(fileReader.ReadUInt32());
                        }
                        else
                        {
                            fileReader.ReadBytes((int)fieldDefinition.DataSize);
                            values.Add(null);
                            throw new Exception("Cannot import big endian uint data");
                        }
                        break;

                    case BaseTypes.STRING:
                        // Decodes all DataSize bytes as UTF-8, so any zero padding stays in the
                        // string.
                        byte[] stringBytes = fileReader.ReadBytes((int)fieldDefinition.DataSize);
                        values.Add(System.Text.Encoding.UTF8.GetString(stringBytes));
                        break;

                    case BaseTypes.FLOAT32:
                        if (definition.LittleEndian)
                        {
                            values.Add(fileReader.ReadSingle());
                        }
                        else
                        {
                            fileReader.ReadBytes((int)fieldDefinition.DataSize);
                            values.Add(null);
                            throw new Exception("Cannot import big endian float data");
                        }
                        break;

                    case BaseTypes.FLOAT64:
                        if (definition.LittleEndian)
                        {
                            values.Add(fileReader.ReadDouble());
                        }
                        else
                        {
                            fileReader.ReadBytes((int)fieldDefinition.DataSize);
                            values.Add(null);
                            throw new Exception("Cannot import big endian double data");
                        }
                        break;

                    case BaseTypes.BYTE:
                        // BYTE fields keep the raw array; IsUnspecified treats it as absent when
                        // every byte is 0xFF.
                        values.Add(fileReader.ReadBytes((int)fieldDefinition.DataSize));
                        break;

                    default:
                        // Unknown base types are consumed by size and stored as null, which keeps
                        // the indexes aligned.
                        fileReader.ReadBytes((int)fieldDefinition.DataSize);
                        values.Add(null);
                        break;
                }
            }

            return values;
        }

        #region Field Value Translators

        /// <summary>
        /// Converts a count of seconds to a UTC DateTime from the fixed epoch built below.
        /// Unspecified, which is 0xFFFFFFFF for a UINT32 field, returns MinValue, and callers treat
        /// that as absent. The cast requires a boxed uint. Example: 86400 gives the epoch plus one
        /// day.
        /// </summary>
        private DateTime GetDateTime(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return DateTime.MinValue;
            }
            // Marked DateTimeKind.Utc, so all results of this method carry the UTC kind.
            System.DateTime utc96 = new System.DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);
            return utc96.AddSeconds((uint)fieldValue);
        }

        /// <summary>
        /// Same arithmetic as GetDateTime, but the epoch and result carry DateTimeKind.Local. No
        /// time-zone conversion takes place; only the kind differs.
        /// </summary>
        private DateTime GetLocalDateTime(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return DateTime.MinValue;
            }
            System.DateTime local96 = new System.DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Local);
            return local96.AddSeconds((uint)fieldValue);
        }

        /// <summary>
        /// Does not call IsUnspecified. It checks for null and int.MaxValue directly, and the cast
        /// needs a SINT32 field. Example: 2^29 gives 2^29 × 180 / 2^31 = 45.0 degrees.
        /// </summary>
        private float GetGeoCoord(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldValue == null)
            {
                return float.NaN;
            }

            int intValue = (int)fieldValue;
            if (intValue != INVALID_GEO_COORD)
            {
                // The double product is narrowed to float.
                return (float)((int)fieldValue * geoCoordMultiplier);
            }
            return float.NaN;
        }

        /// <summary>
        /// Converts milliseconds to a TimeSpan. Example: 3723500 gives 01:02:03.5. Unspecified
        /// gives TimeSpan.Zero.
        /// </summary>
        private TimeSpan GetTimeSpan(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return TimeSpan.Zero;
            }

            return TimeSpan.FromSeconds((uint)fieldValue / 1000.0);
        }

        /// <summary>
        /// Signed milliseconds from a SINT32 field, so negative values give a negative TimeSpan.
        /// Example: −1500 gives −1.5 s.
        /// </summary>
        private TimeSpan GetSignedTimeSpan(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return TimeSpan.Zero;
            }

            return TimeSpan.FromSeconds(((int)fieldValue) / 1000.0);
        }

        /// <summary>
        /// Converts centimeters to meters. Example: 123456 gives 1234.56 m; unspecified gives NaN.
        /// </summary>
        private double GetDistanceMeters(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return double.NaN;
            }
            return (uint)fieldValue / 100.0;
        }

        /// <summary>
        /// Zero when unspecified; the field must be a boxed ushort.
        /// </summary>
        private ushort GetFirstLapIndex(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return 0;
            }
            return (ushort)fieldValue;
        }

        /// <summary>
        /// An unspecified value counts as one lap.
        /// </summary>
        private ushort GetNumLaps(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return 1;
            }
            return (ushort)fieldValue;
        }

        /// <summary>
        /// Zero when unspecified; used only for tracing.
        /// </summary>
        private ushort GetMessageIndex(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return 0;
            }
            return (ushort)fieldValue;
        }

        /// <summary>
        /// Zero, not NaN, when unspecified, which feeds the lap swim-rest test. The field must be a
        /// boxed uint.
        /// </summary>
        private double GetTotalCycles(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return 0;
            }
            return (uint)fieldValue;
        }

        /// <summary>
        /// Whole kilocalories from a UINT16 field; NaN when unspecified.
        /// </summary>
        private float GetTotalCalories(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return float.NaN;
            }
            return (ushort)fieldValue;
        }

        /// <summary>
        /// Converts millimeters per second to meters per second. Example: 4500 gives 4.5 m/s.
        /// </summary>
        private double GetSpeedMetersPerSecond(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return double.NaN;
            }
            return ((ushort)fieldValue) / 1000.0;
        }

        /// <summary>
        /// Whole watts from a UINT16 field, returned unscaled; NaN when unspecified.
        /// </summary>
        private float GetPowerWatts(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return float.NaN;
            }
            return ((ushort)fieldValue);
        }

        /// <summary>
        /// Whole meters from a UINT16 field, returned unscaled; NaN when unspecified.
        /// </summary>
        private double GetAscendDescendMeters(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return double.NaN;
            }
            return ((ushort)fieldValue);
        }

        /// <summary>
        /// Single byte returned as is. An unspecified 0xFF gives NaN.
        /// </summary>
        private float GetHeartRateBpm(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return float.NaN;
            }
            return (byte)fieldValue;
        }

        /// <summary>
        /// Same handling as heart rate: a single byte returned unscaled, with 0xFF giving NaN.
        /// </summary>
        private float GetCadenceRpm(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return float.NaN;
            }
            return (byte)fieldValue;
        }

        /// <summary>
        /// Raw signed 16-bit value returned without scaling; 0x7FFF gives NaN.
        /// </summary>
        private float GetGrade(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return float.NaN;
            }
            return (short)fieldValue;
        }

        /// <summary>
        /// The stored value counts five units per meter, offset by 500 m. Example: 2600 gives 2600
        /// / 5 − 500 = 20 m, and 0 gives −500 m.
        /// </summary>
        private double GetAltitude(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return double.NaN;
            }
            float altitude = (ushort)fieldValue;
            altitude = (altitude / 5) - 500;
            return altitude;
        }

        /// <summary>
        /// Zero when unspecified.
        /// </summary>
        private ushort GetActivityNumSessions(FieldDefinition fieldDefinition, object fieldValue)
        {
            if (fieldDefinition.IsUnspecified(fieldValue))
            {
                return 0;
            }
            return (ushort)fieldValue;
        }

        #endregion

        #region Private Classes and Enums

        /// <summary>
        /// Decoded from bits 7 and 6 of each record header byte by DecodeRecordHeaderType.
        /// </summary>
        private enum RecordHeaderType
        {
            Definition = 0,
            Data,
            CompressedTimestampData
        }

        /// <summary>
        /// Layout of one local message type: the global number, the byte order and the ordered
        /// field list. ReadDefinitionMessage builds it, and each data record of that local type is
        /// read with it.
        /// </summary>
        private class DefinitionMessage
        {
            public ushort GlobalMessageNumber;
            /// <summary>
            /// Little-endian by default; ReadDefinitionMessage overwrites it from the architecture
            /// byte.
            /// </summary>
            public bool LittleEndian = true;
            public IList<FieldDefinition> FieldDefinitions = new List<FieldDefinition>();

            /// <summary>
            /// uint.MaxValue marks "not yet computed". The sum is cached on first access, so
            /// FieldDefinitions must be complete before FieldsTotalDataSize is read; only the
            /// data-message methods read it, after the definition is built.
            /// </summary>
            private uint fieldsTotalDataSize = uint.MaxValue;
            public uint FieldsTotalDataSize
            {
                get
                {
                    // Example: fields of sizes 4, 4 and 1 give a 9-byte body. A definition with no
                    // fields gives 0.
                    if (this.fieldsTotalDataSize == uint.MaxValue)
                    {
                        this.fieldsTotalDataSize = 0;
                        foreach (FieldDefinition fieldDefinition in this.FieldDefinitions)
                        {
                            this.fieldsTotalDataSize += fieldDefinition.DataSize;
                        }
                    }
                    return fieldsTotalDataSize;
                }
            }
        }

        /// <summary>
        /// One field entry: number, size in bytes and base type, exactly as read from the
        /// definition record.
        /// </summary>
        private class FieldDefinition
        {
            public byte FieldDefinitionNumber;
            public byte DataSize;
            public byte BaseType;

            /// <summary>
            /// Returns true for null, for the per-type sentinel in unspecifiedFieldValues, or for a
            /// BYTE array that is all 0xFF, which includes an empty array. STRING, FLOAT32 and
            /// FLOAT64 values are never unspecified.
            /// </summary>
            public bool IsUnspecified(object fieldValue)
            {
                if (fieldValue == null)
                {
                    return true;
                }
                BaseTypes baseType = (BaseTypes)this.BaseType;
                if (unspecifiedFieldValues.ContainsKey(baseType))
                {
                    // object.Equals needs the same boxed type. A UINT16 field holding
                    // (ushort)0xFFFF matches, but a value of any other CLR type never does.
                    return fieldValue.Equals(unspecifiedFieldValues[(BaseTypes)baseType]);
                }
                switch (baseType)
                {
                    case BaseTypes.BYTE:
                        // https://www.thisisant.com/resources/fit-type/
                        byte[] bytes = (byte[])fieldValue;
                        // Any byte other than 0xFF means the array holds data.
                        foreach (byte b in bytes)
                        {
                            if (b != 0xFF)
                            {
                                return false;
                            }
                        }
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Coding obtained from FIT SDK DateTime object
        /// </summary>
        private enum BaseTypes : byte
        {
            ENUM = 0x00,
            SINT8 = 0x01,
            UINT8 = 0x02,
            /// <summary>
            /// The values with bit 0x80 set are the multi-byte types, and ReadDataFields decodes
            /// those only in little-endian order.
            /// </summary>
            SINT16 = 0x83,
            UINT16 = 0x84,
            SINT32 = 0x85,
            UINT32 = 0x86,
            STRING = 0x07,
            FLOAT32 = 0x88,
            FLOAT64 = 0x89,
            UINT8Z = 0x0A,
            UINT16Z = 0x8B,
            UINT32Z = 0x8C,
            BYTE = 0x0D,
        }

        /// <summary>
        /// Global message numbers. A number not listed here is still cast, and ends up in the
        /// default branch of the dispatch switches.
        /// </summary>
        enum MessageNums : ushort
        {
            FILE_ID = 0,
            CAPABILITIES = 1,
            DEVICE_SETTINGS = 2,
            USER_PROFILE = 3,
            HRM_PROFILE = 4,
            ZONES_TARGET = 7,
            HR_ZONE = 8,
            POWER_ZONE = 9,
            MET_ZONE = 10,
            SPORT = 12,
            SESSION = 18,
            LAP = 19,
            RECORD = 20,
            EVENT = 21,
            COMPRESSED_HEADER_TIME_EVENT = 22,
            DEVICE_INFO = 23,
            WORKOUT = 26,
            WORKOUT_STEP = 27,
            SCHEDULE = 28,
            WEIGHT_SCALE = 30,
            COURSE = 31,
            COURSE_POINT = 32,
            TOTALS = 33,
            ACTIVITY = 34,
            SOFTWARE = 35,
            FILE_CAPABILITIES = 37,
            MESG_CAPABILITIES = 38,
            FIELD_CAPABILITIES = 39,
            FILE_CREATOR = 49,
            BLOOD_PRESSURE = 51,
            SPEED_ZONE = 53,
            HRV = 78,
            POOL_LENGTH = 101,
            PAD = 105,
            INVALID = 0x7FFF,
        }

        #endregion
    }
}
