/*
 * Keeps the player's best overall score, four per-track best scores and the ad-free and don't-rate
 * flags, and serializes them with ISerializable. Scores are never held as plain numbers: each is
 * stored as (value + offset) ^ mask and decoded on read, with different constants for the overall
 * score, the track scores and the two check fields. On save, the decoded score is written twice
 * more as check values, and a sum over the stored track values is written as a checksum. On load,
 * a mismatch resets the affected scores to zero. Version 1 data has no track entries, so its
 * overall score is moved into track 0.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Security.Cryptography;

[Serializable]
public class PlayerData : ISerializable
{
	private const int playerDataVersion = 2;
	private const int RANDOM_SC = 451747;
	private const int SC_1 = 45795;
	private const int SC_2 = 32575;
	private const int SC_3 = 43597;
	private const int RANDOM_SC1 = 4223;
	private const int RANDOM_SC2 = 31227;
	private const int CHECK_SC1 = 1575;
	private int _fileVersion;
	bool _valid = false;
	public bool tutorialPlayed;
	bool _adFree;
	bool _dontRateAgain;


	//Scores 
	int _score;
    int[] _trackScores;

	//Sanity checks
	int _check1;
	int _check2;

	public PlayerData()
	{
		init();
		SetDontRateAgain(false);
		_valid = false;
	}

	private void init()
	{
        // Each slot is set so that it decodes to 0; a raw 0 would not decode to 0.
        _trackScores = new int[4];
        for (int i = 0; i < _trackScores.Length; i++)
        {
            InitTrackScore(i);
        }
        InitScore();

		SetDontRateAgain(false);

		_adFree = false;
	}

	public PlayerData(SerializationInfo info, StreamingContext ctxt)
	{
		try
		{
			_fileVersion = (int)info.GetValue("jklsktqa", typeof(int));
            Debug.Log("Fileversion: " + _fileVersion);

			_check1 = (int)info.GetValue("sdgwel", typeof(int));
			_dontRateAgain = (bool)info.GetValue("qxwf8jg", typeof(bool));

			_score = (int)info.GetValue("cdyu3ji", typeof(int));

			_adFree = (bool)info.GetValue("saddaz", typeof(bool));

			_check2 = (int)info.GetValue("cdgwea", typeof(int));

			_valid = true;

			// Both check fields were written from Score at save time, so all three agree unless
			// the stored values were changed; if they differ, the score and both flags are reset.
			if (Check1 != Check2 || Check1 != Score)
			{
				//somebody faked our check values
				InitScore();
				SetAdFree(false);
				SetDontRateAgain(false);
			}

            if (_fileVersion >= 2)
            {
                int readVal;
                int cnt = (int)info.GetValue("cqgyyl", typeof(int));

                int limit = 0;
                // The serialization constructor skips init, so the array is still null here and is
                // created with four slots.
                if (_trackScores == null)
                {
                    _trackScores = new int[4];
                }

                // Entries past the fourth are still read, then discarded.
                for (int i = 0; i < cnt; i++)
                {
                    if (i < _trackScores.Length)
                    {
                        limit++;
                        _trackScores[i] = (int)info.GetValue("cqgyx" + i, typeof(int));
                    }
                    else
                    {
                        readVal = (int)info.GetValue("cqgyx" + i, typeof(int));
                    }
                }

                readVal = (int)info.GetValue("cwgyygf", typeof(int));

                // The checksum is recomputed over the four raw stored values; if it differs from
                // the saved one, every track score is reset to decode to 0.
                int scoreSC = CalcScoreSC(4);
                if (readVal != scoreSC)
                {
                    for (int i = 0; i < _trackScores.Length; i++)
                    {
                        InitTrackScore(i);
                    }
                }
            }
            else
            {
                // fileversion 1:
                // reset track scores and add score into first track
                if (_trackScores == null)
                {
                    _trackScores = new int[4];
                }

                for (int i = 0; i < _trackScores.Length; i++)
                {
                    InitTrackScore(i);
                }

                SetTrackScore(0, Score);
            }
		

		}
		catch
		{
			_valid = false;
		}
	}

	#region SCORE
	public int Score
	{
		// Worked example: InitScore stores RANDOM_SC ^ SC_1, so this returns (RANDOM_SC ^
		// RANDOM_SC ^ SC_1) - SC_1 = 0.
		get { return ((RANDOM_SC ^ _score) - SC_1); }
	}

	private void InitScore()
	{
		_score = RANDOM_SC ^ SC_1;
	}

	/// <summary>
	/// Only a higher value is stored, and only then is the static OnScoreChanged raised; track
	/// scores are not touched.
	/// </summary>
	public void SetScore(int c) { if (c > Score) { _score = ((c + SC_1) ^ RANDOM_SC); 
            // score changed
            if (OnScoreChanged != null)
            {
                OnScoreChanged.Invoke();
            }

        
        } }

    public int GetTrackScore(int trackNum)
    {
        if (trackNum < _trackScores.Length)
        {
            // Uses the same encoding as Score but with SC_3; track numbers at or past the array
            // length return 0.
            return ((RANDOM_SC ^ _trackScores[trackNum]) - SC_3);
        }
        else
        {
            // invalid track!
            return 0;
        }
    }

    private void InitTrackScore(int trackNum)
    {
        if (trackNum < _trackScores.Length)
        {
            _trackScores[trackNum] = (RANDOM_SC ^ SC_3);
        }
    }

    public bool SetTrackScore(int trackNum, int score)
    {
        if (trackNum < _trackScores.Length)
        {
            // Returns true only for a strictly higher score; for example, setting 50 over a stored
            // 50 returns false and keeps the value.
            if (score > GetTrackScore(trackNum))
            {
                _trackScores[trackNum] = ((score + SC_3) ^ RANDOM_SC); return true;
            }
        }

        return false;
    }


    public int TotalScore()
    {
        int res = 0;

        for (int i = 0; i < _trackScores.Length; i++)
        {
            res += GetTrackScore(i);
        }
        
        return res;
    }

    private int Check1
	{
		get { return ((RANDOM_SC1 ^ _check1) - CHECK_SC1); }
	}

	private void SetCheck1(int c) { _check1 = ((c + CHECK_SC1) ^ RANDOM_SC1); }

    private int Check2
    {
        get { return ((RANDOM_SC2 ^ _check2) - SC_2); }
    }

    private void SetCheck2(int c) { _check2 = ((c + SC_2) ^ RANDOM_SC2); }

    // Calculates the check for count track scores starting with the first
    private int CalcScoreSC(int count)
    {
        int calculatedTotalScore = 0;
        int pos = 0;

        for (int i = 0; i < count; i++)
        {
            // pos always equals i, so each stored value is passed with its index to ScUtil.CalcCS
            // and the results are added; the array needs at least count slots.
            calculatedTotalScore += ScUtil.CalcCS(_trackScores[i], pos++);
        }

        return calculatedTotalScore;
    }
    #endregion SCORE

    public bool Valid
	{
		get { return _valid; }
	}


	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("jklsktqa", playerDataVersion);

		// Saving rewrites both check fields from the current Score, so GetObjectData changes
		// _check1 and _check2 on the instance.
		SetCheck1(Score);
		info.AddValue("sdgwel", _check1);
		info.AddValue("qxwf8jg", _dontRateAgain);

		info.AddValue("cdyu3ji", _score);

		info.AddValue("saddaz", _adFree);

		SetCheck2(Score);
		info.AddValue("cdgwea", _check2);

        info.AddValue("cqgyyl", 4);

        for (int i = 0; i < 4; i++)
        {
            info.AddValue("cqgyx" + i, _trackScores[i]);
        }
         
        int scoreSC = CalcScoreSC(4);
        info.AddValue("cwgyygf", scoreSC);
    }

	/// <summary>
	/// Event triggered when score was changed
	/// </summary>
	public static event System.Action OnScoreChanged;

	public bool AdFree
	{
		get { return _adFree; }
	}

	public void SetAdFree(bool v)
	{
		_adFree = v;
	}


	public bool DontRateAgain()
	{
		return _dontRateAgain;
	}

	public void SetDontRateAgain(bool val)
	{
		_dontRateAgain = val;
	}


}
