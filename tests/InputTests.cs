/*
 * Drives the input layer through Microsoft.DirectX.DirectInput.Device's Press, Release, mouse and
 * Attach calls across several Probe frames, and reads EasyInput's states on later frames. A change
 * made in one frame is asserted from the next frame on. Probe's constructor calls ReleaseAll, so
 * each test starts with nothing held.
 */
using System.Collections.Generic;
using EasyMDX;
using Xunit;
using DirectInput = Microsoft.DirectX.DirectInput;

namespace Tests
{
	public class InputTests
	{
		[Fact]
		public void AHeldKeyReadsOnceThenConstAndAccelByInterval()
		{
			List<string> seen = new List<string>();
			new Probe(25, (window, frame) =>
			{
				EasyInputState a = window.Input.Keys[(int)DirectInput.Key.A];
				// Each frame records a token: O for Once, C for Const, A for Accel and L for
				// Always, or "-" when the key is neither pressed once nor held.
				seen.Add((a.Once ? "O" : "") + (a.Const ? "C" : "") + (a.Accel ? "A" : "") + (a.Always ? "L" : "") + (a.Once || a.Always ? "" : "-"));
				if (frame == 0)
					DirectInput.Device.Press(DirectInput.Key.A);
				if (frame == 22)
					DirectInput.Device.Release(DirectInput.Key.A);
			}).Run();
			// The press in frame 0 shows from frame 1. Once fires only in frame 1. Const fires
			// every 10 frames (1, 11, 21). Accel fires in frame 1, pauses for 9 frames, then fires
			// every frame. The release in frame 22 shows as "-" from frame 23.
			Assert.Equal("- OCAL L L L L L L L L L CAL AL AL AL AL AL AL AL AL AL CAL AL - -", string.Join(" ", seen));
		}

		[Fact]
		public void EitherSideHoldsTheCombinedKeys()
		{
			// Switching from the right Shift to the left Shift keeps the combined EasyKey.Shift
			// held without a new Once.
			new Probe(4, (window, frame) =>
			{
				EasyKeysState keys = window.Input.Keys;
				switch (frame)
				{
					case 0:
						DirectInput.Device.Press(DirectInput.Key.RightShift);
						DirectInput.Device.Press(DirectInput.Key.LeftControl);
						break;
					case 1:
						Assert.True(keys[EasyKey.Shift].Always);
						Assert.True(keys[EasyKey.Control].Always);
						Assert.False(keys[EasyKey.Alt].Always);
						DirectInput.Device.Release(DirectInput.Key.RightShift);
						DirectInput.Device.Press(DirectInput.Key.LeftShift);
						break;
					case 2:
						Assert.True(keys[EasyKey.Shift].Always);
						// Shift counts as already held through the right key, so pressing the left
						// one doesn't raise Once.
						Assert.False(keys[EasyKey.Shift].Once);
						DirectInput.Device.Release(DirectInput.Key.LeftShift);
						break;
					case 3:
						Assert.False(keys[EasyKey.Shift].Always);
						break;
				}
			}).Run();
		}

		[Fact]
		public void MouseButtonsAndMovement()
		{
			new Probe(3, (window, frame) =>
			{
				EasyInput input = window.Input;
				switch (frame)
				{
					case 0:
						// A press and release within one frame still gives button 1 a Once in the
						// next frame.
						DirectInput.Device.PressMouse(1);
						DirectInput.Device.ReleaseMouse(1);
						DirectInput.Device.MoveMouse(5, -3, 120);
						break;
					case 1:
						Assert.True(input.MouseButtons[1].Once);
						Assert.False(input.MouseButtons[0].Always);
						// The mouse values equal the movement made in the previous frame, and they
						// read 0 again a frame later when nothing moved.
						Assert.Equal(new[] { 5, -3, 120 }, new[] { input.MouseX.Value, input.MouseY.Value, input.MouseZ.Value });
						break;
					case 2:
						Assert.False(input.MouseButtons[1].Always);
						Assert.Equal(new[] { 0, 0, 0 }, new[] { input.MouseX.Value, input.MouseY.Value, input.MouseZ.Value });
						break;
				}
			}).Run();
		}

		[Fact]
		public void AnAttachedJoystickIsReadInItsRange()
		{
			// The joystick is attached after the Probe constructor has run ReleaseAll and before
			// Run. Axis values from 0 to 1 map onto -1000 to 1000: 0 becomes -1000, 0.5 becomes 0,
			// 1 becomes 1000, and Axes[5] at 0.75 becomes Rz = 500.
			Probe probe = new Probe(2, (window, frame) =>
			{
				EasyJoyState joy = window.Input.Joys[0];
				if (frame == 1)
				{
					Assert.Equal(new[] { -1000, 1000 }, new[] { window.Input.MinimumRange, window.Input.MaximumRange });
					Assert.Equal(new[] { -1000, 0, 1000, 500 }, new[] { joy.X.Value, joy.Y.Value, joy.Z.Value, joy.Rz.Value });
					Assert.Equal(3, joy.Buttons.Length);
					Assert.True(joy.Buttons[2].Always);
					Assert.False(joy.Buttons[0].Always);
				}
			});
			DirectInput.Joystick stick = DirectInput.Device.Attach(3);
			stick.Axes[0] = 0; stick.Axes[1] = 0.5f; stick.Axes[2] = 1; stick.Axes[5] = 0.75f;
			stick.Buttons[2] = true;
			using (probe)
				probe.Run();
			// Joys is read after the probe has been disposed, and it still lists the one attached
			// joystick.
			Assert.Single(probe.Input.Joys);
		}
	}
}
