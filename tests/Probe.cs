using System;
using EasyMDX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// A window that runs for the given number of frames, calling the test's code on each frame
	/// between DrawFirst and DrawLast, then closes.
	/// </summary>
	class Probe : EasyWindow
	{
		private readonly int frames;
		private readonly Action<Probe, int> body;
		private int frame;

		public Probe(Action<Probe> body) : this(1, (window, frame) => body(window)) { }

		public Probe(int frames, Action<Probe, int> body)
		{
			this.frames = frames;
			this.body = body;
			Microsoft.DirectX.DirectInput.Device.ReleaseAll();
		}

		internal Microsoft.DirectX.Direct3D.Device Device { get { return Graphics.Device; } }

		protected override void DrawLast()
		{
			body(this, frame);
			if (++frame >= frames)
				Form.Close();
		}

		public static void Run(Action<Probe> body)
		{
			using (Probe probe = new Probe(body))
				probe.Run();
		}
	}
}
