/*
 * Holds the saved game preferences (a SettingsPrefs, a PlayerData and the last selected track) and
 * serializes them through ISerializable under fixed keys with a version number. On load, the
 * version read from the data decides which entries exist: before version 4 a fresh PlayerData is
 * made, and before version 5 the track falls back to 1. Any read failure marks the instance
 * invalid. A new instance needs InitializeData before use.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Security.Cryptography;

[Serializable]
public class GamePrefs : ISerializable
{
	/// <summary>
	/// This value is written into every save; raise it when adding keys so that older files still
	/// take the fallback branches.
	/// </summary>
	private const int gamePrefsVersion = 5;
	private int _fileVersion;
	bool _valid = false;
	public SettingsPrefs Settings;
    public PlayerData Player;
    public int LastSelectedTrack = 1;

	public GamePrefs()
	{
		_valid = false;
	}


	public GamePrefs(SerializationInfo info, StreamingContext ctxt)
	{
		try
		{
			_fileVersion = (int)info.GetValue("bxllk1", typeof(int));

			Settings = (SettingsPrefs)info.GetValue("sxtxnw1", typeof(SettingsPrefs));
			// Valid turns true once the settings are read, but a later failure inside the try
			// still resets it in the catch.
			_valid = true;
			if (_fileVersion >= 4)
			{
				Player = (PlayerData)info.GetValue("sxtxww2", typeof(PlayerData));
			}
			else
			{
				Player = new PlayerData();
			}

            if (_fileVersion >= 5)
            {
                LastSelectedTrack = (int)info.GetValue("bxgfz1", typeof(int));
            }
            else
            {
                LastSelectedTrack = 1;
            }
        }
		catch 
		{
			_valid = false;
		}
	}

	/// <summary>
	/// Gets a value indicating whether any valid serialized data was loaded when this instance
	/// of GamePrefs was constructed using a serialization constructor.
	/// </summary>
	public bool Valid
	{
		get { return _valid; }
	}

	public void InitializeData()
	{
		Settings = new SettingsPrefs(true);
		Player = new PlayerData();
		_valid = true;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("bxllk1", gamePrefsVersion);

		info.AddValue("sxtxnw1", Settings, typeof(SettingsPrefs));
		info.AddValue("sxtxww2", Player, typeof(PlayerData));

        info.AddValue("bxgfz1", LastSelectedTrack);
    }
}
