// A stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): textures that keep their 32-bit
// pixels (sizes rounded up to powers of two, as on a device that needs them), images read with
// System.Drawing, and a font that measures with System.Drawing and keeps each string it draws.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
	public struct SurfaceDescription
	{
		public int Width, Height;
		public Format Format;
	}

	public struct ImageInformation
	{
		public int Width, Height;
		public Format Format;
	}

	public class Texture : IDisposable
	{
		private readonly SurfaceDescription description;

		/// <summary>
		/// The pixels, row by row, four bytes each (A8R8G8B8 as little-endian uints).
		/// </summary>
		public readonly byte[] Pixels;
		public bool Disposed;

		/// <summary>
		/// numLevels, usage and pool are ignored, and the pixels take four bytes each whatever the
		/// format. Direct3D builds the requested mip levels and sizes pixels by format.
		/// </summary>
		public Texture(Device device, int width, int height, int numLevels, Usage usage, Format format, Pool pool)
		{
			description.Width = PowerOfTwo(width);
			description.Height = PowerOfTwo(height);
			description.Format = format;
			Pixels = new byte[description.Width * description.Height * 4];
		}

		public Texture(Device device, Bitmap image, Usage usage, Pool pool)
			: this(device, image.Width, image.Height, 1, usage, Format.A8R8G8B8, pool)
		{
			BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < image.Height; y++)
					Marshal.Copy(data.Scan0 + y * data.Stride, Pixels, y * description.Width * 4, image.Width * 4);
			}
			finally { image.UnlockBits(data); }
		}

		private static int PowerOfTwo(int size)
		{
			int real = 1;
			while (real < size)
				real <<= 1;
			return real;
		}

		/// <summary>
		/// The level is ignored, so every level reports the top level's size. In Direct3D each
		/// lower level halves it.
		/// </summary>
		public SurfaceDescription GetLevelDescription(int level) { return description; }
		public GraphicsStream LockRectangle(int level, LockFlags flags) { return new GraphicsStream(Pixels); }
		public void UnlockRectangle(int level) { }
		public void Dispose() { Disposed = true; }
	}

	public static class TextureLoader
	{
		public static ImageInformation ImageInformationFromStream(Stream sourceStream)
		{
			using (Image image = Image.FromStream(sourceStream))
				return new ImageInformation { Width = image.Width, Height = image.Height, Format = Format.A8R8G8B8 };
		}

		/// <summary>
		/// Width and height are used as given, so 0 makes the Bitmap throw; D3DX takes the file's
		/// own size instead. Filters and colorKey are ignored here, so no colour is made
		/// transparent.
		/// </summary>
		public static Texture FromStream(Device device, Stream stream, int width, int height, int mipLevels, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			using (Bitmap image = new Bitmap(stream))
			using (Bitmap sized = new Bitmap(image, width, height))
				return new Texture(device, sized, usage, pool);
		}
	}

	public enum FontWeight { DontCare = 0, Thin = 100, ExtraLight = 200, Light = 300, Normal = 400, Medium = 500, SemiBold = 600, Bold = 700, ExtraBold = 800, Heavy = 900 }

	[Flags]
	public enum DrawTextFormat
	{
		Center = 1, VerticalCenter = 4, WordBreak = 16, ExpandTabs = 64, CalculateRectangle = 1024, RtlReading = 0x20000,
	}

	public struct FontDescription
	{
		public int Height, Width;
		public FontWeight Weight;
		public bool IsItalic;
		public string FaceName;
	}

	public class Font : IDisposable
	{
		private readonly Device device;
		public readonly FontDescription Description;
		public bool Disposed;

		public Font(Device device, FontDescription description)
		{
			this.device = device;
			Description = description;
		}

		/// <summary>
		/// With CalculateRectangle the text is only measured, wrapping at the rectangle's width
		/// with WordBreak, and the rectangle takes its size; otherwise it is kept as drawn.
		/// </summary>
		public int DrawText(Sprite sprite, string text, ref Rectangle rect, DrawTextFormat format, Color color)
		{
			if ((format & DrawTextFormat.CalculateRectangle) == 0)
				return DrawText(sprite, text, rect, format, color);
			FontStyle style = (Description.IsItalic ? FontStyle.Italic : FontStyle.Regular)
				| (Description.Weight >= FontWeight.Bold ? FontStyle.Bold : FontStyle.Regular);
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (System.Drawing.Font font = new System.Drawing.Font(Description.FaceName, Math.Max(1, Math.Abs(Description.Height)), style, GraphicsUnit.Pixel))
			{
				SizeF size = (format & DrawTextFormat.WordBreak) != 0 && rect.Width > 0
					? graphics.MeasureString(text, font, rect.Width)
					: graphics.MeasureString(text, font);
				rect.Width = (int)Math.Ceiling(size.Width);
				rect.Height = (int)Math.Ceiling(size.Height);
			}
			return rect.Height;
		}

		public int DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
		{
			device.Texts.Add(new DrawnText { Text = text, Rectangle = rect, Format = format, Color = color });
			return rect.Height;
		}

		public void Dispose() { Disposed = true; }
	}
}
