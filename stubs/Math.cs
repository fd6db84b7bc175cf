// Managed DirectX の代役 (stand-in): Vector3, Matrix and Geometry with real maths, handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace Microsoft.DirectX
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x; Y = y; Z = z;
		}

		internal N.Vector3 Numerics { get { return new N.Vector3(X, Y, Z); } }

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		// 行ベクトル (x, y, z, 1) に m を掛け, w で割る
		public static Vector3 TransformCoordinate(Vector3 v, Matrix m)
		{
			N.Vector4 r = N.Vector4.Transform(new N.Vector4(v.Numerics, 1), m.m);
			return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
		}

		// スクリーン座標 (x, y, 深度 0..1) をワールド × ビュー × 射影の前の空間に戻す
		public static Vector3 Unproject(Vector3 v, Direct3D.Viewport viewport, Matrix projection, Matrix view, Matrix world)
		{
			N.Matrix4x4 inverse;
			N.Matrix4x4.Invert(world.m * view.m * projection.m, out inverse);
			return TransformCoordinate(new Vector3(
				(v.X - viewport.X) / viewport.Width * 2 - 1,
				1 - (v.Y - viewport.Y) / viewport.Height * 2,
				(v.Z - viewport.MinZ) / (viewport.MaxZ - viewport.MinZ)), new Matrix(inverse));
		}
	}

	public struct Matrix
	{
		internal N.Matrix4x4 m;

		internal Matrix(N.Matrix4x4 m)
		{
			this.m = m;
		}

		public static Matrix Identity { get { return new Matrix(N.Matrix4x4.Identity); } }

		public static Matrix Translation(Vector3 v)
		{
			return Translation(v.X, v.Y, v.Z);
		}

		public static Matrix Translation(float x, float y, float z)
		{
			return new Matrix(N.Matrix4x4.CreateTranslation(x, y, z));
		}

		public static Matrix RotationY(float angle)
		{
			return new Matrix(N.Matrix4x4.CreateRotationY(angle));
		}

		public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
		{
			return new Matrix(N.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
		}

		// 左手系: the right-handed view that looks away from the target, at its mirror behind the eye
		public static Matrix LookAtLH(Vector3 eye, Vector3 at, Vector3 up)
		{
			return new Matrix(N.Matrix4x4.CreateLookAt(eye.Numerics, eye.Numerics * 2 - at.Numerics, up.Numerics));
		}

		// 左手系: the right-handed projection with z turned round
		public static Matrix PerspectiveFovLH(float fieldOfView, float aspectRatio, float znear, float zfar)
		{
			N.Matrix4x4 p = N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, znear, zfar);
			p.M33 = -p.M33;
			p.M34 = 1;
			return new Matrix(p);
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			return new Matrix(a.m * b.m);
		}
	}
}

namespace Microsoft.DirectX.Direct3D
{
	public static class Geometry
	{
		public static float DegreeToRadian(float degree)
		{
			return degree * (float)Math.PI / 180;
		}

		public static float RadianToDegree(float radian)
		{
			return radian * 180 / (float)Math.PI;
		}
	}
}
