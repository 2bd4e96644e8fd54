/*
 * Loads the file named by the only argument and prints its format and length. It then converts the
 * data to PCM and prints them again. The exit code is 2 for wrong usage, 1 when loading or
 * converting fails, and 0 on success.
 */
using System;
using System.Runtime.InteropServices;

namespace GallaTra {
    /// <summary>
    /// Loads the file named on the command line, prints its format and length, converts it to PCM
    /// and prints the new format and the PCM size.
    /// </summary>
    static class Program {
        static unsafe void Print(MP3ToPCM data) {
            Console.WriteLine("tag {0} ({1}), {2} channels, {3} Hz, {4} bytes/s, block align {5}, {6} bits",
                data.GetFormatTag(), new string(data.GetFormatTagName()), data.GetChannels(), data.GetSamplesPerSec(),
                data.GetAvgBytesPerSec(), data.GetBlockAlign(), data.GetBitsPerSample());
            Console.WriteLine("{0} samples, {1} ms, {2} bytes of wave data", data.GetAllSamples(), data.GetMilliTime(), data.GetWaveSize());
        }

        static unsafe int Main(string[] args) {
            if (args.Length != 1) {
                Console.Error.WriteLine("usage: mono GallaTraExample.exe FILE");
                return 2;
            }
            // Load takes a null-terminated ANSI string, so the name is copied to unmanaged memory.
            // The finally block frees it on every return path.
            IntPtr name = Marshal.StringToHGlobalAnsi(args[0]);
            try {
                using (MP3ToPCM data = new MP3ToPCM()) {
                    MP3ToPCMError error = data.Load((sbyte*)name);
                    if (error == MP3ToPCMError.Success) {
                        Print(data);
                        error = data.ToPCM();
                    }
                    // A failed Load skips the conversion and lands here with its own error code,
                    // so both kinds of failure are reported in the same way.
                    if (error != MP3ToPCMError.Success) {
                        Console.WriteLine("error {0} ({1})", (int)error, error);
                        return 1;
                    }
                    Print(data);
                    return 0;
                }
            } finally {
                Marshal.FreeHGlobal(name);
            }
        }
    }
}
