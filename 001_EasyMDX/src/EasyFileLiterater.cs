/*
 * Implements a length-prefixed binary format over the protected reader and writer fields, which a
 * derived class opens, setting Mode as it does. Primitive values pass straight through
 * BinaryWriter and BinaryReader. Strings are stored as a byte count followed by UTF-16 bytes,
 * enums as their names, and collections and arrays as counts followed by each element. GetDataType
 * classifies a type or a value so that the object-typed Write and Read can pick the matching
 * overload, and the IEasyReadable and IEasyWritable interfaces let a type serialise itself by
 * calling back into this class. The ReadWrite family branches on Mode, so one routine can both
 * save and load the same layout, and most methods return a size total summed from Marshal.SizeOf
 * and string byte lengths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace EasyMDX
{
	/// <summary>
	/// Does no file opening itself: writer or reader must be set by a derived class before any
	/// Write or Read, and Mode decides the direction of every ReadWrite call.
	/// </summary>
	public abstract class EasyFileLiterater
	{
		//
		// 共通取り扱い
		//
		public EasyFileMode Mode { get; protected set; } // EasyFileModeの値
		protected BinaryWriter writer = null; // 書き込み
		protected BinaryReader reader = null; // 読み込み
		//
		// 取り扱い処理
		//
		// どの型を扱ったのか調べる
		public static EasyFileDataType GetDataType<T>()
		{
			Type type = typeof(T);
			string strType = type.FullName;
			// The tests run in a fixed order: enum first, then the self-serialising interfaces
			// with IEasyReadableWritable ahead of the narrower two, then built-in types by full
			// name. The first match wins. For example, GetDataType<int>() reaches the System.Int32
			// test and returns Int, while List<int> falls through to Unknown.
			if( type.IsEnum ) return EasyFileDataType.Enum;
			// Each interface test compares names as strings and also accepts T when it is the
			// interface type itself.
			if( strType == "EasyMDX.IEasyReadableWritable" || type.GetInterface( "EasyMDX.IEasyReadableWritable" ) != null ) return EasyFileDataType.ReadableWritable;
			if( strType == "EasyMDX.IEasyReadable" || type.GetInterface( "EasyMDX.IEasyReadable" ) != null ) return EasyFileDataType.Readable;
			if( strType == "EasyMDX.IEasyWritable" || type.GetInterface( "EasyMDX.IEasyWritable" ) != null ) return EasyFileDataType.Writable;
			if( strType == "System.String" ) return EasyFileDataType.String;
			if( strType == "System.Boolean" ) return EasyFileDataType.Bool;
			if( strType == "System.Byte"  ) return EasyFileDataType.Byte;
			if( strType == "System.Char"  ) return EasyFileDataType.Char;
			if( strType == "System.Decimal" ) return EasyFileDataType.Decimal;
			if( strType == "System.Double" ) return EasyFileDataType.Double;
			if( strType == "System.Single" ) return EasyFileDataType.Float;
			if( strType == "System.Int32" ) return EasyFileDataType.Int;
			if( strType == "System.Int64" ) return EasyFileDataType.Long;
			if( strType == "System.SByte" ) return EasyFileDataType.SByte;
			if( strType == "System.Int16" ) return EasyFileDataType.Short;
			if( strType == "System.UInt32" ) return EasyFileDataType.UInt;
			if( strType == "System.UInt64" ) return EasyFileDataType.ULong;
			if( strType == "System.UInt16" ) return EasyFileDataType.UShort;
			return EasyFileDataType.Unknown;
		}
		public static EasyFileDataType GetDataType( object data )
		{
			// Uses the same order as the generic version but on the runtime type, so a boxed int
			// passed as object gives Int. data must not be null, because GetType is called on it
			// first.
			if( data.GetType().IsEnum ) return EasyFileDataType.Enum;
			if( data is IEasyReadableWritable ) return EasyFileDataType.ReadableWritable;
			if( data is IEasyReadable ) return EasyFileDataType.Readable;
			if( data is IEasyWritable ) return EasyFileDataType.Writable;
			if( data is string ) return EasyFileDataType.String;
			if( data is bool ) return EasyFileDataType.Bool;
			if( data is byte ) return EasyFileDataType.Byte;
			if( data is char ) return EasyFileDataType.Char;
			if( data is decimal ) return EasyFileDataType.Decimal;
			if( data is double ) return EasyFileDataType.Double;
			if( data is float ) return EasyFileDataType.Float;
			if( data is int ) return EasyFileDataType.Int;
			if( data is long ) return EasyFileDataType.Long;
			if( data is sbyte ) return EasyFileDataType.SByte;
			if( data is short ) return EasyFileDataType.Short;
			if( data is uint ) return EasyFileDataType.UInt;
			if( data is ulong ) return EasyFileDataType.ULong;
			if( data is ushort ) return EasyFileDataType.UShort;
			return EasyFileDataType.Unknown;
		}
		/// <summary>
		/// Layout is an int count followed by each element. A Stack is written bottom first (the
		/// copy made here enumerates in reverse), so Read pushes it back into the same order.
		/// </summary>
		public long Write<T>( Stack<T> data )
		{
			long count = 0;
			count += this.Write( data.Count );
			foreach( T ele in new Stack<T>( data ) )
			{
				count += this.Write( ele );
			}
			return count;
		}
		public long Write<T>( Queue<T> data )
		{
			long count = 0;
			// The int count comes first so that the reader can size the collection, and the
			// elements follow in dequeue order. A Queue<int> of 3 items totals 4 + 3 * 4 = 16.
			count += this.Write( data.Count );
			foreach( T ele in data )
			{
				// T has no constraint, so this binds to Write(object) and each element is
				// classified by its own runtime type.
				count += this.Write( ele );
			}
			return count;
		}
		public long Write<T>( List<T> data )
		{
			long count = 0;
			// Same layout as the queue overload, with elements in index order.
			count += this.Write( data.Count );
			foreach( T ele in data )
			{
				count += this.Write( ele );
			}
			return count;
		}
		public long Write<T>( Array data )
		{
			long count = 0;
			int i;
			// The element kind comes once from T rather than from each element, so T must match
			// the array's element type.
			EasyFileDataType type = EasyFileLiterater.GetDataType<T>();
			EasyFileLiterater.ArrayParameters param = new EasyFileLiterater.ArrayParameters( data.Rank );
			// The header is the rank followed by each dimension's length, all ints; the array
			// readers rebuild the shape from these values.
			count += this.Write( param.Rank );
			for( i = 0 ; i < param.Rank ; i++ )
			{
				count += this.Write( param.Ranks[ i ] = data.GetLength( i ) );
				param.Parameters[ i ] = 0;
			}
			// The loop ends only when the carry passes the last dimension and leaves i equal to
			// Rank. If a dimension is 0, the data.Length > 0 guard skips the element writes, and the
			// counter still wraps through every index before the loop stops.
			for( i = 0 ; i < param.Rank ; )
			{
				if( data.Length > 0 )
				{
					count += this.Write( type, data.GetValue( param.Parameters ) );
				}
				// An odometer step: index 0 advances first and carries into the next dimension
				// when it wraps, so the first index varies fastest. For an int[2,3] the order is
				// [0,0],[1,0],[0,1],[1,1],[0,2],[1,2]. After [1,2] both indices wrap, i reaches 2
				// and the loop ends, for a total of 4 + 8 + 24 = 36.
				for( i = 0 ; i < param.Rank ; i++ )
				{
					param.Parameters[ i ]++;
					if( param.Parameters[ i ] < param.Ranks[ i ] ) break;
					param.Parameters[ i ] = 0;
				}
			}
			return count;
		}
		/// <summary>
		/// Holds the rank, each dimension's length in Ranks and the current index tuple in
		/// Parameters. The array writer and both array readers share it, so they walk elements in
		/// the same order.
		/// </summary>
		private struct ArrayParameters
		{
			public int Rank;
			public int[] Ranks;
			public int[] Parameters;

			public ArrayParameters( int rank )
			{
				this.Rank = rank;
				this.Ranks = new int[ this.Rank ];
				this.Parameters = new int[ this.Rank ];
			}
		}
		/// <summary>
		/// Stores the member name as a string, not the numeric value, so reordering enum values
		/// keeps old files readable and renaming a member does not. A combined flags value is
		/// stored as its names joined by ", ", and a value with no name as its number.
		/// </summary>
		public long WriteEnum<T>( T data )
		{
			return this.Write( data.ToString() );
		}
		public long Write( IEasyWritable data )
		{
			// The object writes its own fields through this instance, and its return value becomes
			// the count.
			return data.Write( this );
		}
		public long Write( string data )
		{
			// The bytes are UTF-16 little-endian, prefixed by their int byte count. For "ab" that
			// is 4 followed by 4 bytes, and the method returns 8. An empty string writes only the
			// 0 count and returns 4.
			byte[] bytes = Encoding.Unicode.GetBytes( data );
			long count = this.Write( bytes.Length );
			this.writer.Write( bytes, 0, bytes.Length );
			return count + bytes.Length;
		}
		public long Write( bool data )
		{
			this.writer.Write( data );
			// The count is Marshal.SizeOf of the value rather than a length reported by the
			// writer, for example 4 for an int; every primitive overload below follows this
			// pattern.
			return Marshal.SizeOf( data );
		}
		public long Write( byte data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( char data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( decimal data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( double data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( float data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( int data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( long data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( sbyte data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( short data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( uint data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( ulong data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( ushort data )
		{
			this.writer.Write( data );
			return Marshal.SizeOf( data );
		}
		public long Write( EasyFileDataType type, object data )
		{
			// Enum, Readable and Unknown have no case and reach the exception, so enums must go
			// through WriteEnum. The exception message names the runtime type of data.
			switch( type )
			{
				case EasyFileDataType.Writable:
				case EasyFileDataType.ReadableWritable:
					return this.Write( (IEasyWritable)data );
				case EasyFileDataType.String:
					return this.Write( (string)data );
				case EasyFileDataType.Bool:
					return this.Write( (bool)data );
				case EasyFileDataType.Byte:
					return this.Write( (byte)data );
				case EasyFileDataType.Char:
					return this.Write( (char)data );
				case EasyFileDataType.Decimal:
					return this.Write( (decimal)data );
				case EasyFileDataType.Double:
					return this.Write( (double)data );
				case EasyFileDataType.Float:
					return this.Write( (float)data );
				case EasyFileDataType.Int:
					return this.Write( (int)data );
				case EasyFileDataType.Long:
					return this.Write( (long)data );
				case EasyFileDataType.SByte:
					return this.Write( (sbyte)data );
				case EasyFileDataType.Short:
					return this.Write( (short)data );
				case EasyFileDataType.UInt:
					return this.Write( (uint)data );
				case EasyFileDataType.ULong:
					return this.Write( (ulong)data );
				case EasyFileDataType.UShort:
					return this.Write( (ushort)data );
			}
			throw new ArgumentException( "EasyFileLiterater.Write() で処理出来ない型 " + data.GetType() + " が指定されました" );
		}
		public long Write( object data )
		{
			// Classification happens at runtime, so a boxed value is written with its own
			// primitive layout.
			return this.Write( EasyFileLiterater.GetDataType( data ), data );
		}

		/// <summary>
		/// Mirrors Read&lt;T&gt;(out Stack&lt;T&gt;) for self-reading types: each element is built
		/// with new T(), fills itself through Read(IEasyReadable) and is pushed in file order.
		/// </summary>
		public long ReadAble<T>( out Stack<T> data )
			where T : IEasyReadable, new ()
		{
			long count = 0;
			data = new Stack<T>( 0 );
			int length;
			count += this.Read( out length );
			data = new Stack<T>( length );
			{
				IEasyReadable ele;
				for( int i = 0 ; i < length ; i++ )
				{
					ele = new T();
					count += this.Read( ele );
					data.Push( (T)ele );
				}
			}
			return count;
		}
		/// <summary>
		/// Stack elements are pushed back in file order. Because Write stores them bottom first, a
		/// round trip gives the same stack.
		/// </summary>
		public long Read<T>( out Stack<T> data )
		{
			long count = 0;
			data = new Stack<T>( 0 );
			int length;
			EasyFileDataType type = EasyFileLiterater.GetDataType<T>();
			count += this.Read( out length );
			// length comes from the file, and Stack's capacity constructor throws on a negative
			// value.
			data = new Stack<T>( length );
			{
				object ele;
				for( int i = 0 ; i < length ; i++ )
				{
					// ele starts as default(T). For primitive and string kinds the Read switch
					// replaces it with a freshly boxed value, which the cast then unboxes.
					ele = default( T );
					count += this.Read( type, ref ele );
					data.Push( (T)ele );
				}
			}
			return count;
		}
		/// <summary>
		/// Elements are enqueued in file order, so a queue written by
		/// Write&lt;T&gt;(Queue&lt;T&gt;) comes back in the same dequeue order.
		/// </summary>
		public long ReadAble<T>( out Queue<T> data )
			where T : IEasyReadable, new ()
		{
			long count = 0;
			data = new Queue<T>( 0 );
			int length;
			count += this.Read( out length );
			data = new Queue<T>( length );
			{
				IEasyReadable ele;
				for( int i = 0 ; i < length ; i++ )
				{
					ele = new T();
					count += this.Read( ele );
					data.Enqueue( (T)ele );
				}
			}
			return count;
		}
		public long Read<T>( out Queue<T> data )
		{
			long count = 0;
			data = new Queue<T>( 0 );
			int length;
			// The kind is fixed once from T, and every element is decoded with it.
			EasyFileDataType type = EasyFileLiterater.GetDataType<T>();
			count += this.Read( out length );
			data = new Queue<T>( length );
			{
				object ele;
				for( int i = 0 ; i < length ; i++ )
				{
					ele = default( T );
					count += this.Read( type, ref ele );
					data.Enqueue( (T)ele );
				}
			}
			return count;
		}
		public long ReadAble<T>( out List<T> data )
			where T : IEasyReadable, new ()
		{
			long count = 0;
			data = new List<T>( 0 );
			int length;
			count += this.Read( out length );
			data = new List<T>( length );
			{
				IEasyReadable ele;
				for( int i = 0 ; i < length ; i++ )
				{
					ele = new T();
					count += this.Read( ele );
					data.Add( (T)ele );
				}
			}
			return count;
		}
		/// <summary>
		/// Same layout as the queue reader, with elements added in index order.
		/// </summary>
		public long Read<T>( out List<T> data )
		{
			long count = 0;
			data = new List<T>( 0 );
			int length;
			EasyFileDataType type = EasyFileLiterater.GetDataType<T>();
			count += this.Read( out length );
			data = new List<T>( length );
			{
				object ele;
				for( int i = 0 ; i < length ; i++ )
				{
					ele = default( T );
					count += this.Read( type, ref ele );
					data.Add( (T)ele );
				}
			}
			return count;
		}
		/// <summary>
		/// Reads the rank, then the dimension lengths, then the elements in the order
		/// Write&lt;T&gt;(Array) produced, and creates the result with Array.CreateInstance over
		/// typeof(T).
		/// </summary>
		public long ReadAble<T>( out System.Array data )
			where T : IEasyReadable, new ()
		{
			long count = 0;
			int i;
			count += this.Read( out i );
			IEasyReadable ele;
			EasyFileLiterater.ArrayParameters param = new EasyFileLiterater.ArrayParameters( i );
			for( i = 0 ; i < param.Rank ; i++ )
			{
				// i first holds the rank read from the file and is then reused as the loop
				// counter, so ArrayParameters was sized before i was overwritten.
				count += this.Read( out param.Ranks[ i ] );
				param.Parameters[ i ] = 0;
			}
			data = System.Array.CreateInstance( typeof( T ), param.Ranks );
			for( i = 0 ; i < param.Rank ; )
			{
				// This is the same odometer walk as the writer, so each value lands at the index
				// it was written from. A zero-length dimension makes data.Length 0, and no element
				// is read.
				if( data.Length > 0 )
				{
					ele = new T();
					count += this.Read( ele );
					data.SetValue( ele, param.Parameters );
				}
				for( i = 0 ; i < param.Rank ; i++ )
				{
					param.Parameters[ i ]++;
					if( param.Parameters[ i ] < param.Ranks[ i ] ) break;
					param.Parameters[ i ] = 0;
				}
			}
			return count;
		}
		public long Read<T>( out System.Array data )
		{
			long count = 0;
			int i;
			EasyFileDataType type = EasyFileLiterater.GetDataType<T>();
			count += this.Read( out i );
			object ele;
			EasyFileLiterater.ArrayParameters param = new EasyFileLiterater.ArrayParameters( i );
			for( i = 0 ; i < param.Rank ; i++ )
			{
				count += this.Read( out param.Ranks[ i ] );
				param.Parameters[ i ] = 0;
			}
			// The array's element type and the decoded kind both come from T, so T must be the
			// type used when writing.
			data = System.Array.CreateInstance( typeof( T ), param.Ranks );
			for( i = 0 ; i < param.Rank ; )
			{
				if( data.Length > 0 )
				{
					ele = default( T );
					count += this.Read( type, ref ele );
					data.SetValue( ele, param.Parameters );
				}
				for( i = 0 ; i < param.Rank ; i++ )
				{
					param.Parameters[ i ]++;
					if( param.Parameters[ i ] < param.Ranks[ i ] ) break;
					param.Parameters[ i ] = 0;
				}
			}
			return count;
		}
		/// <summary>
		/// The as cast yields null when the file holds an array of a different rank, for example a
		/// 2-D array read through this one-dimensional overload.
		/// </summary>
		public long ReadAble<T>( out T[] data )
			where T : IEasyReadable, new ()
		{
			long count = this.ReadAble<T>( out System.Array data2 );
			data = data2 as T[];
			return count;
		}
		public long ReadAble<T>( out T[ , ] data )
			where T : IEasyReadable, new ()
		{
			long count = this.ReadAble<T>( out System.Array data2 );
			data = data2 as T[ , ];
			return count;
		}
		public long ReadAble<T>( out T[,,] data )
			where T : IEasyReadable, new ()
		{
			long count = this.ReadAble<T>( out System.Array data2 );
			data = data2 as T[ , , ];
			return count;
		}
		public long ReadAble<T>( out T[,,,] data )
			where T : IEasyReadable, new ()
		{
			long count = this.ReadAble<T>( out System.Array data2 );
			data = data2 as T[ , , , ];
			return count;
		}
		/// <summary>
		/// As with the ReadAble wrappers, data is null when the stored rank is not 1.
		/// </summary>
		public long Read<T>( out T[] data )
		{
			long count = this.Read<T>( out System.Array data2 );
			data = data2 as T[];
			return count;
		}
		public long Read<T>( out T[ , ] data )
		{
			long count = this.Read<T>( out System.Array data2 );
			data = data2 as T[ , ];
			return count;
		}
		public long Read<T>( out T[,,] data )
		{
			long count = this.Read<T>( out System.Array data2 );
			data = data2 as T[ , , ];
			return count;
		}
		public long Read<T>( out T[,,,] data )
		{
			long count = this.Read<T>( out System.Array data2 );
			data = data2 as T[ , , , ];
			return count;
		}
		public long ReadEnum<T>( out T data )
		{
			long count = 0;
			string value;
			count += this.Read( out value );
			// Enum.Parse accepts the comma-joined names and numeric strings that WriteEnum can
			// produce; a stored name that T lacks makes it throw ArgumentException.
			data = (T)Enum.Parse( typeof( T ), value );
			return count;
		}
		public long Read( IEasyReadable data )
		{
			// The object reads its own fields back into itself in place, and its return value is
			// the count.
			return data.Read( this );
		}
		public long Read( out string data )
		{
			byte[] bytes;
			int length;
			long count = this.Read( out length );
			// ReadBytes can return fewer than length bytes at end of stream, so the count adds the
			// bytes actually read rather than the stored length.
			data = Encoding.Unicode.GetString( bytes = this.reader.ReadBytes( length ) );
			return count + bytes.Length;
		}
		public long Read( out bool data )
		{
			// Each primitive read mirrors its Write overload and uses the same Marshal.SizeOf
			// count, so reading and writing the same type report equal sizes.
			data = this.reader.ReadBoolean();
			return Marshal.SizeOf( data );
		}
		public long Read( out byte data )
		{
			data = this.reader.ReadByte();
			return Marshal.SizeOf( data );
		}
		public long Read( out char data )
		{
			data = this.reader.ReadChar();
			return Marshal.SizeOf( data );
		}
		public long Read( out decimal data )
		{
			data = this.reader.ReadDecimal();
			return Marshal.SizeOf( data );
		}
		public long Read( out double data )
		{
			data = this.reader.ReadDouble();
			return Marshal.SizeOf( data );
		}
		public long Read( out float data )
		{
			data = this.reader.ReadSingle();
			return Marshal.SizeOf( data );
		}
		public long Read( out int data )
		{
			data = this.reader.ReadInt32();
			return Marshal.SizeOf( data );
		}
		public long Read( out long data )
		{
			data = this.reader.ReadInt64();
			return Marshal.SizeOf( data );
		}
		public long Read( out sbyte data )
		{
			data = this.reader.ReadSByte();
			return Marshal.SizeOf( data );
		}
		public long Read( out short data )
		{
			data = this.reader.ReadInt16();
			return Marshal.SizeOf( data );
		}
		public long Read( out uint data )
		{
			data = this.reader.ReadUInt32();
			return Marshal.SizeOf( data );
		}
		public long Read( out ulong data )
		{
			data = this.reader.ReadUInt64();
			return Marshal.SizeOf( data );
		}
		public long Read( out ushort data )
		{
			data = this.reader.ReadUInt16();
			return Marshal.SizeOf( data );
		}
		public long Read( EasyFileDataType type, ref object data )
		{
			long size;
			string strValue;

			bool boolValue;
			byte byteValue;
			char charValue;
			decimal decimalValue;
			double doubleValue;
			float floatValue;
			int intValue;
			long longValue;
			sbyte sbyteValue;
			short shortValue;
			uint uintValue;
			ulong ulongValue;
			ushort ushortValue;

			switch( type )
			{
				case EasyFileDataType.Readable:
				case EasyFileDataType.ReadableWritable:
					// Readable kinds are filled in place, so data must already hold an instance.
					// Every other case replaces data with a newly boxed value and ignores what it
					// held.
					size = this.Read( (IEasyReadable)data );
					break;
				case EasyFileDataType.String:
					size = this.Read( out strValue );
					data = strValue;
					break;
				case EasyFileDataType.Bool:
					size = this.Read( out boolValue );
					data = boolValue;
					break;
				case EasyFileDataType.Byte:
					size = this.Read( out byteValue );
					data = byteValue;
					break;
				case EasyFileDataType.Char:
					size = this.Read( out charValue );
					data = charValue;
					break;
				case EasyFileDataType.Decimal:
					size = this.Read( out decimalValue );
					data = decimalValue;
					break;
				case EasyFileDataType.Double:
					size = this.Read( out doubleValue );
					data = doubleValue;
					break;
				case EasyFileDataType.Float:
					size = this.Read( out floatValue );
					data = floatValue;
					break;
				case EasyFileDataType.Int:
					size = this.Read( out intValue );
					data = intValue;
					break;
				case EasyFileDataType.Long:
					size = this.Read( out longValue );
					data = longValue;
					break;
				case EasyFileDataType.SByte:
					size = this.Read( out sbyteValue );
					data = sbyteValue;
					break;
				case EasyFileDataType.Short:
					size = this.Read( out shortValue );
					data = shortValue;
					break;
				case EasyFileDataType.UInt:
					size = this.Read( out uintValue );
					data = uintValue;
					break;
				case EasyFileDataType.ULong:
					size = this.Read( out ulongValue );
					data = ulongValue;
					break;
				case EasyFileDataType.UShort:
					size = this.Read( out ushortValue );
					data = ushortValue;
					break;
				// Enum, Writable and Unknown land here.
				default:
					throw new ArgumentException( "EasyFileLiterater.Read() で処理出来ない型 " + data.GetType() + " が指定されました" );
			}
			return size;
		}
		public long Read( ref object data )
		{
			// The kind comes from the value already in data, so the caller seeds it with a value
			// of the wanted type, for example a boxed 0 to read an int.
			return this.Read( EasyFileLiterater.GetDataType( data ), ref data );
		}

		/// <summary>
		/// Every ReadWrite method lets one routine describe a layout in both directions. In Read
		/// mode the ref argument is replaced by what was read; in Write mode it is written out. Any
		/// other Mode returns 0 without touching the stream.
		/// </summary>
		public long ReadWriteAble<T>( ref Stack<T> data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref Stack<T> data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWriteAble<T>( ref Queue<T> data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref Queue<T> data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWriteAble<T>( ref List<T> data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref List<T> data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWriteAble<T>( ref System.Array data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble<T>( out data );
				case EasyFileMode.Write:
					// T picks the element kind for both directions, so the same T must be used on
					// save and load.
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref System.Array data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read<T>( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		/// <summary>
		/// A T[] converts to Array for writing, while reading goes through the rank-checked
		/// wrapper, which leaves data null on a rank mismatch.
		/// </summary>
		public long ReadWriteAble<T>( ref T[] data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWriteAble<T>( ref T[ , ] data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWriteAble<T>( ref T[,,] data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWriteAble<T>( ref T[,,,] data )
			where T : IEasyReadableWritable, new ()
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.ReadAble( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref T[] data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref T[ , ] data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref T[,,] data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWrite<T>( ref T[,,,] data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write<T>( data );
			}
			return 0;
		}
		public long ReadWriteEnum<T>( ref T data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					// Enums are stored by name through WriteEnum and parsed back through ReadEnum.
					return this.ReadEnum( out data );
				case EasyFileMode.Write:
					return this.WriteEnum( data );
			}
			return 0;
		}
		/// <summary>
		/// The object is read into in place or written from, so it must already exist in both
		/// modes.
		/// </summary>
		public long ReadWrite( IEasyReadableWritable data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref string data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref bool data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref byte data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref char data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref decimal data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref double data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref float data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref int data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref long data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref sbyte data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref short data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref uint data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref ulong data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		public long ReadWrite( ref ushort data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( out data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		/// <summary>
		/// In Read mode the kind comes from the value currently in data; in Write mode it comes
		/// from the value being written.
		/// </summary>
		public long ReadWrite( ref object data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( ref data );
				case EasyFileMode.Write:
					return this.Write( data );
			}
			return 0;
		}
		/// <summary>
		/// With the kind passed in, primitive and string reads never look at the incoming data, so
		/// any placeholder works for them; Readable kinds still need an existing instance.
		/// </summary>
		public long ReadWrite( EasyFileDataType type, ref object data )
		{
			switch( this.Mode )
			{
				case EasyFileMode.Read:
					return this.Read( type, ref data );
				case EasyFileMode.Write:
					return this.Write( type, data );
			}
			return 0;
		}
	}
}
