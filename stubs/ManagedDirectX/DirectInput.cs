// A stand-in for Managed DirectX (Microsoft.DirectX.DirectInput): the keyboard and mouse report
// what is held in the window given to SetCooperativeLevel (from its own key and mouse events) or
// pressed through Device.Press/Release; game controllers are attached only through Device.Attach.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	/// <summary>
	/// DirectInput key codes.
	/// </summary>
	public enum Key
	{
		Escape = 0x01, D1 = 0x02, D2 = 0x03, D3 = 0x04, D4 = 0x05, D5 = 0x06, D6 = 0x07, D7 = 0x08, D8 = 0x09, D9 = 0x0A, D0 = 0x0B,
		Minus = 0x0C, Equal = 0x0D, Back = 0x0E, Tab = 0x0F,
		Q = 0x10, W = 0x11, E = 0x12, R = 0x13, T = 0x14, Y = 0x15, U = 0x16, I = 0x17, O = 0x18, P = 0x19,
		LeftBracket = 0x1A, RightBracket = 0x1B, Return = 0x1C, LeftControl = 0x1D,
		A = 0x1E, S = 0x1F, D = 0x20, F = 0x21, G = 0x22, H = 0x23, J = 0x24, K = 0x25, L = 0x26,
		SemiColon = 0x27, Apostrophe = 0x28, Grave = 0x29, LeftShift = 0x2A, BackSlash = 0x2B,
		Z = 0x2C, X = 0x2D, C = 0x2E, V = 0x2F, B = 0x30, N = 0x31, M = 0x32,
		Comma = 0x33, Period = 0x34, Slash = 0x35, RightShift = 0x36, Multiply = 0x37, LeftMenu = 0x38, Space = 0x39, Capital = 0x3A,
		F1 = 0x3B, F2 = 0x3C, F3 = 0x3D, F4 = 0x3E, F5 = 0x3F, F6 = 0x40, F7 = 0x41, F8 = 0x42, F9 = 0x43, F10 = 0x44,
		NumLock = 0x45, Scroll = 0x46, NumPad7 = 0x47, NumPad8 = 0x48, NumPad9 = 0x49, Subtract = 0x4A,
		NumPad4 = 0x4B, NumPad5 = 0x4C, NumPad6 = 0x4D, Add = 0x4E, NumPad1 = 0x4F, NumPad2 = 0x50, NumPad3 = 0x51, NumPad0 = 0x52,
		Decimal = 0x53, F11 = 0x57, F12 = 0x58, RightControl = 0x9D, Divide = 0xB5, RightMenu = 0xB8,
		Home = 0xC7, Up = 0xC8, PageUp = 0xC9, Left = 0xCB, Right = 0xCD, End = 0xCF, Down = 0xD0, PageDown = 0xD1,
		Insert = 0xD2, Delete = 0xD3, LeftWindows = 0xDB, RightWindows = 0xDC, Apps = 0xDD,
	}

	[Flags] public enum CooperativeLevelFlags { Exclusive = 1, NonExclusive = 2, Foreground = 4, Background = 8 }
	public enum DeviceClass { All = 0, Other = 1, Pointer = 2, Keyboard = 3, GameControl = 4 }
	public enum EnumDevicesFlags { AllDevices = 0, AttachedOnly = 1 }
	public enum ParameterHow { Device = 0, ById = 1, ByUsage = 2 }

	public static class SystemGuid
	{
		public static readonly Guid Keyboard = new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000");
		public static readonly Guid Mouse = new Guid("6f1d2b60-d5a0-11cf-bfc7-444553540000");
	}

	public struct InputRange
	{
		public int Min, Max;
		public InputRange(int min, int max) { Min = min; Max = max; }
	}

	public class DeviceInstance
	{
		public Guid InstanceGuid;
	}

	public class DeviceObjectInstance
	{
		/// <summary>
		/// The object's index in bits 8 and up, its kind in the low bits (2: absolute axis, 4: button).
		/// </summary>
		public int ObjectId;
	}

	public class DeviceList : IEnumerable
	{
		private readonly List<DeviceInstance> instances;
		internal DeviceList(IEnumerable<DeviceInstance> instances) { this.instances = instances.ToList(); }
		public int Count { get { return instances.Count; } }
		public IEnumerator GetEnumerator() { return instances.GetEnumerator(); }
	}

	public static class Manager
	{
		public static DeviceList GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
		{
			// Only game controllers are listed. The keyboard and mouse classes give an empty list
			// here, whereas DirectInput lists the system keyboard and mouse.
			lock (Device.Held)
				return new DeviceList(deviceClass == DeviceClass.GameControl
					? Device.Joysticks.Select(joystick => new DeviceInstance { InstanceGuid = joystick.Guid })
					: Enumerable.Empty<DeviceInstance>());
		}
	}

	/// <summary>
	/// A game controller attached through Device.Attach: axis positions from 0 to 1, and buttons.
	/// </summary>
	public class Joystick
	{
		public readonly Guid Guid = Guid.NewGuid();
		public readonly float[] Axes = new float[6];
		public readonly bool[] Buttons;
		public Joystick(int numberButtons) { Buttons = new bool[numberButtons]; }
	}

	public class KeyboardState
	{
		private readonly bool[] keys;
		internal KeyboardState(bool[] keys) { this.keys = keys; }
		public bool this[Key key] { get { return keys[(int)key]; } }
	}

	public class MouseState
	{
		private readonly byte[] buttons;
		public readonly int X, Y, Z;
		internal MouseState(int x, int y, int z, byte[] buttons) { X = x; Y = y; Z = z; this.buttons = buttons; }
		public byte[] GetMouseButtons() { return buttons; }
	}

	public class JoystickState
	{
		private readonly byte[] buttons;
		public readonly int X, Y, Z, Rx, Ry, Rz;

		internal JoystickState(int[] axes, byte[] buttons)
		{
			X = axes[0]; Y = axes[1]; Z = axes[2]; Rx = axes[3]; Ry = axes[4]; Rz = axes[5];
			this.buttons = buttons;
		}

		public byte[] GetButtons() { return buttons; }
	}

	public class DeviceProperties
	{
		internal readonly Dictionary<int, InputRange> Ranges = new Dictionary<int, InputRange>();
		public bool AxisModeAbsolute;
		/// <summary>
		/// The range is stored under obj whatever how says, and only axis ids are looked up. A
		/// range set for the whole device is therefore not applied to the axes, as DirectInput
		/// would apply it.
		/// </summary>
		public void SetRange(ParameterHow how, int obj, InputRange range) { Ranges[obj] = range; }
	}

	public class Device : IDisposable
	{
		/// <summary>
		/// What is held now: keys by DirectInput code, then the mouse buttons. A press stays seen
		/// until it has been read once, so a click between two reads is not lost.
		/// </summary>
		internal static readonly bool[] Held = new bool[256 + 8];
		private static readonly bool[] pressed = new bool[256 + 8];
		private static int mouseX, mouseY, mouseZ;
		internal static readonly List<Joystick> Joysticks = new List<Joystick>();

		private readonly Guid guid;
		private readonly Joystick joystick;
		private Point lastCursor;
		public readonly DeviceProperties Properties = new DeviceProperties();
		public bool Acquired;

		public Device(Guid deviceGuid)
		{
			guid = deviceGuid;
			lock (Held)
				joystick = Joysticks.FirstOrDefault(j => j.Guid == deviceGuid);
			if (joystick == null && guid != SystemGuid.Keyboard && guid != SystemGuid.Mouse)
				throw new DirectXException("No such device is attached.");
		}

		public static void Press(Key key) { Set((int)key, true); }
		public static void Release(Key key) { Set((int)key, false); }
		public static void PressMouse(int button) { Set(256 + button, true); }
		public static void ReleaseMouse(int button) { Set(256 + button, false); }

		public static void MoveMouse(int x, int y, int z)
		{
			lock (Held) { mouseX += x; mouseY += y; mouseZ += z; }
		}

		public static Joystick Attach(int numberButtons)
		{
			Joystick joystick = new Joystick(numberButtons);
			lock (Held) Joysticks.Add(joystick);
			return joystick;
		}

		/// <summary>
		/// Releases every key and button and detaches every game controller.
		/// </summary>
		public static void ReleaseAll()
		{
			lock (Held)
			{
				Array.Clear(Held, 0, Held.Length);
				Array.Clear(pressed, 0, pressed.Length);
				mouseX = mouseY = mouseZ = 0;
				Joysticks.Clear();
			}
		}

		private static void Set(int index, bool down)
		{
			lock (Held)
			{
				Held[index] = down;
				pressed[index] |= down;
			}
		}

		private static bool Read(int index)
		{
			// DirectInput's immediate state shows only what is held at the moment of reading. Here
			// a press that was released before the read still reads as down once.
			bool down = Held[index] || pressed[index];
			pressed[index] = false;
			return down;
		}

		public IEnumerable<DeviceObjectInstance> Objects
		{
			get
			{
				for (int i = 0; i < joystick.Axes.Length; i++)
					yield return new DeviceObjectInstance { ObjectId = i << 8 | 2 };
				for (int i = 0; i < joystick.Buttons.Length; i++)
					yield return new DeviceObjectInstance { ObjectId = i << 8 | 4 };
			}
		}

		/// <summary>
		/// The keyboard and mouse follow the window's own key and mouse events.
		/// </summary>
		public void SetCooperativeLevel(Control control, CooperativeLevelFlags flags)
		{
			if (guid == SystemGuid.Keyboard)
			{
				control.KeyDown += (sender, e) => SetKey(e.KeyCode, true);
				control.KeyUp += (sender, e) => SetKey(e.KeyCode, false);
			}
			else if (guid == SystemGuid.Mouse)
			{
				control.MouseDown += (sender, e) => SetMouse(e.Button, true);
				control.MouseUp += (sender, e) => SetMouse(e.Button, false);
				control.MouseWheel += (sender, e) => MoveMouse(0, 0, e.Delta);
				control.MouseMove += (sender, e) =>
				{
					MoveMouse(e.X - lastCursor.X, e.Y - lastCursor.Y, 0);
					lastCursor = e.Location;
				};
			}
		}

		private static void SetKey(Keys code, bool down)
		{
			Key key;
			switch (code)
			{
				// WinForms reports either Shift key as ShiftKey, so the right Shift reads as
				// LeftShift here, unlike DirectInput, which tells them apart. The same holds for
				// Control and Alt.
				case Keys.ShiftKey: case Keys.LShiftKey: key = Key.LeftShift; break;
				case Keys.RShiftKey: key = Key.RightShift; break;
				case Keys.ControlKey: case Keys.LControlKey: key = Key.LeftControl; break;
				case Keys.RControlKey: key = Key.RightControl; break;
				case Keys.Menu: case Keys.LMenu: key = Key.LeftMenu; break;
				case Keys.RMenu: key = Key.RightMenu; break;
				case Keys.LWin: key = Key.LeftWindows; break;
				case Keys.RWin: key = Key.RightWindows; break;
				default:
					// Other keys are matched by name, so a key whose WinForms name differs from
					// its Key name, such as OemMinus, is dropped.
					if (!Enum.TryParse(code.ToString(), out key))
						return;
					break;
			}
			Set((int)key, down);
		}

		private static void SetMouse(MouseButtons button, bool down)
		{
			int index = Array.IndexOf(new[] { MouseButtons.Left, MouseButtons.Right, MouseButtons.Middle, MouseButtons.XButton1, MouseButtons.XButton2 }, button);
			if (index >= 0)
				Set(256 + index, down);
		}

		/// <summary>
		/// Acquiring only sets a flag, and the state getters never check it. DirectInput refuses to
		/// read a device that is not acquired.
		/// </summary>
		public void Acquire() { Acquired = true; }

		public KeyboardState GetCurrentKeyboardState()
		{
			lock (Held)
				return new KeyboardState(Enumerable.Range(0, 256).Select(Read).ToArray());
		}

		/// <summary>
		/// Movement since the last read, and the buttons held.
		/// </summary>
		public MouseState CurrentMouseState
		{
			get
			{
				lock (Held)
				{
					MouseState state = new MouseState(mouseX, mouseY, mouseZ, Enumerable.Range(256, 8).Select(i => Read(i) ? (byte)0x80 : (byte)0).ToArray());
					mouseX = mouseY = mouseZ = 0;
					return state;
				}
			}
		}

		/// <summary>
		/// Axis positions scaled into the ranges set for them.
		/// </summary>
		public JoystickState CurrentJoystickState
		{
			get
			{
				lock (Held)
				{
					int[] axes = new int[joystick.Axes.Length];
					for (int i = 0; i < axes.Length; i++)
					{
						InputRange range;
						if (!Properties.Ranges.TryGetValue(i << 8 | 2, out range))
							range = new InputRange(0, 65535);
						axes[i] = (int)Math.Round(range.Min + (range.Max - range.Min) * joystick.Axes[i]);
					}
					return new JoystickState(axes, joystick.Buttons.Select(b => b ? (byte)0x80 : (byte)0).ToArray());
				}
			}
		}

		public void Dispose() { Acquired = false; }
	}
}
