// Stand-in for the Anti-Cheat Toolkit types (namespace CodeStage.AntiCheat.ObscuredTypes): ObscuredInt/Bool/Float/Long
// and ObscuredPrefs. No real obfuscation or encryption: the types hold plain values, and ObscuredPrefs stores through
// UnityEngine.PlayerPrefs (long as a string, bool as an int).
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		[SerializeField] private int hiddenValue;

		public ObscuredInt(int value) { hiddenValue = value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.hiddenValue; }
		public static ObscuredInt operator ++(ObscuredInt value) { return new ObscuredInt(value.hiddenValue + 1); }

		public override string ToString() { return hiddenValue.ToString(); }
	}

	[Serializable]
	public struct ObscuredBool
	{
		[SerializeField] private bool hiddenValue;

		public ObscuredBool(bool value) { hiddenValue = value; }

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.hiddenValue; }

		public override string ToString() { return hiddenValue.ToString(); }
	}

	/// <summary>
	/// This stub gives ObscuredFloat no ToString override, so it prints the struct's type name
	/// rather than the number as the Anti-Cheat Toolkit's ObscuredFloat does.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat
	{
		[SerializeField] private float hiddenValue;

		public ObscuredFloat(float value) { hiddenValue = value; }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.hiddenValue; }
	}

	[Serializable]
	public struct ObscuredLong
	{
		[SerializeField] private long hiddenValue;

		public ObscuredLong(long value) { hiddenValue = value; }

		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong value) { return value.hiddenValue; }

		public override string ToString() { return hiddenValue.ToString(); }
	}

	/// <summary>
	/// These methods pass keys and values straight to PlayerPrefs, so the entries can be read as
	/// plain PlayerPrefs under the same names, unlike the library, which also obscures the stored
	/// keys.
	/// </summary>
	public static class ObscuredPrefs
	{
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }

		public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
		public static float GetFloat(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(key, defaultValue); }

		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }

		public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static long GetLong(string key, long defaultValue = 0)
		{
			long value;
			if (PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return value;
			return defaultValue;
		}

		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
	}
}
