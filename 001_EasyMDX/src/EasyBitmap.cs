/*
 * Creates and owns a System.Drawing.Bitmap of the requested size, and reads its width and height
 * back from that bitmap.
 */
using System.Drawing;

namespace EasyMDX
{
	/// <summary>
	/// テクスチャーの元になるビットマップ
	/// </summary>
	public class EasyBitmap
	{
		public Bitmap Bitmap { get; private set; }
		public int Width { get { return Bitmap.Width; } }
		public int Height { get { return Bitmap.Height; } }

		public EasyBitmap(int width, int height)
		{
			Bitmap = new Bitmap(width, height);
		}
	}
}
