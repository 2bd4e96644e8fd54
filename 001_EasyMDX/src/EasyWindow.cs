/*
 * Runs a game on a Windows Form at a fixed frame rate, with subclasses overriding the hooks. Run
 * calls Init before the form exists, so a Text, Width or Height set there is what the form gets.
 * It then creates graphics, input and sound, calls Load and shows the form. Each frame it pumps
 * messages, reads input, runs the Proc hooks around the scenes, draws between BeginScene and
 * EndScene, presents, and sleeps until the frame's deadline. Scenes form a stack whose push and
 * pop call their Leave, Load, Active and Unload hooks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DirectSound = Microsoft.DirectX.DirectSound;

namespace EasyMDX
{
	/// <summary>
	/// ウィンドウとフレームループ。継承して Init, Load, Unload, Proc～, Draw～ を実装し、Run で実行します。
	/// </summary>
	public class EasyWindow : IDisposable
	{
		/// <summary>
		/// 1 秒あたりのフレーム数
		/// </summary>
		public const int FramesPerSecond = 60;

		/// <summary>
		/// タイトル、クライアント領域の幅と高さ。Init で設定します。
		/// </summary>
		public string Text { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public Form Form { get; private set; }
		public EasyGraphics Graphics { get; private set; }
		public EasyInput Input { get; private set; }
		public Random Random { get; private set; }
		public bool ShowCursorInFullscreen { get; set; }

		/// <summary>
		/// EasyCue が再生するサウンドデバイス
		/// </summary>
		internal DirectSound.Device Sound { get; private set; }

		private List<EasyProcAndDraw> scenes = new List<EasyProcAndDraw>();
		private bool closed;

		protected virtual void Init() { }
		protected virtual void Load() { }
		protected virtual void Unload() { }
		protected virtual void ProcFirst() { }
		protected virtual void ProcLast() { }
		protected virtual void DrawFirst() { }
		protected virtual void DrawLast() { }

		public EasyTexture LoadTexture(string fileName)
		{
			return new EasyTexture(this, fileName);
		}

		public EasyCue LoadAudio(string fileName)
		{
			return new EasyCue(this, fileName);
		}

		public EasyFont MakeFont(int height, string faceName)
		{
			return new EasyFont(this, height, 0, EasyFontWeight.Normal, false, faceName);
		}

		/// <summary>
		/// シーンを積みます。元の一番上の Leave、積んだシーンの Load と Active を呼びます。
		/// </summary>
		public void PushProcAndDraw(EasyProcAndDraw scene)
		{
			// Leave goes to the old top scene before the new scene is added, so the scene being
			// pushed never receives it.
			if (scenes.Count > 0)
				Call(scenes[scenes.Count - 1].Leave);
			scenes.Add(scene);
			Call(scene.Load);
			Call(scene.Active);
		}

		/// <summary>
		/// 一番上のシーンを降ろします。その Leave と Unload、下のシーンの Active を呼びます。
		/// </summary>
		public void PopProcAndDraw()
		{
			// The stack must not be empty: with no scenes the index is -1, and the list indexer
			// throws ArgumentOutOfRangeException.
			EasyProcAndDraw scene = scenes[scenes.Count - 1];
			Call(scene.Leave);
			Call(scene.Unload);
			scenes.Remove(scene);
			if (scenes.Count > 0)
				Call(scenes[scenes.Count - 1].Active);
		}

		private static void Call(EasyMDXDelegate method)
		{
			if (method != null)
				method();
		}

		/// <summary>
		/// 一番上のシーンと、Inherit の続く限りその下のシーンを、下から順に呼びます。
		/// </summary>
		private void CallScenes(Func<EasyProcAndDraw, bool> inherit, Func<EasyProcAndDraw, EasyMDXDelegate> method)
		{
			// Example: with scenes A, B, C where C inherits and B does not, bottom moves from 2 to
			// 1 and stops, so B's hook runs and then C's. The loop never checks the bottom scene's
			// flag, and Math.Max turns -1 on an empty stack into 0, so nothing runs.
			int bottom = scenes.Count - 1;
			while (bottom > 0 && inherit(scenes[bottom]))
				bottom--;
			for (int i = Math.Max(bottom, 0); i < scenes.Count; i++)
				Call(method(scenes[i]));
		}

		/// <summary>
		/// ウィンドウを作り、閉じられるまで 1 秒に FramesPerSecond 回、入力・処理・描画を繰り返します。
		/// </summary>
		public void Run()
		{
			Init();

			Form = new Form();
			Form.Text = Text;
			Form.ClientSize = new Size(Width, Height);
			// The event fires inside Application.DoEvents, so the check right after that call ends
			// the loop before any work is done on a closed form.
			Form.FormClosed += (sender, e) => closed = true;
			Graphics = new EasyGraphics(this);
			Input = new EasyInput(this, -1000, 1000);
			Sound = new DirectSound.Device();
			Sound.SetCooperativeLevel(Form, DirectSound.CooperativeLevel.Priority);

			Load();
			Form.Show();

			Stopwatch watch = Stopwatch.StartNew();
			for (long frame = 1; !closed; frame++)
			{
				Application.DoEvents();
				if (closed)
					break;

				Input.GetAllStates();
				EasyInputState.IncreaseTimeAll();
				ProcFirst();
				CallScenes(scene => scene.InheritProc, scene => scene.Proc);
				ProcLast();

				Graphics.Device.BeginScene();
				DrawFirst();
				CallScenes(scene => scene.InheritDraw, scene => scene.Draw);
				DrawLast();
				Graphics.Device.EndScene();
				Graphics.Device.Present();

				// Deadlines are measured from the start, not from the previous frame. For example,
				// frame 3 is due at 3 * 1000 / 60 = 50 ms, and if 40 ms have passed the loop
				// sleeps 10. A late frame sleeps not at all, so the following frames run back to
				// back until they catch up.
				long wait = frame * 1000 / FramesPerSecond - watch.ElapsedMilliseconds;
				if (wait > 0)
					System.Threading.Thread.Sleep((int)wait);
			}

			// Everything is torn down in the reverse of the order it was created, after Unload has
			// had a last chance to use it.
			Unload();
			Sound.Dispose();
			Input.Dispose();
			Graphics.Dispose();
			Form.Dispose();
		}

		public void Dispose()
		{
			if (Form != null)
				Form.Dispose();
		}

		public EasyWindow()
		{
			Text = "EasyMDX";
			Width = 640;
			Height = 480;
			Random = new Random();
		}
	}
}
