// A stand-in for Managed DirectX (Microsoft.DirectX.DirectSound): a secondary buffer reads its RIFF
// WAV file for real and follows play, loop, stop, position and volume in time, but plays nothing.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
	public enum CooperativeLevel { Normal = 1, Priority = 2 }
	[Flags] public enum BufferPlayFlags { Default = 0, Looping = 1 }

	public class Device : IDisposable
	{
		public CooperativeLevel CooperativeLevel;
		public void SetCooperativeLevel(Control owner, CooperativeLevel level) { CooperativeLevel = level; }
		public void Dispose() { }
	}

	public class BufferDescription
	{
		public bool ControlVolume;
	}

	public class BufferStatus
	{
		public bool Playing, Looping;
	}

	public class WaveFormat
	{
		public short FormatTag, Channels, BlockAlign, BitsPerSample;
		public int SamplesPerSecond, AverageBytesPerSecond;
	}

	public class SecondaryBuffer : IDisposable
	{
		public const int VolumeMin = -10000, VolumeMax = 0;

		public readonly WaveFormat Format = new WaveFormat();
		public readonly byte[] Data;
		private readonly BufferDescription description;
		private readonly Stopwatch clock = new Stopwatch();
		private int start;
		private bool looping;
		private int volume;
		public bool Disposed;

		/// <summary>
		/// Reads the fmt and data chunks; a missing file or one that is not RIFF WAVE throws.
		/// </summary>
		public SecondaryBuffer(string fileName, BufferDescription desc, Device parent)
		{
			description = desc;
			using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
			{
				if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF" || reader.ReadInt32() < 4
					|| Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
					throw new InvalidDataException(fileName + " is not a RIFF WAVE file.");
				while (Data == null)
				{
					if (reader.BaseStream.Length - reader.BaseStream.Position < 8)
						throw new InvalidDataException(fileName + " has no data chunk.");
					string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
					int size = reader.ReadInt32();
					if (id == "fmt ")
					{
						byte[] fmt = reader.ReadBytes(size + (size & 1));
						Format.FormatTag = BitConverter.ToInt16(fmt, 0);
						Format.Channels = BitConverter.ToInt16(fmt, 2);
						Format.SamplesPerSecond = BitConverter.ToInt32(fmt, 4);
						Format.AverageBytesPerSecond = BitConverter.ToInt32(fmt, 8);
						Format.BlockAlign = BitConverter.ToInt16(fmt, 12);
						Format.BitsPerSample = BitConverter.ToInt16(fmt, 14);
					}
					else if (id == "data")
						Data = reader.ReadBytes(size);
					else
						reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
				}
				if (Format.AverageBytesPerSecond <= 0 || Format.BlockAlign <= 0)
					throw new InvalidDataException(fileName + " has no usable fmt chunk.");
			}
		}

		/// <summary>
		/// Where playing has reached, in bytes; a single play ends at the end of the data.
		/// </summary>
		public int PlayPosition
		{
			get
			{
				long position = start + clock.ElapsedMilliseconds * Format.AverageBytesPerSecond / 1000;
				if (looping)
					return Data.Length == 0 ? 0 : (int)(position % Data.Length);
				return (int)Math.Min(position, Data.Length);
			}
		}

		public BufferStatus Status
		{
			get
			{
				bool playing = clock.IsRunning && (looping || PlayPosition < Data.Length);
				return new BufferStatus { Playing = playing, Looping = playing && looping };
			}
		}

		/// <summary>
		/// Hundredths of a decibel, from VolumeMin to VolumeMax; the device refuses anything else.
		/// </summary>
		public int Volume
		{
			get { return volume; }
			set
			{
				if (!description.ControlVolume)
					throw new InvalidOperationException("The buffer was made without volume control.");
				if (value < VolumeMin || value > VolumeMax)
					throw new ArgumentOutOfRangeException("value", value, "The volume must lie from -10000 to 0.");
				volume = value;
			}
		}

		public void Play(int priority, BufferPlayFlags flags)
		{
			start = clock.IsRunning ? PlayPosition : start;
			looping = (flags & BufferPlayFlags.Looping) != 0;
			clock.Restart();
		}

		public void Stop()
		{
			start = PlayPosition;
			clock.Reset();
		}

		public void SetCurrentPosition(int newPosition)
		{
			start = newPosition;
			if (clock.IsRunning)
				clock.Restart();
		}

		public void Dispose() { Disposed = true; }
	}
}
