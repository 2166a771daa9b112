/*
 * Holds the audio, music, sound, auto sign-in and don't-ask-rate flags and serializes them through
 * ISerializable under fixed keys with a version number. The serialization constructor reads the
 * four older flags unconditionally, and reads the don't-ask-rate flag only from version 2 on,
 * falling back to false for older data. Any missing or mistyped entry lands in the catch and
 * leaves Valid false; the bool constructor builds a complete, valid set instead.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Security.Cryptography;

[Serializable]
public class SettingsPrefs : ISerializable
{
	private const int settingsVersion = 2;
	int _fileVersion;
	bool _valid = false;
	bool _audioOn;
	bool _musicOn;
	bool _soundsOn;
	bool _autoSignIn;
	bool _DontAskRate;


	public SettingsPrefs()
	{
		_audioOn = true;
		_musicOn = true;
		
		_autoSignIn = true;
		_valid = false;
		_DontAskRate = false;
	}

	/// <summary>
	/// One switch sets audio, music and sounds together; Valid is true because the object is
	/// complete without loaded data.
	/// </summary>
	public SettingsPrefs(bool audio)
	{
		_audioOn = audio;
		_musicOn = audio;
		_soundsOn = audio;
		_valid = true;
		_autoSignIn = true;
		_DontAskRate = false;
	}


	public SettingsPrefs(SerializationInfo info, StreamingContext ctxt)
	{
		try
		{
			_fileVersion = (int)info.GetValue("sktqa_", typeof(int));

			_audioOn = (bool)info.GetValue("avskge", typeof(bool));
			_musicOn = (bool)info.GetValue("avghge", typeof(bool));
			_soundsOn = (bool)info.GetValue("aswwee", typeof(bool));
			_autoSignIn = (bool)info.GetValue("a1si8e", typeof(bool));

			// Valid turns true as soon as the four base flags are read; a later failure on the
			// version 2 entry resets it in the catch.
			_valid = true;

			if (_fileVersion < 2)
			{
				// load version with autosigning
				_DontAskRate = false;
			}
			else
			{
				_DontAskRate = (bool)info.GetValue("adai8f", typeof(bool));
			}
		}
		catch
		{
			_valid = false;
		}
	}


	public bool AudioOn
	{
		get { return _audioOn; }
	}

	public bool MusicOn
	{
		get { return _musicOn; }
	}

	public bool SoundsOn
	{
		get { return _soundsOn; }
	}


	public bool AutoSignIn
	{
		get { return _autoSignIn; }
	}

	public void SetAutoSignIn(bool b)
	{
		_autoSignIn = b;
	}

	public bool DontAskRate
	{
		get { return _DontAskRate; }
	}

	public void SetDontAskRate(bool v)
	{
		_DontAskRate = v;
	}

	private void init()
	{
		_audioOn = true;

		_musicOn = true;

		_soundsOn = true;
		_valid = true;

		_autoSignIn = true;

		_DontAskRate = false;

	}

	/// <summary>
	/// Gets a value indicating whether any valid serialized data was loaded when this instance
	/// of SettingsPrefs was constructed using a serialization constructor.
	/// </summary>
	public bool Valid
	{
		get { return _valid; }
	}

	public void ToggleMusic()
	{
		_musicOn = !_musicOn;
	}

	public void ToggleSounds()
	{
		_soundsOn = !_soundsOn;
	}

	/// <summary>
	/// Each toggle flips only its own flag; toggling audio leaves music and sounds as they are.
	/// </summary>
	public void ToggleAudio()
	{
		_audioOn = !_audioOn;
	}
	public void SetAudio(bool state)
	{
		_audioOn = state;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("sktqa_", settingsVersion);
		info.AddValue("avskge", _audioOn);
		info.AddValue("avghge", _musicOn);
		info.AddValue("aswwee", _soundsOn);
		info.AddValue("a1si8e", _autoSignIn);
		info.AddValue("adai8f", _DontAskRate);

	}
}
