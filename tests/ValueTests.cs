/*
 * Checks EasyMDX's value helpers by calling them with fixed inputs and comparing the results with
 * literal expected values. It covers EasySystem's text and clamping helpers, EasyColor channels
 * and EasyVector arithmetic. Each test builds its own values, so the tests share no state and can
 * run in any order.
 */
using System;
using System.Collections.Generic;
using EasyMDX;
using Xunit;

namespace Tests
{
	public class ValueTests
	{
		[Fact]
		public void JapaneseAndLatinTextConverts()
		{
			Assert.Equal("ＡＢＣ１２３", EasySystem.ToWide("ABC123"));
			Assert.Equal("ABC123", EasySystem.ToNarrow("ＡＢＣ１２３"));
			Assert.Equal("かたかな", EasySystem.ToHiragana("カタカナ"));
			Assert.Equal("ヒラガナ", EasySystem.ToKatakana("ひらがな"));
			Assert.Equal(4, EasySystem.GetByteCount("aあ"));
			Assert.False(EasySystem.IsWide('a'));
			Assert.True(EasySystem.IsWide('あ'));
			Assert.Equal((float)Math.PI, EasySystem.DegreeToRadian(180), 5);
		}

		[Fact]
		public void WithinAndExchange()
		{
			int a = 15, b = -5, c = 5;
			EasySystem.Within(ref a, 0, 10);
			EasySystem.Within(0, 10, ref b);
			EasySystem.Within(ref c, 0, 10);
			Assert.Equal(new[] { 10, 0, 5 }, new[] { a, b, c });
			int minFirst = 5, maxFirst = 5;
			// With the bounds given as 8 then 2, the result depends on argument order: the
			// ref-first form is expected to yield 2 and the ref-last form 8.
			EasySystem.Within(ref minFirst, 8, 2);
			EasySystem.Within(8, 2, ref maxFirst);
			Assert.Equal(new[] { 2, 8 }, new[] { minFirst, maxFirst });

			EasySystem.Exchange(ref a, ref b);
			Assert.Equal(new[] { 0, 10 }, new[] { a, b });
			List<string> list = new List<string> { "x", "y", "z" };
			EasySystem.Exchange(list, 0, 2);
			Assert.Equal(new[] { "z", "y", "x" }, list);
		}

		[Fact]
		public void ColoursKeepTheOtherChannels()
		{
			Assert.Equal(new[] { 255, 127, 127, 127 }, Channels(EasyColor.Gray));
			Assert.Equal(new[] { 127, 255, 0, 255 }, Channels(EasyColor.HalfPurple));
			EasyColor color = EasyColor.HalfBlue;
			color.G = 10;
			Assert.Equal(new[] { 127, 0, 10, 255 }, Channels(color));
			// With three arguments, this call sets R, G and B while alpha stays 127, whereas Rgb
			// below resets alpha to 255.
			color.Argb(1, 2, 3);
			Assert.Equal(new[] { 127, 1, 2, 3 }, Channels(color));
			color.AMono(9);
			Assert.Equal(new[] { 127, 9, 9, 9 }, Channels(color));
			color.Rgb(4, 5, 6);
			Assert.Equal(new[] { 255, 4, 5, 6 }, Channels(color));
			color.Mono(7);
			color.A = 0;
			Assert.Equal(new[] { 0, 7, 7, 7 }, Channels(color));
			Assert.Equal(240f, new EasyColor(0, 0, 255).GetHue());
			Assert.Throws<ArgumentException>(() => color.R = 256);
			Assert.Throws<ArgumentException>(() => new EasyColor(-1, 0, 0));
			// A rejected out-of-range assignment must leave every channel as it was.
			Assert.Equal(new[] { 0, 7, 7, 7 }, Channels(color));
		}

		static int[] Channels(EasyColor c) { return new[] { c.A, c.R, c.G, c.B }; }

		[Fact]
		public void VectorOperatorsWorkOnAllFourComponents()
		{
			EasyVector a = new EasyVector(1, 2, 3, 4), b = new EasyVector(2);
			Assert.Equal(new[] { 3f, 4, 5, 6 }, Parts(a + b));
			Assert.Equal(new[] { -1f, 0, 1, 2 }, Parts(a - 2));
			Assert.Equal(new[] { 2f, 4, 6, 8 }, Parts(2 * a));
			Assert.Equal(new[] { 0.5f, 1, 1.5f, 2 }, Parts(a / b));
			// Remainder applies per component, so 1, 2, 3, 4 modulo 2 give 1, 0, 1, 0.
			Assert.Equal(new[] { 1f, 0, 1, 0 }, Parts(a % 2));
			Assert.Equal(new[] { 1f, 1, 1, 0 }, Parts(EasyVector.One));
			// When only two components are given, Z is expected to be 0 and W to be 1.
			Assert.Equal(new[] { 2f, 3, 0, 1 }, Parts(new EasyVector(2, 3)));
			// Length includes W: 1 + 4 + 9 + 16 = 30.
			Assert.Equal((float)Math.Sqrt(30), a.Length(), 5);
		}

		static float[] Parts(EasyVector v) { return new[] { v.X, v.Y, v.Z, v.W }; }
	}
}
