/*
 * Exercises MP3ToPCM through its pointer-based API: loading from an ANSI file name or from a byte
 * buffer, reading WAVE format fields, and converting MP3 data to 16-bit PCM. The helpers marshal
 * or pin managed data only for the length of each Load call. Wave builds a small RIFF image in
 * memory with known field values, and failures come back as MP3ToPCMError values rather than
 * exceptions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using GallaTra;
using Xunit;

namespace Tests
{
	public unsafe class MP3ToPCMTests
	{
		/// <summary>
		/// tone.mp3 is expected in a data folder beside the test binaries.
		/// </summary>
		static readonly string Tone = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "tone.mp3");

		static MP3ToPCMError LoadFile(MP3ToPCM data, string path, bool toPCM = false)
		{
			// The path is copied to unmanaged memory as ANSI and freed in finally, whether Load
			// returns or throws.
			IntPtr name = Marshal.StringToHGlobalAnsi(path);
			try { return data.Load((sbyte*)name, toPCM); }
			finally { Marshal.FreeHGlobal(name); }
		}

		static MP3ToPCMError LoadBytes(MP3ToPCM data, byte[] bytes, bool toPCM = false)
		{
			// fixed pins the array only while Load runs.
			fixed (byte* buffer = bytes)
				return data.Load(buffer, bytes.Length, toPCM);
		}

		/// <summary>
		/// A RIFF WAVE file whose fmt chunk holds WAVEFORMATEX and two extra bytes.
		/// </summary>
		static byte[] Wave(short tag, byte[] data)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter w = new BinaryWriter(stream);
			// The RIFF size is 4 for "WAVE", plus 28 for the fmt header and its 20-byte body, plus
			// 8 for the data header, plus the data. The fmt body is a 16-byte format, a 2-byte
			// extra size and the 2 extra bytes.
			w.Write("RIFF".ToCharArray()); w.Write(4 + 28 + 8 + data.Length); w.Write("WAVEfmt ".ToCharArray()); w.Write(20);
			// The fields are: the tag, 2 channels, 8000 samples per second, 32000 bytes per second
			// (8000 * 4), block align 4, 16 bits, and an extra size of 2.
			w.Write(tag); w.Write((short)2); w.Write(8000); w.Write(32000); w.Write((short)4); w.Write((short)16); w.Write((short)2);
			w.Write((byte)0xAB); w.Write((byte)0xCD);
			w.Write("data".ToCharArray()); w.Write(data.Length); w.Write(data);
			return stream.ToArray();
		}

		[Fact]
		public void AnMP3FileConvertsToSixteenBitPCM()
		{
			using (MP3ToPCM data = new MP3ToPCM())
			{
				Assert.Equal(MP3ToPCMError.Success, LoadFile(data, Tone));
				Assert.True(data.IsFormatTagMP3());
				// The tone is mono at 44.1 kHz and lasts about one second.
				Assert.Equal(new object[] { (ushort)1, 44100u, "MPEG Layer 3" },
					new object[] { data.GetChannels(), data.GetSamplesPerSec(), new string(data.GetFormatTagName()) });
				Assert.InRange(data.GetMilliTime(), 1000u, 1100u);

				Assert.Equal(MP3ToPCMError.Success, data.ToPCM());
				Assert.True(data.IsFormatTagPCM());
				// After conversion, mono 16-bit gives block align 2 and 44100 * 2 = 88200 bytes
				// per second. The data size is the sample count times 2 bytes.
				Assert.Equal(new object[] { (ushort)16, (ushort)2, 88200u, 0 },
					new object[] { data.GetBitsPerSample(), data.GetBlockAlign(), data.GetAvgBytesPerSec(), data.GetExtSize() });
				Assert.Equal(data.GetAllSamples() * 2, (uint)data.GetWaveSize());
				Assert.InRange(data.GetMilliTime(), 990u, 1010u);

				short* samples = (short*)data.GetWaveData();
				int loudest = 0;
				for (int i = 0; i < data.GetAllSamples(); i++)
					loudest = Math.Max(loudest, Math.Abs((int)samples[i]));
				Assert.InRange(loudest, 8000, 20000);
				data.Dispose(); // and once more as the using block ends
			}
		}

		[Fact]
		public void ABufferLoadsAndConvertsAtOnce()
		{
			using (MP3ToPCM data = new MP3ToPCM())
			{
				byte[] bytes = File.ReadAllBytes(Tone);
				// Passing true converts during the load, so the format tag is already 1, which the
				// PCM wave test reports as "PCM".
				Assert.Equal(MP3ToPCMError.Success, LoadBytes(data, bytes, true));
				Assert.Equal(1, data.GetFormatTag());
				Assert.Equal(16, data.GetBitsPerSample());
				Assert.Equal(bytes.Length, data.GetFileSize());
				// GetFileSize and GetFileData still describe the bytes as loaded, not the
				// converted data.
				Assert.Equal(bytes[100], data.GetFileData()[100]);
			}
		}

		[Fact]
		public void APCMWaveReadsBackFieldByField()
		{
			using (MP3ToPCM data = new MP3ToPCM())
			{
				// Twelve data bytes at block align 4 give 12 / 4 = 3 samples.
				Assert.Equal(MP3ToPCMError.Success, LoadBytes(data, Wave(1, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 })));
				Assert.Equal(new object[] { (ushort)1, "PCM", (ushort)2, 8000u, 32000u, (ushort)4, (ushort)16 },
					new object[] { data.GetFormatTag(), new string(data.GetFormatTagName()), data.GetChannels(), data.GetSamplesPerSec(),
						data.GetAvgBytesPerSec(), data.GetBlockAlign(), data.GetBitsPerSample() });
				Assert.Equal(20, data.GetFormatSize());
				Assert.Equal(2, data.GetExtSize());
				Assert.Equal(0xCD, data.GetExtData()[1]);
				Assert.Equal(12, data.GetWaveSize());
				Assert.Equal(9, data.GetWaveData()[8]);
				Assert.Equal(3u, data.GetAllSamples());
				// Converting data that is already PCM succeeds and leaves the 12 bytes as they
				// were.
				Assert.Equal(MP3ToPCMError.Success, data.ToPCM());
				Assert.Equal(12, data.GetWaveSize());
			}
		}

		[Fact]
		public void ErrorsComeBackAsValues()
		{
			using (MP3ToPCM data = new MP3ToPCM())
			{
				// One instance is reused across loads: the missing file and the unrecognised bytes
				// each return an error. The WAVE with tag 2 loads, but reports the name "Unknown"
				// and cannot be converted.
				Assert.Equal(MP3ToPCMError.FileNotFound, LoadFile(data, Tone + ".missing"));
				Assert.Equal(MP3ToPCMError.UnknownFormat, LoadBytes(data, System.Text.Encoding.ASCII.GetBytes("neither a wave nor an mp3")));
				Assert.Equal(MP3ToPCMError.Success, LoadBytes(data, Wave(2, new byte[16])));
				Assert.Equal("Unknown", new string(data.GetFormatTagName()));
				Assert.Equal(MP3ToPCMError.CannotConvert, data.ToPCM());
			}
		}
	}
}
