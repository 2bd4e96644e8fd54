using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace EasyMDX
{
	/// <summary>
	/// ファイルのモード（入力、出力）を表します。
	/// </summary>
	public enum EasyFileMode
	{
		/// <summary>
		/// 不明
		/// </summary>
		Unknown,

		/// <summary>
		/// 入力
		/// </summary>
		Read,

		/// <summary>
		/// 出力
		/// </summary>
		Write
	}

	/// <summary>
	/// ファイルに保存する変数の種類を表します。
	/// </summary>
	public enum EasyFileDataType
	{
		/// <summary>
		/// 不明
		/// </summary>
		Unknown,

		/// <summary>
		/// 入力
		/// </summary>
		Readable,

		/// <summary>
		/// 出力
		/// </summary>
		Writable,

		/// <summary>
		/// 入力と出力
		/// </summary>
		ReadableWritable,

		/// <summary>
		/// 文字列
		/// </summary>
		String,

		/// <summary>
		/// ブール値
		/// </summary>
		Bool,

		/// <summary>
		/// バイト
		/// </summary>
		Byte,

		/// <summary>
		/// 記号
		/// </summary>
		Char,
		
		/// <summary>
		/// 数値
		/// </summary>
		Decimal,

		/// <summary>
		/// 数値
		/// </summary>
		Double,

		/// <summary>
		/// 数値
		/// </summary>
		Float,

		/// <summary>
		/// 数値
		/// </summary>
		Int,

		/// <summary>
		/// 数値
		/// </summary>
		Long,

		/// <summary>
		/// 数値
		/// </summary>
		SByte,

		/// <summary>
		/// 数値
		/// </summary>
		Short,

		/// <summary>
		/// 数値
		/// </summary>
		UInt,

		/// <summary>
		/// 数値
		/// </summary>
		ULong,

		/// <summary>
		/// 数値
		/// </summary>
		UShort,

		/// <summary>
		/// 列挙型
		/// </summary>
		Enum
	}

	/// <summary>
	/// 読み込み可能なデータを表します。
	/// </summary>
	public interface IEasyReadable
	{
		/// <summary>
		/// The implementer reads its data through the given EasyFileLiterater and returns a long
		/// result to the caller.
		/// </summary>
		long Read(EasyFileLiterater fl);
	}

	/// <summary>
	/// 書き込み可能なデータを表します。
	/// </summary>
	public interface IEasyWritable
	{
		/// <summary>
		/// The implementer writes its data through the given EasyFileLiterater and returns a long
		/// result to the caller.
		/// </summary>
		long Write(EasyFileLiterater fl);
	}

	/// <summary>
	/// 読み込みと書き込みが可能なデータを表します。
	/// </summary>
	public interface IEasyReadableWritable : IEasyReadable, IEasyWritable
	{
		/// <summary>
		/// ReadWrite is a third member beside the inherited Read and Write. Each implementer
		/// supplies all three, and nothing here ties one to the others.
		/// </summary>
		long ReadWrite(EasyFileLiterater fl);
	}
}
