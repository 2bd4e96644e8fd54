using System.Windows.Forms;
using System.Security.Permissions;
using Microsoft.VisualBasic;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;

namespace EasyMDX
{
	/// <summary>
	/// 音声再生の状態を保持するクラスです。
	/// </summary>
	public enum EasyAudioState
	{
		/// <summary>
		/// 不明
		/// </summary>
		Unknown,

		/// <summary>
		/// 停止中
		/// </summary>
		Stopping,

		/// <summary>
		/// ポーズ中
		/// </summary>
		Pausing,

		/// <summary>
		/// 再生中
		/// </summary>
		Playing,

		/// <summary>
		/// ループ再生中
		/// </summary>
		Looping,
	}
}
