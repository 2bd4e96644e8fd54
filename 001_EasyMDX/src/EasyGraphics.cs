/*
 * Wraps a Managed DirectX device as one drawing surface for 2D shapes, textured quads, text,
 * meshes, lights and a camera. The constructor fills the present parameters and then sets
 * Windowed. That setter creates the device the first time and resets it afterwards, reapplying the
 * shared render states after each creation or successful reset; the vertex buffer is made only
 * after that, because it needs the device. Rectangles and textures become four screen-space
 * vertices in two private primitives that place, rotate and flip them, then write them into the
 * one shared vertex buffer and draw. The many public overloads only fill in defaults and funnel
 * down to those primitives, to the mesh drawers or to Font.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TransformedColoredTextured = Microsoft.DirectX.Direct3D.CustomVertex.TransformedColoredTextured;

namespace EasyMDX
{

	/// <summary>
	/// Holds the device, sprite and vertex buffer it builds; Dispose releases all three.
	/// </summary>
	public class EasyGraphics : IDisposable
	{
		/// <summary>
		/// Null until the Windowed setter first runs; that setter tests it to choose between
		/// creating a device and resetting the existing one.
		/// </summary>
		internal Device Device { get; private set; }
		/// <summary>
		/// Created by the first pass through the Windowed setter; later passes find it set and keep
		/// it.
		/// </summary>
		internal Sprite Sprite { get; private set; }
		/// <summary>
		/// Reads and writes the device's lighting render state directly, so the device must already
		/// exist. Each pass through the Windowed setter that reaches its render-state block sets it
		/// back to true.
		/// </summary>
		public bool Lighting
		{
			get
			{
				return Device.RenderState.Lighting;
			}
			set
			{
				Device.RenderState.Lighting = value;
			}
		}

		/// <summary>
		/// Reports the size of the device's light collection.
		/// </summary>
		public int NumberLights
		{
			get
			{
				return Device.Lights.Count;
			}
		}

		/// <summary>
		/// Every DrawText overload calls it with no null check, so it must be assigned before any
		/// text is drawn.
		/// </summary>
		public EasyFont Font { get; set; }
		/// <summary>
		/// Only the constructor sets it; the Windowed setter reads its Form and
		/// ShowCursorInFullscreen.
		/// </summary>
		public EasyWindow Window { get; private set; }
		/// <summary>
		/// Vertex colour given to all four corners of every textured quad; with the stage 0 alpha
		/// settings its alpha multiplies the texture's alpha. The constructor starts it at white.
		/// </summary>
		public EasyColor Blender { get; set; }
		/// <summary>
		/// Within this class it is only written, by SetSpriteTop (0) and SetSpriteBack (1).
		/// </summary>
		public float SpriteZ { get; set; }
		/// <summary>
		/// Kept for the life of the object because every Reset and every mode switch edits and
		/// reuses this same set.
		/// </summary>
		private PresentParameters parameters;
		/// <summary>
		/// Capacity of the shared vertex buffer; the outline strip, with its closing vertex, is the
		/// largest caller at five.
		/// </summary>
		const int numVertexes = 5;
		/// <summary>
		/// Allocated in the managed pool, so it is not rebuilt after ResetDevice; each draw
		/// overwrites its whole contents.
		/// </summary>
		private VertexBuffer vertexBuffer;

		/// <summary>
		/// Setting it writes the mode into the present parameters, then creates or resets the
		/// device, then reapplies blend, depth, lighting, cull and texture-stage state, since a
		/// device reset returns render states to defaults. The assignment inside the if both stores
		/// the new value and picks the branch.
		/// </summary>
		public bool Windowed
		{
			get
			{
				return parameters.Windowed;
			}
			set
			{
				if (parameters.Windowed = value)
				{
					// A windowed presentation needs a refresh rate of 0, and the lockable back
					// buffer flag is dropped.
					parameters.FullScreenRefreshRateInHz = 0;
					parameters.PresentFlag = PresentFlag.None;
					// The cursor is already shown when the device is first made, so only a return
					// from full screen shows it, once for each hide.
					if (Device != null)
						System.Windows.Forms.Cursor.Show();
				}
				else
				{
					// Full screen takes its refresh rate from adapter 0's current display mode,
					// the same mode the constructor took the back buffer format from, and asks for
					// a lockable back buffer.
					parameters.FullScreenRefreshRateInHz
						= Manager.Adapters[0].CurrentDisplayMode.RefreshRate;
					parameters.PresentFlag = PresentFlag.LockableBackBuffer;
					// In full screen the cursor follows the window's ShowCursorInFullscreen flag
					// rather than always showing.
					if (Window.ShowCursorInFullscreen)
						System.Windows.Forms.Cursor.Show();
					else
						System.Windows.Forms.Cursor.Hide();
				}

				// デバイスオブジェクトの作成もしくはリセット
				if (Device == null)
				{
					// Creation falls back in three steps: a hardware device with hardware vertex
					// processing, then hardware with software vertex processing, then the
					// reference rasterizer. Only when all three throw does a DirectXException
					// leave this setter, carrying the last error's text.
					try
					{
						Device = new Device(0, DeviceType.Hardware, Window.Form.Handle,
							CreateFlags.HardwareVertexProcessing, parameters);
					}
					catch (DirectXException)
					{
						try
						{
							Device = new Device(0, DeviceType.Hardware, Window.Form.Handle,
								CreateFlags.SoftwareVertexProcessing, parameters);
						}
						catch (DirectXException)
						{
							try
							{
								Device = new Device(0, DeviceType.Reference, Window.Form.Handle,
									CreateFlags.SoftwareVertexProcessing, parameters);
							}
							catch (DirectXException ex)
							{
								throw new DirectXException("DirectX のデバイスが作成出来ませんでした。"
											 + EasySystem.NewLine + ex);
							}
						}
					}
				}
				else
				{
					// If Reset rejects the requested mode with InvalidCallException, the setter
					// calls itself with true to go back to windowed and returns at once, so the
					// render states below are applied by that inner call instead.
					try
					{
						ResetDevice();
					}
					catch (InvalidCallException)
					{// サポートしていない設定に変更した場合
						Windowed = true;
						return;
					}
				}
				// Standard alpha blending: out = source × sourceAlpha + destination × (1 −
				// sourceAlpha). With alpha 0.25, a red quad over blue gives 25% red and 75% blue.
				Device.RenderState.AlphaBlendEnable = true;
				Device.RenderState.SourceBlend = Blend.SourceAlpha;
				Device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
				// Depth testing uses the 16-bit depth surface the constructor asked for through
				// EnableAutoDepthStencil.
				Device.RenderState.ZBufferEnable = true;

				// Any earlier Lighting = false is undone here each time the mode changes or the
				// device is reset through this setter.
				Lighting = true;

				// Culling is off so quads draw whatever their winding, including rotated ones or
				// ones with a negative width or height.
				Device.RenderState.CullMode = Cull.None;
				// Stage 0 alpha becomes texture alpha times the current alpha from the vertex
				// colour, so Blender's alpha fades textured quads; the colour operation of the
				// stage is not touched here.
				Device.SetTextureStageState(0, TextureStageStates.AlphaOperation, (int)TextureOperation.Modulate);
				Device.SetTextureStageState(0, TextureStageStates.AlphaArgument1, (int)TextureArgument.TextureColor);
				Device.SetTextureStageState(0, TextureStageStates.AlphaArgument2, (int)TextureArgument.Current);

				if (Windowed)
				{// 切り替えると再描画されないため
					// Each pair must run in this order so the form ends in the normal state and
					// not topmost.
					Window.Form.WindowState = System.Windows.Forms.FormWindowState.Minimized;
					Window.Form.WindowState = System.Windows.Forms.FormWindowState.Normal;
					Window.Form.TopMost = true;
					Window.Form.TopMost = false;
				}

				// スプライトの作成もしくはリセット
				if (Sprite == null)
				{
					// Only reached on the first pass; later passes keep the existing sprite.
					Sprite = new Sprite(Device);
				}
			}
		}

		/// <summary>
		/// Resets with the stored parameters and reapplies no render state itself. The Windowed
		/// setter calls it and catches InvalidCallException; direct callers receive any exception
		/// as is.
		/// </summary>
		public void ResetDevice()
		{
			Device.Reset(parameters);
		}

		/// <summary>
		/// Swaps only the texture coordinates of two corners. Positions and colours stay, so the
		/// image mirrors inside an unmoved quad while gradient colours keep their corners.
		/// </summary>
		private void FlipVertexes(ref TransformedColoredTextured a, ref TransformedColoredTextured b)
		{
			var tu = a.Tu;
			var tv = a.Tv;
			a.Tu = b.Tu;
			a.Tv = b.Tv;
			b.Tu = tu;
			b.Tv = tv;
		}

		/// <summary>
		/// The vertex format must match TransformedColoredTextured because the buffer was created
		/// with that type. The vertices are pre-transformed, so X and Y are screen pixels and no
		/// world, view or projection matrix applies to them.
		/// </summary>
		private void DrawPrimitives(TransformedColoredTextured[] vertexes, PrimitiveType type,
			int startVertex, int primitiveCount)
		{
			// Lock(0, 0, 0) locks the whole buffer. The buffer holds numVertexes (5) vertices, so
			// callers must pass no more than five.
			GraphicsStream stream = vertexBuffer.Lock(0, 0, 0);
			stream.Write(vertexes);
			vertexBuffer.Unlock();
			Device.SetStreamSource(0, vertexBuffer, 0);
			Device.VertexFormat = CustomVertex.TransformedColoredTextured.Format;
			Device.DrawPrimitives(type, startVertex, primitiveCount);
		}

		/// <summary>
		/// Starts drawing at vertex 0, which every caller in this class uses.
		/// </summary>
		private void DrawPrimitives(TransformedColoredTextured[] vertexes, PrimitiveType type,
			int primitiveCount)
		{
			DrawPrimitives(vertexes, type, 0, primitiveCount);
		}

		private void DrawLineStripPrimitives(TransformedColoredTextured[] vertexes)
		{
			// A line strip of n vertices gives n - 1 segments. Five vertices give four segments.
			DrawPrimitives(vertexes, PrimitiveType.LineStrip, vertexes.Length - 1);
		}

		/// <summary>
		/// A strip of n vertices gives n − 2 triangles; the four quad corners in order TL, TR, BL,
		/// BR give triangles (TL, TR, BL) and (TR, BL, BR), which is why both rectangle primitives
		/// keep their corners in that order.
		/// </summary>
		private void DrawTriangleStripPrimitives(TransformedColoredTextured[] vertexes)
		{
			DrawPrimitives(vertexes, PrimitiveType.TriangleStrip, vertexes.Length - 2);
		}

		/// <summary>
		/// Builds the same four corners as FillRectanglePrimitive and draws only their outline.
		/// angle is in degrees, and null means no rotation; origin is the point of the rectangle
		/// placed at (x, y) and used as the pivot, and null means the centre. colors must hold at
		/// least four entries, in TL, TR, BL, BR order.
		/// </summary>
		private void DrawRectanglePrimitive(
			float? angle,
			EasyVector? origin,
			float x,
			float y,
			float w,
			float h,
			float tu,
			float tv,
			float tw,
			float th,
			Flip flip,
			EasyColor[] colors)
		{
			TransformedColoredTextured[] vertexes = new TransformedColoredTextured[4];
			Vector2[] v = new Vector2[4];
			float radian = Geometry.DegreeToRadian(angle == null ? 0f : (float)angle);

			// Texture coordinates span tu to tu + tw across and tv to tv + th down, in corner
			// order TL, TR, BL, BR.
			vertexes[0].Tu = tu;
			vertexes[0].Tv = tv;
			vertexes[1].Tu = tu + tw;
			vertexes[1].Tv = tv;
			vertexes[2].Tu = tu;
			vertexes[2].Tv = tv + th;
			vertexes[3].Tu = tu + tw;
			vertexes[3].Tv = tv + th;

			// Corner offsets start relative to the rectangle's top-left corner: (0, 0), (w, 0),
			// (0, h), (w, h).
			v[1].X = v[3].X = w;
			v[2].Y = v[3].Y = h;

			for (int i = 0; i < vertexes.Length; i++)
			{

				// Z of 0 is the near end of the 0 to 1 depth range, and Rhw of 1 marks the vertex
				// as already in screen space.
				vertexes[i].Z = 0;

				// colors[i] pairs with corner i, so the gradient runs TL, TR, BL, BR.
				vertexes[i].Color = colors[i].Color.ToArgb();

				vertexes[i].Rhw = 1;

				
				// With no origin each offset is shifted by half the size, so (x, y) becomes the
				// centre: w 100 and h 50 give (−50, −25), (50, −25), (−50, 25), (50, 25).
				if (origin == null)
				{// 画像の大きさを元にする
					v[i].X -= w / 2;
					v[i].Y -= h / 2;
				}
				else // EasyVector is not null.
				{
					// With an origin the offsets shift by it, so that point lands on (x, y) and is
					// the pivot; the overloads that pass EasyVector.Zero put the top-left corner
					// at (x, y).
					v[i].X -= ((EasyVector)origin).X;
					v[i].Y -= ((EasyVector)origin).Y;
				}

				// Each offset is turned about the pivot by adding the angle to its polar angle.
				// Example: offset (10, 0) at 90° gives theta π/2 and length 10, so (0, 10);
				// because screen Y grows downward, positive angles turn clockwise on screen.
				if (angle != null)
				{// 角度を元に位置と座標を修正
					// A corner exactly on the pivot has no direction and stays where it is.
					if (v[i].X != 0 || v[i].Y != 0)
					{
						double theta = System.Math.Atan2(v[i].Y, v[i].X) + radian;
						float l = v[i].Length();
						v[i].X = l * (float)System.Math.Cos(theta);
						v[i].Y = l * (float)System.Math.Sin(theta);
					}
				}

				// The turned offset plus (x, y) gives the final screen position.
				vertexes[i].X = v[i].X + x;
				vertexes[i].Y = v[i].Y + y;

			}
			// Horizontal swaps left and right coordinates within each row; vertical swaps top and
			// bottom within each column. With both flags the diagonals end up exchanged, so TL
			// holds BR's coordinates, a half turn of the image.
			if ((flip & Flip.Horizontal) > 0)
			{
				FlipVertexes(ref vertexes[0], ref vertexes[1]);
				FlipVertexes(ref vertexes[2], ref vertexes[3]);
			}

			if ((flip & Flip.Vertical) > 0)
			{
				FlipVertexes(ref vertexes[0], ref vertexes[2]);
				FlipVertexes(ref vertexes[1], ref vertexes[3]);
			}

			// The strip runs round the outline: top-left, top-right, bottom-right, bottom-left, top-left.
			DrawLineStripPrimitives(new TransformedColoredTextured[] { vertexes[0], vertexes[1], vertexes[3], vertexes[2], vertexes[0] });
		}

		/// <summary>
		/// Uses the same placement, rotation and flip rules as DrawRectanglePrimitive, then fills
		/// the quad as a four-vertex triangle strip. Corner colours are interpolated across the
		/// surface, and whatever texture is bound to stage 0 is sampled with the computed
		/// coordinates.
		/// </summary>
		private void FillRectanglePrimitive(
			float? angle,
			EasyVector? origin,
			float x,
			float y,
			float w,
			float h,
			float tu,
			float tv,
			float tw,
			float th,
			Flip flip,
			EasyColor[] colors)
		{
			TransformedColoredTextured[] vertexes = new TransformedColoredTextured[4];
			Vector2[] v = new Vector2[4];
			float radian = Geometry.DegreeToRadian(angle == null ? 0f : (float)angle);

			vertexes[0].Tu = tu;
			vertexes[0].Tv = tv;
			vertexes[1].Tu = tu + tw;
			vertexes[1].Tv = tv;
			vertexes[2].Tu = tu;
			vertexes[2].Tv = tv + th;
			vertexes[3].Tu = tu + tw;
			vertexes[3].Tv = tv + th;

			v[1].X = v[3].X = w;
			v[2].Y = v[3].Y = h;

			for (int i = 0; i < vertexes.Length; i++)
			{

				vertexes[i].Z = 0;

				vertexes[i].Color = colors[i].Color.ToArgb();

				vertexes[i].Rhw = 1;

				
				if (origin == null)
				{// 画像の大きさを元にする
					v[i].X -= w / 2;
					v[i].Y -= h / 2;
				}
				else // EasyVector is not null.
				{
					v[i].X -= ((EasyVector)origin).X;
					v[i].Y -= ((EasyVector)origin).Y;
				}

				if (angle != null)
				{// 角度を元に位置と座標を修正
					if (v[i].X != 0 || v[i].Y != 0)
					{
						double theta = System.Math.Atan2(v[i].Y, v[i].X) + radian;
						float l = v[i].Length();
						v[i].X = l * (float)System.Math.Cos(theta);
						v[i].Y = l * (float)System.Math.Sin(theta);
					}
				}

				vertexes[i].X = v[i].X + x;
				vertexes[i].Y = v[i].Y + y;

			}
			if ((flip & Flip.Horizontal) > 0)
			{
				FlipVertexes(ref vertexes[0], ref vertexes[1]);
				FlipVertexes(ref vertexes[2], ref vertexes[3]);
			}

			if ((flip & Flip.Vertical) > 0)
			{
				FlipVertexes(ref vertexes[0], ref vertexes[2]);
				FlipVertexes(ref vertexes[1], ref vertexes[3]);
			}

			// The four corners go to the strip in TL, TR, BL, BR order, matching the triangle
			// split in DrawTriangleStripPrimitives.
			DrawTriangleStripPrimitives(vertexes);
		}

		/// <summary>
		/// Binds the texture to stage 0 just for this one quad and unbinds it afterwards, so later
		/// untextured fills do not sample it. All four corners get the single colour passed in.
		/// </summary>
		private void DrawTexturePrimitive(
			float? angle,
			EasyVector? origin,
			EasyTexture texture,
			float x,
			float y,
			float w,
			float h,
			float tu,
			float tv,
			float tw,
			float th,
			Flip flip,
			EasyColor color)
		{
			Device.SetTexture(0, texture.Texture);
			FillRectanglePrimitive(angle, origin, x, y, w, h, tu, tv, tw, th, flip,
				new EasyColor[] {color, color, color, color});
			Device.SetTexture(0, null);
		}

		/// <summary>
		/// Each DrawText overload first runs text and args through string.Format, so literal braces
		/// in text must be doubled even when no args are given. The result goes to Font.Draw,
		/// inside a rectangle or at an x, y point.
		/// </summary>
		public void DrawText(EasyDrawTextFormat format, EasyColor color, Rectangle rect, string text, params object[] args)
		{
			Font.Draw(rect, string.Format(text, args), format, color);
		}

		public void DrawText(EasyColor color, Rectangle rect, string text, params object[] args)
		{
			Font.Draw(rect, string.Format(text, args), color);
		}

		public void DrawText(EasyDrawTextFormat format, Rectangle rect, string text, params object[] args)
		{
			Font.Draw(rect, string.Format(text, args), format);
		}

		public void DrawText(Rectangle rect, string text, params object[] args)
		{
			Font.Draw(rect, string.Format(text, args));
		}

		public void DrawText(EasyDrawTextFormat format, EasyColor color, float x, float y, string text, params object[] args)
		{
			Font.Draw(x, y, string.Format(text, args), format, color);
		}

		public void DrawText(EasyColor color, float x, float y, string text, params object[] args)
		{
			Font.Draw(x, y, string.Format(text, args), color);
		}

		public void DrawText(EasyDrawTextFormat format, float x, float y, string text, params object[] args)
		{
			Font.Draw(x, y, string.Format(text, args), format);
		}

		public void DrawText(float x, float y, string text, params object[] args)
		{
			Font.Draw(x, y, string.Format(text, args));
		}

		private void SetMatrix(Matrix matrix)
		{
			Device.SetTransform(TransformType.World, matrix);
		}

		/// <summary>
		/// Sets the world transform to identity. The transformed DrawMesh overloads leave their
		/// matrix on the device, so call this before drawing a mesh with no transform of its own.
		/// </summary>
		public void SetPositionOrigin()
		{
			Device.SetTransform(TransformType.World, Matrix.Identity);
		}

		/// <summary>
		/// Builds a left-handed view matrix looking from position at target, with +Y as up.
		/// </summary>
		public void SetCameraLookAt(EasyVector position, EasyVector target)
		{
			Device.Transform.View
				= Matrix.LookAtLH(position.Vector3,
								  target.Vector3,
								  new Vector3(0, 1, 0));
		}

		/// <summary>
		/// Looks from position along a direction built from rotation in degrees: Y is yaw about the
		/// vertical axis, and X is pitch, negated so a positive X looks down. The target sits along
		/// that direction at a distance equal to position's length. Example: rotation (0, 0, 0)
		/// looks along +Z; yaw 90 looks along +X; X 30 gives a Y component of sin(−30°) = −0.5
		/// times that length.
		/// </summary>
		public void SetCamera(EasyVector position, EasyVector rotation)
		{
			float radian1 = Geometry.DegreeToRadian(rotation.Y);
			float radian2 = Geometry.DegreeToRadian(-rotation.X);
			float radian3 = Geometry.DegreeToRadian(rotation.Z);

			float l = position.Length();

			Device.Transform.View
				= Matrix.LookAtLH(position.Vector3,
								  new Vector3((float)(position.X + l * System.Math.Sin(radian1) * System.Math.Cos(radian2)),
											  (float)(position.Y + l * System.Math.Sin(radian2)),
											  (float)(position.Z + l * System.Math.Cos(radian1) * System.Math.Cos(radian2))),
								  new Vector3(0, 1, 0));
		}

		/// <summary>
		/// Sets SpriteZ to 0.
		/// </summary>
		public void SetSpriteTop()
		{
			SpriteZ = 0;
		}

		/// <summary>
		/// Sets SpriteZ to 1.
		/// </summary>
		public void SetSpriteBack()
		{
			SpriteZ = 1;
		}

		/// <summary>
		/// Writes every field of the light whatever its type, so fields the type ignores just take
		/// the defaults passed by the wrappers; cone angles arrive in degrees and are converted to
		/// radians. Setting Enabled and then calling Update commits the settings to the device.
		/// Direct3D attenuation is 1 / (a0 + a1·d + a2·d²), so (1, 0, 0) keeps full strength at any
		/// distance.
		/// </summary>
		private void UseLight(
			int index,
			LightType type,
			float attenuation0,
			float attenuation1,
			float attenuation2,
			float range,
			EasyColor ambient,
			EasyColor diffuse,
			EasyColor specular,
			EasyVector position,
			EasyVector direction,
			float falloff,
			float innerConeAngle,
			float outerConeAngle)
		{
			Device.Lights[index].Type = type;
			// In all cases
			Device.Lights[index].Direction = direction.Vector3;
			Device.Lights[index].Attenuation0 = attenuation0;
			Device.Lights[index].Attenuation1 = attenuation1;
			Device.Lights[index].Attenuation2 = attenuation2;
			Device.Lights[index].Range = range;
			Device.Lights[index].Ambient = ambient.Color;
			Device.Lights[index].Diffuse = diffuse.Color;
			Device.Lights[index].Specular = specular.Color;
			Device.Lights[index].Position = position.Vector3;
			Device.Lights[index].Falloff = falloff;
			Device.Lights[index].InnerConeAngle = Geometry.DegreeToRadian(innerConeAngle);
			Device.Lights[index].OuterConeAngle = Geometry.DegreeToRadian(outerConeAngle);

			Device.Lights[index].Enabled = true;
			Device.Lights[index].Update();
		}

		/// <summary>
		/// A directional light takes attenuation (1, 0, 0), range 0 and a zero position; only its
		/// direction and colours matter.
		/// </summary>
		public void UseLightAsDirectional(int index, EasyColor ambient, EasyColor diffuse, EasyColor specular, EasyVector direction)
		{
			UseLight(index, LightType.Directional, 1, 0, 0, 0, ambient, diffuse, specular, EasyVector.Zero, direction, 0, 0, 0);
		}

		/// <summary>
		/// A point light gets a zero direction. Example attenuation: a0 1, a1 0.1, a2 0 at distance
		/// 10 gives 1 / (1 + 1) = 0.5.
		/// </summary>
		public void UseLightAsPoint(int index,
			float attenuation0,
			float attenuation1,
			float attenuation2,
			float range,
			EasyColor ambient,
			EasyColor diffuse,
			EasyColor specular,
			EasyVector position)
		{
			UseLight(index, LightType.Point, attenuation0, attenuation1, attenuation2, range, ambient, diffuse, specular, position, EasyVector.Zero, 0, 0, 0);
		}

		/// <summary>
		/// A spot light uses position, direction and both cones; angles are in degrees, and falloff
		/// shapes the light between the inner and outer cone.
		/// </summary>
		public void UseLightAsSpot(int index,
			float attenuation0,
			float attenuation1,
			float attenuation2,
			float range,
			EasyColor ambient,
			EasyColor diffuse,
			EasyColor specular,
			EasyVector position,
			EasyVector direction,
			float falloff,
			float innerConeAngle,
			float outerConeAngle)
		{
			UseLight(index, LightType.Spot, attenuation0, attenuation1, attenuation2, range, ambient, diffuse, specular, position, direction, falloff, innerConeAngle, outerConeAngle);
		}

		/// <summary>
		/// Disables one light and commits it with Update; its other settings stay for a later
		/// UseLight call on the same index.
		/// </summary>
		public void NonuseLight(int index)
		{
			Device.Lights[index].Enabled = false;
			Device.Lights[index].Update();
		}

		/// <summary>
		/// Disables and commits every light in the device's collection.
		/// </summary>
		public void NonuseLightAll()
		{
			foreach (Light light in Device.Lights)
			{
				light.Enabled = false;
				light.Update();
			}
		}

		public void Clear(EasyColor color)
		{
			// The colour target and the depth buffer are cleared; 1f is the farthest depth, and the
			// stencil value 0 is left unused.
			Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, color.Color, 1f, 0);
		}

		/// <summary>
		/// Clears to dark blue when no colour is given.
		/// </summary>
		public void Clear()
		{
			Clear(EasyColor.DarkBlue);
		}

		/// <summary>
		/// The sprite and the vertex buffer were made from the device, so they are released before
		/// it.
		/// </summary>
		public void Dispose()
		{
			Sprite.Dispose();
			vertexBuffer.Dispose();
			Device.Dispose();
		}

		/// <summary>
		/// Order matters here: Window must be set before Windowed, because the setter reads
		/// Window.Form; the parameters must be filled before the setter uses them; and the vertex
		/// buffer needs the device that the setter creates.
		/// </summary>
		public EasyGraphics(EasyWindow window)
		{
			Window = window;
			// デバイスのプレゼントパラメータの設定
			parameters = new PresentParameters();
			parameters.EnableAutoDepthStencil = true; // Zバッファを使用する。
			// 16-bit depth format for the automatic depth buffer.
			parameters.AutoDepthStencilFormat = DepthFormat.D16;
			// Discard lets the back buffer's contents be dropped after each present, so every
			// frame must be redrawn in full.
			parameters.SwapEffect = SwapEffect.Discard;
			// Presents at once, without waiting for the vertical retrace.
			parameters.PresentationInterval = PresentInterval.Immediate;
			// フルスクリーンの大きさを画面の大きさに合わせる(フルスクリーンモードの時に必要)。
			parameters.BackBufferWidth = Window.Width;
			// Together with the width, sizes the back buffer to the window.
			parameters.BackBufferHeight = Window.Height;
			// The back buffer takes adapter 0's current display format, which the full-screen
			// branch of the Windowed setter relies on along with that mode's refresh rate.
			parameters.BackBufferFormat = Manager.Adapters[0].CurrentDisplayMode.Format;

			// ウィンドウモードにしてGraphicsデバイスを作る
			Windowed = true;


			// Typed and sized to match DrawPrimitives, which locks it whole and writes at most
			// numVertexes vertices.
			vertexBuffer = new VertexBuffer(typeof(TransformedColoredTextured), numVertexes, Device,
				0, TransformedColoredTextured.Format, Pool.Managed);

			// default Blender
			Blender = EasyColor.White;
		}

		/// <summary>
		/// Fills with a four-corner gradient, passing texture coordinates 0 to 1 over the whole
		/// quad. The shorter Fill overloads fill in defaults: angle 0, origin EasyVector.Zero
		/// (top-left corner at x, y), flip None. An angle of 0 still runs the rotation step, which
		/// gives the same corners up to float rounding.
		/// </summary>
		public void FillGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillRectanglePrimitive(angle, origin, x, y, width, height, 0, 0, 1, 1, flip, new EasyColor[] {leftUp, rightUp, leftDown, rightDown});
		}

		/// <summary>
		/// Gives the up colour to both top corners and the down colour to both bottom corners, so
		/// the colour blends from top to bottom.
		/// </summary>
		public void FillVerticalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(angle, origin, x, y, width, height, flip, up, up, down, down);
		}

		/// <summary>
		/// Gives the left colour to both left corners and the right colour to both right corners,
		/// so the colour blends from left to right.
		/// </summary>
		public void FillHorizontalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(angle, origin, x, y, width, height, flip, left, right, left, right);
		}

		/// <summary>
		/// The same colour at all four corners gives a solid fill.
		/// </summary>
		public void FillRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.FillGradatedRectangle(angle, origin, x, y, width, height, flip, color, color, color, color);
		}

		/// <summary>
		/// Overloads without an angle pass 0.
		/// </summary>
		public void FillGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillGradatedRectangle(0, origin, x, y, width, height, flip, leftUp, rightUp, leftDown, rightDown);
		}

		public void FillVerticalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(origin, x, y, width, height, flip, up, up, down, down);
		}

		public void FillHorizontalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(origin, x, y, width, height, flip, left, right, left, right);
		}

		public void FillRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.FillGradatedRectangle(origin, x, y, width, height, flip, color, color, color, color);
		}

		/// <summary>
		/// Overloads without an origin pass EasyVector.Zero, so the top-left corner lands on (x, y)
		/// and any rotation turns about it.
		/// </summary>
		public void FillGradatedRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillGradatedRectangle(angle, EasyVector.Zero, x, y, width, height, flip, leftUp, rightUp, leftDown, rightDown);
		}

		public void FillVerticalGradatedRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(angle, x, y, width, height, flip, up, up, down, down);
		}

		public void FillHorizontalGradatedRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(angle, x, y, width, height, flip, left, right, left, right);
		}

		public void FillRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.FillGradatedRectangle(angle, x, y, width, height, flip, color, color, color, color);
		}

		public void FillGradatedRectangle(float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillGradatedRectangle(EasyVector.Zero, x, y, width, height, flip, leftUp, rightUp, leftDown, rightDown);
		}

		public void FillVerticalGradatedRectangle(float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(x, y, width, height, flip, up, up, down, down);
		}

		public void FillHorizontalGradatedRectangle(float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(x, y, width, height, flip, left, right, left, right);
		}

		public void FillRectangle(float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.FillGradatedRectangle(x, y, width, height, flip, color, color, color, color);
		}

		/// <summary>
		/// Overloads without a flip go straight to the primitive with Flip.None.
		/// </summary>
		public void FillGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillRectanglePrimitive(angle, origin, x, y, width, height, 0, 0, 1, 1, Flip.None, new EasyColor[] { leftUp, rightUp, leftDown, rightDown });
		}

		public void FillVerticalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(angle, origin, x, y, width, height, Flip.None, up, up, down, down);
		}

		public void FillHorizontalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(angle, origin, x, y, width, height, Flip.None, left, right, left, right);
		}

		public void FillRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor color)
		{
			this.FillGradatedRectangle(angle, origin, x, y, width, height, Flip.None, color, color, color, color);
		}

		public void FillGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillGradatedRectangle(origin, x, y, width, height, Flip.None, leftUp, rightUp, leftDown, rightDown);
		}

		public void FillVerticalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(origin, x, y, width, height, Flip.None, up, up, down, down);
		}

		public void FillHorizontalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(origin, x, y, width, height, Flip.None, left, right, left, right);
		}

		public void FillRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor color)
		{
			this.FillGradatedRectangle(origin, x, y, width, height, Flip.None, color, color, color, color);
		}

		public void FillGradatedRectangle(float angle, float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillGradatedRectangle(angle, EasyVector.Zero, x, y, width, height, Flip.None, leftUp, rightUp, leftDown, rightDown);
		}

		public void FillVerticalGradatedRectangle(float angle, float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(angle, x, y, width, height, Flip.None, up, up, down, down);
		}

		public void FillHorizontalGradatedRectangle(float angle, float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(angle, x, y, width, height, Flip.None, left, right, left, right);
		}

		public void FillRectangle(float angle, float x, float y, float width, float height, EasyColor color)
		{
			this.FillGradatedRectangle(angle, x, y, width, height, Flip.None, color, color, color, color);
		}

		public void FillGradatedRectangle(float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.FillGradatedRectangle(x, y, width, height, Flip.None, leftUp, rightUp, leftDown, rightDown);
		}

		public void FillVerticalGradatedRectangle(float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.FillGradatedRectangle(x, y, width, height, Flip.None, up, up, down, down);
		}

		public void FillHorizontalGradatedRectangle(float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.FillGradatedRectangle(x, y, width, height, Flip.None, left, right, left, right);
		}

		public void FillRectangle(float x, float y, float width, float height, EasyColor color)
		{
			this.FillGradatedRectangle(x, y, width, height, Flip.None, color, color, color, color);
		}

		/// <summary>
		/// Outlines with a four-corner gradient; this Draw group follows the same defaults as the
		/// Fill group but ends in DrawRectanglePrimitive.
		/// </summary>
		public void DrawGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.DrawRectanglePrimitive(angle, origin, x, y, width, height, 0, 0, 1, 1, flip, new EasyColor[] { leftUp, rightUp, leftDown, rightDown});
		}

		public void DrawVerticalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(angle, origin, x, y, width, height, flip, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(angle, origin, x, y, width, height, flip, left, right, left, right);
		}

		public void DrawRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.DrawGradatedRectangle(angle, origin, x, y, width, height, flip, color, color, color, color);
		}

		public void DrawGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			// No angle means 0, so the rotation step leaves the corners where they are.
			this.DrawGradatedRectangle(0, origin, x, y, width, height, flip, leftUp, rightUp, leftDown, rightDown);
		}

		public void DrawVerticalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(origin, x, y, width, height, flip, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(origin, x, y, width, height, flip, left, right, left, right);
		}

		public void DrawRectangle(EasyVector? origin, float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.DrawGradatedRectangle(origin, x, y, width, height, flip, color, color, color, color);
		}

		public void DrawGradatedRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			// EasyVector.Zero puts the top-left corner at (x, y) as the pivot.
			this.DrawGradatedRectangle(angle, EasyVector.Zero, x, y, width, height, flip, leftUp, rightUp, leftDown, rightDown);
		}

		public void DrawVerticalGradatedRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(angle, x, y, width, height, flip, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(angle, x, y, width, height, flip, left, right, left, right);
		}

		public void DrawRectangle(float angle, float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.DrawGradatedRectangle(angle, x, y, width, height, flip, color, color, color, color);
		}

		public void DrawGradatedRectangle(float x, float y, float width, float height, Flip flip, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.DrawGradatedRectangle(EasyVector.Zero, x, y, width, height, flip, leftUp, rightUp, leftDown, rightDown);
		}

		public void DrawVerticalGradatedRectangle(float x, float y, float width, float height, Flip flip, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(x, y, width, height, flip, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(float x, float y, float width, float height, Flip flip, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(x, y, width, height, flip, left, right, left, right);
		}

		public void DrawRectangle(float x, float y, float width, float height, Flip flip, EasyColor color)
		{
			this.DrawGradatedRectangle(x, y, width, height, flip, color, color, color, color);
		}

		public void DrawGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			// The flip-free route to the outline primitive.
			this.DrawRectanglePrimitive(angle, origin, x, y, width, height, 0, 0, 1, 1, Flip.None, new EasyColor[] { leftUp, rightUp, leftDown, rightDown });
		}

		public void DrawVerticalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(angle, origin, x, y, width, height, Flip.None, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(angle, origin, x, y, width, height, Flip.None, left, right, left, right);
		}

		public void DrawRectangle(float angle, EasyVector? origin, float x, float y, float width, float height, EasyColor color)
		{
			this.DrawGradatedRectangle(angle, origin, x, y, width, height, Flip.None, color, color, color, color);
		}

		public void DrawGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.DrawGradatedRectangle(0, origin, x, y, width, height, Flip.None, leftUp, rightUp, leftDown, rightDown);
		}

		public void DrawVerticalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(origin, x, y, width, height, Flip.None, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(origin, x, y, width, height, Flip.None, left, right, left, right);
		}

		public void DrawRectangle(EasyVector? origin, float x, float y, float width, float height, EasyColor color)
		{
			this.DrawGradatedRectangle(origin, x, y, width, height, Flip.None, color, color, color, color);
		}

		public void DrawGradatedRectangle(float angle, float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.DrawGradatedRectangle(angle, EasyVector.Zero, x, y, width, height, Flip.None, leftUp, rightUp, leftDown, rightDown);
		}

		public void DrawVerticalGradatedRectangle(float angle, float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(angle, x, y, width, height, Flip.None, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(float angle, float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(angle, x, y, width, height, Flip.None, left, right, left, right);
		}

		public void DrawRectangle(float angle, float x, float y, float width, float height, EasyColor color)
		{
			this.DrawGradatedRectangle(angle, x, y, width, height, Flip.None, color, color, color, color);
		}

		public void DrawGradatedRectangle(float x, float y, float width, float height, EasyColor leftUp, EasyColor rightUp, EasyColor leftDown, EasyColor rightDown)
		{
			this.DrawGradatedRectangle(EasyVector.Zero, x, y, width, height, Flip.None, leftUp, rightUp, leftDown, rightDown);
		}

		public void DrawVerticalGradatedRectangle(float x, float y, float width, float height, EasyColor up, EasyColor down)
		{
			this.DrawGradatedRectangle(x, y, width, height, Flip.None, up, up, down, down);
		}

		public void DrawHorizontalGradatedRectangle(float x, float y, float width, float height, EasyColor left, EasyColor right)
		{
			this.DrawGradatedRectangle(x, y, width, height, Flip.None, left, right, left, right);
		}

		public void DrawRectangle(float x, float y, float width, float height, EasyColor color)
		{
			this.DrawGradatedRectangle(x, y, width, height, Flip.None, color, color, color, color);
		}

		/// <summary>
		/// Multiplies the two colours channel by channel. Example: (0.8, 0.6, 0.4, 1) with blend
		/// (0.5, 0.5, 0.5, 1) gives (0.4, 0.3, 0.2, 1); a white blend leaves the colour unchanged.
		/// </summary>
		private ColorValue BlendColor(ColorValue color, ColorValue blend)
		{
			return new ColorValue(blend.Red * color.Red,
								  blend.Green * color.Green,
								  blend.Blue * color.Blue,
								  blend.Alpha * color.Alpha);
		}

		/// <summary>
		/// For each material index i, binds that index's texture and material and draws subset i.
		/// It sets no world transform, so the mesh appears under whatever matrix is currently on
		/// the device.
		/// </summary>
		public void DrawMesh(EasyMesh mesh)
		{
			for (int i = 0; i < mesh.Materials.Length; i++)
			{
				Device.SetTexture(0, mesh.GetTextureTexture(i));
				Device.Material = mesh.GetMaterialMaterial(i);
				mesh.Mesh.DrawSubset(i);
			}
		}

		public void DrawModel(EasyModel model)
		{
			foreach (EasyMesh mesh in model.Meshes)
			{
				DrawMesh(mesh);
			}
		}

		/// <summary>
		/// Same loop, but the ambient, diffuse, emissive and specular colours of each material are
		/// tinted by blend before the material is set on the device.
		/// </summary>
		public void DrawMesh(EasyMesh mesh, EasyColor blend)
		{
			ColorValue blender = ColorValue.FromColor(blend.Color);
			for (int i = 0; i < mesh.Materials.Length; i++)
			{
				Device.SetTexture(0, mesh.GetTextureTexture(i));
				Material material = mesh.GetMaterialMaterial(i);
				material.AmbientColor = BlendColor(material.AmbientColor, blender);
				material.DiffuseColor = BlendColor(material.DiffuseColor, blender);
				material.EmissiveColor = BlendColor(material.EmissiveColor, blender);
				material.SpecularColor = BlendColor(material.SpecularColor, blender);
				Device.Material = material;
				mesh.Mesh.DrawSubset(i);
			}
		}

		public void DrawModel(EasyModel model, EasyColor blend)
		{
			foreach (EasyMesh mesh in model.Meshes)
			{
				DrawMesh(mesh, blend);
			}
		}

		/// <summary>
		/// Builds the world matrix as scale, then rotation (yaw from Y, pitch from X, roll from Z,
		/// in degrees, added to the mesh's own Angle), then translation by the mesh Location plus
		/// position; Direct3D's row-vector convention applies them in that order. The matrix stays
		/// on the device after the call.
		/// </summary>
		public void DrawMesh(EasyVector rotation, EasyMesh mesh, EasyVector position, EasyVector scale, EasyColor blend)
		{
			Matrix matrix = Matrix.Identity;
			matrix *= Matrix.Scaling((mesh.Scale * scale).Vector3);
			rotation += mesh.Angle;
			matrix *= Matrix.RotationYawPitchRoll(
				Geometry.DegreeToRadian(rotation.Y),
				Geometry.DegreeToRadian(rotation.X),
				Geometry.DegreeToRadian(rotation.Z));
			matrix *= Matrix.Translation((mesh.Location + position).Vector3);
			Device.SetTransform(TransformType.World, matrix);

			DrawMesh(mesh, blend);
		}

		/// <summary>
		/// Combines the model's Angle, Location and Scale with the arguments, and each mesh then
		/// adds its own. Angles add as degrees, and a mesh's Location is added to the position
		/// without being turned by the model's rotation.
		/// </summary>
		public void DrawModel(EasyVector rotation, EasyModel model, EasyVector position, EasyVector scale, EasyColor blend)
		{
			foreach (EasyMesh mesh in model.Meshes)
			{
				DrawMesh(model.Angle + rotation, mesh, model.Location + position,model.Scale * scale, blend);
			}
		}

		/// <summary>
		/// Same transform as the blended overload, then the untinted DrawMesh.
		/// </summary>
		public void DrawMesh(EasyVector rotation, EasyMesh mesh, EasyVector position, EasyVector scale)
		{
			Matrix matrix = Matrix.Identity;
			matrix *= Matrix.Scaling((mesh.Scale * scale).Vector3);
			rotation += mesh.Angle;
			matrix *= Matrix.RotationYawPitchRoll(
				Geometry.DegreeToRadian(rotation.Y),
				Geometry.DegreeToRadian(rotation.X),
				Geometry.DegreeToRadian(rotation.Z));
			matrix *= Matrix.Translation((mesh.Location + position).Vector3);
			Device.SetTransform(TransformType.World, matrix);

			DrawMesh(mesh);
		}

		public void DrawModel(EasyVector rotation, EasyModel model, EasyVector position, EasyVector scale)
		{
			foreach (EasyMesh mesh in model.Meshes)
			{
				DrawMesh(model.Angle + rotation, mesh, model.Location + position, model.Scale * scale);
			}
		}

		/// <summary>
		/// The shorter mesh and model overloads default rotation to EasyVector.Zero and scale to
		/// EasyVector.One.
		/// </summary>
		public void DrawMesh(EasyVector rotation, EasyMesh mesh, EasyVector position, EasyColor blend)
		{
			DrawMesh(rotation, mesh, position, EasyVector.One, blend);
		}

		public void DrawModel(EasyVector rotation, EasyModel model, EasyVector position, EasyColor blend)
		{
			DrawModel(rotation, model, position, EasyVector.One, blend);
		}

		public void DrawMesh(EasyMesh mesh, EasyVector position, EasyVector scale, EasyColor blend)
		{
			DrawMesh(EasyVector.Zero, mesh, position, scale, blend);
		}

		public void DrawModel(EasyModel model, EasyVector position, EasyVector scale, EasyColor blend)
		{
			DrawModel(EasyVector.Zero, model, position, scale, blend);
		}

		public void DrawMesh(EasyMesh mesh, EasyVector position, EasyColor blend)
		{
			DrawMesh(EasyVector.Zero, mesh, position, blend);
		}

		public void DrawModel(EasyModel model, EasyVector position, EasyColor blend)
		{
			DrawModel(EasyVector.Zero, model, position, blend);
		}

		public void DrawMesh(EasyVector rotation, EasyMesh mesh, EasyVector position)
		{
			DrawMesh(rotation, mesh, position, EasyVector.One);
		}

		public void DrawModel(EasyVector rotation, EasyModel model, EasyVector position)
		{
			DrawModel(rotation, model, position, EasyVector.One);
		}

		public void DrawMesh(EasyMesh mesh, EasyVector position, EasyVector scale)
		{
			DrawMesh(EasyVector.Zero, mesh, position, scale);
		}

		public void DrawModel(EasyModel model, EasyVector position, EasyVector scale)
		{
			DrawModel(EasyVector.Zero, model, position, scale);
		}

		public void DrawMesh(EasyMesh mesh, EasyVector position)
		{
			DrawMesh(EasyVector.Zero, mesh, position);
		}

		public void DrawModel(EasyModel model, EasyVector position)
		{
			DrawModel(EasyVector.Zero, model, position);
		}

		/// <summary>
		/// Maps the source rectangle, given in pixels, to texture coordinates by dividing by
		/// RealWidth and RealHeight; the drawn size is width × scale.X by height × scale.Y, tinted
		/// by Blender. Example: RealWidth 256, srcX 64, width 32, scale.X 2 gives tu 0.25, tw
		/// 0.125, and a quad 64 pixels wide.
		/// </summary>
		public void Draw(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale, Flip flip)
		{
			this.DrawTexturePrimitive(angle, origin, texture, x, y, width * scale.X, height * scale.Y, srcX / texture.RealWidth, srcY / texture.RealHeight, width / texture.RealWidth, height / texture.RealHeight, flip, this.Blender);
		}

		/// <summary>
		/// Passes srcWidth and srcHeight as the sampled size with scale = width / srcWidth, so the
		/// drawn width comes out as width. Example: srcWidth 32 and width 64 give scale 2, a
		/// 64-pixel quad from 32 source pixels. A zero source size makes the float division give
		/// infinity rather than throw.
		/// </summary>
		public void Draw(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight, Flip flip)
		{
			this.Draw(angle, origin, texture, x, y, srcWidth, srcHeight, srcX, srcY, new EasyVector(width / srcWidth, height / srcHeight), flip);
		}

		public void Draw(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale)
		{
			this.Draw(angle, origin, texture, x, y, width, height, srcX, srcY, scale, Flip.None);
		}

		public void Draw(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight)
		{
			this.Draw(angle, origin, texture, x, y, width, height, srcX, srcY, srcWidth, srcHeight, Flip.None);
		}

		public void Draw(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, Flip flip)
		{
			this.Draw(angle, origin, texture, x, y, width, height, srcX, srcY, EasyVector.One, flip);
		}

		public void Draw(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY)
		{
			this.Draw(angle, origin, texture, x, y, width, height, srcX, srcY, Flip.None);
		}

		/// <summary>
		/// Overloads without an angle pass 0.
		/// </summary>
		public void Draw(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale, Flip flip)
		{
			this.Draw(0, origin, texture, x, y, width, height, srcX, srcY, scale, flip);
		}

		public void Draw(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale)
		{
			this.Draw(origin, texture, x, y, width, height, srcX, srcY, scale, Flip.None);
		}

		public void Draw(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight, Flip flip)
		{
			this.Draw(origin, texture, x, y, srcWidth, srcHeight, srcX, srcY, new EasyVector(width / srcWidth, height / srcHeight), flip);
		}

		public void Draw(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight)
		{
			this.Draw(origin, texture, x, y, width, height, srcX, srcY, srcWidth, srcHeight, Flip.None);
		}

		public void Draw(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, Flip flip)
		{
			this.Draw(origin, texture, x, y, width, height, srcX, srcY, EasyVector.One, flip);
		}

		public void Draw(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY)
		{
			this.Draw(origin, texture, x, y, width, height, srcX, srcY, Flip.None);
		}

		/// <summary>
		/// Overloads without an origin pass EasyVector.Zero, so (x, y) is the top-left corner and
		/// the pivot.
		/// </summary>
		public void Draw(float angle, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale, Flip flip)
		{
			this.Draw(angle, EasyVector.Zero, texture, x, y, width, height, srcX, srcY, scale, flip);
		}

		public void Draw(float angle, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale)
		{
			this.Draw(angle, texture, x, y, width, height, srcX, srcY, scale, Flip.None);
		}

		public void Draw(float angle, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight, Flip flip)
		{
			this.Draw(angle, texture, x, y, srcWidth, srcHeight, srcX, srcY, new EasyVector(width / srcWidth, height / srcHeight), flip);
		}

		public void Draw(float angle, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight)
		{
			this.Draw(angle, texture, x, y, width, height, srcX, srcY, srcWidth, srcHeight, Flip.None);
		}

		public void Draw(float angle, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, Flip flip)
		{
			this.Draw(angle, texture, x, y, width, height, srcX, srcY, EasyVector.One, flip);
		}

		public void Draw(float angle, EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY)
		{
			this.Draw(angle, texture, x, y, width, height, srcX, srcY, Flip.None);
		}

		/// <summary>
		/// Neither angle nor origin: the top-left corner sits at (x, y) with no turn.
		/// </summary>
		public void Draw(EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale, Flip flip)
		{
			this.Draw(EasyVector.Zero, texture, x, y, width, height, srcX, srcY, scale, flip);
		}

		public void Draw(EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, EasyVector scale)
		{
			this.Draw(texture, x, y, width, height, srcX, srcY, scale, Flip.None);
		}

		public void Draw(EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight, Flip flip)
		{
			this.Draw(texture, x, y, srcWidth, srcHeight, srcX, srcY, new EasyVector(width / srcWidth, height / srcHeight), flip);
		}

		public void Draw(EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, float srcWidth, float srcHeight)
		{
			this.Draw(texture, x, y, width, height, srcX, srcY, srcWidth, srcHeight, Flip.None);
		}

		public void Draw(EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY, Flip flip)
		{
			this.Draw(texture, x, y, width, height, srcX, srcY, EasyVector.One, flip);
		}

		public void Draw(EasyTexture texture, float x, float y, float width, float height, float srcX, float srcY)
		{
			this.Draw(texture, x, y, width, height, srcX, srcY, Flip.None);
		}

		/// <summary>
		/// Draws the whole texture: source from (0, 0) with size Width × Height, then scaled.
		/// Texture coordinates divide by RealWidth, so when Width is 200 and RealWidth is 256 the
		/// quad spans 200 / 256 ≈ 0.78 of the texture across.
		/// </summary>
		public void DrawTexture(float angle, EasyVector? origin, EasyTexture texture, float x, float y, EasyVector scale, Flip flip)
		{
			this.Draw(angle, origin, texture, x, y, texture.Width, texture.Height, 0, 0, scale, flip);
		}

		public void DrawTexture(float angle, EasyVector? origin, EasyTexture texture, float x, float y, EasyVector scale)
		{
			this.DrawTexture(angle, origin, texture, x, y, scale, Flip.None);
		}

		/// <summary>
		/// Turns a target size into a scale: a texture 100 pixels wide drawn at width 50 gets
		/// scale.X 0.5.
		/// </summary>
		public void DrawTexture(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, Flip flip)
		{
			this.DrawTexture(angle, origin, texture, x, y, new EasyVector(width / texture.Width, height / texture.Height), flip);
		}

		public void DrawTexture(float angle, EasyVector? origin, EasyTexture texture, float x, float y, float width, float height)
		{
			this.DrawTexture(angle, origin, texture, x, y, width, height, Flip.None);
		}

		public void DrawTexture(float angle, EasyVector? origin, EasyTexture texture, float x, float y, Flip flip)
		{
			this.DrawTexture(angle, origin, texture, x, y, EasyVector.One, flip);
		}

		public void DrawTexture(float angle, EasyVector? origin, EasyTexture texture, float x, float y)
		{
			this.DrawTexture(angle, origin, texture, x, y, Flip.None);
		}

		public void DrawTexture(float angle, EasyTexture texture, float x, float y, EasyVector scale, Flip flip)
		{
			this.DrawTexture(angle, EasyVector.Zero, texture, x, y, scale, flip);
		}

		public void DrawTexture(float angle, EasyTexture texture, float x, float y, EasyVector scale)
		{
			this.DrawTexture(angle, texture, x, y, scale, Flip.None);
		}

		public void DrawTexture(float angle, EasyTexture texture, float x, float y, float width, float height, Flip flip)
		{
			this.DrawTexture(angle, texture, x, y, new EasyVector(width / texture.Width, height / texture.Height), flip);
		}

		public void DrawTexture(float angle, EasyTexture texture, float x, float y, float width, float height)
		{
			this.DrawTexture(angle, texture, x, y, width, height, Flip.None);
		}

		public void DrawTexture(float angle, EasyTexture texture, float x, float y, Flip flip)
		{
			this.DrawTexture(angle, texture, x, y, EasyVector.One, flip);
		}

		public void DrawTexture(float angle, EasyTexture texture, float x, float y)
		{
			this.DrawTexture(angle, texture, x, y, Flip.None);
		}

		public void DrawTexture(EasyVector? origin, EasyTexture texture, float x, float y, EasyVector scale, Flip flip)
		{
			this.DrawTexture(0, origin, texture, x, y, scale, flip);
		}

		public void DrawTexture(EasyVector? origin, EasyTexture texture, float x, float y, EasyVector scale)
		{
			this.DrawTexture(origin, texture, x, y, scale, Flip.None);
		}

		public void DrawTexture(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height, Flip flip)
		{
			this.DrawTexture(origin, texture, x, y, new EasyVector(width / texture.Width, height / texture.Height), flip);
		}

		public void DrawTexture(EasyVector? origin, EasyTexture texture, float x, float y, float width, float height)
		{
			this.DrawTexture(origin, texture, x, y, width, height, Flip.None);
		}

		public void DrawTexture(EasyVector? origin, EasyTexture texture, float x, float y, Flip flip)
		{
			this.DrawTexture(origin, texture, x, y, EasyVector.One, flip);
		}

		public void DrawTexture(EasyVector? origin, EasyTexture texture, float x, float y)
		{
			this.DrawTexture(origin, texture, x, y, Flip.None);
		}

		public void DrawTexture(EasyTexture texture, float x, float y, EasyVector scale, Flip flip)
		{
			this.DrawTexture(EasyVector.Zero, texture, x, y, scale, flip);
		}

		public void DrawTexture(EasyTexture texture, float x, float y, EasyVector scale)
		{
			this.DrawTexture(texture, x, y, scale, Flip.None);
		}

		public void DrawTexture(EasyTexture texture, float x, float y, float width, float height, Flip flip)
		{
			this.DrawTexture(texture, x, y, new EasyVector(width / texture.Width, height / texture.Height), flip);
		}

		public void DrawTexture(EasyTexture texture, float x, float y, float width, float height)
		{
			this.DrawTexture(texture, x, y, width, height, Flip.None);
		}

		public void DrawTexture(EasyTexture texture, float x, float y, Flip flip)
		{
			this.DrawTexture(texture, x, y, EasyVector.One, flip);
		}

		public void DrawTexture(EasyTexture texture, float x, float y)
		{
			this.DrawTexture(texture, x, y, Flip.None);
		}

		/// <summary>
		/// Draws at screen position (0, 0), the top-left corner of the back buffer.
		/// </summary>
		public void DrawTexture(EasyTexture texture, Flip flip)
		{
			this.DrawTexture(texture, 0, 0, flip);
		}

		public void DrawTexture(EasyTexture texture)
		{
			this.DrawTexture(texture, Flip.None);
		}
	}
}
