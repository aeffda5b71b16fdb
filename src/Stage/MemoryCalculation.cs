using System;
using System.Diagnostics;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// メモリ使用量の計算 (for the debug page): process and managed-heap figures, measured by
	/// GCCalcMemory, and an estimate per object type.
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
		/// Bytes held by the live objects of the type. Textures count four bytes a pixel; the
		/// engine reports no size for other objects.
		/// </summary>
		public uint GetObjectMemory(Type type)
		{
			long size = 0;
			UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType(type);
			for (int i = 0; i < objects.Length; i++)
			{
				Texture texture = objects[i] as Texture;
				if (texture != null)
				{
					size += (long)texture.width * texture.height * 4;
				}
			}
			return (uint)Math.Min(size, uint.MaxValue);
		}

		/// <summary>
		/// Collects garbage, then measures the process and the managed heap.
		/// </summary>
		public void GCCalcMemory()
		{
			GC.Collect();
			_monoUsedSize = GC.GetTotalMemory(true);
			_monoHeapSize = GC.GetGCMemoryInfo().HeapSizeBytes;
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
