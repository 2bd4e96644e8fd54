using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace EasyMDX
{
	/// <summary>
	/// None is the first member, so a default or zeroed Flip value means no flipping.
	/// </summary>
	public enum Flip
	{
		None,
		Horizontal,
		Vertical,
	}

	public delegate void EasyMDXDelegate();

	/// <summary>
	/// ベクトル
	/// </summary>
	public struct EasyVector
	{
		/// <summary>
		/// This field is the only storage; X, Y, Z and W read and write straight through it, so the
		/// struct is just four floats.
		/// </summary>
		internal Vector4 Vector4;

		/// <summary>
		/// Every operator works component by component, W included; * is not a dot or cross
		/// product.
		/// </summary>
		public static EasyVector operator +(EasyVector a, EasyVector b) { return new EasyVector(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
		public static EasyVector operator +(EasyVector v, float f) { return new EasyVector(v.X + f, v.Y + f, v.Z + f, v.W + f); }
		public static EasyVector operator +(float f, EasyVector v) { return new EasyVector(f + v.X, f + v.Y, f + v.Z, f + v.W); }
		public static EasyVector operator -(EasyVector a, EasyVector b) { return new EasyVector(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
		public static EasyVector operator -(EasyVector v, float f) { return new EasyVector(v.X - f, v.Y - f, v.Z - f, v.W - f); }
		public static EasyVector operator -(float f, EasyVector v) { return new EasyVector(f - v.X, f - v.Y, f - v.Z, f - v.W); }
		public static EasyVector operator *(EasyVector a, EasyVector b) { return new EasyVector(a.X * b.X, a.Y * b.Y, a.Z * b.Z, a.W * b.W); }
		public static EasyVector operator *(EasyVector v, float f) { return new EasyVector(v.X * f, v.Y * f, v.Z * f, v.W * f); }
		public static EasyVector operator *(float f, EasyVector v) { return new EasyVector(f * v.X, f * v.Y, f * v.Z, f * v.W); }
		/// <summary>
		/// Float division never throws: a zero component gives infinity or NaN in that slot only.
		/// </summary>
		public static EasyVector operator /(EasyVector a, EasyVector b) { return new EasyVector(a.X / b.X, a.Y / b.Y, a.Z / b.Z, a.W / b.W); }
		public static EasyVector operator /(EasyVector v, float f) { return new EasyVector(v.X / f, v.Y / f, v.Z / f, v.W / f); }
		public static EasyVector operator /(float f, EasyVector v) { return new EasyVector(f / v.X, f / v.Y, f / v.Z, f / v.W); }
		public static EasyVector operator %(EasyVector a, EasyVector b) { return new EasyVector(a.X % b.X, a.Y % b.Y, a.Z % b.Z, a.W % b.W); }
		public static EasyVector operator %(EasyVector v, float f) { return new EasyVector(v.X % f, v.Y % f, v.Z % f, v.W % f); }
		public static EasyVector operator %(float f, EasyVector v) { return new EasyVector(f % v.X, f % v.Y, f % v.Z, f % v.W); }

		/// <summary>
		/// The getter drops W and the setter resets W to 0, so a round trip through Vector3 loses
		/// W.
		/// </summary>
		internal Vector3 Vector3
		{
			get { return new Vector3(X, Y, Z); }
			set { Vector4 = new Vector4(value.X, value.Y, value.Z, 0.0F); }
		}

		/// <summary>
		/// The setter zeroes both Z and W, unlike the two-argument constructor, which sets W to 1.
		/// </summary>
		internal Vector2 Vector2
		{
			get { return new Vector2(X, Y); }
			set { Vector4 = new Vector4(value.X, value.Y, 0.0F, 0.0F); }
		}
		
		public float X
		{
			get { return Vector4.X; }
			set { Vector4.X = value; }
		}

		public float Y
		{
			get { return Vector4.Y; }
			set { Vector4.Y = value; }
		}
		
		public float Z
		{
			get { return Vector4.Z; }
			set { Vector4.Z = value; }
		}
		
		public float W
		{
			get { return Vector4.W; }
			set { Vector4.W = value; }
		}

		/// <summary>
		/// X, Y, Z, W の値から、頂点の原点からの長さを計算して返します
		/// </summary>
		/// <returns></returns>
		public float Length() { return Vector4.Length(); }

		public EasyVector(float x, float y, float z, float w) { Vector4 = new Vector4(x, y, z, w); }
		/// <summary>
		/// The three-value constructor sets W to 0.
		/// </summary>
		public EasyVector(float x, float y, float z) { Vector4 = new Vector4(x, y, z, 0.0F); }
		/// <summary>
		/// The two-value constructor sets W to 1, so new EasyVector(2, 3) is (2, 3, 0, 1).
		/// </summary>
		public EasyVector(float x, float y) { Vector4 = new Vector4(x, y, 0.0F, 1.0F); }
		/// <summary>
		/// All four components, W included, get the same value.
		/// </summary>
		public EasyVector(float v) { Vector4 = new Vector4(v, v, v, v); }

		/// <summary>
		/// Zero and One are built with the three-value constructor, so One is (1, 1, 1, 0). They
		/// are writable static fields, and EasyFrame and EasyMesh read them whenever they need a
		/// default.
		/// </summary>
		public static EasyVector Zero = new EasyVector(0.0F, 0.0F, 0.0F);
		public static EasyVector One = new EasyVector(1.0F, 1.0F, 1.0F);
	}

	/// <summary>
	/// スプライト
	/// </summary>
	public class EasySprite
	{
		internal Sprite Sprite { get; private set; }

		public EasySprite()
		{
		}
	}

	/// <summary>
	/// マテリアル
	/// </summary>
	public class EasyMaterial
	{
		private Material _Material;

		/// <summary>
		/// Material.
		/// </summary>
		internal Material Material { get { return _Material; } }

		/// <summary>
		/// Ambient.
		/// </summary>
		private EasyColor _Ambient;
		/// <summary>
		/// Ambient.
		/// </summary>
		public EasyColor Ambient
		{
			get { return _Ambient; }
			// Each color setter stores the EasyColor and also writes its Color into the held
			// Material, so the getter and the rendered value stay in step.
			set { _Material.Ambient = (_Ambient = value).Color; }
		}

		/// <summary>
		/// Diffuse.
		/// </summary>
		private EasyColor _Diffuse;
		/// <summary>
		/// Diffuse.
		/// </summary>
		public EasyColor Diffuse
		{
			get { return _Diffuse; }
			set { _Material.Diffuse = (_Diffuse = value).Color; }
		}

		/// <summary>
		/// Emissive.
		/// </summary>
		private EasyColor _Emissive;
		/// <summary>
		/// Emissive.
		/// </summary>
		public EasyColor Emissive
		{
			get { return _Emissive; }
			set { _Material.Emissive = (_Emissive = value).Color; }
		}

		/// <summary>
		/// Specular.
		/// </summary>
		private EasyColor _Specular;
		/// <summary>
		/// Specular.
		/// </summary>
		public EasyColor Specular
		{
			get { return _Specular; }
			set { _Material.Specular = (_Specular = value).Color; }
		}

		/// <summary>
		/// クローンを生成します
		/// </summary>
		/// <returns></returns>
		public EasyMaterial Clone()
		{
			// The Material struct is passed by value, so the clone's colors can change without
			// touching the source.
			return new EasyMaterial(_Material);
		}

		/// <param name="ambient">基本色</param>
		/// <param name="diffuse">散乱色</param>
		/// <param name="emissive">放射光</param>
		/// <param name="specular">光沢色</param>
		public EasyMaterial(EasyColor ambient, EasyColor diffuse, EasyColor emissive, EasyColor specular)
		{
			_Material = new Material();
			// Sharpness is fixed at 5 only on this path; the Material-based constructor keeps
			// whatever the source carried.
			_Material.SpecularSharpness = 5.0F;

			// The setters write into _Material, so they must run after it is created above.
			Ambient = ambient;
			Diffuse = diffuse;
			Emissive = emissive;
			Specular = specular;
		}

		/// <summary>
		/// Emissive, Specular を、それぞれ Black で初期化します。
		/// </summary>
		/// <param name="ambient">Ambient.</param>
		/// <param name="diffuse">Diffuse.</param>
		public EasyMaterial(EasyColor ambient, EasyColor diffuse)
			: this(ambient, diffuse, EasyColor.Black, EasyColor.Black)
		{
		}

		/// <summary>
		/// Ambient, Diffuse を、同じ value で初期化します。
		/// Emissive, Specular は、それぞれ Black で初期化します。
		/// </summary>
		/// <param name="diffuse">Diffuse.</param>
		public EasyMaterial(EasyColor diffuse)
			: this(diffuse, diffuse)
		{
		}

		/// <summary>
		/// マテリアルを使用して EasyMaterial オープジェクトを初期化します。
		/// material は、複製されたものではなく、参照されます。
		/// </summary>
		/// <param name="material">使用するマテリアル</param>
		internal EasyMaterial(Material material)
		{
			_Material = material;
			// The cached colors are read from the material itself, so the getters match what gets
			// rendered.
			_Ambient = new EasyColor(material.Ambient);
			_Diffuse = new EasyColor(material.Diffuse);
			_Emissive = new EasyColor(material.Emissive);
			_Specular = new EasyColor(material.Specular);
		}
	}

	/// <summary>
	/// Frame（無演算モード）
	/// </summary>
	public struct EasyFrame
	{
		public EasyVector Location;
		public EasyVector Angle;
		public EasyVector Scale;
		public float Transition;

		public EasyFrame(
			EasyVector angle,
			float transition,
			EasyVector location,
			EasyVector scale )
		{
			Angle = angle;
			Transition = transition;
			Location = location;
			Scale = scale;
		}

		public EasyFrame(
			EasyVector angle,
			float transition,
			EasyVector location)
		{
			Angle = angle;
			Transition = transition;
			Location = location;
			Scale = EasyVector.One;
		}

		public EasyFrame(
			EasyVector angle,
			float transition)
		{
			Angle = angle;
			Transition = transition;
			Location = EasyVector.Zero;
			Scale = EasyVector.One;
		}

		public EasyFrame(
			float transition,
			EasyVector location,
			EasyVector scale)
		{
			// Constructors without an angle use Zero; those without a location use Zero; those
			// without a scale use One.
			Angle = EasyVector.Zero;
			Transition = transition;
			Location = location;
			Scale = scale;
		}

		public EasyFrame(
			float transition,
			EasyVector location)
		{
			Angle = EasyVector.Zero;
			Transition = transition;
			Location = location;
			Scale = EasyVector.One;
		}

		public EasyFrame(
			float transition)
		{
			Angle = EasyVector.Zero;
			Transition = transition;
			Location = EasyVector.Zero;
			Scale = EasyVector.One;
		}
	}

	/// <summary>
	/// メッシュ
	/// </summary>
	public class EasyMesh : IDisposable
	{
		public EasyVector Location;
		public EasyVector Angle;
		/// <summary>
		/// Scale starts at One so a new mesh is not scaled to nothing; Location and Angle default
		/// to all zeros.
		/// </summary>
		public EasyVector Scale = EasyVector.One;

		/// <summary>
		/// Mesh.
		/// </summary>
		internal Mesh Mesh { get; private set; }

		/// <summary>
		/// オリジナルデータをリンクしている場合の基底データへの参照が入ります。
		/// </summary>
		public EasyMesh Base { get; private set; }

		/// <summary>
		/// マテリアル.
		/// </summary>
		public EasyMaterial[] Materials { get; private set; }

		/// <summary>
		/// テクスチャー.
		/// </summary>
		public EasyTexture[] Textures { get; private set; }

		/// <summary>
		/// マテリアルの数を表します.
		/// </summary>
		public int NumberMaterials { get { return Materials.Length; } }

		/// <summary>
		/// Mesh を再複製し、完全なクローンを生成します。
		/// 複製処理が走る為に時間がかかりがちなので、頻発する禁。
		/// さらに、マテリアルとテクスチャーも複製します。
		/// </summary>
		/// <returns>クローンを返します.</returns>
		public EasyMesh Clone()
		{
			EasyMesh copy = new EasyMesh();

			copy.Base = null; // クローンはリンクを持ちません。
			// Builds a new Direct3D mesh on the same device with the same options and vertex
			// format, so the copy owns its own buffers.
			copy.Mesh = Mesh.Clone(Mesh.Options.Value, Mesh.VertexFormat, Mesh.Device);

			copy.Materials = new EasyMaterial[NumberMaterials];
			copy.Textures = new EasyTexture[NumberMaterials];
			// A link's null entries are filled from its Base, so the copy holds what it draws with.
			for (int i = 0; i < NumberMaterials; i++)
			{
				copy.Materials[i] = GetMaterial(i).Clone();
				// テクスチャーは null である可能性もある
				copy.Textures[i] = GetTexture(i) == null ? null : GetTexture(i).Clone();
			}

			return copy;
		}

		/// <summary>
		/// マテリアルを返します。
		/// マテリアルはメッシュデータか、Baseメッシュデータを参照して検索されます。
		/// </summary>
		/// <param name="index">配列位置を表すインデックス</param>
		/// <returns>EasyMaterials.</returns>
		public EasyMaterial GetMaterial(int index)
		{
			// A link's own entry wins; a null entry falls back along the Base chain. The index
			// must be below NumberMaterials, which a link shares with its base.
			if (Materials[index] != null)
				return Materials[index];
			else if (Base != null)
				return Base.GetMaterial(index);
			else
				return null; // あり得ない筈。
		}

		/// <summary>
		/// マテリアルを返します。DirectX.Direct3D.Material として返します。
		/// </summary>
		/// <param name="index">配列位置を表すインデックス</param>
		/// <returns>Material.</returns>
		internal Material GetMaterialMaterial(int index)
		{
			EasyMaterial m = GetMaterial(index);
			if (m == null)
			{
				// Reached only when neither this mesh nor any base holds a material at the index.
				throw new InvalidProgramException(@"GetMaterialMaterial メソッドにて、ナル-マテリアルのプログラムエラーが発生しました！");
			}
			return m.Material;
		}

		/// <summary>
		/// テクスチャーを返します。
		/// テクスチャーはメッシュデータか、Baseメッシュデータを参照して検索されます。
		/// </summary>
		/// <param name="index">配列位置を表すインデックス</param>
		/// <returns>EasyTexture.</returns>
		public EasyTexture GetTexture(int index)
		{
			if (Textures[index] != null)
				return Textures[index];
			else if (Base != null)
				return Base.GetTexture(index);
			else
				return null;
		}

		/// <summary>
		/// テクスチャーを返します。DirectX.Direct3D.Texture として返します。
		/// </summary>
		/// <param name="index">配列位置を表すインデックス</param>
		/// <returns>Texture.</returns>
		internal Texture GetTextureTexture(int index)
		{
			EasyTexture e = GetTexture(index);
			// A null texture means the subset is untextured, so null is passed on rather than
			// thrown.
			if (e == null) return null;
			return e.Texture;
		}

		/// <summary>
		/// Mesh のクローンを生成します。データの複製は起こらず、
		/// マテリアルやテクスチャーの情報は初期値 ( null ) となります。
		/// Base にメッシュ情報がセットされます。
		/// </summary>
		/// <returns>EasyMesh.</returns>
		public EasyMesh MakeLink()
		{
			EasyMesh model = new EasyMesh();

			model.Base = this;
			// The link shares the same Mesh object, which only the base disposes.
			model.Mesh = Mesh;
			// These arrays start all null, so every lookup falls through to Base until an entry is
			// assigned here.
			model.Materials = new EasyMaterial[NumberMaterials];
			model.Textures = new EasyTexture[NumberMaterials];

			return model;
		}

		#region 破棄

		/// <summary>
		/// 破棄.
		/// </summary>
		public void Dispose()
		{
			// Only textures held in this mesh's own array are disposed. A link's null entries
			// leave its base's textures alone, and a link leaves the shared Mesh to its base.
			foreach (EasyTexture t in Textures)
				if (t != null)
					t.Dispose();

			if (Base == null)
				Mesh.Dispose();
		}

		#endregion

		#region 初期化

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow オブジェクト</param>
		/// <param name="mesh">Mesh</param>
		/// <param name="ems">ExtendedMaterial</param>
		private void Initialize(EasyWindow window, Mesh mesh, ExtendedMaterial[] ems)
		{
			// A loaded mesh is always a root with no Base.
			Base = null;

			Mesh = mesh;
			Materials = new EasyMaterial[ems.Length];
			Textures = new EasyTexture[ems.Length];

			for (int i = 0; i < Materials.Length; i++)
			{
				// テクスチャは null かもっていう
				Textures[i] = null;
				Materials[i] = new EasyMaterial(ems[i].Material3D);
				// Every loaded material has its ambient replaced by its diffuse, so the file's
				// ambient value is never used.
				Materials[i].Ambient = Materials[i].Diffuse;

				// A null file name leaves this entry null, which means no texture.
				if (ems[i].TextureFilename != null)
					try
					{
						Textures[i] = window.LoadTexture(ems[i].TextureFilename);
					}
					catch (System.IO.FileNotFoundException)
					{
						// Rethrown with the texture file name in the message; the first exception
						// is not kept as the inner exception.
						throw new System.IO.FileNotFoundException(ems[i].TextureFilename + @" というテクスチャファイルが見つかりませんでした！");
					}
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow オブジェクト</param>
		/// <param name="stream">Streamファイル</param>
		private void Initialize(EasyWindow window, System.IO.Stream stream)
		{
			ExtendedMaterial[] ems;
			Mesh mesh = Mesh.FromStream(stream, MeshFlags.VbManaged | MeshFlags.IbSystemMem, window.Graphics.Device, out ems);
			Initialize(window, mesh, ems);
		}

		#endregion

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow オブジェクト</param>
		/// <param name="mesh">Mesh</param>
		/// <param name="ems">ExtendedMaterial</param>
		internal EasyMesh(EasyWindow window, Mesh mesh, ExtendedMaterial[] ems)
		{
			Initialize(window, mesh, ems);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow オブジェクト</param>
		/// <param name="mesh">Mesh</param>
		internal EasyMesh(EasyWindow window, Mesh mesh)
		{
			// One default material: white diffuse with the rest black. Initialize then makes its
			// ambient white too.
			ExtendedMaterial[] ems = new ExtendedMaterial[1];
			Material m = new Material();
			m.Ambient = Color.Black;
			m.Diffuse = Color.White;
			m.Emissive = Color.Black;
			m.Specular = Color.Black;

			// ExtendedMaterial is a struct, so the array element can be filled in place without
			// being constructed first.
			ems[0].TextureFilename = null;
			ems[0].Material3D = m;

			Initialize(window, mesh, ems);
		}

		/// <summary>
		/// 初期化、旧形式のEasyMesh サポート用.
		/// </summary>
		/// <param name="window">EasyWindow オブジェクト</param>
		/// <param name="stream">Streamファイル</param>
		public EasyMesh(EasyWindow window, System.IO.Stream stream)
		{
			Initialize(window, stream);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow オブジェクト</param>
		/// <param name="fileName">Xファイルのパス</param>
		public EasyMesh(EasyWindow window, string fileName)
		{
			using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open))
			{
				Initialize(window, fs);
				fs.Close();
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow オブジェクト</param>
		/// <param name="buffer">Xファイルのデータを含んだバイト列</param>
		public EasyMesh(EasyWindow window, byte[] buffer)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer))
			{
				Initialize(window, ms);
				ms.Close();
			}
		}

		/// <summary>
		/// private, pliblic: ×, ×
		/// </summary>
		private EasyMesh() { }
	}

	/// <summary>
	/// モデル
	/// </summary>
	public class EasyModel : IDisposable
	{
		public EasyVector Location;
		public EasyVector Angle;
		public EasyVector Scale = EasyVector.One;

		public EasyMesh[] Meshes { get; private set; }


		/// <summary>
		/// クローンを生成します。
		/// </summary>
		/// <returns>クローンEasyModel.</returns>
		public EasyModel Clone()
		{
			EasyModel copy = new EasyModel();

			// Each mesh is deep-copied, but Location, Angle and Scale are not copied; the new
			// model starts at the defaults.
			copy.Meshes = new EasyMesh[Meshes.Length];
			for (int i = 0; i < Meshes.Length; i++)
				copy.Meshes[i] = Meshes[i].Clone();

			return copy;
		}

		/// <summary>
		/// オリジナルデータをリンクするクローンを生成します。
		/// </summary>
		/// <returns>EasyModel.</returns>
		public EasyModel MakeLink()
		{
			EasyModel copy = new EasyModel();

			copy.Meshes = new EasyMesh[Meshes.Length];
			for (int i = 0; i < Meshes.Length; i++)
				copy.Meshes[i] = Meshes[i].MakeLink();

			return copy;
		}

		#region 破棄処理

		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
			foreach (EasyMesh mesh in Meshes)
				mesh.Dispose();
		}

		#endregion

		#region 初期化処理

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="stream">Streamファイル</param>
		public void Initialize( EasyWindow window, System.IO.Stream stream )
		{
			// Calling this again replaces Meshes; the earlier meshes are not disposed here.
			List<EasyMesh> meshes = new List<EasyMesh>();

			// The default templates must be registered before the stream is read, or the standard
			// X file objects will not parse.
			using (XFileManager xfm = new XFileManager())
			{
				// 標準テンプレートを登録
				xfm.RegisterDefaultTemplates();

				// Xファイルを読み込む
				using (XFile xf = xfm.FromStream(stream))
				{
					// Grap all of the child objects out
					for (int i = 0; i < xf.NumberChildren; i++)
					{
						ExtendedMaterial[] ems;
						// Each top-level child becomes one EasyMesh with its own materials. A file
						// with no children gives an empty Meshes array.
						Mesh mesh = Mesh.FromX(xf.GetChild(i), MeshFlags.VbManaged | MeshFlags.IbSystemMem, window.Graphics.Device, out ems);
						meshes.Add( new EasyMesh( window, mesh, ems ) );
					}
				}
			}

			Meshes = meshes.ToArray();
		}
		
		#endregion

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="stream">Streamファイル</param>
		public EasyModel(EasyWindow window, System.IO.Stream stream)
		{
			Initialize(window, stream);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="fileName">ファイル名</param>
		public EasyModel(EasyWindow window, string fileName)
		{
			using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open))
			{
				Initialize(window, fs);
				fs.Close();
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow.</param>
		/// <param name="buffer">バッファ.</param>
		public EasyModel(EasyWindow window, byte[] buffer)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer))
			{
				Initialize(window, ms);
				ms.Close();
			}
		}

		/// <summary>
		/// private, pliblic: ×, ×
		/// </summary>
		private EasyModel() {
		}
	}

	/// <summary>
	/// テクスチャー
	/// </summary>
	public class EasyTexture : IDisposable
	{
		public EasyWindow Window { get; private set; }

		/// <summary>
		/// テクスチャー.
		/// </summary>
		internal Texture Texture { get; private set; }

		/// <summary>
		/// Texture の SurfaceDescription を返します（計算用!）
		/// </summary>
		internal SurfaceDescription Description { get { return Texture.GetLevelDescription(0); } }

		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>
		/// The real size can be larger than Width and Height when the texture was rounded up to a
		/// power of two.
		/// </summary>
		public int RealWidth { get { return Description.Width; } }
		public int RealHeight { get { return Description.Height; } }

		/// <summary>
		/// x を 実ピクセル数に直した形で返します。
		/// </summary>
		/// <param name="x">値</param>
		/// <returns>フロート値</returns>
		public float GetRealFloatX(float x) { return x * Description.Width / Width; }
		/// <summary>
		/// y を 実ピクセル数に直した形で返します。
		/// </summary>
		/// <param name="y">値</param>
		/// <returns>フロート値</returns>
		public float GetRealFloatY(float y) { return y * Description.Height / Height; }

		/// <summary>
		/// クローンを生成します。
		/// </summary>
		/// <returns>EasyTexture.</returns>
		public EasyTexture Clone()
		{
			// The copy keeps the same logical size and format; its constructor rounds the real
			// size up to powers of two.
			EasyTexture copy = new EasyTexture(Window, Width, Height, Description.Format);

			// 複製する。
			GraphicsStream source = Texture.LockRectangle(0, LockFlags.ReadOnly);
			try
			{
				// 複製先に貼り付ける。
				GraphicsStream dest = copy.Texture.LockRectangle(0, LockFlags.None);
				try
				{
					// Reads RealHeight by RealWidth uint values, which assumes four bytes per
					// pixel in the source format.
					dest.Write(source.Read(typeof(uint), new int[] { RealHeight, RealWidth }));
					dest.Close();
				}
				finally { if (dest != null) dest.Dispose(); }
				// The destination is unlocked before the source is unlocked below.
				copy.Texture.UnlockRectangle(0);
				source.Close();
			}
			finally { if (source != null) source.Dispose(); }
			Texture.UnlockRectangle(0);

			return copy;
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
			Texture.Dispose();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="stream">ストリームオブジェクト</param>
		private void Initialize(EasyWindow window, System.IO.Stream stream)
		{
			ImageInformation ii = TextureLoader.ImageInformationFromStream(stream);
			// Reading the image information moves the stream forward, so it is rewound to load
			// from the start. The stream must therefore be seekable.
			stream.Seek(0, System.IO.SeekOrigin.Begin);
			// Width and Height are set inline to the image's own size.
			Texture = TextureLoader.FromStream(
				(Window = window).Graphics.Device, // D3D9 device to create the texture
				stream, // Stream to load from
				(Width = ii.Width), (Height = ii.Height),
				0, // Use default number of mip-levels
				0, // Normal textures cannot use RenderTarget or DepthStencil usage
				ii.Format, // Use the format (I.E. a 24-bit texture can be loaded as a 24-bit texture)
				Pool.Managed,
				Filter.None,
				Filter.None,
				0); // No color-key
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="bitmap">EasyBitmap</param>
		private void Initialize(EasyWindow window, EasyBitmap bitmap)
		{
			Width = bitmap.Width;
			Height = bitmap.Height;
			Texture = new Texture((Window = window).Graphics.Device, bitmap.Bitmap, Usage.None, Pool.Managed);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="bitmap">EasyBitmap</param>
		public EasyTexture(EasyWindow window, EasyBitmap bitmap)
		{
			Initialize(window, bitmap);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		public EasyTexture(EasyWindow window, int width, int height)
		{
			Initialize(window, new EasyBitmap(width, height));
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		/// <param name="format">フォーマット</param>
		internal EasyTexture(EasyWindow window, int width, int height, Microsoft.DirectX.Direct3D.Format format)
		{
			Width = width;
			Height = height;

			int wi = 1;
			// Rounds up to the next power of two: a width of 100 gives 128, while 64 stays 64. If
			// Width is 1 or less, the passed width is used as is.
			while (wi < Width)
				width = ( wi = wi << 1 );

			int he = 1;
			while (he < Height)
				height = ( he = he << 1 );

			// Zero mip levels asks for a full chain, and zero usage gives a plain texture in the
			// managed pool.
			Texture = new Microsoft.DirectX.Direct3D.Texture((Window = window).Graphics.Device, width, height, 0, 0, format, Pool.Managed);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="stream">ストリームオブジェクト</param>
		public EasyTexture(EasyWindow window, System.IO.Stream stream)
		{
			Initialize(window, stream);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow</param>
		/// <param name="fileName">ファイル名</param>
		public EasyTexture(EasyWindow window, string fileName)
		{
			using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open))
			{
				Initialize(window, fs);
				fs.Close();
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="window">EasyWindow.</param>
		/// <param name="buffer">バッファ.</param>
		public EasyTexture(EasyWindow window, byte[] buffer)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer))
			{
				Initialize(window, ms);
				ms.Close();
			}
		}

		/// <summary>
		/// private, pliblic: ×, ×
		/// </summary>
		private EasyTexture() { }
	}
}
