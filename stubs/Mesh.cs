// Managed DirectX の代役 (stand-in) for D3DX meshes: reads the .x text format for real (vertices, faces,
// material list, texture file names) and intersects rays with its triangles; drawing does nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using N = System.Numerics;

namespace Microsoft.DirectX.Direct3D
{
	public enum MeshFlags { Managed }

	public struct ExtendedMaterial
	{
		public Material Material3D;
		public string TextureFilename;
	}

	public class Mesh
	{
		readonly List<N.Vector3[]> triangles = new List<N.Vector3[]>();

		// Reads the first Mesh of the file; other blocks inside it (normals, texture coordinates) are passed over.
		public static Mesh FromFile(string filename, MeshFlags options, Device device, out ExtendedMaterial[] materials)
		{
			// Names, numbers, strings and braces; ',' and ';' only separate them.
			string[] t = Regex.Matches(File.ReadAllText(filename), "\"[^\"]*\"|[{}]|[^\\s,;{}\"]+").Cast<Match>().Select(m => m.Value).ToArray();
			int i = Array.IndexOf(t, "{", Array.IndexOf(t, "Mesh")) + 1;
			float F() { return float.Parse(t[i++], CultureInfo.InvariantCulture); }
			Color C(float r, float g, float b, float a) { return Color.FromArgb((int)(a * 255), (int)(r * 255), (int)(g * 255), (int)(b * 255)); }

			Mesh mesh = new Mesh();
			N.Vector3[] vertices = new N.Vector3[(int)F()];
			for (int k = 0; k < vertices.Length; k++) vertices[k] = new N.Vector3(F(), F(), F());
			for (int faces = (int)F(); faces > 0; faces--)
			{
				// A face of n corners is a fan of n - 2 triangles.
				int n = (int)F(), a = (int)F(), b = (int)F();
				for (int k = 2; k < n; k++)
				{
					int c = (int)F();
					mesh.triangles.Add(new[] { vertices[a], vertices[b], vertices[c] });
					b = c;
				}
			}

			List<ExtendedMaterial> list = new List<ExtendedMaterial>();
			for (int depth = 1; depth > 0; )
			{
				string s = t[i++];
				if (s == "{") depth++;
				else if (s == "}") depth--;
				else if (s == "Material")
				{
					i = Array.IndexOf(t, "{", i) + 1;
					depth++;
					ExtendedMaterial material = new ExtendedMaterial();
					material.Material3D.Diffuse = C(F(), F(), F(), F());
					material.Material3D.SpecularSharpness = F();
					material.Material3D.Specular = C(F(), F(), F(), 1);
					material.Material3D.Emissive = C(F(), F(), F(), 1);
					if (t[i] == "TextureFilename")
					{
						material.TextureFilename = t[i + 2].Trim('"');
						i += 4;
					}
					list.Add(material);
				}
			}
			materials = list.ToArray();
			return mesh;
		}

		public void DrawSubset(int attributeId) { }

		// Does the ray from rayPos along rayDir (in the mesh's own space) hit a triangle in front of rayPos?
		public bool Intersect(Vector3 rayPos, Vector3 rayDir)
		{
			N.Vector3 origin = rayPos.Numerics, direction = rayDir.Numerics;
			foreach (N.Vector3[] v in triangles)
			{
				N.Vector3 e1 = v[1] - v[0], e2 = v[2] - v[0], p = N.Vector3.Cross(direction, e2);
				float det = N.Vector3.Dot(e1, p);
				if (det == 0) continue;
				N.Vector3 s = origin - v[0], q = N.Vector3.Cross(s, e1);
				float u = N.Vector3.Dot(s, p) / det, w = N.Vector3.Dot(direction, q) / det;
				if (u >= 0 && w >= 0 && u + w <= 1 && N.Vector3.Dot(e2, q) / det >= 0) return true;
			}
			return false;
		}

		public void Dispose() { }
	}
}
