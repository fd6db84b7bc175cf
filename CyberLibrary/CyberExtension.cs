using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace CyberLibrary
{
	/// <summary>
	/// 向きの計算
	/// </summary>
	public static class CyberExtension
	{
		/// <summary>
		/// from から to を向く rotate.Y の角度 (ラジアン); 角度 r の前進は (-sin r, -cos r)
		/// </summary>
		public static float GetDirRadian(Vector3 from, Vector3 to)
		{
			return (float)Math.Atan2(from.X - to.X, from.Z - to.Z);
		}

		/// <summary>
		/// GetDirRadian を度で
		/// </summary>
		public static float GetDirDegree(this Vector3 from, Vector3 to)
		{
			return Geometry.RadianToDegree(GetDirRadian(from, to));
		}
	}
}
