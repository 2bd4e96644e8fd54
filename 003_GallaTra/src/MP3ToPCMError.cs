namespace GallaTra {
    /// <summary>
    /// The result of a load or a conversion.
    /// </summary>
    public enum MP3ToPCMError {
        Success = 0,
        /// <summary>No such file, or it could not be read.</summary>
        FileNotFound = 1,
        /// <summary>The data is neither a RIFF WAVE file nor an MP3 stream.</summary>
        UnknownFormat = 2,
        /// <summary>The format can't be converted to PCM, or its data can't be decoded.</summary>
        CannotConvert = 3,
    }
}
