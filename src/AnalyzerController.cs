/*
 * Loads a per-song binary table of timed FFT records and uses it each frame to drive a row of
 * analyzer bar renderers. In non-light mode, Start hides the light root and calls
 * InitAnalyzerObjects, which caches renderers and property blocks and then loads the table through
 * LoadAnalyzer using the Director's song id. Update finds the record whose time window contains
 * timer, then hides each bar whose value is zero or sets the "_useMaxV" shader float on it. Update
 * never advances timer, so other code must set it. In light mode the default root is hidden and no
 * bars are animated.
 */
using UnityEngine;
using System;
using Stage;
public class AnalyzerController : MonoBehaviour
{
	/// <summary>
	/// "{0:d3}" pads the id to three digits, so id 7 gives "MusicScores/m007/m007_analyzer"; only
	/// argument 0 is used even though the id is passed twice.
	/// </summary>
	private const string ANALYZER_PATH = "MusicScores/m{0:d3}/m{0:d3}_analyzer";

	public enum FFTRecordType
	{
		Binary,
		Image
	}

	public struct FFTRecordHeader
	{
		public FFTRecordType RecordType;
		public uint RecordCount;
		public uint FrequencyDataCount;
	}

	public class FFTRecord
	{
		public float record_time;
		public UInt16[] recordFFTDatas;

		public FFTRecord(int count)
		{
			record_time = 0f;
			recordFFTDatas = new UInt16[count];
		}
	}
	FFTRecordHeader _fftRecordHeader = new FFTRecordHeader();

	[SerializeField] private int _analyzerBlockCount;
	private float _analyzerBlockSize;

	[SerializeField] private float _analyzerPower = 1f;

	[SerializeField] private GameObject _defaultRootObject;
	[SerializeField] private GameObject _lightRootObject;

	[SerializeField] private GameObject[] _analyzerObjects;
	private Renderer[] _analyzerRenderers;
	private MaterialPropertyBlock[] _analyzerMaterialPropertyBlocks;
	private FFTRecord[] _fftRecords;

	private int _beforeRecordNo;
	private int _frequencyCount;
	private int _useMaxVPropertyID;

	private float _timer;
	public float timer
	{
		get
		{
			return _timer;
		}
		set
		{
			_timer = value;
		}
	}

	private bool _isLight;
	public bool isLight
	{
		get
		{
			return _isLight;
		}
		set
		{
			_isLight = value;
		}
	}

	/// <summary>
	/// Returns false when there is no ResourcesManager or no bytes. The layout is three 4-byte
	/// header fields (type, record count, values per record), then for each record a float time
	/// followed by that many UInt16 values. For example, 32 values per record gives 4 + 2*32 = 68
	/// bytes per record after the 12-byte header.
	/// </summary>
	public bool LoadAnalyzer(int id, bool isUseAssetBundle)
	{
		ResourcesManager resourceManager = SingletonMonoBehaviour<ResourcesManager>.instance;
		if (resourceManager == null)
		{
			return false;
		}

		string analyzerFilePath = string.Format(ANALYZER_PATH, id, id);

		byte[] bytes = resourceManager.LoadGenericBytes(analyzerFilePath, isUseAssetBundle, true);
		if (bytes == null)
		{
			return false;
		}
		int offset = 0;
		_fftRecordHeader.RecordType = (FFTRecordType)BitConverter.ToInt32(bytes, offset);
		offset += sizeof(UInt32);
		_fftRecordHeader.RecordCount = BitConverter.ToUInt32(bytes, offset);
		offset += sizeof(UInt32);
		_fftRecordHeader.FrequencyDataCount = BitConverter.ToUInt32(bytes, offset);
		offset += sizeof(UInt32);
		_fftRecords = new FFTRecord[_fftRecordHeader.RecordCount];
		for (int i = 0; i < _fftRecordHeader.RecordCount; i++)
		{
			_fftRecords[i] = new FFTRecord((int)_fftRecordHeader.FrequencyDataCount);

			_fftRecords[i].record_time = BitConverter.ToSingle(bytes, offset);
			offset += 4;
			for (int j = 0; j < _fftRecordHeader.FrequencyDataCount; j++)
			{
				_fftRecords[i].recordFFTDatas[j] = BitConverter.ToUInt16(bytes, offset);
				offset += sizeof(UInt16);
			}
		}

		return true;
	}

	private void InitAnalyzerObjects()
	{
		if (_analyzerObjects == null)
		{
			return;
		}
		if (_analyzerObjects.Length == 0)
		{
			return;
		}
		_analyzerRenderers = new Renderer[_analyzerObjects.Length];
		_analyzerMaterialPropertyBlocks = new MaterialPropertyBlock[_analyzerObjects.Length];
		_useMaxVPropertyID = Shader.PropertyToID("_useMaxV");
		for (int i = 0; i < _analyzerObjects.Length; i++)
		{
			_analyzerRenderers[i] = _analyzerObjects[i].GetComponent<Renderer>();
			_analyzerMaterialPropertyBlocks[i] = new MaterialPropertyBlock();
			// Each bar starts with _useMaxV at 1 until Update writes its first value.
			_analyzerMaterialPropertyBlocks[i].AddFloat(_useMaxVPropertyID, 1);
		}

		Director director = Director.instance;
		if (director != null)
		{
			// The table is loaded here, so without a Director the header stays zeroed,
			// _frequencyCount becomes 0 and Update returns early because _fftRecords is null.
			LoadAnalyzer(director.live3DSettings._id, director.isUseAssetBundle);
		}

		if (_analyzerBlockCount > 0)
		{
			// For example, 10 blocks gives a block size of 0.1, the step used to quantize bar
			// heights in Update.
			_analyzerBlockSize = 1f / _analyzerBlockCount;
		}
		// Only as many bars are driven as there are both objects and frequency values; extra
		// objects are left untouched.
		_frequencyCount = Mathf.Min(_analyzerObjects.Length, (int)_fftRecordHeader.FrequencyDataCount);
		_timer = 0f;
	}

	void Start()
	{
		if (_isLight)
		{
			if (_defaultRootObject != null)
			{
				_defaultRootObject.SetActive(false);
			}
		}
		else
		{
			if (_lightRootObject != null)
			{
				_lightRootObject.SetActive(false);
			}

			InitAnalyzerObjects();
		}
	}

	void Update()
	{
		if (_isLight)
		{
			return;
		}
		bool isEmptyRecords = false;
		if (_fftRecords == null)
		{
			isEmptyRecords = true;
		}
		else if (_fftRecords.Length == 0)
		{
			isEmptyRecords = true;
		}
		int index = 0;
		if (isEmptyRecords)
		{
			return;
		}

		// Scans forward from _beforeRecordNo for the record with record_time <= timer < the next
		// record's time. With times 0, 0.5 and 1.0, a timer of 0.7 stops at index 1.
		for (index = _beforeRecordNo; index < _fftRecordHeader.RecordCount; index++)
		{
			if (_timer >= _fftRecords[index].record_time										//指定時間が再生時間を超えている
				&& index + 1 < _fftRecordHeader.RecordCount										//配列オーバーを起こさない
				&& _timer < _fftRecords[index + 1].record_time)	//次の再生時間が再生時間を超えている
			{
				break;
			}
		}
		// If nothing matches, index ends at RecordCount and is clamped to the last record. With
		// the times above, a timer of 1.2 therefore shows record 2.
		int newIndex = Mathf.Min(index, (int)_fftRecordHeader.RecordCount - 1);
		FFTRecord record;
		record = _fftRecords[newIndex];

		float v;
		for (index = 0; index < _frequencyCount; index++)
		{
			// Raw values are scaled by power/100, so a raw 50 at power 1 gives 0.5; zero hides the
			// bar.
			v = record.recordFFTDatas[index] * _analyzerPower * 0.01f;
			if (v <= 0f)
			{
				_analyzerRenderers[index].enabled = false;
			}
			else
			{
				v = Mathf.Min(v, 1f);
				if (_analyzerBlockCount > 0)
				{
					// Rounds v down to a block multiple, so 0.57 with 10 blocks becomes 0.5 and
					// sortingOrder becomes -50 + 5 = -45. Taller bars therefore get a higher
					// sorting order.
					v -= (v % _analyzerBlockSize);
					_analyzerRenderers[index].sortingOrder = -50 + (int)(v * _analyzerBlockCount);
				}

				_analyzerMaterialPropertyBlocks[index].SetFloat(_useMaxVPropertyID, v);
				// The block must be reapplied to the renderer after SetFloat for the new value to
				// reach the material.
				_analyzerRenderers[index].SetPropertyBlock(_analyzerMaterialPropertyBlocks[index]);
				_analyzerRenderers[index].enabled = true;
			}
		}
	}
}
