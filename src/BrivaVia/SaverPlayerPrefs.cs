/*
 * Uses the same key layout as the obscured saver but on PlayerPrefs: each key is saveTag, an
 * underscore and the tag, and lists and dictionaries are split into item, count and marker keys.
 * Only int, float, string and bool are handled; any other type, long included, logs a warning and
 * loads as default(T).
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace BrivaVia
{
	public class SaverPlayerPrefs : AbstractSaver 
	{
		private string filenamePath;

		public string saveTag = "Lantelin";

		/// <summary>
		/// Cached on first use from saveTag; example: saveTag "Lantelin" gives the prefix
		/// "Lantelin_".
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
			if (item is int)
			{
				PlayerPrefs.SetInt(FilenamePath + tag, Convert.ToInt32(item));
			}
			else if (item is float)
			{
				PlayerPrefs.SetFloat(FilenamePath + tag, (float)Convert.ToDouble(item));
			}
			else if (item is string)
			{
				PlayerPrefs.SetString(FilenamePath + tag, Convert.ToString(item));
			}
			else if (item is bool)
			{
				// PlayerPrefs has no bool setter, so true is stored as 1 and false as 0.
				PlayerPrefs.SetInt(FilenamePath + tag, Convert.ToBoolean(item)?1:0);
			}
			else
			{
				Debug.LogWarning("Unsupported type by SaverPlayerPrefs");
			}
		}

		public override T Load<T>(string tag)
		{
			Type type = typeof(T);
			if (type == typeof(int))
			{
				// A missing key loads as 0, the PlayerPrefs.GetInt default.
				return (T)Convert.ChangeType(PlayerPrefs.GetInt (FilenamePath + tag), typeof(T));
			}
			else if (type == typeof(float))
			{
				return (T)Convert.ChangeType(PlayerPrefs.GetFloat(FilenamePath + tag), typeof(T));
			}
			else if (type == typeof(string))
			{
				return (T)Convert.ChangeType(PlayerPrefs.GetString (FilenamePath + tag), typeof(T));
			}
			else if (type == typeof(bool))
			{
				// Only 1 reads as true, so a missing key, which yields 0, reads as false.
				return (T)Convert.ChangeType((PlayerPrefs.GetInt (FilenamePath + tag)==1)?true:false, typeof(T));
			}
			Debug.LogWarning("Unsupported type by SaverPlayerPrefs");
			return default(T);
		}

		public override void Save<T>(List<T> list, string tag)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Save (list[i], tag + "_item_" + i);
			}
			Save(list.Count, tag + "_count");
			// The marker is written after the items and count, so LoadList sees Exists(tag) only
			// once the list is complete.
			Save(true, tag);
		}
		
		public override List<T> LoadList<T>(string tag)
		{
			List<T> list = new List<T>();
			if (Exists(tag))
			{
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
					// Values are matched to keys by position; both lists come from one Dictionary,
					// whose Keys and Values enumerate in the same order.
					dict.Add(keys[i], values[i]);
				}
			}
			return dict;
		}

		public override bool Exists(string tag)
		{
			return PlayerPrefs.HasKey(FilenamePath + tag);
		}

		public override bool SaveExists()
		{
			// Always true, and DeleteSave below removes nothing.
			return true;
		}

		public override void DeleteSave()
		{
			Debug.LogWarning ("Delete Save is not supported in SaverPlayerPrefs");
		}
		
	}
}
