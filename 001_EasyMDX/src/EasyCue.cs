/*
 * Plays one WAV file through a DirectSound secondary buffer made on the window's sound device.
 * Play and Loop both go through Start, which rewinds unless the cue was paused. The paused flag is
 * the only state kept beside the buffer: Pause sets it, and Start and Stop clear it. State reports
 * it only when the buffer is neither looping nor playing.
 */
using System;
using Microsoft.DirectX.DirectSound;

namespace EasyMDX
{
	/// <summary>
	/// WAV ファイルの音声
	/// </summary>
	public class EasyCue : IDisposable
	{
		private SecondaryBuffer buffer;
		private bool paused;

		/// <summary>
		/// 音量（1/100 デシベル、0 が最大で -10000 まで）。範囲外の値はその範囲に収めます。
		/// </summary>
		public int Volume
		{
			get { return buffer.Volume; }
			set
			{
				// The clamped value, not the caller's, goes to the buffer, so a request such as
				// -20000 becomes the minimum rather than failing.
				EasySystem.Within(ref value, SecondaryBuffer.VolumeMin, SecondaryBuffer.VolumeMax);
				buffer.Volume = value;
			}
		}

		/// <summary>
		/// 再生の状態
		/// </summary>
		public EasyAudioState State
		{
			get
			{
				BufferStatus status = buffer.Status;
				if (status.Looping)
					return EasyAudioState.Looping;
				if (status.Playing)
					return EasyAudioState.Playing;
				// A stopped buffer looks the same to DirectSound whether it was paused or stopped,
				// so only this flag tells the two apart.
				return paused ? EasyAudioState.Pausing : EasyAudioState.Stopping;
			}
		}

		/// <summary>
		/// 最初から一度再生します（ポーズ中なら続きから）。
		/// </summary>
		public void Play()
		{
			Start(BufferPlayFlags.Default);
		}

		/// <summary>
		/// 繰り返し再生します（ポーズ中なら続きから）。
		/// </summary>
		public void Loop()
		{
			Start(BufferPlayFlags.Looping);
		}

		private void Start(BufferPlayFlags flags)
		{
			// A paused cue keeps its position, so it resumes; any other start rewinds, so Play on
			// a cue that is already playing restarts it from the beginning.
			if (!paused)
				buffer.SetCurrentPosition(0);
			paused = false;
			buffer.Play(0, flags);
		}

		/// <summary>
		/// 停止して最初に戻します。
		/// </summary>
		public void Stop()
		{
			paused = false;
			buffer.Stop();
			buffer.SetCurrentPosition(0);
		}

		/// <summary>
		/// 再生中なら停止して、位置を保ちます。
		/// </summary>
		public void Pause()
		{
			if (buffer.Status.Playing)
			{
				buffer.Stop();
				paused = true;
			}
		}

		public void Dispose()
		{
			buffer.Dispose();
		}

		public EasyCue(EasyWindow window, string fileName)
		{
			BufferDescription description = new BufferDescription();
			// DirectSound lets Volume be read or set only on buffers created with volume control,
			// so the Volume property depends on this flag.
			description.ControlVolume = true;
			buffer = new SecondaryBuffer(fileName, description, window.Sound);
		}
	}
}
