using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace CyberLibrary
{
	/// <summary>
	/// キーフレームでアニメーションするキャラクタ (.c3d ファイル)
	/// </summary>
	public class Character
	{
		public Matrix transform = Matrix.Identity;
		public Vector3 move;
		// 度
		public Vector3 rotate;

		// パーツ: メッシュとキーフレーム (フレーム, 位置 X Y Z, 回転 X Y Z[度])
		class Part
		{
			public Model model = new Model();
			public List<float[]> keys = new List<float[]>();
			public Matrix world;
		}

		List<Part> parts = new List<Part>();
		float frame, start, end, speed;
		bool loop;

		/// <summary>
		/// .c3d: "mesh ファイル" の行がパーツを始め, "key フレーム x y z rx ry rz" の行がそのキーフレームを足す
		/// </summary>
		public void LoadC3DFile(Device device, string folder, string file)
		{
			foreach (string line in File.ReadAllLines(folder + file))
			{
				string[] word = line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (line.StartsWith("mesh "))
				{
					Part part = new Part();
					part.model.LoadMesh(device, folder, word[1]);
					parts.Add(part);
				}
				else if (line.StartsWith("key "))
				{
					float[] key = new float[7];
					for (int i = 0; i < 7; i++) key[i] = float.Parse(word[i + 1], CultureInfo.InvariantCulture);
					parts[parts.Count - 1].keys.Add(key);
				}
			}
		}

		/// <summary>
		/// start から end まで1回 speed フレームずつ進める (ループしないときは end で止まる)
		/// </summary>
		public void SetAnimation(float start, float end, float speed, bool loop)
		{
			this.start = start;
			this.end = end;
			this.speed = speed;
			this.loop = loop;
			frame = start;
		}

		/// <summary>
		/// 描いて speed フレーム進める
		/// </summary>
		public void Draw(Device device)
		{
			Draw(device, 1.0f / 60);
		}

		/// <summary>
		/// 描いて speed × 60 × frameTime フレーム進める
		/// </summary>
		public void Draw(Device device, float frameTime)
		{
			foreach (Part part in parts)
			{
				part.world = KeyFrame(part.keys) * transform;
				device.Transform.World = part.world;
				part.model.Draw(device);
			}

			frame += speed * 60 * frameTime;
			if (frame > end) frame = loop ? start : end;
		}

		// 今のフレームを挟む2つのキーフレームの補間
		Matrix KeyFrame(List<float[]> keys)
		{
			float[] a = keys[0], b = a;
			foreach (float[] key in keys)
			{
				b = key;
				if (key[0] >= frame) break;
				a = key;
			}
			float t = b[0] > a[0] ? (frame - a[0]) / (b[0] - a[0]) : 0;
			float[] v = new float[7];
			for (int i = 1; i < 7; i++) v[i] = a[i] + (b[i] - a[i]) * t;
			return Matrix.RotationYawPitchRoll(Geometry.DegreeToRadian(v[5]), Geometry.DegreeToRadian(v[4]), Geometry.DegreeToRadian(v[6]))
				* Matrix.Translation(v[1], v[2], v[3]);
		}

		public Vector3 GetPos()
		{
			return Vector3.TransformCoordinate(new Vector3(), transform);
		}

		/// <summary>
		/// クライアント座標 (x, y) の下のポリゴンにレイが当たるか (最後に描いた位置で)
		/// </summary>
		public bool PickRayFromPos(Device device, int x, int y)
		{
			foreach (Part part in parts)
			{
				Vector3 near = Vector3.Unproject(new Vector3(x, y, 0), device.Viewport, device.Transform.Projection, device.Transform.View, part.world);
				Vector3 far = Vector3.Unproject(new Vector3(x, y, 1), device.Viewport, device.Transform.Projection, device.Transform.View, part.world);
				if (part.model.mesh.Intersect(near, far - near)) return true;
			}
			return false;
		}

		public void Dispose()
		{
			foreach (Part part in parts) part.model.Dispose();
		}
	}
}
