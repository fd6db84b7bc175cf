/*
 * Loads an .x mesh with its materials and per-subset textures, both read from the mesh's folder,
 * and draws subset i with materials[i] and textures[i] under whatever world transform the device
 * holds.
 */
using Microsoft.DirectX.Direct3D;

namespace CyberLibrary
{
	/// <summary>
	/// .x ファイルのメッシュとそのマテリアル・テクスチャ
	/// </summary>
	public class Model
	{
		internal Mesh mesh;
		Material[] materials;
		Texture[] textures;

		/// <summary>
		/// folder にあるメッシュを読む (テクスチャも同じフォルダから)
		/// </summary>
		public void LoadMesh(Device device, string folder, string file)
		{
			ExtendedMaterial[] extended;
			mesh = Mesh.FromFile(folder + file, MeshFlags.Managed, device, out extended);
			materials = new Material[extended.Length];
			textures = new Texture[extended.Length];
			for (int i = 0; i < extended.Length; i++)
			{
				materials[i] = extended[i].Material3D;
				// Ambient takes the diffuse colour, so the scene's ambient light tints each subset
				// in its own colour.
				materials[i].Ambient = materials[i].Diffuse;
				if (extended[i].TextureFilename != null)
					textures[i] = TextureLoader.FromFile(device, folder + extended[i].TextureFilename);
			}
		}

		/// <summary>
		/// 今のワールド変換で全サブセットを描く
		/// </summary>
		public void Draw(Device device)
		{
			for (int i = 0; i < materials.Length; i++)
			{
				device.Material = materials[i];
				device.SetTexture(0, textures[i]);
				mesh.DrawSubset(i);
			}
		}

		public void Dispose()
		{
			// This also makes a second Dispose, or one before LoadMesh, do nothing, since mesh is
			// set null below.
			if (mesh == null) return;
			mesh.Dispose();
			foreach (Texture texture in textures)
				if (texture != null) texture.Dispose();
			mesh = null;
		}
	}
}
