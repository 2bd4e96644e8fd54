/*
 * Runs an EasyWindow subclass that logs every hook and scene callback into one list. Its DrawLast
 * drives scene pushes, pops and mouse presses over four frames. The test then checks the logged
 * call order and the recorded mouse states.
 */
using System.Collections.Generic;
using EasyMDX;
using Xunit;
using DirectInput = Microsoft.DirectX.DirectInput;

namespace Tests
{
	public class WindowTests
	{
		class Recorder : EasyWindow
		{
			public readonly List<string> Calls = new List<string>();
			public readonly List<string> Mouse = new List<string>();
			int frame;

			protected override void Init() { Calls.Add("Init"); }
			protected override void Load() { Calls.Add("Load"); }
			protected override void Unload() { Calls.Add("Unload"); }
			protected override void ProcFirst() { Calls.Add("ProcFirst"); }
			protected override void ProcLast() { Calls.Add("ProcLast"); }
			protected override void DrawFirst() { Calls.Add("DrawFirst"); }

			protected override void DrawLast()
			{
				Calls.Add("DrawLast");
				Mouse.Add(Input.MouseButtons[0].Once + "/" + Input.MouseButtons[0].Always);
				// Each scene change made here shows up in the log after this DrawLast and before
				// the next frame's ProcFirst.
				switch (frame++)
				{
					case 0:
						PushProcAndDraw(Scene("A", false));
						DirectInput.Device.PressMouse(0);
						break;
					case 1:
						PushProcAndDraw(Scene("B", true));
						break;
					case 2:
						PopProcAndDraw();
						DirectInput.Device.ReleaseMouse(0);
						break;
					case 3:
						Form.Close();
						break;
				}
			}

			EasyProcAndDraw Scene(string name, bool inherit)
			{
				return new EasyProcAndDraw(inherit, () => Calls.Add(name + ".Proc"), inherit, () => Calls.Add(name + ".Draw"),
					() => Calls.Add(name + ".Load"), () => Calls.Add(name + ".Unload"),
					() => Calls.Add(name + ".Active"), () => Calls.Add(name + ".Leave"), null);
			}
		}

		[Fact]
		public void RunCallsEachPartInOrderWithScenesAndInput()
		{
			DirectInput.Device.ReleaseAll();
			Recorder window = new Recorder();
			using (window)
				window.Run();

			string frame = "ProcFirst ProcLast DrawFirst DrawLast ";
			// Scene B inherits, so A's Proc and Draw run beneath B's. Pushing B makes A leave, and
			// popping B unloads it and reactivates A.
			Assert.Equal("Init Load " + frame + "A.Load A.Active "
				+ "ProcFirst A.Proc ProcLast DrawFirst A.Draw DrawLast A.Leave B.Load B.Active "
				+ "ProcFirst A.Proc B.Proc ProcLast DrawFirst A.Draw B.Draw DrawLast B.Leave B.Unload A.Active "
				+ "ProcFirst A.Proc ProcLast DrawFirst A.Draw DrawLast Unload",
				string.Join(" ", window.Calls));
			// Each entry is read before that frame's press or release, so the press made in frame
			// 0 shows as Once and Always in frame 1 and only as Always in frame 2.
			Assert.Equal(new[] { "False/False", "True/True", "False/True", "False/False" }, window.Mouse);
		}
	}
}
