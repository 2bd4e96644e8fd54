/*
 * Writes a small text .x file holding two one-triangle meshes and loads it as an EasyMesh and an
 * EasyModel inside a Probe window. The tests then check materials, textures, links and clones, and
 * the world, view and light data the graphics layer hands to the device. Apply multiplies a point
 * by a Direct3D row-vector matrix, with translation in M41 to M43, so each test can trace where a
 * point such as (1, 0, 0) lands. XFile changes the process-wide current directory; Probe's
 * assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using EasyMDX;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace Tests
{
	public class MeshTests
	{
		const string Header = "xof 0303txt 0032\n// two meshes\ntemplate Vector {\n <3d82ab5e-62da-11cf-ab39-0020af71e433>\n FLOAT x;\n FLOAT y;\n FLOAT z;\n}\n";

		/// <summary>
		/// The material list declares materials.Length materials and a single face index, which
		/// assigns the one face to material 0.
		/// </summary>
		static string Mesh(string name, params string[] materials)
		{
			return "Mesh " + name + " {\n 3;\n 0.0;0.0;0.0;,\n 1.0;0.0;0.0;,\n 0.0;1.0;0.0;;\n 1;\n 3;0,1,2;;\n"
				+ " MeshMaterialList {\n  " + materials.Length + ";\n  1;\n  0;;\n" + string.Concat(materials) + " }\n}\n";
		}

		/// <summary>
		/// Face colour as RGBA, power 5, white specular and emissive red 0.25, with a
		/// TextureFilename only when a texture name is given.
		/// </summary>
		static string Material(string faceColor, string texture = null)
		{
			return "  Material {\n   " + faceColor + ";;\n   5.0;\n   1.0;1.0;1.0;;\n   0.25;0.0;0.0;;\n"
				+ (texture == null ? "" : "   TextureFilename { \"" + texture + "\"; }\n") + "  }\n";
		}

		/// <summary>
		/// Writes the .x file into a folder of its own beside the test PNG, and makes that folder
		/// current, as the texture names in a .x file are.
		/// </summary>
		static string XFile(string texture = "texture.png")
		{
			string folder = Path.Combine(Path.GetTempPath(), "easymdx-x");
			Directory.CreateDirectory(folder);
			// The true argument overwrites the copy, so repeated runs can reuse the folder.
			File.Copy(GraphicsTests.Png(), Path.Combine(folder, "texture.png"), true);
			Environment.CurrentDirectory = folder;
			// Mesh First gets two materials, the second of them textured, and Second gets one.
			// That is three in all.
			File.WriteAllText("model.x", Header
				+ Mesh("First", Material("1.0;0.0;0.0;1.0"), Material("0.0;0.5;1.0;0.5", texture))
				+ Mesh("Second", Material("0.2;0.4;0.6;0.8")));
			return Path.Combine(folder, "model.x");
		}

		static Vector3 Apply(Matrix m, float x, float y, float z)
		{
			return new Vector3(x * m.M11 + y * m.M21 + z * m.M31 + m.M41, x * m.M12 + y * m.M22 + z * m.M32 + m.M42, x * m.M13 + y * m.M23 + z * m.M33 + m.M43);
		}

		static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.Equal(expected.X, actual.X, 3);
			Assert.Equal(expected.Y, actual.Y, 3);
			Assert.Equal(expected.Z, actual.Z, 3);
		}

		[Fact]
		public void AnXFileLoadsAsAMeshAndAModelAndDraws()
		{
			Probe.Run(window =>
			{
				string path = XFile();
				EasyMesh mesh = new EasyMesh(window, path);
				// Loaded as one EasyMesh, the file yields all three materials. Only slot 1 has a
				// texture, so slot 0 is null.
				Assert.Equal(3, mesh.NumberMaterials);
				Assert.Null(mesh.Textures[0]);
				Assert.Equal(new[] { 100, 50 }, new[] { mesh.Textures[1].Width, mesh.Textures[1].Height });

				EasyModel model = new EasyModel(window, File.ReadAllBytes(path));
				Assert.Equal(new[] { 2, 1 }, model.Meshes.Select(m => m.NumberMaterials));
				// (1, 0, 0) is scaled to (2, 0, 0). The 90-degree Y turn makes that (0, 0, -2),
				// and the move gives (10, 0, -2), as checked for every subset.
				window.Graphics.DrawModel(new EasyVector(0, 90, 0), model, new EasyVector(10, 0, 0), new EasyVector(2, 1, 1), new EasyColor(128, 255, 255, 255));

				DrawnSubset[] drawn = window.Device.Subsets.ToArray();
				// Subsets 0 and 1 of the first mesh are drawn, then subset 0 of the second.
				Assert.Equal(new[] { 0, 1, 0 }, drawn.Select(d => d.Subset));
				Assert.All(drawn, d => Near(new Vector3(10, 0, -2), Apply(d.World, 1, 0, 0)));
				Assert.Same(model.Meshes[0].Textures[1].Texture, drawn[1].Texture);
				Material blended = drawn[1].Material;
				// The file's diffuse alpha of 0.5 is multiplied by the colour's alpha of 128/255,
				// while red, green and blue stay unchanged because the colour's RGB is 255.
				// Specular alpha becomes 1.0 * 128/255, and the emissive red stays at the file's
				// 0.25.
				Assert.Equal(new[] { 0f, 0.5f, 1f, 0.5f * 128 / 255 }, new[] { blended.DiffuseColor.Red, blended.DiffuseColor.Green, blended.DiffuseColor.Blue, blended.DiffuseColor.Alpha });
				Assert.Equal(blended.DiffuseColor.Green, blended.AmbientColor.Green, 2);
				Assert.Equal(128f / 255, blended.SpecularColor.Alpha, 5);
				Assert.Equal(0.25f, blended.EmissiveColor.Red, 2);
			});
		}

		[Fact]
		public void LinksFallBackToTheirBaseAndClonesStandApart()
		{
			Probe.Run(window =>
			{
				EasyMesh mesh = new EasyMesh(window, XFile());
				// A loaded material's ambient colour equals its diffuse colour.
				Assert.Equal(mesh.Materials[0].Diffuse.ToArgb(), mesh.Materials[0].Ambient.ToArgb());

				// The link shares its base's Mesh. GetMaterial and GetTexture fall back to the
				// base for any slot the link hasn't filled, so slot 2 follows the base until it is
				// assigned, while slot 1 still does.
				EasyMesh link = mesh.MakeLink();
				Assert.Same(mesh, link.Base);
				Assert.Same(mesh.Mesh, link.Mesh);
				Assert.Same(mesh.Materials[2], link.GetMaterial(2));
				Assert.Same(mesh.Textures[1], link.GetTexture(1));
				EasyMaterial own = new EasyMaterial(EasyColor.Green);
				link.Materials[2] = own;
				Assert.Same(own, link.GetMaterial(2));
				Assert.Same(mesh.Materials[1], link.GetMaterial(1));
				// Cloning a link gives a copy with the link's own green material in slot 2 and the
				// base's texture pixels. Disposing the link leaves the base's Mesh undisposed.
				EasyMesh linkClone = link.Clone();
				Assert.Equal(EasyColor.Green.ToArgb(), linkClone.Materials[2].Diffuse.ToArgb());
				Assert.Equal(mesh.Textures[1].Texture.Pixels, linkClone.Textures[1].Texture.Pixels);
				link.Dispose();
				Assert.False(mesh.Mesh.Disposed);

				// Cloning the base gives a mesh with no Base, its own Mesh and its own textures
				// with equal pixels. Its materials are separate too, so turning the clone blue
				// leaves the original red.
				EasyMesh clone = mesh.Clone();
				Assert.Null(clone.Base);
				Assert.NotSame(mesh.Mesh, clone.Mesh);
				Assert.NotSame(mesh.Textures[1], clone.Textures[1]);
				Assert.Equal(mesh.Textures[1].Texture.Pixels, clone.Textures[1].Texture.Pixels);
				clone.Materials[0].Diffuse = EasyColor.Blue;
				Assert.Equal(EasyColor.Red.ToArgb(), mesh.Materials[0].Diffuse.ToArgb());
			});
		}

		[Fact]
		public void AMissingTextureIsNamed()
		{
			Probe.Run(window =>
			{
				string path = XFile("missing.png");
				// A texture file that the .x file names but that doesn't exist raises
				// FileNotFoundException, and its message includes that name.
				Exception e = Assert.Throws<FileNotFoundException>(() => new EasyMesh(window, path));
				Assert.Contains("missing.png", e.Message);
			});
		}

		[Fact]
		public void DrawMeshScalesRotatesThenMovesWithTheMeshsOwnValues()
		{
			Probe.Run(window =>
			{
				EasyMesh mesh = new EasyMesh(window, XFile());
				mesh.Scale = new EasyVector(1, 1, 1);
				mesh.Angle = new EasyVector(0, 45, 0);
				mesh.Location = new EasyVector(0, 5, 0);
				// (1, 0, 0) is scaled to (2, 0, 0). The mesh's 45 degrees and the call's 45
				// degrees give 90, which makes it (0, 0, -2). Location (0, 5, 0) plus position
				// (10, 0, 0) then gives (10, 5, -2).
				window.Graphics.DrawMesh(new EasyVector(0, 45, 0), mesh, new EasyVector(10, 0, 0), new EasyVector(2, 1, 1));
				Near(new Vector3(10, 5, -2), Apply(window.Device.Transform.World, 1, 0, 0));
				// After SetPositionOrigin, the world matrix leaves (1, 0, 0) where it is.
				window.Graphics.SetPositionOrigin();
				Near(new Vector3(1, 0, 0), Apply(window.Device.Transform.World, 1, 0, 0));
			});
		}

		[Fact]
		public void CamerasLookWhereTheyAreTurned()
		{
			Probe.Run(window =>
			{
				// From (0, 0, -10) looking at the origin, the origin lies 10 units straight ahead
				// on the view's Z axis.
				window.Graphics.SetCameraLookAt(new EasyVector(0, 0, -10), new EasyVector(0, 0, 0));
				Near(new Vector3(0, 0, 10), Apply(window.Device.Transform.View, 0, 0, 0));
				// With a 90-degree yaw, the point 10 units along +X from the camera lands at (0,
				// 0, 10), so the camera now faces +X. The camera's own position maps to the view
				// origin.
				window.Graphics.SetCamera(new EasyVector(0, 0, -10), new EasyVector(0, 90, 0));
				Near(new Vector3(0, 0, 10), Apply(window.Device.Transform.View, 10, 0, -10));
				Near(new Vector3(0, 0, 0), Apply(window.Device.Transform.View, 0, 0, -10));
			});
		}

		[Fact]
		public void LightsFillTheirSlotsAndAllGoOff()
		{
			Probe.Run(window =>
			{
				// The arguments are slot 2, attenuations 1, 0.5 and 0.25, range 100, three
				// colours, position, direction, falloff 1, and inner and outer angles in degrees.
				// 30 degrees becomes π/6 and 60 degrees becomes π/3. The diffuse colour is the
				// second of the three colours.
				window.Graphics.UseLightAsSpot(2, 1, 0.5f, 0.25f, 100, EasyColor.Red, EasyColor.Green, EasyColor.Blue,
					new EasyVector(1, 2, 3), new EasyVector(0, -1, 0), 1, 30, 60);
				Light light = window.Device.Lights[2];
				Assert.Equal(LightType.Spot, light.Type);
				Assert.True(light.Enabled);
				Assert.Equal(new[] { 1f, 0.5f, 0.25f, 100, 1 }, new[] { light.Attenuation0, light.Attenuation1, light.Attenuation2, light.Range, light.Falloff });
				Assert.Equal((float)Math.PI / 6, light.InnerConeAngle, 5);
				Assert.Equal((float)Math.PI / 3, light.OuterConeAngle, 5);
				Assert.Equal(new[] { 1f, 2, 3, -1 }, new[] { light.Position.X, light.Position.Y, light.Position.Z, light.Direction.Y });
				Assert.Equal(EasyColor.Green.ToArgb(), light.Diffuse.ToArgb());

				window.Graphics.UseLightAsDirectional(0, EasyColor.Black, EasyColor.White, EasyColor.Black, new EasyVector(0, 0, 1));
				// NumberLights reads 8 after only slots 0 and 2 were set, so it doesn't count the
				// lights in use. NonuseLightAll then disables every light on the device.
				Assert.Equal(8, window.Graphics.NumberLights);
				window.Graphics.NonuseLightAll();
				Assert.All(window.Device.Lights, l => Assert.False(l.Enabled));
			});
		}
	}
}
