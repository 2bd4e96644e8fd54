/*
 * Checks text drawing and EasyFont: what DrawText passes to the device's recorded texts, how
 * MeasureString grows with the text and wraps, and how changing a font property replaces the
 * underlying Direct3D font.
 */
using System.Drawing;
using System.Linq;
using EasyMDX;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace Tests
{
	public class TextTests
	{
		[Fact]
		public void DrawTextReachesTheFontFormatted()
		{
			Probe.Run(window =>
			{
				window.Graphics.Font = window.MakeFont(20, "Sans");
				// The format string and its argument reach the device already formatted, and
				// ExpandTabs is added to the requested flags.
				window.Graphics.DrawText(EasyDrawTextFormat.Center | EasyDrawTextFormat.WordBreak, EasyColor.Red, new Rectangle(1, 2, 300, 40), "Score: {0}", 42);
				DrawnText text = window.Device.Texts.Last();
				Assert.Equal("Score: 42", text.Text);
				Assert.Equal(new Rectangle(1, 2, 300, 40), text.Rectangle);
				Assert.Equal(DrawTextFormat.ExpandTabs | DrawTextFormat.Center | DrawTextFormat.WordBreak, text.Format);
				Assert.Equal(Color.Red.ToArgb(), text.Color.ToArgb());

				window.Graphics.DrawText(EasyDrawTextFormat.RightToLeftReading | EasyDrawTextFormat.VerticalCenter, 100, 200, "x");
				text = window.Device.Texts.Last();
				// Without a rectangle, the text area runs from (100, 200) to the edge of a 640x480
				// area: width 540 and height 280. Without a colour, the text is white.
				Assert.Equal(new Rectangle(100, 200, 540, 280), text.Rectangle);
				Assert.Equal(DrawTextFormat.ExpandTabs | DrawTextFormat.RtlReading | DrawTextFormat.VerticalCenter, text.Format);
				Assert.Equal(Color.White.ToArgb(), text.Color.ToArgb());
			});
		}

		[Fact]
		public void MeasureStringGrowsWithTheTextAndWrapsWithWordBreak()
		{
			Probe.Run(window =>
			{
				EasyFont font = window.MakeFont(20, "Sans");
				Rectangle one = font.MeasureString("word");
				Rectangle four = font.MeasureString("word word word word");
				// The wrapping width is twice the width of one word, so four words need at least
				// two lines.
				Rectangle wrapped = font.MeasureString("word word word word", one.Width * 2, EasyDrawTextFormat.WordBreak);
				// Four words measure more than three times one word, because the spaces add width.
				Assert.True(four.Width > one.Width * 3, four + " " + one);
				Assert.Equal(one.Height, four.Height);
				Assert.True(wrapped.Height >= one.Height * 2, wrapped + " " + one);
				Assert.True(wrapped.Width <= one.Width * 2);
			});
		}

		[Fact]
		public void PropertiesRebuildTheFontAndToFontFollowsTheStyle()
		{
			Probe.Run(window =>
			{
				EasyFont font = window.MakeFont(20, "Sans");
				Assert.Equal(FontStyle.Regular, font.ToFont().Style);
				Microsoft.DirectX.Direct3D.Font first = font.Font;
				font.Color = EasyColor.Red;
				font.Weight = EasyFontWeight.Bold;
				font.IsItalic = true;
				font.Height = 30;
				// Changing the properties disposes the first Direct3D font, and the new one
				// carries height 30, bold, italic and the face "Sans". The clone gets its own
				// Direct3D font with the same settings.
				Assert.True(first.Disposed);
				Assert.Equal(EasyColor.Red.ToArgb(), font.Color.ToArgb());
				Assert.Equal(new object[] { 30, FontWeight.Bold, true, "Sans" },
					new object[] { font.Font.Description.Height, font.Font.Description.Weight, font.Font.Description.IsItalic, font.Font.Description.FaceName });
				Assert.Equal(FontStyle.Bold | FontStyle.Italic, font.ToFont().Style);
				EasyFont copy = font.Clone();
				Assert.NotSame(font.Font, copy.Font);
				Assert.Equal(new object[] { 30, EasyFontWeight.Bold, true }, new object[] { copy.Height, copy.Weight, copy.IsItalic });
			});
		}
	}
}
