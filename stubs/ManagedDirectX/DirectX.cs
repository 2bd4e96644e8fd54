// A stand-in for Managed DirectX (Microsoft.DirectX): the vector and matrix math with Direct3D's
// conventions (row vectors, left-handed), the graphics stream and the base exception.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX
{
	public class DirectXException : Exception
	{
		public DirectXException() { }
		public DirectXException(string message) : base(message) { }
	}

	public struct Vector2
	{
		public float X, Y;
		public Vector2(float x, float y) { X = x; Y = y; }
		public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
	}

	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public float Length() { return (float)Math.Sqrt(Dot(this, this)); }

		/// <summary>
		/// These are internal here; in Managed DirectX, Vector3.Dot, Cross and Normalize are public
		/// static members.
		/// </summary>
		internal static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
		internal static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X); }
		internal static Vector3 Normalize(Vector3 v) { float l = v.Length(); return l == 0 ? v : new Vector3(v.X / l, v.Y / l, v.Z / l); }
	}

	public struct Vector4
	{
		public float X, Y, Z, W;
		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
		public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W); }
	}

	/// <summary>
	/// Row-vector matrix: a point is transformed as v * M, so translation sits in the fourth row and
	/// A * B applies A first.
	/// </summary>
	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix Identity
		{
			get { return new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 }; }
		}

		public static Matrix Scaling(Vector3 v)
		{
			return new Matrix { M11 = v.X, M22 = v.Y, M33 = v.Z, M44 = 1 };
		}

		public static Matrix Translation(Vector3 v)
		{
			Matrix m = Identity;
			m.M41 = v.X; m.M42 = v.Y; m.M43 = v.Z;
			return m;
		}

		/// <summary>
		/// Roll about Z, then pitch about X, then yaw about Y.
		/// </summary>
		public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
		{
			float cz = (float)Math.Cos(roll), sz = (float)Math.Sin(roll);
			float cx = (float)Math.Cos(pitch), sx = (float)Math.Sin(pitch);
			float cy = (float)Math.Cos(yaw), sy = (float)Math.Sin(yaw);
			Matrix z = new Matrix { M11 = cz, M12 = sz, M21 = -sz, M22 = cz, M33 = 1, M44 = 1 };
			Matrix x = new Matrix { M11 = 1, M22 = cx, M23 = sx, M32 = -sx, M33 = cx, M44 = 1 };
			Matrix y = new Matrix { M11 = cy, M13 = -sy, M22 = 1, M31 = sy, M33 = cy, M44 = 1 };
			return z * x * y;
		}

		public static Matrix LookAtLH(Vector3 eye, Vector3 at, Vector3 up)
		{
			Vector3 zaxis = Vector3.Normalize(new Vector3(at.X - eye.X, at.Y - eye.Y, at.Z - eye.Z));
			Vector3 xaxis = Vector3.Normalize(Vector3.Cross(up, zaxis));
			Vector3 yaxis = Vector3.Cross(zaxis, xaxis);
			return new Matrix
			{
				M11 = xaxis.X, M12 = yaxis.X, M13 = zaxis.X,
				M21 = xaxis.Y, M22 = yaxis.Y, M23 = zaxis.Y,
				M31 = xaxis.Z, M32 = yaxis.Z, M33 = zaxis.Z,
				M41 = -Vector3.Dot(xaxis, eye), M42 = -Vector3.Dot(yaxis, eye), M43 = -Vector3.Dot(zaxis, eye), M44 = 1,
			};
		}

		private float this[int r, int c]
		{
			get
			{
				switch (r * 4 + c)
				{
					case 0: return M11; case 1: return M12; case 2: return M13; case 3: return M14;
					case 4: return M21; case 5: return M22; case 6: return M23; case 7: return M24;
					case 8: return M31; case 9: return M32; case 10: return M33; case 11: return M34;
					case 12: return M41; case 13: return M42; case 14: return M43; default: return M44;
				}
			}
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			float[] v = new float[16];
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					for (int k = 0; k < 4; k++)
						v[r * 4 + c] += a[r, k] * b[k, c];
			return new Matrix
			{
				M11 = v[0], M12 = v[1], M13 = v[2], M14 = v[3],
				M21 = v[4], M22 = v[5], M23 = v[6], M24 = v[7],
				M31 = v[8], M32 = v[9], M33 = v[10], M34 = v[11],
				M41 = v[12], M42 = v[13], M43 = v[14], M44 = v[15],
			};
		}
	}

	/// <summary>
	/// A stream over a locked resource's own bytes: writes land in the resource, and arrays of
	/// values or plain structs are copied in and out as they lie in memory.
	/// </summary>
	public class GraphicsStream : MemoryStream
	{
		private readonly byte[] bytes;

		public GraphicsStream(byte[] bytes) : base(bytes, true) { this.bytes = bytes; }

		public void Write(Array data)
		{
			GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				int size = data.Length * Marshal.SizeOf(data.GetType().GetElementType());
				Marshal.Copy(handle.AddrOfPinnedObject(), bytes, (int)Position, size);
				Position += size;
			}
			finally { handle.Free(); }
		}

		public Array Read(Type returnedDataType, params int[] ranks)
		{
			Array data = Array.CreateInstance(returnedDataType, ranks);
			GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				int size = data.Length * Marshal.SizeOf(returnedDataType);
				Marshal.Copy(bytes, (int)Position, handle.AddrOfPinnedObject(), size);
				Position += size;
			}
			finally { handle.Free(); }
			return data;
		}
	}
}
