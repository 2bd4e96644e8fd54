/*
 * Tracks how long each keyboard key, mouse value and joystick value has been non-zero, counted in
 * steps of a shared timer. Every EasyInputState adds itself to a static list when constructed and
 * leaves it only on Dispose, and IncreaseTimeAll steps all listed states at once. EasyInput opens
 * the DirectInput joystick, keyboard and mouse devices for a window and builds one state per
 * value. GetAllStates copies the current device readings into each state's Value. IncreaseTime
 * then turns Value into InputTime, which the Once, Const, Accel and Always tests read.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;
using System.Drawing;

namespace EasyMDX {
    public partial class EasyInputState : IDisposable {
        /// <summary>
        /// Registry of every live state, shared by all instances. A state that is never disposed
        /// stays here and keeps being stepped.
        /// </summary>
        private static List<EasyInputState> list;

        /// <summary>
        /// 入力待機時間を取得/設定します。
        /// </summary>
        public static int Interval { get; set; }
        
        static EasyInputState() {
            // The default repeat interval is 10 steps. Const takes InputTime modulo this value, so
            // it must not be set to 0.
            Interval = 10;
            list = new List<EasyInputState>();                
        }

        /// <summary>
        /// 全て入力時間を1増やします。
        /// </summary>
        internal static void IncreaseTimeAll() {
            foreach(EasyInputState state in list) {
                state.IncreaseTime();
            }
        }
    }

    public partial class EasyInputState : IDisposable {
        /// <summary>
        /// インプット入力時間を取得します。
        /// </summary>
        public int InputTime { get; private set; }
        
        /// <summary>
        /// インプット入力値を取得/設定します。
        /// （取得は入力値（押下状態）を0と1で取得し、
        /// 　設定は非0(0以外)で押下、0で非押下と扱われます）
        /// </summary>
        public int Value { get; set; }
        
        /// <summary>
        /// ＯＮＣＥ判定（入力時間が0）かどうかを取得します。
        /// </summary>
        public bool Once { get { return InputTime == 0; } }

        /// <summary>
        /// ＣＯＮＳＴ判定（入力時間が待機時間の倍数）かどうかを取得します。
        /// </summary>
        public bool Const { get { return InputTime % EasyInputState.Interval == 0; } }
        
        /// <summary>
        /// accel判定（入力時間が0または入力時間が待機時間以上）
        /// かどうかを取得します。
        /// </summary>
        public bool Accel { get { return Once || !(InputTime < EasyInputState.Interval); } }
        
        /// <summary>
        /// always判定（入力時間が0以上）かどうかを取得します。
        /// </summary>
        public bool Always { get { return InputTime >= 0; } }
    }

    public partial class EasyInputState : IDisposable {
        /// <summary>
        /// インプット入力値を設定します。
        /// </summary>
        /// <param name="b">インプット入力値</param>
        public void SetValue(bool b) {
            // Stores 1 or 0. GetAllStates uses this for buttons and keys, while axes get raw
            // values through Value.
            Value = b ? 1 : 0;
        }

        /// <summary>
        /// 入力時間を1増やします。
        /// </summary>
        public void IncreaseTime() {
            // Any non-zero Value counts as pressed, negative axis readings included. With Interval
            // 10, a press held over consecutive steps gives InputTime 0, 1, 2 and so on. Once
            // holds at 0, Const at 0, 10 and 20, Accel at 0 and from 10 on, and Always throughout.
            // A zero Value resets the count to -1, where all four tests are false.
            if(Value == 0) {
                InputTime = -1;
            } else {
                InputTime++;
            }
        }
        
        /// <summary>
        /// オブジェクトを破棄します。
        /// </summary>
        public void Dispose() {
            // Only unregisters the state, so IncreaseTimeAll stops stepping it; Value and
            // InputTime keep their last values.
            list.Remove(this);
        }
    }

    public partial class EasyInputState : IDisposable {
        /// <summary>
        /// EasyInputStateのコンストラクタ
        /// </summary>
        public EasyInputState() {
            // New states start released. Registering here means every state created by
            // EasyJoyState, EasyKeysState or EasyInput is stepped by IncreaseTimeAll.
            InputTime = -1;
            Value = 0;
            list.Add(this);
        }
    }
}

namespace EasyMDX {
    /// <summary>
    /// Joystick、GamePadの状態を取得するクラス
    /// </summary>
    public partial class EasyJoyState {
        /// <summary>
        /// ジョイスティックX位置を取得します。
        /// </summary>
        public EasyInputState X { get; private set; }

        /// <summary>
        /// ジョイスティックY位置を取得します。
        /// </summary>
        public EasyInputState Y { get; private set; }

        /// <summary>
        /// ジョイスティックZ位置を取得します。
        /// </summary>
        public EasyInputState Z { get; private set; }

        /// <summary>
        /// ジョイスティックX軸の回転を取得します。
        /// </summary>
        public EasyInputState Rx { get; private set; }

        /// <summary>
        /// ジョイスティックY軸の回転を取得します。
        /// </summary>
        public EasyInputState Ry { get; private set; }

        /// <summary>
        /// ジョイスティックZ軸の回転を取得します。
        /// </summary>
        public EasyInputState Rz { get; private set; }

        /// <summary>
        /// ジョイスティックボタンの押下状態を取得します。。
        /// </summary>
        public EasyInputState[] Buttons { get; private set; }
    }
    
    public partial class EasyJoyState {        
        /// <summary>
        /// 入力値をセットします。
        /// </summary>
        /// <param name="state"></param>
        internal void SetStates(JoystickState state) {
            // Axis readings are stored raw, so an axis counts as held whenever it reads non-zero,
            // and a reading of exactly 0 counts as released.
            X.Value = state.X;
            Y.Value = state.Y;
            Z.Value = state.Z;
            Rx.Value = state.Rx;
            Ry.Value = state.Ry;
            Rz.Value = state.Rz;

            // Loops over the button count fixed at construction, not the length of the array just
            // read.
            byte[] byteButtons = state.GetButtons();
            for(int i = 0; i < Buttons.Length; i++) {
                Buttons[i].SetValue(byteButtons[i] > 0);
            }
        }
    }

    /// <summary>
    /// EasyJoyStateのコンストラクタ
    /// </summary>
    public partial class EasyJoyState {        
        /// <summary>
        /// Each axis and button gets its own registered state; numButtons comes from the device's
        /// button array length.
        /// </summary>
        internal EasyJoyState(int numButtons) {
            X = new EasyInputState();
            Y = new EasyInputState();
            Z = new EasyInputState();
            Rx = new EasyInputState();
            Ry = new EasyInputState();
            Rz = new EasyInputState();
            Buttons = new EasyInputState[numButtons];            
            for(int i = 0; i < Buttons.Length; i++) {
                Buttons[i] = new EasyInputState();
            }
        }
    }
}

namespace EasyMDX {
    /// <summary>
    /// キーボードの状態を取得するクラス
    /// </summary>
    public partial class EasyKeysState {
        /// <summary>
        /// Indexed directly either by DirectInput key value or by EasyKey cast to int, so both
        /// share one index space.
        /// </summary>
        private EasyInputState[] keys;
        
        /// <summary>
        /// 指定のインデックス(DIK)のキーのインプット状態を取得します。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public EasyInputState this[int index] { get { return keys[index]; } }
       
        /// <summary>
        /// 指定の仮想キーコードのキーのインプット状態を取得します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public EasyInputState this[EasyKey key] { get { return keys[(int)key]; } }
    }
    
    /// <summary>
    /// EasyKeysStateのコンストラクタ
    /// </summary>
    public partial class EasyKeysState {            
        public EasyKeysState(int numKeys) {
            keys = new EasyInputState[numKeys];
            for(int i = 0; i < keys.Length; i++) {
                keys[i] = new EasyInputState();
            }
        }
    }
}

namespace EasyMDX {
    /// <summary>
    /// キーボード、ジョイスティック入力を管理するクラス
    /// </summary>
    public partial class EasyInput : IDisposable {
        /// <summary>
        /// Devices acquired in the constructor; joyDevices[i] feeds Joys[i], and the two arrays are
        /// built together.
        /// </summary>
        private Device keyDevice, mouseDevice;
        private Device[] joyDevices;        
    }
    
    public partial class EasyInput : IDisposable {
        /// <summary>
        /// ウィンドウオブジェクトを取得します。
        /// </summary>
        public EasyWindow Window { get; private set; }
        
        /// <summary>
        /// カーソルのXの状態を取得します。
        /// </summary>
        public EasyInputState CursorX { get; private set; }

        /// <summary>
        /// カーソルのYの状態を取得します。
        /// </summary>
        public EasyInputState CursorY { get; private set; }

        /// <summary>
        ///マウスのXの状態を取得します。
        /// </summary>
        public EasyInputState MouseX { get; private set; }

        /// <summary>
        /// マウスのYの状態を取得します。
        /// </summary>
        public EasyInputState MouseY { get; private set; }
        
        /// <summary>
        /// マウスのZの状態を取得します。
        /// </summary>
        public EasyInputState MouseZ { get; private set; }

        /// <summary>
        /// マウスのボタンの状態を取得します。
        /// </summary>
        public EasyInputState[] MouseButtons { get; private set; }
        
        /// <summary>
        /// ジョイスティックの状態を取得します。
        /// </summary>
        public EasyJoyState[] Joys { get; private set; }

        /// <summary>
        /// キーボードの状態を取得します。
        /// </summary>
        public EasyKeysState Keys { get; private set; }

        /// <summary>
        /// 最小レンジを取得します。
        /// </summary>
        public int MinimumRange { get; private set; }

        /// <summary>
        /// 最大レンジを取得します。
        /// </summary>
        public int MaximumRange { get; private set; }    
    }

    public partial class EasyInput : IDisposable {
        /// <summary>
        /// 現在の入力値を取得します。
        /// </summary>
        public void GetAllStates() {
            for(int i = 0; i < Joys.Length; i++) {
                Joys[i].SetStates(joyDevices[i].CurrentJoystickState);
            }

            KeyboardState keyState = keyDevice.GetCurrentKeyboardState();
            // Each DirectInput Key value is used as an index, so the state array must be longer
            // than the largest Key value.
            foreach(Key key in Enum.GetValues(typeof(Key))) {
                Keys[(int)key].SetValue(keyState[key]);
            }            
            // Combined keys are written after the loop because they read its results. The value is
            // the sum of both sides, so 0, 1 or 2; holding both Shift keys gives 2, which still
            // counts as pressed.
            Keys[EasyKey.Windows].Value = Keys[EasyKey.LeftWindows].Value + Keys[EasyKey.RightWindows].Value;
            Keys[EasyKey.Shift].Value = Keys[EasyKey.LeftShift].Value + Keys[EasyKey.RightShift].Value;
            Keys[EasyKey.Control].Value = Keys[EasyKey.LeftControl].Value + Keys[EasyKey.RightControl].Value;
            Keys[EasyKey.Alt].Value = Keys[EasyKey.LeftMenu].Value + Keys[EasyKey.RightMenu].Value;

            MouseState mouseState = mouseDevice.CurrentMouseState;
            MouseX.Value = mouseState.X;
            MouseY.Value = mouseState.Y;
            MouseZ.Value = mouseState.Z;
            // Cursor.Position is in screen coordinates. Converting to the form's client area makes
            // (0, 0) its top-left corner, and the values go negative or past the size when the
            // cursor is outside.
            Point cursorPoint = Cursor.Position;
            cursorPoint = Window.Form.PointToClient(cursorPoint);
            CursorX.Value = cursorPoint.X;
            CursorY.Value = cursorPoint.Y;
            // As with joystick buttons, a non-zero byte means pressed, and the count is the one
            // fixed in the constructor.
            byte[] byteMouseButtons = mouseState.GetMouseButtons();
            for(int i = 0; i < MouseButtons.Length; i++) {
                MouseButtons[i].SetValue(byteMouseButtons[i] > 0);
            }
        }
    }

    public partial class EasyInput : IDisposable {
        /// <summary>
        /// 全デバイスを破棄します。
        /// </summary>
        public void Dispose() {            
            // Releases the DirectInput devices only; the EasyInputState objects stay in the static
            // list.
            foreach(Device device in joyDevices) {
                device.Dispose();
            }            
            keyDevice.Dispose();
            mouseDevice.Dispose();
        }
    }

    public partial class EasyInput : IDisposable {
        /// <summary>
        /// EasyInputのコンストラクタ
        /// </summary>
        /// <param name="window"></param>
        /// <param name="minimumRange"></param>
        /// <param name="maximumRange"></param>
        public EasyInput(EasyWindow window, int minimumRange, int maximumRange) {
            int n = 0;
            // Only game controllers attached at this moment are opened; ones plugged in later are
            // not seen by this instance.
            DeviceList deviceList = Manager.GetDevices(DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly);
            // NonExclusive | Background lets each device be read while the window is not in the
            // foreground and alongside other programs.
            CooperativeLevelFlags coopFlags = CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Background;

            Window = window;
            Joys = new EasyJoyState[(joyDevices = new Device[deviceList.Count]).Length];  
            foreach(DeviceInstance instance in deviceList) {
                joyDevices[n] = new Device(instance.InstanceGuid);                 
                foreach(DeviceObjectInstance dInst in joyDevices[n].Objects) {
                    // The range is set only on objects whose ObjectId has one of its two lowest
                    // bits set. MinimumRange and MaximumRange are also assigned only here, so they
                    // stay 0 when no controller has a matching object.
                    if((dInst.ObjectId & 3) != 0) {
                        joyDevices[n].Properties.SetRange(ParameterHow.ById, dInst.ObjectId, new InputRange(MinimumRange = minimumRange, MaximumRange = maximumRange));
                    }
                }
                
                // Absolute mode makes axes report positions within the range rather than changes.
                joyDevices[n].Properties.AxisModeAbsolute = true;  
                joyDevices[n].SetCooperativeLevel(window.Form, coopFlags);
              
                // Acquire comes before reading CurrentJoystickState, which the next line uses to
                // count buttons.
                joyDevices[n].Acquire();

                Joys[n] = new EasyJoyState(joyDevices[n].CurrentJoystickState.GetButtons().Length);
                n++;
            }

            keyDevice = new Device(SystemGuid.Keyboard);
            keyDevice.SetCooperativeLevel(window.Form, coopFlags);
            keyDevice.Acquire();
            // 243 states; every DirectInput Key value and every EasyKey used as an index must be
            // below this.
            Keys = new EasyKeysState(243);

            mouseDevice = new Device(SystemGuid.Mouse);
            mouseDevice.SetCooperativeLevel(window.Form, coopFlags);
            mouseDevice.Acquire();

            CursorX = new EasyInputState();
            CursorY = new EasyInputState();
            MouseX = new EasyInputState();
            MouseY = new EasyInputState();
            MouseZ = new EasyInputState();
            // The button count comes from the size of the mouse's current button array.
            MouseButtons = new EasyInputState[mouseDevice.CurrentMouseState.GetMouseButtons().Length];
            for(int i = 0; i < MouseButtons.Length; i++) {
                MouseButtons[i] = new EasyInputState();
            }
        }      
    }
}
