/*
 * Wraps a Direct3D font that measures and draws text for one window, and keeps its settings so the
 * font can be rebuilt. Initialize is the one place the Direct3D font is created: the constructor
 * calls it after storing the window, and the height, width, weight, italic and face setters call
 * it again with one value changed. Every measure and draw overload fills in a missing width,
 * format or color and ends in a Direct3D DrawText call, with or without a sprite.
 * GetDrawTextFormatFrom first turns the library's format flags into Direct3D ones. ToFont builds a
 * GDI+ font with the same face, size and style.
 */
using System.Drawing;
using Drawing = System.Drawing;

using MicrosoftDirect3D = Microsoft.DirectX.Direct3D;

namespace EasyMDX {
	/// <summary>
	/// EasyDirect3Dで利用するフォント機能
	/// </summary>
	public partial class EasyFont : System.IDisposable {
		/// <summary>
		/// Backing fields are written only by Initialize, so they hold the settings passed to the
		/// most recent Initialize call.
		/// </summary>
		private int _Height;
		private int _Width;
		private EasyFontWeight _Weight;
		private bool _IsItalic;
		private string _FaceName;

		/// <summary>
		/// Replaced on every Initialize call, and the old instance is disposed, so a reference
		/// taken before a property change points to a disposed font.
		/// </summary>
		internal MicrosoftDirect3D.Font Font { get; private set; }
		/// <summary>
		/// 属しているウィンドウオブジェクトを取得します。
		/// </summary>
		public EasyWindow Window { get; private set; }
		/// <summary>
		/// フォントの高さを取得/設定します。
		/// </summary>
		public int Height {
			get { return _Height; }
			// Every property setter rebuilds the whole Direct3D font; Color is kept.
			set { Initialize(value, Width, Weight, IsItalic, FaceName); }
		}
		/// <summary>
		/// フォントの幅を取得/設定します。
		/// </summary>
		public int Width {
			get { return _Width; }
			set { Initialize(Height, value, Weight, IsItalic, FaceName); }
		}
		/// <summary>
		/// フォントの太さを取得/設定します
		/// </summary>
		public EasyFontWeight Weight {
			get { return _Weight; }
			set { Initialize(Height, Width, value, IsItalic, FaceName); }
		}
		/// <summary>
		/// フォントの傾きを取得/設定します。
		/// </summary>
		public bool IsItalic {
			get { return _IsItalic; }
			set { Initialize(Height, Width, Weight, value, FaceName); }
		}
		/// <summary>
		/// フォントの書体の取得/設定します。
		/// </summary>
		public string FaceName {
			get { return _FaceName; }
			set { Initialize(Height, Width, Weight, IsItalic, value); }
		}
		/// <summary>
		/// フォントの既定カラーを取得/設定します。
		/// </summary>
		public EasyColor Color { get; set; }

        /// <summary>
        /// Every result includes ExpandTabs. Each of the four known flags is tested and mapped to
        /// its Direct3D counterpart, and any other bits are dropped. For example, Center |
        /// WordBreak yields ExpandTabs | Center | WordBreak, and None yields ExpandTabs alone.
        /// </summary>
        internal MicrosoftDirect3D.DrawTextFormat GetDrawTextFormatFrom(EasyDrawTextFormat format) {
            return MicrosoftDirect3D.DrawTextFormat.ExpandTabs |
                ((format & EasyDrawTextFormat.RightToLeftReading) > 0
                ? MicrosoftDirect3D.DrawTextFormat.RtlReading
                : 0) |
                ((format & EasyDrawTextFormat.Center) > 0
                ? MicrosoftDirect3D.DrawTextFormat.Center
                : 0) | ((format & EasyDrawTextFormat.VerticalCenter) > 0
                ? MicrosoftDirect3D.DrawTextFormat.VerticalCenter
                : 0) | ((format & EasyDrawTextFormat.WordBreak) > 0
                ? MicrosoftDirect3D.DrawTextFormat.WordBreak
                : 0);
        }
	}

	public partial class EasyFont {
		/// <summary>
		/// インスタンスを複製して返します。
		/// </summary>
		/// <returns></returns>
		public EasyFont Clone() {
			// Builds a separate Direct3D font on the same window from the current settings, then
			// copies Color, which the constructor would otherwise reset to white.
			return new EasyFont(Window, Height, Width, Weight, IsItalic, FaceName) { Color = Color };
		}
		/// <summary>
		/// 現在、フォントが指定の文字列を出力するのに必要な矩形を返します。
		/// </summary>
		/// <param name="text">フォントを利用して出力する文字列</param>
		/// <returns></returns>
        public Rectangle MeasureString(EasySprite sprite, string text, int width, EasyDrawTextFormat format, EasyColor color) {
            // Starts from a rectangle at the origin with the given width and zero height.
            // CalculateRectangle makes DrawText write the needed bounds back into rc instead of
            // drawing, and the width is what WordBreak wraps against.
            Rectangle rc = new Rectangle(0, 0, width, 0);
            Font.DrawText(sprite.Sprite, text, ref rc, 
                MicrosoftDirect3D.DrawTextFormat.CalculateRectangle | GetDrawTextFormatFrom(format), color.Color);
            return rc;
        }

        /// <summary>
        /// The shorter overloads fill gaps in turn: a missing color becomes Color, a missing format
        /// becomes None, and a missing width becomes 0.
        /// </summary>
        public Rectangle MeasureString(EasySprite sprite, string text, int width, EasyDrawTextFormat format) {
            return MeasureString(sprite, text, width, format, Color);
        }

        public Rectangle MeasureString(EasySprite sprite, string text, int width) {
            return MeasureString(sprite, text, width, EasyDrawTextFormat.None);
        }

        public Rectangle MeasureString(EasySprite sprite, string text, EasyDrawTextFormat format) {
            return MeasureString(sprite, text, 0, format);
        }

        public Rectangle MeasureString(EasySprite sprite, string text) {
            return MeasureString(sprite, text, 0);
        }

        /// <summary>
        /// The same measurement without a sprite; DrawText receives null in its place.
        /// </summary>
        public Rectangle MeasureString(string text, int width, EasyDrawTextFormat format, EasyColor color) {
            Rectangle rc = new Rectangle(0, 0, width, 0);
            Font.DrawText(null, text, ref rc,
                MicrosoftDirect3D.DrawTextFormat.CalculateRectangle | GetDrawTextFormatFrom(format), color.Color);
            return rc;
        }

        public Rectangle MeasureString(string text, int width, EasyDrawTextFormat format) {
            return MeasureString(text, width, format, Color);
        }

        public Rectangle MeasureString(string text, int width) {
            return MeasureString(text, width, EasyDrawTextFormat.None);
        }

        public Rectangle MeasureString(string text, EasyDrawTextFormat format) {
            return MeasureString(text, 0, format);
        }

        public Rectangle MeasureString(string text) {
            return MeasureString(text, 0);
        }
		
        /// <summary>
        /// Rectangle-based draw with every argument given; all the other sprite overloads end up
        /// here.
        /// </summary>
        public void Draw(EasySprite sprite, Rectangle rect, string text, EasyDrawTextFormat format, EasyColor color) {
            Font.DrawText(sprite.Sprite, text, rect, GetDrawTextFormatFrom(format), color.Color);
        }

        public void Draw(EasySprite sprite, Rectangle rect, string text, EasyColor color) {
            Draw(sprite, rect, text, EasyDrawTextFormat.None, color);
        }

        public void Draw(EasySprite sprite, float x, float y, string text, EasyDrawTextFormat format, EasyColor color) {
            // Turns a point into a rectangle that reaches the window's lower right corner,
            // truncating fractions. For example, x = 10.7 and y = 20 with Window.Width 640 and
            // Window.Height 480 gives (10, 20, 630, 460).
            Draw(sprite, new Rectangle((int)x, (int)y, Window.Width - (int)x, Window.Height - (int)y), text, format, color);
        }

        public void Draw(EasySprite sprite, float x, float y, string text, EasyColor color) {
            Draw(sprite, x, y, text, EasyDrawTextFormat.None, color);
        }

        public void Draw(EasySprite sprite, Rectangle rect, string text, EasyDrawTextFormat format) {
            Draw(sprite, rect, text, format, Color);
        }

        public void Draw(EasySprite sprite, Rectangle rect, string text) {
            Draw(sprite, rect, text, Color);
        }

        public void Draw(EasySprite sprite, float x, float y, string text, EasyDrawTextFormat format) {
            Draw(sprite, x, y, text, format, Color);
        }

        public void Draw(EasySprite sprite, float x, float y, string text) {
            Draw(sprite, x, y, text, Color);
        }

        /// <summary>
        /// Sprite-less counterpart of the full draw; all overloads without a sprite end up here.
        /// </summary>
        public void Draw(Rectangle rect, string text, EasyDrawTextFormat format, EasyColor color) {
            Font.DrawText(null, text, rect, GetDrawTextFormatFrom(format), color.Color);
        }

        public void Draw(Rectangle rect, string text, EasyColor color) {
            Draw(rect, text, EasyDrawTextFormat.None, color);
        }

        public void Draw(float x, float y, string text, EasyDrawTextFormat format, EasyColor color) {
            Draw(new Rectangle((int)x, (int)y, Window.Width - (int)x, Window.Height - (int)y), text, format, color);
        }

        public void Draw(float x, float y, string text, EasyColor color) {
            Draw(x, y, text, EasyDrawTextFormat.None, color);
        }

        public void Draw(Rectangle rect, string text, EasyDrawTextFormat format) {
            Draw(rect, text, format, Color);
        }

        public void Draw(Rectangle rect, string text) {
            Draw(rect, text, Color);
        }

        public void Draw(float x, float y, string text, EasyDrawTextFormat format) {
            Draw(x, y, text, format, Color);
        }

        public void Draw(float x, float y, string text) {
            Draw(x, y, text, Color);
        }

        public Font ToFont() {
            // Weights of Bold and above count as bold; Height is passed as the em size in pixels.
            return new Font(FaceName, Height, 
                (IsItalic ? FontStyle.Italic : FontStyle.Regular) |
                (Weight >= EasyFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular), GraphicsUnit.Pixel);
        }

		/// <summary>
		/// Disposes any existing font before building the new one, so each instance holds at most
		/// one Direct3D font. Window must already be set, because the device is taken from
		/// Window.Graphics.
		/// </summary>
		private void Initialize(int height, int width, EasyFontWeight weight, bool isItalic, string faceName) {
			if(Font != null) {
				Font.Dispose();
			}
			MicrosoftDirect3D.FontDescription fontDescription = new MicrosoftDirect3D.FontDescription();
			fontDescription.Height = _Height = height;
			fontDescription.Width = _Width = width;
            _Weight = weight;
            // Weight is converted by enum name, not by number: Bold becomes the string "Bold",
            // which is parsed as the Direct3D FontWeight of that name. A name with no Direct3D
            // match makes Enum.Parse throw.
            fontDescription.Weight = (MicrosoftDirect3D.FontWeight)System.Enum.Parse(typeof(MicrosoftDirect3D.FontWeight),
                System.Enum.GetName(_Weight.GetType(), weight));
			fontDescription.IsItalic = _IsItalic = isItalic;
			fontDescription.FaceName = _FaceName = faceName;
            Font = new MicrosoftDirect3D.Font(Window.Graphics.Device, fontDescription);
		}
        
        /// <summary>
        /// Releases only the Direct3D font; the window is left alone.
        /// </summary>
        public void Dispose() {
            Font.Dispose();            
        }
    }

	public partial class EasyFont {
		/// <summary>
		/// EasyFontクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="window">属するウィンドウオブジェクト</param>
		/// <param name="height">取得/設定する高さ</param>
		/// <param name="width">取得/設定する幅</param>
		/// <param name="weight">取得/設定する太さ</param>
		/// <param name="isItalic">取得/設定する斜文字かどうか</param>
		/// <param name="faceName">取得/設定する書体の名前</param>
		public EasyFont(EasyWindow window, int height, int width, EasyFontWeight weight, bool isItalic, string faceName) {
            // Window is stored first because Initialize reads its device. Font starts null, so
            // Initialize has nothing to dispose.
            Window = window;            
            Font = null;
            Initialize(height, width, weight, isItalic, faceName);
            // Set after the font exists; this is the color used by every overload that takes none.
            Color = EasyColor.White;
		}
	}
}
