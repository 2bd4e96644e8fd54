// A stand-in for Managed DirectX (Microsoft.DirectX.Direct3D, the Direct3DX part): meshes and .x
// files. It reads text .x files as far as EasyMDX needs: the top-level data objects, and each
// Mesh's MeshMaterialList materials; vertex and face data are skipped, and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.DirectX.Direct3D
{
	[Flags] public enum MeshFlags { VbManaged = 0x20, IbSystemMem = 0x100 }

	public struct ExtendedMaterial
	{
		public Material Material3D;
		public string TextureFilename;
	}

	public class MeshOptions
	{
		public MeshFlags Value;
	}

	public class Mesh : IDisposable
	{
		public readonly int NumberSubsets;
		public Device Device { get; private set; }
		public MeshOptions Options { get; private set; }
		public VertexFormats VertexFormat { get; private set; }
		public bool Disposed;

		private Mesh(int numberSubsets, MeshFlags options, VertexFormats vertexFormat, Device device)
		{
			NumberSubsets = numberSubsets;
			Options = new MeshOptions { Value = options };
			VertexFormat = vertexFormat;
			Device = device;
		}

		public static Mesh FromStream(Stream stream, MeshFlags options, Device device, out ExtendedMaterial[] materials)
		{
			XData root = XData.Parse(stream);
			materials = root.Find("Mesh").SelectMany(mesh => mesh.Materials(root)).ToArray();
			// The vertex format is always Position | Normal here, not the one the file declares,
			// and NumberSubsets is just the count of materials found.
			return new Mesh(materials.Length, options, VertexFormats.Position | VertexFormats.Normal, device);
		}

		public static Mesh FromX(XFileData xofObjMesh, MeshFlags options, Device device, out ExtendedMaterial[] materials)
		{
			if (xofObjMesh.Data.Type != "Mesh")
				throw new InvalidCallException();
			materials = xofObjMesh.Data.Materials(xofObjMesh.Root).ToArray();
			return new Mesh(materials.Length, options, VertexFormats.Position | VertexFormats.Normal, device);
		}

		public Mesh Clone(MeshFlags options, VertexFormats vertexFormat, Device device)
		{
			return new Mesh(NumberSubsets, options, vertexFormat, device);
		}

		/// <summary>
		/// Kept on the device with the world transform, material and texture it is drawn with.
		/// </summary>
		public void DrawSubset(int attributeID)
		{
			if (attributeID < NumberSubsets)
				Device.Subsets.Add(new DrawnSubset { Mesh = this, Subset = attributeID, World = Device.Transform.World, Material = Device.Material, Texture = Device.Textures[0] });
		}

		public void Dispose() { Disposed = true; }
	}

	public class XFileManager : IDisposable
	{
		/// <summary>
		/// Registers nothing here; Parse drops template objects instead of reading them.
		/// </summary>
		public void RegisterDefaultTemplates() { }
		public XFile FromStream(Stream stream) { return new XFile(XData.Parse(stream)); }
		public void Dispose() { }
	}

	public class XFile : IDisposable
	{
		private readonly XData root;
		internal XFile(XData root) { this.root = root; }
		public int NumberChildren { get { return root.Children.Count; } }
		public XFileData GetChild(int index) { return new XFileData(root.Children[index], root); }
		public void Dispose() { }
	}

	public class XFileData
	{
		internal readonly XData Data, Root;
		internal XFileData(XData data, XData root) { Data = data; Root = root; }
	}

	/// <summary>
	/// One data object of a text .x file: its template name, its own name, its values (numbers and
	/// strings, separators dropped), its child objects and, for a reference, the name it refers to.
	/// </summary>
	internal class XData
	{
		public string Type, Name, Reference;
		public readonly List<string> Values = new List<string>();
		public readonly List<XData> Children = new List<XData>();

		public static XData Parse(Stream stream)
		{
			string text = new StreamReader(stream, Encoding.ASCII).ReadToEnd();
			// Only the text format is accepted. Binary and compressed .x files, which D3DX reads,
			// throw here.
			if (text.Length < 16 || !text.StartsWith("xof ") || text.Substring(8, 4) != "txt ")
				throw new InvalidDataException("Only text .x files can be read.");
			Queue<string> tokens = new Queue<string>(Tokenize(text.Substring(16)));
			XData root = new XData();
			while (tokens.Count > 0)
			{
				XData data = Read(tokens);
				if (data.Type != "template")
					root.Children.Add(data);
			}
			return root;
		}

		private static IEnumerable<string> Tokenize(string text)
		{
			for (int i = 0; i < text.Length; )
			{
				char c = text[i];
				int start = i;
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (c == '#' || (c == '/' && i + 1 < text.Length && text[i + 1] == '/'))
				{
					while (i < text.Length && text[i] != '\n') i++;
					continue;
				}
				if (c == '"' || c == '<')
				{
					i = text.IndexOf(c == '"' ? '"' : '>', i + 1) + 1;
					if (i == 0) throw new InvalidDataException("Unclosed " + c + " in the .x file.");
				}
				else if ("{};,".IndexOf(c) >= 0)
					i++;
				else
					while (i < text.Length && !char.IsWhiteSpace(text[i]) && "{};,\"<#".IndexOf(text[i]) < 0) i++;
				yield return text.Substring(start, i - start);
			}
		}

		private static string Next(Queue<string> tokens)
		{
			if (tokens.Count == 0)
				throw new InvalidDataException("The .x file ends inside an object.");
			return tokens.Dequeue();
		}

		/// <summary>
		/// Reads "Type [Name] { ... }" or a reference "{ Name }".
		/// </summary>
		private static XData Read(Queue<string> tokens)
		{
			XData data = new XData();
			string token = Next(tokens);
			if (token != "{")
			{
				data.Type = token;
				token = Next(tokens);
				if (token != "{")
				{
					data.Name = token;
					token = Next(tokens);
				}
				if (token != "{")
					throw new InvalidDataException("'{' expected after " + data.Type + " in the .x file.");
			}
			if (data.Type == "template")
			{
				for (int depth = 1; depth > 0; )
				{
					token = Next(tokens);
					depth += token == "{" ? 1 : token == "}" ? -1 : 0;
				}
				return data;
			}
			while ((token = tokens.Count > 0 ? tokens.Peek() : null) != "}")
			{
				if (token == null) Next(tokens);
				if (token == ";" || token == ",")
					tokens.Dequeue();
				else if (data.Type != null && (token == "{" || char.IsLetter(token[0]) && !IsNumber(token)))
					data.Children.Add(Read(tokens));
				else
					data.Values.Add(tokens.Dequeue());
			}
			tokens.Dequeue();
			if (data.Type == null)
			{
				data.Reference = data.Values.FirstOrDefault();
				data.Values.Clear();
			}
			return data;
		}

		private static bool IsNumber(string token)
		{
			double value;
			return double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		private float Float(int index) { return float.Parse(Values[index], CultureInfo.InvariantCulture); }

		/// <summary>
		/// This object and every object within it of the given type, in file order.
		/// </summary>
		public IEnumerable<XData> Find(string type)
		{
			if (Type == type)
				yield return this;
			foreach (XData child in Children)
				foreach (XData found in child.Find(type))
					yield return found;
		}

		private XData Resolve(XData root)
		{
			return Reference == null ? this : root.Find("Material").First(data => data.Name == Reference);
		}

		/// <summary>
		/// A Mesh's materials, from its MeshMaterialList.
		/// </summary>
		public IEnumerable<ExtendedMaterial> Materials(XData root)
		{
			foreach (XData list in Children.Where(child => child.Type == "MeshMaterialList"))
				foreach (XData material in list.Children.Select(child => child.Resolve(root)))
				{
					ExtendedMaterial em = new ExtendedMaterial();
					em.Material3D.DiffuseColor = new ColorValue(material.Float(0), material.Float(1), material.Float(2), material.Float(3));
					em.Material3D.SpecularSharpness = material.Float(4);
					em.Material3D.SpecularColor = new ColorValue(material.Float(5), material.Float(6), material.Float(7), 1);
					em.Material3D.EmissiveColor = new ColorValue(material.Float(8), material.Float(9), material.Float(10), 1);
					XData texture = material.Children.FirstOrDefault(child => child.Type == "TextureFilename");
					if (texture != null)
						em.TextureFilename = texture.Values[0].Trim('"');
					yield return em;
				}
		}
	}
}
