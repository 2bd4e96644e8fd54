/*
 * Wraps a System.Drawing.Color in a mutable value type with preset colours, per-channel properties
 * and setters. Every change goes through Argb(a,r,g,b), which rebuilds the whole Color with
 * Color.FromArgb. The other channels are read from the current Color, so one channel changes while
 * the rest stay. Being a struct, changes made on a copy leave the original untouched.
 */
using System.Drawing;

namespace EasyMDX
{
	public struct EasyColor
	{
		/// <summary>
		/// Presets whose names start with Half have alpha 127 and the same channels as the opaque
		/// colour of the same name. Single-number presets are greys with all three channels equal.
		/// </summary>
		public static EasyColor
			White		= new EasyColor(255),
			Red			= new EasyColor(255,0,0),
			Green		= new EasyColor(0,255,0),
			Blue		= new EasyColor(0,0,255),
			Black		= new EasyColor(0),
			Yellow		= new EasyColor(255,255,0),
			Purple		= new EasyColor(255,0,255),
			Azure		= new EasyColor(0,255,255),
			Gray		= new EasyColor(127),
			LightGray	= new EasyColor(192),
			LightRed	= new EasyColor(255,127,127),
			LightGreen	= new EasyColor(127,255,127),
			LightBlue	= new EasyColor(127,127,255),
			DarkGray	= new EasyColor(63),
			DarkRed		= new EasyColor(127,0,0),
			DarkGreen	= new EasyColor(0,127,0),
			DarkBlue	= new EasyColor(0,0,127),
			HalfWhite		= new EasyColor(127,255),
			HalfRed			= new EasyColor(127,255,0,0),
			HalfGreen		= new EasyColor(127,0,255,0),
			HalfBlue		= new EasyColor(127,0,0,255),
			HalfBlack		= new EasyColor(127,0),
			HalfYellow		= new EasyColor(127,255,255,0),
			HalfPurple		= new EasyColor(127,255,0,255),
			HalfAzure		= new EasyColor(127,0,255,255),
			HalfGray		= new EasyColor(127,127),
			HalfLightGray	= new EasyColor(127,192),
			HalfLightRed	= new EasyColor(127,255,127,127),
			HalfLightGreen	= new EasyColor(127,127,255,127),
			HalfLightBlue	= new EasyColor(127,127,127,255),
			HalfDarkGray	= new EasyColor(127,63),
			HalfDarkRed		= new EasyColor(127,127,0,0),
			HalfDarkGreen	= new EasyColor(127,0,127,0),
			HalfDarkBlue	= new EasyColor(127,0,0,127);

			public const int MinValue = 0;
			public const int HalfValue = 127;
			public const int MaxValue = 255;

			/// <summary>
			/// In a default-constructed EasyColor this holds a default Color, so A, R, G and B all
			/// read 0.
			/// </summary>
			internal Color Color;

			public int A
			{
				// Values outside 0 to 255 make Color.FromArgb throw ArgumentException, and the old
				// colour is kept.
				set{Argb(value,R,G,B);}
				get{return Color.A;}
			}
			/// <summary>
			/// R値
			/// </summary>
			public int R
			{
				set{Argb(A,value,G,B);}
				get{return Color.R;}
			}
			/// <summary>
			/// G値
			/// </summary>
			public int G
			{
				set{Argb(A,R,value,B);}
				get{return Color.G;}
			}
			/// <summary>
			/// B値
			/// </summary>
			public int B
			{
				set{Argb(A,R,G,value);}
				get{return Color.B;}
			}

			/// <summary>
			/// A値、R値、G値、B値
			/// </summary>
			public void Argb(int a,int r,int g,int b)
			{
				// The whole Color is replaced, since System.Drawing.Color cannot be changed in
				// place.
				Color = System.Drawing.Color.FromArgb(a,r,g,b);
			}

			/// <summary>
			/// R値、G値、B値
			/// </summary>
			public void Argb(int r,int g,int b)
			{
				// Alpha is carried over. For example, on HalfRed, Argb(0,0,255) gives blue with
				// alpha 127.
				Argb(A,r,g,b);
			}

			/// <summary>
			/// A値255、R値、G値、B値
			/// </summary>
			public void Rgb(int r,int g,int b)
			{
				Argb(MaxValue,r,g,b);
			}

			/// <summary>
			/// A値、R値G値B値M値
			/// </summary>
			public void AMono(int a,int m)
			{
				Argb(a,m,m,m);
			}

			/// <summary>
			/// R値G値B値M値
			/// </summary>
			public void AMono(int m)
			{
				// Keeps the current alpha, as the three-argument Argb does.
				Argb(A,m,m,m);
			}

			/// <summary>
			/// A値255、R値G値B値M値
			/// </summary>
			public void Mono(int m)
			{
				Argb(MaxValue,m,m,m);
			}

			// --- Color.
			public int ToArgb(){return Color.ToArgb();}
			public float GetHue(){return Color.GetHue();}
			public float GetSaturation(){return Color.GetSaturation();}
			public float GetBrightness(){return Color.GetBrightness();}

			/// <summary>
			/// System.Drawing.Colorから変換します
			/// </summary>
			internal EasyColor(Color color)
			{
				Color = color;
			}
			/// <summary>
			/// A値、R値、G値、B値を指定して新規作成
			/// </summary>
			public EasyColor(int a,int r,int g,int b)
			{
				Color = System.Drawing.Color.FromArgb(a,r,g,b);
			}
			/// <summary>
			/// R値、G値、B値を指定して新規作成
			/// </summary>
			public EasyColor(int r,int g,int b)
			{
				// FromArgb with three values sets alpha to 255, so this colour is opaque.
				Color = System.Drawing.Color.FromArgb(r,g,b);
			}
			/// <summary>
			/// A値、R値G値B値M値を指定して新規作成
			/// </summary>
			public EasyColor(int a,int m)
			{
				Color = System.Drawing.Color.FromArgb(a,m,m,m);
			}
			/// <summary>
			/// A値255、R値G値B値M値を指定して新規作成
			/// </summary>
			public EasyColor(int m)
			{
				// Gives an opaque grey. For example, 127 gives the same colour as Gray.
				Color = System.Drawing.Color.FromArgb(m,m,m);
			}
	}
}
