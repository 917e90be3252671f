/*
 * Stores values in ObscuredPrefs under keys built from saveTag, an underscore and the caller's
 * tag, handling int, long, float, string and bool. Lists and dictionaries are spread over several
 * such keys, and other types only log a warning on save and load as default(T).
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace BrivaVia
{
	public class SaverObscuredPrefs : AbstractSaver 
	{
		private string filenamePath;

		public string saveTag = "Lantelin";

		/// <summary>
		/// Built once from saveTag and cached, so changing saveTag after the first access has no
		/// effect on the key prefix. Example: "Lantelin" plus "RateMe_alreadyRated" gives
		/// "Lantelin_RateMe_alreadyRated".
		/// </summary>
		private string FilenamePath
		{
			get
			{
				if (string.IsNullOrEmpty(filenamePath))
				{
					filenamePath = saveTag + "_";
				}
				return filenamePath;
			}	
		}

		public override void Save<T>(T item, string tag)
		{
			// The branch is chosen by the runtime type of item, so a null item matches no branch
			// and only logs the warning.
			if (item is int)
			{
				ObscuredPrefs.SetInt(FilenamePath + tag, Convert.ToInt32(item));
			}
			else if (item is long)
			{
				ObscuredPrefs.SetLong(FilenamePath + tag, Convert.ToInt64(item));
			}
			else if (item is float)
			{
				ObscuredPrefs.SetFloat(FilenamePath + tag, (float)Convert.ToDouble(item));
			}
			else if (item is string)
			{
				ObscuredPrefs.SetString(FilenamePath + tag, Convert.ToString(item));
			}
			else if (item is bool)
			{
				ObscuredPrefs.SetBool(FilenamePath + tag, Convert.ToBoolean(item));
			}
			else
			{
				Debug.LogWarning("Unsupported type by SaverObscuredPrefs");
			}
		}

		public override T Load<T>(string tag)
		{
			Type type = typeof(T);
			if (type == typeof(int))
			{
				return (T)Convert.ChangeType(ObscuredPrefs.GetInt(FilenamePath + tag), typeof(T));
			}
			else if (type == typeof(long))
			{
				return (T)Convert.ChangeType(ObscuredPrefs.GetLong (FilenamePath + tag), typeof(T));
			}
			else if (type == typeof(float))
			{
				return (T)Convert.ChangeType(ObscuredPrefs.GetFloat(FilenamePath + tag), typeof(T));
			}
			else if (type == typeof(string))
			{
				return (T)Convert.ChangeType(ObscuredPrefs.GetString(FilenamePath + tag), typeof(T));
			}
			else if (type == typeof(bool))
			{
				return (T)Convert.ChangeType(ObscuredPrefs.GetBool(FilenamePath + tag), typeof(T));
			}
			Debug.LogWarning("Unsupported type by SaverObscuredPrefs");
			return default(T);
		}

		public override void Save<T>(List<T> list, string tag)
		{
			for (int i = 0; i < list.Count; i++)
			{
				// Each element goes through the single-value Save, so elements must be one of the
				// supported types; nested lists are not stored.
				Save (list[i], tag + "_item_" + i);
			}
			Save(list.Count, tag + "_count");
			// The marker key is written last, so Exists(tag) becomes true only once the items and
			// count are stored. For [5, 7] under tag "x", the keys are x_item_0, x_item_1, x_count
			// and x.
			Save(true, tag);
		}

		public override List<T> LoadList<T>(string tag)
		{
			List<T> list = new List<T>();
			if (Exists(tag))
			{
				// A shorter list saved later leaves old item keys behind, but the stored count
				// stops them from being read.
				int count = Load<int>(tag + "_count");
				for (int i = 0; i < count; i++)
				{
					list.Add(Load<T> (tag + "_item_" + i));
				}
			}
			return list;
		}

		public override void Save<T, K>(Dictionary<T, K> dict, string tag)
		{
			var keysList = new List<T>(dict.Keys);
			var valuesList = new List<K>(dict.Values);

			Save (keysList, tag + "_keys");
			Save (valuesList, tag + "_values");

			Save(true, tag);
		}

		public override Dictionary<T, K> LoadDictionary<T, K>(string tag)
		{
			var dict = new Dictionary<T, K>();
			if (Exists(tag))
			{
				var keys = LoadList<T>(tag + "_keys");
				var values = LoadList<K>(tag + "_values");

				for (int i = 0; i < keys.Count; i++)
				{
					// Keys and values are paired by index, which relies on Keys and Values
					// enumerating in matching order when the dictionary was saved.
					dict.Add(keys[i], values[i]);
				}
			}
			return dict;
		}

		public override bool Exists(string tag)
		{
			return ObscuredPrefs.HasKey(FilenamePath + tag);
		}

		public override bool SaveExists()
		{
			// Always true, and DeleteSave only logs, so neither checks nor removes stored keys.
			return true;
		}

		public override void DeleteSave()
		{
			Debug.LogWarning("Delete Save is not supported in SaverObscuredPrefs");
		}
		
	}
}
