using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// メモリ使用量の計算 (for the debug page): process and managed-heap figures, measured by
	/// GCCalcMemory, and an estimate per asset type.
	/// </summary>
	public class MemoryCalculation : MonoBehaviour
	{
		private long _totalMemorySize;
		private long _peakMemorySize;
		private long _monoHeapSize;
		private long _monoUsedSize;
		private string _memInfo = string.Empty;

		/// <summary>
		/// The last measurement as text lines.
		/// </summary>
		public string memInfo { get { return _memInfo; } }

		/// <summary>
		/// Bytes held by the meshes, materials and textures of the type that the active mesh
		/// filters and renderers use, each counted once. A texture counts four bytes a pixel, a
		/// mesh its vertices, uvs, colours and triangle indices; the engine gives no size for
		/// materials, animation and audio clips, so they count nothing.
		/// </summary>
		public uint GetObjectMemory(Type type)
		{
			HashSet<UnityEngine.Object> used = new HashSet<UnityEngine.Object>();
			MeshFilter[] filters = UnityEngine.Object.FindObjectsOfType<MeshFilter>();
			for (int i = 0; i < filters.Length; i++)
			{
				if (filters[i].sharedMesh != null)
				{
					used.Add(filters[i].sharedMesh);
				}
			}
			Renderer[] renderers = UnityEngine.Object.FindObjectsOfType<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				Material[] materials = renderers[i].sharedMaterials;
				for (int j = 0; j < materials.Length; j++)
				{
					if (materials[j] != null)
					{
						used.Add(materials[j]);
						if (materials[j].mainTexture != null)
						{
							used.Add(materials[j].mainTexture);
						}
					}
				}
			}

			long size = 0;
			foreach (UnityEngine.Object obj in used)
			{
				if (!type.IsInstanceOfType(obj))
				{
					continue;
				}
				Texture texture = obj as Texture;
				Mesh mesh = obj as Mesh;
				if (texture != null)
				{
					size += (long)texture.width * texture.height * 4;
				}
				else if (mesh != null)
				{
					size += mesh.vertices.Length * 12L + mesh.uv.Length * 8L + mesh.colors.Length * 16L + mesh.triangles.Length * 4L;
				}
			}
			return (uint)Math.Min(size, uint.MaxValue);
		}

		/// <summary>
		/// Measures the process and the managed heap: the heap before a collection, then what is
		/// still used after it.
		/// </summary>
		public void GCCalcMemory()
		{
			_monoHeapSize = GC.GetTotalMemory(false);
			GC.Collect();
			_monoUsedSize = GC.GetTotalMemory(true);
			using (Process process = Process.GetCurrentProcess())
			{
				_totalMemorySize = process.WorkingSet64;
				_peakMemorySize = process.PeakWorkingSet64;
			}
			_memInfo = string.Format("GC count(gen0/1/2) : {0}/{1}/{2}\n", GC.CollectionCount(0), GC.CollectionCount(1), GC.CollectionCount(2));
		}

		public long GetTotalMemorySize()
		{
			return _totalMemorySize;
		}

		public long GetPeakMemorySize()
		{
			return _peakMemorySize;
		}

		public long GetMonoHeapSize()
		{
			return _monoHeapSize;
		}

		public long GetMonoUsedSize()
		{
			return _monoUsedSize;
		}
	}
}
