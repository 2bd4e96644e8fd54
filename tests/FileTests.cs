/*
 * Round-trips records through EasyFile and checks that every field comes back. Each record class
 * has one ReadWrite method that serves both writing and reading through the EasyFileLiterater, so
 * both directions visit the fields in the same order. RoundTrip writes an instance to a temporary
 * file, constructs a fresh T, reads the file into it and deletes the file. The tests then compare
 * the fields. The last test opens a missing file and an unknown mode and checks CanUse afterwards.
 */
using System.Collections.Generic;
using System.IO;
using EasyMDX;
using Xunit;

namespace Tests
{
	public class FileTests
	{
		enum Suit { Spade, Heart, Club }

		/// <summary>
		/// The smallest readable-writable record, holding one int. It is the element type inside
		/// the collection and array records, which exercises the ReadWriteAble overloads.
		/// </summary>
		class Item : EasyReadableWritable
		{
			public int N;
			public override long ReadWrite(EasyFileLiterater fl) { return fl.ReadWrite(ref N); }
		}

		class Everything : EasyReadableWritable
		{
			public bool Bool; public byte Byte; public char Char; public decimal Decimal; public double Double;
			public float Float; public int Int; public long Long; public sbyte SByte; public short Short;
			public uint UInt; public ulong ULong; public ushort UShort; public string Text; public Suit Suit;

			/// <summary>
			/// The long results of the calls are summed and returned, though no test checks the
			/// total. Reordering these calls changes the order in which both writing and reading
			/// visit the fields.
			/// </summary>
			public override long ReadWrite(EasyFileLiterater fl)
			{
				// The enum field goes through ReadWriteEnum, while every other field uses a
				// ReadWrite overload for its own type.
				return fl.ReadWrite(ref Bool) + fl.ReadWrite(ref Byte) + fl.ReadWrite(ref Char) + fl.ReadWrite(ref Decimal)
					+ fl.ReadWrite(ref Double) + fl.ReadWrite(ref Float) + fl.ReadWrite(ref Int) + fl.ReadWrite(ref Long)
					+ fl.ReadWrite(ref SByte) + fl.ReadWrite(ref Short) + fl.ReadWrite(ref UInt) + fl.ReadWrite(ref ULong)
					+ fl.ReadWrite(ref UShort) + fl.ReadWrite(ref Text) + fl.ReadWriteEnum(ref Suit);
			}
		}

		class Collections : EasyReadableWritable
		{
			/// <summary>
			/// The fields start as empty collections rather than null, because RoundTrip's new T()
			/// hands these instances to ReadWrite by ref on the reading side.
			/// </summary>
			public Stack<int> Stack = new Stack<int>();
			public Queue<string> Queue = new Queue<string>();
			public List<double> List = new List<double>();
			/// <summary>
			/// Item is itself readable-writable, so this stack goes through ReadWriteAble rather
			/// than ReadWrite.
			/// </summary>
			public Stack<Item> Items = new Stack<Item>();

			public override long ReadWrite(EasyFileLiterater fl)
			{
				return fl.ReadWrite(ref Stack) + fl.ReadWrite(ref Queue) + fl.ReadWrite(ref List) + fl.ReadWriteAble(ref Items);
			}
		}

		class Arrays : EasyReadableWritable
		{
			/// <summary>
			/// All arrays start at zero length instead of null, since reading begins from a freshly
			/// constructed instance. Empty and NoItems later get one zero dimension so that the
			/// other dimension's length must survive.
			/// </summary>
			public int[] Line = new int[0];
			public int[,] Grid = new int[0, 0];
			public int[,] Empty = new int[0, 0];
			public Item[] Items = new Item[0];
			public Item[,] ItemGrid = new Item[0, 0];
			public Item[,] NoItems = new Item[0, 0];

			public override long ReadWrite(EasyFileLiterater fl)
			{
				return fl.ReadWrite(ref Line) + fl.ReadWrite(ref Grid) + fl.ReadWrite(ref Empty)
					+ fl.ReadWriteAble(ref Items) + fl.ReadWriteAble(ref ItemGrid) + fl.ReadWriteAble(ref NoItems);
			}
		}

		/// <summary>
		/// The new() constraint lets the helper build the empty target to read into. The writing
		/// EasyFile is disposed by its using block before the same path is opened again for
		/// reading.
		/// </summary>
		static T RoundTrip<T>(T written) where T : IEasyReadableWritable, new()
		{
			// Path.GetTempFileName creates an empty file and returns its path, and EasyFile then
			// writes over it.
			string path = Path.GetTempFileName();
			using (EasyFile file = new EasyFile(EasyFileMode.Write, path))
				file.Write(written);
			T read = new T();
			using (EasyFile file = new EasyFile(EasyFileMode.Read, path))
				file.Read(read);
			File.Delete(path);
			return read;
		}

		[Fact]
		public void ARecordOfEveryKindComesBack()
		{
			// The values sit at type extremes (long.MinValue, uint.MaxValue, ulong.MaxValue, Short
			// -30000), and the char and string include non-ASCII text.
			Everything read = RoundTrip(new Everything
			{
				Bool = true, Byte = 200, Char = 'é', Decimal = 12.345m, Double = -1.5e300, Float = 3.25f, Int = -123456,
				Long = long.MinValue, SByte = -100, Short = -30000, UInt = uint.MaxValue, ULong = ulong.MaxValue,
				UShort = 65000, Text = "地下 Underground", Suit = Suit.Club,
			});
			Assert.True(read.Bool);
			// Assert.Equal compares boxed values element by element, so each expected value is
			// cast to its field's exact type. An unboxed int 200 would not equal a byte 200.
			Assert.Equal(new object[] { (byte)200, 'é', 12.345m, -1.5e300, 3.25f, -123456, long.MinValue, (sbyte)-100, (short)-30000 },
				new object[] { read.Byte, read.Char, read.Decimal, read.Double, read.Float, read.Int, read.Long, read.SByte, read.Short });
			Assert.Equal(new object[] { uint.MaxValue, ulong.MaxValue, (ushort)65000, "地下 Underground", Suit.Club },
				new object[] { read.UInt, read.ULong, read.UShort, read.Text, read.Suit });
			// (Suit)5 lies outside the three declared members and must still come back unchanged.
			Assert.Equal((Suit)5, RoundTrip(new Everything { Text = "", Suit = (Suit)5 }).Suit);
		}

		[Fact]
		public void StacksQueuesAndListsKeepTheirOrder()
		{
			Collections written = new Collections();
			// For i = 1, 2 and 3, the list gets i / 2.0, which gives 0.5, 1.0 and 1.5, and the
			// item stack gets N = 10, 20 and 30.
			foreach (int i in new[] { 1, 2, 3 })
			{
				written.Stack.Push(i);
				written.Queue.Enqueue("q" + i);
				written.List.Add(i / 2.0);
				written.Items.Push(new Item { N = i * 10 });
			}
			Collections read = RoundTrip(written);
			// Stack.ToArray lists from the top, so pushes of 1, 2, 3 give {3, 2, 1}. A stack that
			// was rebuilt reversed would give {1, 2, 3}.
			Assert.Equal(new[] { 3, 2, 1 }, read.Stack.ToArray());
			Assert.Equal(new[] { "q1", "q2", "q3" }, read.Queue.ToArray());
			Assert.Equal(new[] { 0.5, 1.0, 1.5 }, read.List.ToArray());
			// The last Item pushed had N = 30, so popping 30 and then 20 shows that the object
			// stack kept its order as well.
			Assert.Equal(30, read.Items.Pop().N);
			Assert.Equal(20, read.Items.Pop().N);
		}

		[Fact]
		public void ArraysOfValuesAndObjectsComeBackEmptyOnesToo()
		{
			// Grid is 2 rows by 3 columns and ItemGrid is 2 by 1. Empty is 3 by 0 and NoItems is 0
			// by 2: each holds no elements but has one non-zero length.
			Arrays written = new Arrays
			{
				Line = new[] { 4, 5, 6 },
				Grid = new[,] { { 1, 2, 3 }, { 4, 5, 6 } },
				Empty = new int[3, 0],
				Items = new[] { new Item { N = 7 }, new Item { N = 8 } },
				ItemGrid = new[,] { { new Item { N = 1 } }, { new Item { N = 2 } } },
				NoItems = new Item[0, 2],
			};
			Arrays read = RoundTrip(written);
			Assert.Equal(written.Line, read.Line);
			Assert.Equal(written.Grid, read.Grid);
			// Empty still reports 3 rows even though it contains no elements.
			Assert.Equal(3, read.Empty.GetLength(0));
			Assert.Equal(0, read.Empty.GetLength(1));
			Assert.Equal(new[] { 7, 8 }, new[] { read.Items[0].N, read.Items[1].N });
			Assert.Equal(new[] { 1, 2 }, new[] { read.ItemGrid[0, 0].N, read.ItemGrid[1, 0].N });
			// NoItems still reports 2 columns even though it has zero rows.
			Assert.Equal(2, read.NoItems.GetLength(1));
		}

		[Fact]
		public void OpeningAMissingFileOrAnUnknownModeFails()
		{
			// In both cases below, the open call returns true while CanUse reads false. The test
			// treats CanUse as the state left by a failed open.
			EasyFile file = new EasyFile();
			Assert.True(file.OpenAsRead(Path.Combine(Path.GetTempPath(), "no-such-easymdx-file.dat")));
			Assert.False(file.CanUse);
			// Path.GetTempFileName creates a real file, so this failure comes from
			// EasyFileMode.Unknown rather than a missing path.
			Assert.True(file.Open(EasyFileMode.Unknown, Path.GetTempFileName()));
			Assert.False(file.CanUse);
		}
	}
}
