namespace EasyMDX
{
	/// <summary>
	/// EasyKeysState のキー。左右のキーは DirectInput のキーコード、Windows, Shift, Control, Alt は
	/// 左右どちらかが押されていれば押下となる合成キーで、DirectInput のキーコードより上の空きに置きます。
	/// </summary>
	public enum EasyKey
	{
		LeftControl = 0x1D,
		LeftShift = 0x2A,
		RightShift = 0x36,
		LeftMenu = 0x38,
		RightControl = 0x9D,
		RightMenu = 0xB8,
		LeftWindows = 0xDB,
		RightWindows = 0xDC,
		Windows = 0xEE,
		Shift = 0xEF,
		Control = 0xF0,
		Alt = 0xF1,
	}
}
