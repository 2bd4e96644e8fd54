/*
 * Runs EasyGraphics draw calls inside a Probe window and inspects what reached the Direct3D
 * device: the clear colour and flags, each primitive batch with its vertices and texture, and the
 * device resets and render states. Last fetches the newest batch and keeps only the vertices its
 * primitive count uses. Corners then checks their positions. Png makes a 100x50 bitmap that loads
 * as a 128x64 texture, so a coordinate at the image's right or bottom edge is 100/128 or 50/64
 * rather than 1.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using EasyMDX;
using Microsoft.DirectX.Direct3D;
using Xunit;
using Vertex = Microsoft.DirectX.Direct3D.CustomVertex.TransformedColoredTextured;

namespace Tests
{
	public class GraphicsTests
	{
		/// <summary>
		/// A 100x50 PNG (a 128x64 texture) with a red pixel at (1, 2).
		/// </summary>
		internal static string Png()
		{
			// The name is fixed, so each call overwrites the same temp file. MeshTests copies this
			// file as a model texture.
			string path = Path.Combine(Path.GetTempPath(), "easymdx-100x50.png");
			using (Bitmap bitmap = new Bitmap(100, 50))
			{
				bitmap.SetPixel(1, 2, Color.Red);
				bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			return path;
		}

		/// <summary>
		/// A triangle strip of n triangles uses n + 2 vertices and a line strip of n lines uses n +
		/// 1. A quad (2 triangles) therefore keeps 4 vertices, and a rectangle outline (4 lines)
		/// keeps 5.
		/// </summary>
		static Vertex[] Last(Probe window, PrimitiveType type, int count)
		{
			DrawnPrimitives drawn = window.Device.Primitives.Last();
			Assert.Equal(type, drawn.Type);
			Assert.Equal(count, drawn.PrimitiveCount);
			int used = drawn.PrimitiveCount + (type == PrimitiveType.LineStrip ? 1 : 2);
			return ((Vertex[])drawn.Vertices).Take(used).ToArray();
		}

		/// <summary>
		/// xy holds x,y pairs in vertex order, and each coordinate is compared to 3 decimal places.
		/// It needs at least twice as many values as there are vertices.
		/// </summary>
		static void Corners(Vertex[] v, params float[] xy)
		{
			for (int i = 0; i < v.Length; i++)
			{
				Assert.Equal(xy[i * 2], v[i].X, 3);
				Assert.Equal(xy[i * 2 + 1], v[i].Y, 3);
			}
		}

		[Fact]
		public void DrawTexturePutsTheTexturedQuadAtItsPlace()
		{
			Probe.Run(window =>
			{
				EasyTexture texture = window.LoadTexture(Png());
				// The blender colour set here is expected as the colour of every vertex of the
				// next quad.
				window.Graphics.Blender = EasyColor.HalfRed;
				window.Graphics.Clear(EasyColor.Blue);
				window.Graphics.DrawTexture(texture, 10, 20);

				Assert.Equal(Color.Blue.ToArgb(), window.Device.ClearColor.ToArgb());
				Assert.Equal(ClearFlags.Target | ClearFlags.ZBuffer, window.Device.Cleared);
				Assert.Same(texture.Texture, window.Device.Primitives.Last().Texture);
				// After the draw, stage 0 holds no texture, although the recorded batch carries
				// the texture it drew with.
				Assert.Null(window.Device.Textures[0]);
				Vertex[] v = Last(window, PrimitiveType.TriangleStrip, 2);
				// The 100x50 image placed at (10, 20) gives corners in the order top-left,
				// top-right, bottom-left, bottom-right: (10,20), (110,20), (10,70), (110,70).
				Corners(v, 10, 20, 110, 20, 10, 70, 110, 70);
				Assert.All(v, vertex => Assert.Equal(EasyColor.HalfRed.ToArgb(), vertex.Color));
				// At the bottom-right corner, Tu = 100/128 and Tv = 50/64, both 0.78125, because
				// only part of the 128x64 texture is image.
				Assert.Equal(100f / 128, v[3].Tu, 4);
				Assert.Equal(50f / 64, v[3].Tv, 4);
			});
		}

		[Fact]
		public void RotationTurnsAboutTheOriginAndANullOriginCentres()
		{
			Probe.Run(window =>
			{
				EasyTexture texture = window.LoadTexture(Png());
				// A 90-degree turn about the image's own (0, 0) maps a local (x, y) to (-y, x)
				// before adding (10, 20). The top-right corner (100, 0) becomes (0, 100) and then
				// (10, 120); the bottom-left (0, 50) becomes (-50, 0) and then (-40, 20).
				window.Graphics.DrawTexture(90, new EasyVector(0, 0), texture, 10, 20);
				Corners(Last(window, PrimitiveType.TriangleStrip, 2), 10, 20, 10, 120, -40, 20, -40, 120);
				// With null in place of the angle and origin, the 100x50 image is centred on (10,
				// 20) and not turned. The top-left is 10 - 50 = -40 and 20 - 25 = -5.
				window.Graphics.DrawTexture(null, texture, 10, 20);
				Corners(Last(window, PrimitiveType.TriangleStrip, 2), -40, -5, 60, -5, -40, 45, 60, 45);
			});
		}

		[Fact]
		public void SourceRectanglesScaleAndFlips()
		{
			Probe.Run(window =>
			{
				EasyTexture texture = window.LoadTexture(Png());
				// The arguments read as destination (0, 0), source size 32x16, source position
				// (64, 8) and scale (2, 3). The quad becomes 64x48. Tu runs from 64/128 = 0.5 to
				// 96/128 = 0.75, and Tv from 8/64 = 0.125 to 24/64 = 0.375.
				window.Graphics.Draw(texture, 0, 0, 32, 16, 64, 8, new EasyVector(2, 3));
				Vertex[] v = Last(window, PrimitiveType.TriangleStrip, 2);
				Corners(v, 0, 0, 64, 0, 0, 48, 64, 48);
				Assert.Equal(new[] { 0.5f, 0.125f, 0.75f, 0.375f }, new[] { v[0].Tu, v[0].Tv, v[3].Tu, v[3].Tv });

				// Here 64x32 is the destination size, (16, 0) the source position and 32x16 the
				// source size, so the region is stretched twofold. Tu runs from 16/128 = 0.125 to
				// 48/128 = 0.375, and Tv from 0 to 16/64 = 0.25.
				window.Graphics.Draw(texture, 0, 0, 64, 32, 16, 0, 32, 16);
				v = Last(window, PrimitiveType.TriangleStrip, 2);
				Corners(v, 0, 0, 64, 0, 0, 32, 64, 32);
				Assert.Equal(new[] { 0.125f, 0f, 0.375f, 0.25f }, new[] { v[0].Tu, v[0].Tv, v[3].Tu, v[3].Tv });

				// A horizontal flip leaves positions alone and swaps Tu: the left vertices get
				// 100/128 and the right ones get 0.
				window.Graphics.DrawTexture(texture, 0, 0, Flip.Horizontal);
				v = Last(window, PrimitiveType.TriangleStrip, 2);
				Corners(v, 0, 0, 100, 0, 0, 50, 100, 50);
				Assert.Equal(new[] { 100f / 128, 0f, 100f / 128, 0f }, new[] { v[0].Tu, v[1].Tu, v[2].Tu, v[3].Tu });
				// A vertical flip swaps Tv: the top vertices get 50/64 and the bottom ones get 0.
				window.Graphics.DrawTexture(texture, 0, 0, Flip.Vertical);
				v = Last(window, PrimitiveType.TriangleStrip, 2);
				Assert.Equal(new[] { 50f / 64, 50f / 64, 0f, 0f }, new[] { v[0].Tv, v[1].Tv, v[2].Tv, v[3].Tv });
			});
		}

		[Fact]
		public void GradatedFillsAndOutlinesColourTheirCorners()
		{
			Probe.Run(window =>
			{
				// The arguments are x, y, width and height, so the corners span 5 to 15 and 5 to
				// 25. The four colours go to top-left, top-right, bottom-left and bottom-right in
				// that order.
				window.Graphics.FillGradatedRectangle(5, 5, 10, 20, EasyColor.Red, EasyColor.Green, EasyColor.Blue, EasyColor.Black);
				Vertex[] v = Last(window, PrimitiveType.TriangleStrip, 2);
				Corners(v, 5, 5, 15, 5, 5, 25, 15, 25);
				Assert.Equal(new[] { EasyColor.Red, EasyColor.Green, EasyColor.Blue, EasyColor.Black }.Select(c => c.ToArgb()), v.Select(c => c.Color));

				// The outline is a closed line strip: top-left, top-right, bottom-right,
				// bottom-left, then back to top-left. The left vertices take the first colour and
				// the right vertices the second.
				window.Graphics.DrawHorizontalGradatedRectangle(5, 5, 10, 20, EasyColor.Red, EasyColor.Green);
				v = Last(window, PrimitiveType.LineStrip, 4);
				Corners(v, 5, 5, 15, 5, 15, 25, 5, 25, 5, 5);
				Assert.Equal(new[] { EasyColor.Red, EasyColor.Green, EasyColor.Green, EasyColor.Red, EasyColor.Red }.Select(c => c.ToArgb()), v.Select(c => c.Color));
			});
		}

		[Fact]
		public void ACloneCopiesThePixels()
		{
			Probe.Run(window =>
			{
				EasyTexture texture = window.LoadTexture(Png());
				// The copy keeps both the image size (100x50) and the texture size (128x64), and
				// owns a separate texture with equal pixel bytes.
				EasyTexture copy = texture.Clone();
				Assert.Equal(new[] { 100, 50, 128, 64 }, new[] { copy.Width, copy.Height, copy.RealWidth, copy.RealHeight });
				Assert.NotSame(texture.Texture, copy.Texture);
				Assert.Equal(texture.Texture.Pixels, copy.Texture.Pixels);
				// Rows in Pixels are 128 pixels wide, not 100, with 4 bytes per pixel. The red
				// pixel at (1, 2) therefore starts at (2 * 128 + 1) * 4 = 1028.
				Assert.Equal(Color.Red.ToArgb(), BitConverter.ToInt32(copy.Texture.Pixels, (2 * 128 + 1) * 4));
			});
		}

		[Fact]
		public void FullScreenAndBackResetTheDeviceAndItsStates()
		{
			Probe.Run(window =>
			{
				// Leaving windowed mode resets the device with 60 Hz, a lockable back buffer and
				// 640x480. Alpha blending and no culling are expected to hold after the reset.
				window.Graphics.Windowed = false;
				PresentParameters full = window.Device.Resets.Last();
				Assert.False(full.Windowed);
				Assert.Equal(60, full.FullScreenRefreshRateInHz);
				Assert.Equal(PresentFlag.LockableBackBuffer, full.PresentFlag);
				Assert.Equal(new[] { 640, 480 }, new[] { full.BackBufferWidth, full.BackBufferHeight });
				Assert.True(window.Device.RenderState.AlphaBlendEnable);
				Assert.Equal(Cull.None, window.Device.RenderState.CullMode);

				// Returning to windowed mode is the second recorded reset, with refresh rate 0 and
				// no present flags. The blend and stage-0 alpha states are checked again
				// afterwards.
				window.Graphics.Windowed = true;
				PresentParameters back = window.Device.Resets.Last();
				Assert.Equal(2, window.Device.Resets.Count);
				Assert.True(back.Windowed);
				Assert.Equal(0, back.FullScreenRefreshRateInHz);
				Assert.Equal(PresentFlag.None, back.PresentFlag);
				Assert.Equal(Blend.InvSourceAlpha, window.Device.RenderState.DestinationBlend);
				Assert.Equal((int)TextureOperation.Modulate, window.Device.StageStates[0][TextureStageStates.AlphaOperation]);
			});
		}
	}
}
