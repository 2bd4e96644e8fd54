/*
 * Opens one file at a time through either a BinaryReader or a BinaryWriter and inherits the typed
 * Read, Write and ReadWrite methods that use those two fields. Each Open call first closes
 * whatever was already open, then records the file name and Mode, and returns true to signal
 * failure. Close and Dispose flush and release the stream and clear CanUse.
 */
using System;
using System.IO;

namespace EasyMDX
{
	public class EasyFile : EasyFileLiterater, IDisposable
	{
		public static void MakeDirs( string path )
		{
			Directory.CreateDirectory( path );
		}

		//
		// 取り扱い処理
		//
		// 開いたモードからFileAccessを求める
		internal FileAccess ToFileAccess( EasyFileMode mode )
		{
			switch( mode )
			{
				case EasyFileMode.Read:
					return FileAccess.Read;
				case EasyFileMode.Write:
					return FileAccess.Write;
			}
			return FileAccess.ReadWrite;
		}
		// 開かれたファイルのファイル名
		public string FileName { get; private set; }
		// 読み/書きが可能かどうか
		public bool CanUse { get; private set; }
		public bool OpenAsWrite( string fileName )
		{
			this.Dispose();
			// FileMode.Create either truncates an existing file or creates a new one. The result
			// is true when the stream cannot write and false on success.
			this.writer = new BinaryWriter( new FileStream( this.FileName = fileName, FileMode.Create, this.ToFileAccess( this.Mode = EasyFileMode.Write ) ) );
			return !( this.CanUse = this.writer.BaseStream.CanWrite );
		}
		public bool OpenAsWrite()
		{
			return this.OpenAsWrite( this.FileName );
		}
		public bool OpenAsRead( string fileName )
		{
			// Closing first releases any earlier reader or writer before the fields are replaced.
			this.Dispose();
			try
			{
				this.reader = new BinaryReader( new FileStream( this.FileName = fileName, FileMode.Open, this.ToFileAccess( this.Mode = EasyFileMode.Read ) ) );
			}
			catch( System.Exception )
			{
				// A missing or unopenable file returns true, and CanUse stays false because
				// Dispose above cleared it.
				return true;
			}
			return !( this.CanUse = this.reader.BaseStream.CanRead );
		}
		public bool OpenAsRead()
		{
			return this.OpenAsRead( this.FileName );
		}
		public bool Open( EasyFileMode mode, string fileName )
		{
			switch( mode )
			{
				case EasyFileMode.Read:
					return this.OpenAsRead( fileName );
				case EasyFileMode.Write:
					return this.OpenAsWrite( fileName );
			}
			// Any other mode opens nothing and reports failure.
			return true;
		}
		public bool Open( EasyFileMode mode )
		{
			return this.Open( mode, this.FileName );
		}
		public void Close()
		{
			if( this.writer != null )
			{
				this.writer.Flush();
				this.writer.Close();
				this.writer = null;
			}
			if( this.reader != null )
			{
				this.reader.Close();
				this.reader = null;
			}
			this.CanUse = false;
		}


		//
		// 動作
		//
		public void Dispose()
		{
			this.Close();
		}
		public EasyFile( EasyFileMode mode, string fileName )
		{
			this.Open( mode, fileName );
		}
		public EasyFile( string fileName )
		{
			// Only stores the name, so that the parameterless Open overloads can use it later.
			this.FileName = fileName;
		}
		public EasyFile()
		{
		}
	}
}
