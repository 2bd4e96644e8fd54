/*
 * Loads generated WAV files as EasyCue inside a Probe window. The tests check its state changes
 * while real time passes through Thread.Sleep, and how Volume is kept in range.
 */
using System;
using System.IO;
using System.Threading;
using EasyMDX;
using Xunit;

namespace Tests
{
	public class SoundTests
	{
		static string Wav(int milliseconds)
		{
			string path = Path.Combine(Path.GetTempPath(), "easymdx-" + milliseconds + ".wav");
			// The file is 8 kHz mono 8-bit, one byte per sample, so 100 ms needs 800 bytes. The
			// RIFF size is 36 plus the data.
			int size = 8000 * milliseconds / 1000;
			using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write("RIFF".ToCharArray()); writer.Write(36 + size); writer.Write("WAVEfmt ".ToCharArray());
				writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(8000);
				writer.Write((short)1); writer.Write((short)8);
				writer.Write("data".ToCharArray()); writer.Write(size); writer.Write(new byte[size]);
			}
			return path;
		}

		[Fact]
		public void CuePlaysLoopsPausesStopsAndKeepsItsVolumeInRange()
		{
			Probe.Run(window =>
			{
				using (EasyCue cue = window.LoadAudio(Wav(100)))
				{
					Assert.Equal(EasyAudioState.Stopping, cue.State);
					cue.Play();
					Assert.Equal(EasyAudioState.Playing, cue.State);
					cue.Pause();
					Assert.Equal(EasyAudioState.Pausing, cue.State);
					cue.Play();
					Assert.Equal(EasyAudioState.Playing, cue.State);
					// The cue lasts 100 ms, so after 250 ms playback has ended and the state is
					// back to Stopping. After Loop, the same wait still finds it Looping.
					Thread.Sleep(250);
					Assert.Equal(EasyAudioState.Stopping, cue.State);
					cue.Loop();
					Thread.Sleep(250);
					Assert.Equal(EasyAudioState.Looping, cue.State);
					cue.Stop();
					Assert.Equal(EasyAudioState.Stopping, cue.State);

					// 1200 steps of -10 from -500 would reach -12500, but Volume stops at -10000.
					// Setting 100 yields 0, so the range is -10000 to 0.
					cue.Volume = -500;
					Assert.Equal(-500, cue.Volume);
					for (int i = 0; i < 1200; i++)
						cue.Volume -= 10;
					Assert.Equal(-10000, cue.Volume);
					cue.Volume = 100;
					Assert.Equal(0, cue.Volume);
				}
			});
		}

		[Fact]
		public void APausedCueResumesWhereItStopped()
		{
			Probe.Run(window =>
			{
				// The cue lasts 300 ms. Playing 200 ms, pausing, then playing 150 ms more ends it
				// only if play resumes at 200 ms, because a restart would need the full 300.
				using (EasyCue cue = window.LoadAudio(Wav(300)))
				{
					cue.Play();
					Thread.Sleep(200);
					cue.Pause();
					Thread.Sleep(200);
					cue.Play();
					Thread.Sleep(150);
					Assert.Equal(EasyAudioState.Stopping, cue.State);
				}
			});
		}
	}
}
