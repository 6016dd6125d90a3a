/*
 * Turns a list of completed skills-assessment target setups into five kinds of XML export files
 * under the app's persistent data folder. Serialize first walks every setup and every shot and
 * fills in-memory ShotsXmlData buffers: one flat list of all shot metrics, one per-distance list
 * of distance-to-pin values, one per-distance list of offline values, and one list each of
 * per-target averages. It then writes each buffer to its own file and calls Reset, so the same
 * instance can be reused for the next export. All buffers are fields shared by the Add and
 * Serialize helpers, so the add phase must finish before any write.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

public class SAGameSerializer
{
	private const string SeriesName = "Series 1";
	private const string SwingStringTemplate = "Swing {0}";

	private const string ExportFolder = "SA Export";

	private const string AllShotsDataFileName = "AllShotData.xml";
	private const string AverageDTPShotsDataFileName = "SAAverageDTP.xml";
	private const string AverageOfflineShotsDataFileName = "SAAverageOffline.xml";
	private const string DTPShotsDataFileTemplate = "SADTP{0}Yards.xml";
	private const string OfflineShotsDataFileTemplate = "SAOffline{0}Yards.xml";

	/// <summary>
	/// Gets a flat run of 12 key/value items per shot, the first being "Station" with the target
	/// distance, so readers split it into groups of 12.
	/// </summary>
	private ShotsXmlData _allShotsXmlData;
	private ShotsXmlData _averageDTPXmlData;
	private ShotsXmlData _averageOfflineXmlData;
	/// <summary>
	/// Keyed by target distance in yards; each entry becomes its own file, for example
	/// SADTP150Yards.xml for distance 150.
	/// </summary>
	private Dictionary<int, ShotsXmlData> _dtpXmlDatas;
	private Dictionary<int, ShotsXmlData> _offlineXmlDatas;

	/// <summary>
	/// Reset creates the buffers, so the Add methods can be called right after construction.
	/// </summary>
	public SAGameSerializer()
	{
		Reset();
	}

	public void Serialize(IList<SkillAssessmentTargetSetup> gameSetups)
	{
		foreach (var setup in gameSetups)
		{
			foreach (var shot in setup.Shots)
			{
				AddShotDataToAllShotsXml(shot.ShotFlightData, setup.Distance);
				AddDTPValue(shot.DistanceToPin, setup.Distance);
				AddOfflineValue(shot.ShotFlightData.offline, setup.Distance);
			}
			AddAverageDTPValue(setup.AvgDistanceToPin, setup.Distance);
			AddAverageOfflineValue(setup.AvgOffline, setup.Distance);
		}

		// Writes only happen after every setup has been added, so each file holds the complete
		// data set.
		SerializeAllShotsData();
		SerializeDTPShotsData();
		SerializeOfflineShotsData();
		SerializeAverageDTPShotsData();
		SerializeAverageOfflineShotsData();

		// Clears the buffers so a second Serialize call does not write the earlier game's shots
		// again.
		Reset();
	}

	/// <summary>
	/// Replaces the three single buffers with new ones named "Series 1". It keeps the dictionary
	/// objects and only clears them, creating them on the first call from the constructor.
	/// </summary>
	private void Reset()
	{
		_allShotsXmlData = new ShotsXmlData();
		_allShotsXmlData.SeriesClass.name = SeriesName;
		_averageDTPXmlData = new ShotsXmlData();
		_averageDTPXmlData.SeriesClass.name = SeriesName;
		_averageOfflineXmlData = new ShotsXmlData();
		_averageOfflineXmlData.SeriesClass.name = SeriesName;
		if (_dtpXmlDatas == null)
		{
			_dtpXmlDatas = new Dictionary<int, ShotsXmlData>();
		}
		else
		{
			_dtpXmlDatas.Clear();
		}
		if (_offlineXmlDatas == null)
		{
			_offlineXmlDatas = new Dictionary<int, ShotsXmlData>();
		}
		else
		{
			_offlineXmlDatas.Clear();
		}
	}

	private void AddShotDataToAllShotsXml(TFlightData flightData, int targetDistance)
	{
		_allShotsXmlData.SeriesClass.SeriesList.AddRange(new[]
		{
			new Item<string, float>
			{
				Key = "Station",
				Value = targetDistance
			},
			new Item<string, float>
			{
				Key = "ClubHeadSpeed",
				Value = flightData.clubSpeed
			},
			new Item<string, float>
			{
				Key = "BallSpeed",
				Value = flightData.totalSpeedMPH
			},
			new Item<string, float>
			{
				Key = "LaunchAngle",
				Value = flightData.launchAngle
			},
			new Item<string, float>
			{
				Key = "Azimuth",
				Value = flightData.horizontalAngle
			},
			new Item<string, float>
			{
				Key = "SizeSpin",
				Value = flightData.sideSpin
			},
			new Item<string, float>
			{
				Key = "BackSpin",
				Value = flightData.backSpin
			},
			new Item<string, float>
			{
				Key = "TotalSpin",
				Value = flightData.totalSpin
			},
			new Item<string, float>
			{
				Key = "DescentAngle",
				Value = flightData.descentAngle
			},
			new Item<string, float>
			{
				Key = "Carry",
				Value = flightData.carry
			},
			new Item<string, float>
			{
				Key = "Offline",
				Value = flightData.offline
			},
			new Item<string, float>
			{
				Key = "PeakHeight",
				Value = flightData.maxHeight
			},
		});
	}

	private void AddDTPValue(float dtp, int targetDistance)
	{
		// Creates the list for a distance the first time a shot at that distance appears.
		if (!_dtpXmlDatas.ContainsKey(targetDistance))
		{
			var newXmlData = new ShotsXmlData();
			newXmlData.SeriesClass.name = SeriesName;
			_dtpXmlDatas.Add(targetDistance, newXmlData);
		}

		var addingData = _dtpXmlDatas[targetDistance];
		addingData.SeriesClass.SeriesList.Add(new Item<string, float>()
		{
			Key = string.Format(SwingStringTemplate, addingData.SeriesClass.SeriesList.Count + 1),
			Value = dtp,
		});
	}

	private void AddOfflineValue(float offline, int targetDistance)
	{
		if (!_offlineXmlDatas.ContainsKey(targetDistance))
		{
			var newXmlData = new ShotsXmlData();
			newXmlData.SeriesClass.name = SeriesName;
			_offlineXmlDatas.Add(targetDistance, newXmlData);
		}

		var addingData = _offlineXmlDatas[targetDistance];
		addingData.SeriesClass.SeriesList.Add(new Item<string, float>()
		{
			Key = string.Format(SwingStringTemplate, addingData.SeriesClass.SeriesList.Count + 1),
			Value = offline
		});
	}

	/// <summary>
	/// Appends one entry per target, keyed by its distance as text, for example "150".
	/// </summary>
	private void AddAverageDTPValue(float averageDTP, int targetDistance)
	{
		_averageDTPXmlData.SeriesClass.SeriesList.Add(new Item<string, float>
		{
			Key = targetDistance.ToString(),
			Value = averageDTP
		});
	}

	private void AddAverageOfflineValue(float averageOffline, int targetDistance)
	{
		_averageOfflineXmlData.SeriesClass.SeriesList.Add(new Item<string, float>()
		{
			Key = targetDistance.ToString(),
			Value = averageOffline
		});
	}

	private void SerializeAllShotsData()
	{
		var fileToSave = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, AllShotsDataFileName));
		SerializeShotData(_allShotsXmlData, fileToSave);
	}

	private void SerializeDTPShotsData()
	{
		// Writes one file per distinct distance. If no shots were added, no DTP files are written.
		foreach (var targetDistanceToData in _dtpXmlDatas)
		{
			var fileName = string.Format(DTPShotsDataFileTemplate, targetDistanceToData.Key);
			var fileToSave = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, fileName));
			SerializeShotData(targetDistanceToData.Value, fileToSave);
		};
	}

	private void SerializeOfflineShotsData()
	{
		foreach (var targetDistanceToData in _offlineXmlDatas)
		{
			var fileName = string.Format(OfflineShotsDataFileTemplate, targetDistanceToData.Key);
			var fileToSave = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, fileName));
			SerializeShotData(targetDistanceToData.Value, fileToSave);
		};
	}

	private void SerializeAverageDTPShotsData()
	{
		var fileToSave = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, AverageDTPShotsDataFileName));
		SerializeShotData(_averageDTPXmlData, fileToSave);
	}

	private void SerializeAverageOfflineShotsData()
	{
		var fileToSave = Path.Combine(Application.persistentDataPath, Path.Combine(ExportFolder, AverageOfflineShotsDataFileName));
		SerializeShotData(_averageOfflineXmlData, fileToSave);
	}

	/// <summary>
	/// Writes one buffer as XML, creating the export folder if needed and overwriting any existing
	/// file at the path (FileMode.Create). A path with no directory part returns without writing.
	/// Any exception is caught and logged with the file name, so one failed file does not stop the
	/// others from being written.
	/// </summary>
	private void SerializeShotData(ShotsXmlData data, string filePath)
	{
		try
		{
			var xmlSerializer = new XmlSerializer(typeof (ShotsXmlData));
			var directoryName = Path.GetDirectoryName(filePath);
			if (directoryName == null)
			{
				return;
			}
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			using (var fileStream = new FileStream(filePath, FileMode.Create))
			{
				var writer = new StreamWriter(fileStream, Encoding.UTF8);
				var namespaces = new XmlSerializerNamespaces();
				// Adding an empty prefix and namespace stops XmlSerializer from writing the
				// default xsi/xsd namespace declarations on the root element.
				namespaces.Add(string.Empty, string.Empty);
				xmlSerializer.Serialize(writer, data, namespaces);
			}
		}
		catch (System.Exception exc)
		{
			AppLog.LogError(string.Format("Exception during serializing {0} : {1}", Path.GetFileName(filePath), exc.Message), true);
		}
	}
}

/// <summary>
/// Generic key/value pair that XmlSerializer can write. The XmlElement attributes make Key and
/// Value child elements rather than attributes.
/// </summary>
public class Item<TKey, TValue>
{
	[XmlElement("Key")]
	public TKey Key;

	[XmlElement("Value")]
	public TValue Value;
}
