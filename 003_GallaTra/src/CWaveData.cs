/*
 * Reads a RIFF WAVE file or an MP3 stream into a CWaveData record in unmanaged memory. Create
 * allocates the record. LoadFile or LoadBuffer turns the input into a byte array for Load, which
 * clears the record, tries RIFF and then MP3, keeps a copy of the whole input, optionally converts
 * to PCM, and copies the format out. ConvertToPCM replaces MP3 wave data with 16-bit PCM decoded
 * by NLayer. Every block comes from AllocHGlobal and is released through Delete, by Clear or
 * Destroy.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GallaTra {
    /// <summary>
    /// The WAVEFORMATEX layout: tag 0, channels 2, samples a second 4, bytes a second 8,
    /// block align 12, bits 14, extra size 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct tWAVEFORMATEX {
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
        public ushort cbSize;
    }

    /// <summary>
    /// Loaded wave data in unmanaged memory: the file's bytes, its format, the extra format bytes
    /// and the wave data. Made and freed by CWaveDataNative.
    /// </summary>
    public unsafe struct CWaveData {
        internal byte* fileData;
        internal int fileSize;
        internal tWAVEFORMATEX format;
        internal int formatSize;
        internal byte* extData;
        internal int extSize;
        internal sbyte* waveData;
        internal int waveSize;
    }

    public static unsafe class CWaveDataNative {
        public const ushort TagPCM = 1;
        public const ushort TagMP3 = 85;

        /// <summary>
        /// These strings are allocated once and returned as shared pointers by GetFormatTagName, so
        /// callers must not free them.
        /// </summary>
        private static readonly IntPtr namePCM = Marshal.StringToHGlobalAnsi("PCM");
        private static readonly IntPtr nameMP3 = Marshal.StringToHGlobalAnsi("MPEG Layer 3");
        private static readonly IntPtr nameUnknown = Marshal.StringToHGlobalAnsi("Unknown");

        public static CWaveData* Create() {
            // AllocHGlobal does not zero memory. Zeroing the record makes its pointers null, and
            // FreeHGlobal does nothing for a null pointer, so Clear can run on a fresh record.
            CWaveData* wd = (CWaveData*)Marshal.AllocHGlobal(sizeof(CWaveData));
            *wd = new CWaveData();
            return wd;
        }

        public static tWAVEFORMATEX* NewFormat() {
            tWAVEFORMATEX* wfe = (tWAVEFORMATEX*)Marshal.AllocHGlobal(sizeof(tWAVEFORMATEX));
            *wfe = new tWAVEFORMATEX();
            return wfe;
        }

        public static void Delete(void* block) {
            Marshal.FreeHGlobal((IntPtr)block);
        }

        /// <summary>
        /// Frees what the object holds, and the object itself when flags has bit 0 set.
        /// </summary>
        public static void Destroy(CWaveData* wd, uint flags) {
            // Destroy(wd, 0) leaves an empty record that can be loaded again; Destroy(wd, 1) also
            // frees the record, after which the pointer must not be used.
            Clear(wd);
            if ((flags & 1) != 0) {
                Delete(wd);
            }
        }

        private static void Clear(CWaveData* wd) {
            Delete(wd->fileData);
            Delete(wd->extData);
            Delete(wd->waveData);
            *wd = new CWaveData();
        }

        private static byte* Copy(byte[] bytes, int offset, int size) {
            // At least one byte is allocated, so even an empty chunk gets a non-null block.
            IntPtr block = Marshal.AllocHGlobal(Math.Max(size, 1));
            Marshal.Copy(bytes, offset, block, size);
            return (byte*)block;
        }

        public static sbyte* GetWaveData(CWaveData* wd) { return wd->waveData; }
        public static byte* GetExtData(CWaveData* wd) { return wd->extData; }
        public static byte* GetFileData(CWaveData* wd) { return wd->fileData; }
        public static tWAVEFORMATEX* GetFormatData(CWaveData* wd) { return &wd->format; }
        public static int GetFileSize(CWaveData* wd) { return wd->fileSize; }
        public static int GetFormatSize(CWaveData* wd) { return wd->formatSize; }
        public static int GetExtSize(CWaveData* wd) { return wd->extSize; }
        public static int GetWaveSize(CWaveData* wd) { return wd->waveSize; }

        public static sbyte* GetFormatTagName(CWaveData* wd) {
            switch (wd->format.wFormatTag) {
                case TagPCM: return (sbyte*)namePCM;
                case TagMP3: return (sbyte*)nameMP3;
                default: return (sbyte*)nameUnknown;
            }
        }

        /// <summary>
        /// Sample frames: MP3 data counts its frames' samples; other data divides by its rate.
        /// </summary>
        public static uint GetAllSamples(CWaveData* wd) {
            // The walk stops at the first bytes that do not parse as a frame header, or when fewer
            // than 4 bytes remain. Example: 128 kbit/s MPEG 1 at 44100 Hz gives 1152 samples per
            // frame, and each frame is 417 or 418 bytes long.
            if (wd->format.wFormatTag == TagMP3) {
                uint samples = 0;
                for (int offset = 0; offset + 4 <= wd->waveSize; ) {
                    MpegFrame frame;
                    if (!MpegFrame.Read((byte*)wd->waveData + offset, out frame)) {
                        break;
                    }
                    samples += (uint)frame.Samples;
                    offset += frame.Length;
                }
                return samples;
            }
            // Example: 16-bit stereo has a block align of 4, so 176400 bytes hold 44100 sample
            // frames.
            if (wd->format.wFormatTag == TagPCM && wd->format.nBlockAlign > 0) {
                return (uint)(wd->waveSize / wd->format.nBlockAlign);
            }
            // The long product avoids uint overflow, and a zero byte rate gives 0 instead of
            // dividing by zero.
            return wd->format.nAvgBytesPerSec == 0 ? 0 : (uint)((long)wd->waveSize * wd->format.nSamplesPerSec / wd->format.nAvgBytesPerSec);
        }

        public static uint GetMilliTime(CWaveData* wd) {
            // Example: 44100 samples at 44100 Hz give 44100 * 1000 / 44100 = 1000 ms. A zero
            // sample rate gives 0.
            return wd->format.nSamplesPerSec == 0 ? 0 : (uint)(GetAllSamples(wd) * 1000L / wd->format.nSamplesPerSec);
        }

        public static void CopyFormat(CWaveData* wd, tWAVEFORMATEX* wfe) {
            *wfe = wd->format;
        }

        public static int LoadFile(CWaveData* wd, sbyte* szFileName, tWAVEFORMATEX* wfe, bool bToPCM) {
            byte[] bytes;
            try {
                bytes = File.ReadAllBytes(new string(szFileName));
            } catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException) {
                return (int)MP3ToPCMError.FileNotFound;
            }
            return Load(wd, bytes, wfe, bToPCM);
        }

        public static int LoadBuffer(CWaveData* wd, byte* buffer, int size, tWAVEFORMATEX* wfe, bool bToPCM) {
            byte[] bytes = new byte[size];
            Marshal.Copy((IntPtr)buffer, bytes, 0, size);
            return Load(wd, bytes, wfe, bToPCM);
        }

        /// <summary>
        /// Takes a RIFF WAVE file (its fmt chunk, the bytes beyond WAVEFORMATEX as extra data, its
        /// data chunk) or an MP3 stream (MPEG Layer 3 frames, after an ID3v2 tag if there is one).
        /// </summary>
        private static int Load(CWaveData* wd, byte[] bytes, tWAVEFORMATEX* wfe, bool bToPCM) {
            // Clearing first frees whatever an earlier load left in a reused record.
            Clear(wd);
            if (!LoadRiff(wd, bytes) && !LoadMP3(wd, bytes)) {
                // A RIFF file whose fmt chunk was read but which has no data chunk after it has
                // already allocated extra data, and this Clear frees it.
                Clear(wd);
                return (int)MP3ToPCMError.UnknownFormat;
            }
            wd->fileData = Copy(bytes, 0, bytes.Length);
            wd->fileSize = bytes.Length;
            // A failed conversion is returned, but the record keeps the loaded data, and wfe still
            // receives the unconverted format.
            MP3ToPCMError result = bToPCM ? (MP3ToPCMError)ConvertToPCM(wd, 0) : MP3ToPCMError.Success;
            CopyFormat(wd, wfe);
            return (int)result;
        }

        private static bool LoadRiff(CWaveData* wd, byte[] bytes) {
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE") {
                return false;
            }
            bool hasFormat = false;
            for (int offset = 12; offset + 8 <= bytes.Length; ) {
                string id = Encoding.ASCII.GetString(bytes, offset, 4);
                // The declared size is capped at the bytes left. Example: in a 100-byte file, a
                // chunk header at offset 36 that claims 1000 bytes is read as 100 - 36 - 8 = 56.
                int chunk = Math.Min(BitConverter.ToInt32(bytes, offset + 4), bytes.Length - offset - 8);
                offset += 8;
                if (id == "fmt " && chunk >= 16) {
                    tWAVEFORMATEX format = new tWAVEFORMATEX();
                    // At most 18 bytes are copied. A 16-byte PCM fmt chunk leaves cbSize at 0.
                    Marshal.Copy(bytes, offset, (IntPtr)(&format), Math.Min(chunk, sizeof(tWAVEFORMATEX)));
                    wd->format = format;
                    wd->formatSize = chunk;
                    // Example: a 20-byte fmt chunk gives 2 extra bytes, taken from offset + 18. A
                    // chunk of 18 bytes or fewer gives none.
                    wd->extSize = Math.Max(chunk - sizeof(tWAVEFORMATEX), 0);
                    wd->extData = Copy(bytes, offset + chunk - wd->extSize, wd->extSize);
                    hasFormat = true;
                } else if (id == "data" && hasFormat) {
                    // A data chunk that comes before the fmt chunk is skipped. The first data
                    // chunk after it ends the parse.
                    wd->waveData = (sbyte*)Copy(bytes, offset, chunk);
                    wd->waveSize = chunk;
                    return true;
                }
                // RIFF pads odd-sized chunks with one byte, so odd sizes advance by one more.
                offset += chunk + (chunk & 1);
            }
            return false;
        }

        private static bool LoadMP3(CWaveData* wd, byte[] bytes) {
            int offset = 0;
            if (bytes.Length >= 10 && Encoding.ASCII.GetString(bytes, 0, 3) == "ID3") {
                // The ID3v2 size holds 7 bits per byte. Example: size bytes 00 00 02 01 give 2 <<
                // 7 | 1 = 257, so the audio starts at 10 + 257 = 267, or at 277 if flag 0x10 marks
                // a 10-byte footer.
                offset = 10 + (bytes[6] << 21 | bytes[7] << 14 | bytes[8] << 7 | bytes[9]) + ((bytes[5] & 0x10) != 0 ? 10 : 0);
            }
            MpegFrame frame;
            if (offset + 4 > bytes.Length) {
                return false;
            }
            fixed (byte* first = &bytes[offset]) {
                // Only the first frame is checked. Its header supplies the format, and everything
                // from it to the end of the input becomes wave data.
                if (!MpegFrame.Read(first, out frame)) {
                    return false;
                }
            }
            wd->format.wFormatTag = TagMP3;
            wd->format.nChannels = (ushort)frame.Channels;
            wd->format.nSamplesPerSec = (uint)frame.SampleRate;
            wd->format.nAvgBytesPerSec = (uint)(frame.BitRate / 8);
            wd->format.nBlockAlign = 1;
            wd->formatSize = sizeof(tWAVEFORMATEX);
            wd->waveSize = bytes.Length - offset;
            wd->waveData = (sbyte*)Copy(bytes, offset, wd->waveSize);
            return true;
        }

        /// <summary>
        /// Decodes MPEG Layer 3 data to 16-bit PCM with NLayer; PCM converts to itself.
        /// </summary>
        public static int ConvertToPCM(CWaveData* wd, int flags) {
            if (wd->format.wFormatTag == TagPCM) {
                return (int)MP3ToPCMError.Success;
            }
            if (wd->format.wFormatTag != TagMP3) {
                return (int)MP3ToPCMError.CannotConvert;
            }
            byte[] mp3 = new byte[wd->waveSize];
            Marshal.Copy((IntPtr)wd->waveData, mp3, 0, mp3.Length);
            MemoryStream pcm = new MemoryStream();
            int channels, rate;
            try {
                // Channels and rate are taken from the decoder, not from the first frame header
                // that LoadMP3 read.
                using (NLayer.MpegFile decoder = new NLayer.MpegFile(new MemoryStream(mp3))) {
                    channels = decoder.Channels;
                    rate = decoder.SampleRate;
                    float[] samples = new float[4608];
                    for (int read; (read = decoder.ReadSamples(samples, 0, samples.Length)) > 0; ) {
                        for (int i = 0; i < read; i++) {
                            // Samples are clamped to [-1, 1] and scaled by 32767 with banker's
                            // rounding. Example: 0.5 gives 16383.5, which rounds to 16384; -1
                            // gives -32767.
                            short value = (short)Math.Round(Math.Max(-1f, Math.Min(1f, samples[i])) * short.MaxValue);
                            // The low byte is written first, giving the little-endian order of WAV
                            // PCM.
                            pcm.WriteByte((byte)value);
                            pcm.WriteByte((byte)(value >> 8));
                        }
                    }
                }
            } catch (Exception ex) when (ex is InvalidDataException || ex is IOException || ex is InvalidOperationException) {
                // Failures return before anything is freed, so the record still holds the MP3
                // data.
                return (int)MP3ToPCMError.CannotConvert;
            }
            Delete(wd->waveData);
            Delete(wd->extData);
            byte[] data = pcm.ToArray();
            wd->waveData = (sbyte*)Copy(data, 0, data.Length);
            wd->waveSize = data.Length;
            wd->extData = null;
            wd->extSize = 0;
            wd->formatSize = sizeof(tWAVEFORMATEX);
            // Example: 2 channels at 44100 Hz give a block align of 4 and 176400 bytes a second.
            wd->format = new tWAVEFORMATEX {
                wFormatTag = TagPCM, nChannels = (ushort)channels, nSamplesPerSec = (uint)rate,
                wBitsPerSample = 16, nBlockAlign = (ushort)(channels * 2), nAvgBytesPerSec = (uint)(rate * channels * 2),
            };
            return (int)MP3ToPCMError.Success;
        }

        /// <summary>
        /// One MPEG audio Layer 3 frame header.
        /// </summary>
        private struct MpegFrame {
            private static readonly int[] bitRates1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
            private static readonly int[] bitRates2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
            private static readonly int[] sampleRates = { 44100, 48000, 32000 };

            public int Channels, SampleRate, BitRate, Samples, Length;

            /// <summary>
            /// The header must have 4 readable bytes. On failure the frame is all zeros.
            /// </summary>
            public static bool Read(byte* header, out MpegFrame frame) {
                frame = new MpegFrame();
                // Version value 1 is reserved and rejected below.
                int version = header[1] >> 3 & 3; // 3: MPEG 1, 2: MPEG 2, 0: MPEG 2.5
                int bitRate = header[2] >> 4, sampleRate = header[2] >> 2 & 3;
                // The checks require the 11 sync bits and Layer III (layer bits 01), and reject
                // bit-rate index 0 (free format), index 15 and sample-rate index 3.
                if (header[0] != 0xFF || (header[1] & 0xE0) != 0xE0 || version == 1 || (header[1] >> 1 & 3) != 1
                    || bitRate == 0 || bitRate == 15 || sampleRate == 3) {
                    return false;
                }
                // MPEG 2 halves the table rate and MPEG 2.5 quarters it. Example: index 0 gives
                // 44100, 22050 or 11025 Hz.
                frame.SampleRate = sampleRates[sampleRate] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
                frame.BitRate = (version == 3 ? bitRates1 : bitRates2)[bitRate] * 1000;
                // Channel mode 3 is mono; every other mode is read as two channels.
                frame.Channels = (header[3] >> 6) == 3 ? 1 : 2;
                frame.Samples = version == 3 ? 1152 : 576;
                // Example: MPEG 1 at 128 kbit/s and 44100 Hz gives 144 * 128000 / 44100 = 417
                // bytes, plus 1 if the padding bit is set. MPEG 2 uses 72 in place of 144.
                frame.Length = frame.Samples / 8 * frame.BitRate / frame.SampleRate + (header[2] >> 1 & 1);
                return true;
            }
        }
    }
}
