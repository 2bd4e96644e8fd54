namespace GallaTra {
    public class MP3ToPCM : System.IDisposable {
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

        public unsafe ushort GetBitsPerSample() {
            // The fixed offsets follow the WAVEFORMATEX layout: tag 0, channels 2, sample rate 4,
            // average bytes per second 8, block align 12, bits per sample 14.
            return *(ushort*)((byte*)wfe + 14);
        }

        public unsafe ushort GetBlockAlign() {
            return *(ushort*)((byte*)wfe + 12);
        }

        public unsafe ushort GetFormatTag() {
            return *(ushort*)wfe;
        }

        public unsafe ushort GetChannels() {
            return *(ushort*)((byte*)wfe + 2);
        }

        public unsafe uint GetAvgBytesPerSec() {
            return *(uint*)((byte*)wfe + 8);
        }

        public unsafe uint GetSamplesPerSec() {
            return *(uint*)((byte*)wfe + 4);
        }

        public unsafe bool IsFormatTagPCM() {
            // Tag 1 is the standard PCM format tag.
            return *(ushort*)wfe == 1;
        }

        public unsafe bool IsFormatTagMP3() {
            // Tag 85 (0x55) is the standard MPEG Layer 3 tag.
            return *(ushort*)wfe == 85;
        }

        /// <summary>
        /// The format is copied back after converting, whatever the result, so the getters that
        /// read the format block describe the converted data rather than the source.
        /// </summary>
        public unsafe MP3ToPCMError ToPCM() {
            MP3ToPCMError result = (MP3ToPCMError)CWaveDataNative.ConvertToPCM(wd, 0);
            CWaveDataNative.CopyFormat(wd, wfe);
            return result;
        }

        public unsafe MP3ToPCMError Load(sbyte* szFileName) {
            return Load(szFileName, false);
        }

        /// <summary>
        /// When bToPCM is true the load also converts to PCM; otherwise the data keeps its stored
        /// encoding until ToPCM is called.
        /// </summary>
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
            CWaveDataNative.Delete((void*)wfe);
            wfe = null;
            CWaveData* waveData = wd;
            if (waveData != null) {
                CWaveDataNative.Destroy(waveData, 1u);
                wd = null;
            }
        }

        /// <summary>
        /// Native memory is freed only on an explicit Dispose, not from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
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
