namespace EasyMDX
{
	/// <summary>
	/// フォントの太さ。EasyFont は名前で Direct3D の FontWeight に変換します。
	/// </summary>
	public enum EasyFontWeight
	{
		DontCare = 0,
		Thin = 100,
		ExtraLight = 200,
		Light = 300,
		Normal = 400,
		Medium = 500,
		SemiBold = 600,
		Bold = 700,
		ExtraBold = 800,
		Heavy = 900,
	}
}
