/*
 * Wraps a native wave-data object and a separately allocated format block behind managed methods,
 * so callers can load audio from a file name or memory buffer, optionally convert it to PCM, and
 * read back sizes, sample counts, durations and raw data pointers. The constructor allocates both
 * native objects. Load hands the format block to the native loader along with the wave-data
 * object, and ToPCM copies the wave-data format back into that block. The format getters read only
 * the block, while the data, size and timing getters query the wave-data object directly. Dispose
 * frees both.
 */
namespace GallaTra {
    public class MP3ToPCM : System.IDisposable {
        /// <summary>
        /// Format block read by the format getters and the tag checks. It is passed to every Load
        /// call and refreshed by ToPCM through CopyFormat.
        /// </summary>
        private unsafe tWAVEFORMATEX* wfe;
        private unsafe CWaveData* wd;

        public unsafe MP3ToPCM() {
            wfe = CWaveDataNative.NewFormat();
            wd = CWaveDataNative.Create();
        }

        public unsafe sbyte* GetWaveData() {
            return CWaveDataNative.GetWaveData(wd);
        }

        public unsafe byte* GetExtData() {
            return CWaveDataNative.GetExtData(wd);
        }

        public unsafe byte* GetFileData() {
            return CWaveDataNative.GetFileData(wd);
        }

        public unsafe tWAVEFORMATEX* GetFormatData() {
            return CWaveDataNative.GetFormatData(wd);
        }

        public unsafe int GetFileSize() {
            return CWaveDataNative.GetFileSize(wd);
        }

        public unsafe int GetFormatSize() {
            return CWaveDataNative.GetFormatSize(wd);
        }

        public unsafe int GetExtSize() {
            return CWaveDataNative.GetExtSize(wd);
        }

        public unsafe sbyte* GetFormatTagName() {
            return CWaveDataNative.GetFormatTagName(wd);
        }

        public unsafe uint GetAllSamples() {
            return CWaveDataNative.GetAllSamples(wd);
        }

        public unsafe int GetWaveSize() {
            return CWaveDataNative.GetWaveSize(wd);
        }

        public unsafe uint GetMilliTime() {
            return CWaveDataNative.GetMilliTime(wd);
        }

        /// <summary>
        /// Reads the local format block rather than the wave-data object, so it reflects whatever
        /// the last Load or ToPCM left there.
        /// </summary>
        public unsafe ushort GetBitsPerSample() {
            return wfe->wBitsPerSample;
        }

        public unsafe ushort GetBlockAlign() {
            return wfe->nBlockAlign;
        }

        public unsafe ushort GetFormatTag() {
            return wfe->wFormatTag;
        }

        public unsafe ushort GetChannels() {
            return wfe->nChannels;
        }

        public unsafe uint GetAvgBytesPerSec() {
            return wfe->nAvgBytesPerSec;
        }

        public unsafe uint GetSamplesPerSec() {
            return wfe->nSamplesPerSec;
        }

        public unsafe bool IsFormatTagPCM() {
            return wfe->wFormatTag == CWaveDataNative.TagPCM;
        }

        public unsafe bool IsFormatTagMP3() {
            return wfe->wFormatTag == CWaveDataNative.TagMP3;
        }

        public unsafe MP3ToPCMError ToPCM() {
            // The status is captured first, so the format copy runs even when conversion reports
            // an error.
            MP3ToPCMError result = (MP3ToPCMError)CWaveDataNative.ConvertToPCM(wd, 0);
            CWaveDataNative.CopyFormat(wd, wfe);
            return result;
        }

        public unsafe MP3ToPCMError Load(sbyte* szFileName) {
            // Overloads without a flag pass false for the conversion argument.
            return Load(szFileName, false);
        }

        public unsafe MP3ToPCMError Load(sbyte* szFileName, bool bToPCM) {
            return (MP3ToPCMError)CWaveDataNative.LoadFile(wd, szFileName, wfe, bToPCM);
        }

        public unsafe MP3ToPCMError Load(byte* buffer, int size) {
            return Load(buffer, size, false);
        }

        public unsafe MP3ToPCMError Load(byte* buffer, int size, bool bToPCM) {
            return (MP3ToPCMError)CWaveDataNative.LoadBuffer(wd, buffer, size, wfe, bToPCM);
        }

        /// <summary>
        /// The format block is freed without a null check; the wave data object is destroyed only
        /// when present. Both fields are cleared, so a second call frees nothing.
        /// </summary>
        private unsafe void ReleaseNative() {
            CWaveDataNative.Delete(wfe);
            wfe = null;
            if (wd != null) {
                CWaveDataNative.Destroy(wd, 1u);
                wd = null;
            }
        }

        protected virtual void Dispose(bool disposing) {
            // The native objects are released only on the disposing path.
            if (disposing) {
                ReleaseNative();
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
