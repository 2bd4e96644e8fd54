// A stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): a device that renders nothing and
// keeps what it is given (states, lights, transforms, material, textures, the vertices of each
// draw, the subsets and texts drawn, the clear colour and its present parameters) in plain public
// members.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>
	/// Lets code written for Managed DirectX's Direct3D run without a graphics device. Each draw
	/// call appends a record that callers can read back, and BeginScene empties those records.
	/// Reset stores its parameters and restores the default states.
	/// </summary>
	public class InvalidCallException : DirectXException { }

	public enum DeviceType { Hardware = 1, Reference = 2 }
	[Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
	public enum PresentFlag { None = 0, LockableBackBuffer = 1 }
	public enum DepthFormat { D16 = 80 }
	public enum SwapEffect { Discard = 1 }
	public enum PresentInterval { Immediate = unchecked((int)0x80000000) }
	public enum Format { A8R8G8B8 = 21, X8R8G8B8 = 22 }
	public enum Pool { Managed = 1 }
	[Flags] public enum Usage { None = 0 }
	[Flags] public enum Filter { None = 1 }
	[Flags] public enum LockFlags { None = 0, ReadOnly = 0x10 }
	public enum Blend { Zero = 1, One = 2, SourceAlpha = 5, InvSourceAlpha = 6 }
	public enum Cull { None = 1, CounterClockwise = 3 }
	public enum TextureStageStates { AlphaOperation = 4, AlphaArgument1 = 5, AlphaArgument2 = 6 }
	public enum TextureOperation { Modulate = 4 }
	public enum TextureArgument { Current = 1, TextureColor = 2 }
	public enum PrimitiveType { LineStrip = 3, TriangleStrip = 5 }
	public enum TransformType { View = 2, Projection = 3, World = 256 }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	public enum LightType { Point = 1, Spot = 2, Directional = 3 }
	[Flags] public enum VertexFormats { None = 0, Position = 2, Transformed = 4, Normal = 16, Diffuse = 64, Texture1 = 256 }

	public class PresentParameters
	{
		public bool Windowed;
		public int FullScreenRefreshRateInHz;
		public PresentFlag PresentFlag;
		public bool EnableAutoDepthStencil;
		public DepthFormat AutoDepthStencilFormat;
		public SwapEffect SwapEffect;
		public PresentInterval PresentationInterval;
		public int BackBufferWidth;
		public int BackBufferHeight;
		public Format BackBufferFormat;

		internal PresentParameters Copy() { return (PresentParameters)MemberwiseClone(); }
	}

	public class DisplayMode
	{
		public Format Format = Format.X8R8G8B8;
		public int RefreshRate = 60;
	}

	public class AdapterInformation
	{
		public DisplayMode CurrentDisplayMode { get { return new DisplayMode(); } }
	}

	public static class Manager
	{
		/// <summary>
		/// There is always one adapter, with a fixed X8R8G8B8 mode at 60 Hz. Managed DirectX
		/// reports the machine's real adapters and current display mode.
		/// </summary>
		public static readonly AdapterInformation[] Adapters = { new AdapterInformation() };
	}

	public static class Geometry
	{
		public static float DegreeToRadian(float degree) { return degree * (float)Math.PI / 180f; }
	}

	public struct ColorValue
	{
		public float Red, Green, Blue, Alpha;
		public ColorValue(float red, float green, float blue, float alpha) { Red = red; Green = green; Blue = blue; Alpha = alpha; }
		public static ColorValue FromColor(Color color) { return new ColorValue(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f); }

		internal Color ToColor()
		{
			Func<float, int> c = f => (int)Math.Round(Math.Max(0, Math.Min(1, f)) * 255);
			return Color.FromArgb(c(Alpha), c(Red), c(Green), c(Blue));
		}
	}

	public struct Material
	{
		public ColorValue AmbientColor, DiffuseColor, EmissiveColor, SpecularColor;
		public float SpecularSharpness;
		public Color Ambient { get { return AmbientColor.ToColor(); } set { AmbientColor = ColorValue.FromColor(value); } }
		public Color Diffuse { get { return DiffuseColor.ToColor(); } set { DiffuseColor = ColorValue.FromColor(value); } }
		public Color Emissive { get { return EmissiveColor.ToColor(); } set { EmissiveColor = ColorValue.FromColor(value); } }
		public Color Specular { get { return SpecularColor.ToColor(); } set { SpecularColor = ColorValue.FromColor(value); } }
	}

	/// <summary>
	/// A light slot of the device; changes take effect at Update, which has nothing to send here.
	/// </summary>
	public class Light
	{
		public LightType Type;
		public Vector3 Direction, Position;
		public float Attenuation0, Attenuation1, Attenuation2, Range, Falloff, InnerConeAngle, OuterConeAngle;
		public Color Ambient, Diffuse, Specular;
		public bool Enabled;
		public void Update() { }
	}

	/// <summary>
	/// Render states, with Direct3D's defaults.
	/// </summary>
	public class RenderStates
	{
		public bool Lighting = true;
		public bool AlphaBlendEnable;
		public Blend SourceBlend = Blend.One;
		public Blend DestinationBlend = Blend.Zero;
		public bool ZBufferEnable;
		public Cull CullMode = Cull.CounterClockwise;
	}

	public class Transforms
	{
		public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
	}

	public class DrawnPrimitives
	{
		public PrimitiveType Type;
		public int StartVertex, PrimitiveCount;
		public Array Vertices;
		public Texture Texture;
	}

	public class DrawnSubset
	{
		public Mesh Mesh;
		public int Subset;
		public Matrix World;
		public Material Material;
		public Texture Texture;
	}

	public class DrawnText
	{
		public string Text;
		public Rectangle Rectangle;
		public DrawTextFormat Format;
		public Color Color;
	}

	public class Device : IDisposable
	{
		public const int NumberLights = 8;

		public readonly DeviceType DeviceType;
		public readonly CreateFlags CreateFlags;
		public readonly IntPtr RenderWindow;
		public readonly PresentParameters CreationParameters;
		public readonly List<PresentParameters> Resets = new List<PresentParameters>();

		public RenderStates RenderState { get; private set; }
		public Dictionary<TextureStageStates, int>[] StageStates { get; private set; }
		public readonly List<Light> Lights = new List<Light>();
		public readonly Transforms Transform = new Transforms();
		public Material Material;
		public readonly Texture[] Textures = new Texture[8];
		public VertexFormats VertexFormat;
		public VertexBuffer StreamSource;

		/// <summary>
		/// What was drawn since the last BeginScene.
		/// </summary>
		public readonly List<DrawnPrimitives> Primitives = new List<DrawnPrimitives>();
		public readonly List<DrawnSubset> Subsets = new List<DrawnSubset>();
		public readonly List<DrawnText> Texts = new List<DrawnText>();
		public Color ClearColor;
		public ClearFlags Cleared;
		public int Presented;
		public bool InScene;
		public bool Disposed;

		/// <summary>
		/// The adapter number is ignored here; the real constructor creates the device on that
		/// adapter.
		/// </summary>
		public Device(int adapter, DeviceType deviceType, IntPtr renderWindowHandle, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
		{
			DeviceType = deviceType;
			CreateFlags = behaviorFlags;
			RenderWindow = renderWindowHandle;
			CreationParameters = presentationParameters[0].Copy();
			for (int i = 0; i < NumberLights; i++)
				Lights.Add(new Light());
			ResetStates();
		}

		private void ResetStates()
		{
			RenderState = new RenderStates();
			StageStates = new Dictionary<TextureStageStates, int>[Textures.Length];
			for (int i = 0; i < StageStates.Length; i++)
				StageStates[i] = new Dictionary<TextureStageStates, int>();
		}

		/// <summary>
		/// As on Direct3D 9, a reset returns the render and texture-stage states to their defaults.
		/// </summary>
		public void Reset(params PresentParameters[] presentationParameters)
		{
			Resets.Add(presentationParameters[0].Copy());
			ResetStates();
		}

		public void SetTextureStageState(int stage, TextureStageStates state, int value) { StageStates[stage][state] = value; }
		public void SetTexture(int stage, Texture texture) { Textures[stage] = texture; }
		/// <summary>
		/// The stream number and byte offset are ignored, unlike Direct3D, which reads vertices
		/// from that offset of that stream.
		/// </summary>
		public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes) { StreamSource = streamData; }

		public void SetTransform(TransformType state, Matrix matrix)
		{
			switch (state)
			{
				case TransformType.World: Transform.World = matrix; break;
				case TransformType.View: Transform.View = matrix; break;
				case TransformType.Projection: Transform.Projection = matrix; break;
			}
		}

		public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
		{
			Primitives.Add(new DrawnPrimitives
			{
				Type = primitiveType, StartVertex = startVertex, PrimitiveCount = primitiveCount,
				Vertices = StreamSource.Contents(), Texture = Textures[0],
			});
		}

		/// <summary>
		/// Nothing is cleared, and the depth and stencil values are ignored; only the colour and
		/// flags are kept.
		/// </summary>
		public void Clear(ClearFlags flags, Color color, float zdepth, int stencil) { ClearColor = color; Cleared = flags; }

		public void BeginScene()
		{
			InScene = true;
			Primitives.Clear();
			Subsets.Clear();
			Texts.Clear();
		}

		public void EndScene() { InScene = false; }
		/// <summary>
		/// Present only counts calls here; Direct3D shows the back buffer.
		/// </summary>
		public void Present() { Presented++; }
		public void Dispose() { Disposed = true; }
	}

	public class Sprite : IDisposable
	{
		/// <summary>
		/// This sprite does nothing, unlike the Direct3D sprite, which batches 2D drawing.
		/// </summary>
		public Sprite(Device device) { }
		public void Dispose() { }
	}

	public static class CustomVertex
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct TransformedColoredTextured
		{
			public float X, Y, Z, Rhw;
			public int Color;
			public float Tu, Tv;
			public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture1;
		}
	}

	public class VertexBuffer : IDisposable
	{
		private readonly Type type;
		private readonly int numberVertices;
		private readonly byte[] bytes;

		public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
		{
			type = typeVertexType;
			numberVertices = numVerts;
			bytes = new byte[numVerts * Marshal.SizeOf(typeVertexType)];
		}

		/// <summary>
		/// The offset, size and flags are ignored, and the stream covers the whole buffer; Unlock
		/// has nothing to release.
		/// </summary>
		public GraphicsStream Lock(int offsetToLock, int sizeToLock, LockFlags flags) { return new GraphicsStream(bytes); }
		public void Unlock() { }

		/// <summary>
		/// The vertices the buffer holds now, as an array of its vertex type.
		/// </summary>
		public Array Contents() { return new GraphicsStream(bytes).Read(type, numberVertices); }

		public void Dispose() { }
	}
}
