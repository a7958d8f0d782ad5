/*
 * Keeps one game save in Unity PlayerPrefs under six fixed keys. Save refreshes the fields from
 * the player, chapter manager and game timer, then writes them. Load reads the same keys into a
 * new instance, and its out flag reports whether the three long values parsed. Remove deletes the
 * keys. A createTime of zero marks the save as empty and also makes RefreshData do nothing.
 */
using UnityEngine;

public class TCGameSaveData {

	public long createTime;
	public long lastSaveTime;
	public long playTime;
	public int chapter;

	public int levelId;
	public int chapterProgross;
	
	public TCGameSaveData()
	{
		Clear();
	}
	public bool isEmpty
	{
		get
		{
			return createTime == 0;
		}
	}
	void Clear()
	{
		createTime = 0;
		lastSaveTime = 0;
		playTime = 0;
		chapter = 0;
	}
	/// <summary>
	/// Runs only when createTime is nonzero. Each pass of the loop overwrites the fields, so the
	/// last entry in chapterList wins: chapters with ids 1, 2, 3 leave chapter at 3.
	/// </summary>
	void RefreshData()
	{
		if (createTime != 0)
		{
			TCPlayer player = Singleton<TCPlayerManager>.Instance.player;
			createTime = player.createTime;

			foreach (TCChapter chap in Singleton<TCChapterManager>.Instance.chapterList)
			{
				this.chapter = chap.id;
				levelId = chap.levelIndex;
				chapterProgross = chap.chapterProgress;
			}

			this.lastSaveTime = Game.GameManager.Instance.gameTimer.now.ToBinary();

			// durationTime is added on every call, so play time builds up across saves.
			playTime = playTime + Game.GameManager.Instance.gameTimer.durationTime;		//更新游戏时长
		}
	}
	public void Save()
	{
		RefreshData();
		// Long values are stored as strings because PlayerPrefs has no long setter.
		string key = "createTime";
		PlayerPrefs.SetString(key, createTime.ToString());
		key = "lastSaveTime";
		PlayerPrefs.SetString(key, lastSaveTime.ToString());
		key = "playTime";
		PlayerPrefs.SetString(key, playTime.ToString());
		key = "chapterId";
		PlayerPrefs.SetInt(key, chapter);

		key = "levelId";
		PlayerPrefs.SetInt(key, levelId);
		key = "chapterProgross";
		PlayerPrefs.SetInt(key, chapterProgross);

	}


	public static TCGameSaveData Load(out bool bResult)
	{
		TCGameSaveData saveData = new TCGameSaveData();
		bResult = true;
		string key = "createTime";
		// A missing key reads as an empty string, which fails to parse, so a first load gives zero
		// and bResult false.
		if (!long.TryParse(PlayerPrefs.GetString(key), out saveData.createTime))
		{
			saveData.createTime = 0;
			Debug.LogError("加载存档createTime 出错");
			Debug.LogError("加载存档createTime 出错 value :" + PlayerPrefs.GetString(key));
			bResult = false;
		}
		key = "lastSaveTime";
		if (!long.TryParse(PlayerPrefs.GetString(key), out saveData.lastSaveTime))
		{
			saveData.lastSaveTime = 0;
			Debug.LogError("加载存档lastSaveTime 出错 value :" + PlayerPrefs.GetString(key));
			bResult = false;
		}
		key = "playTime";
		if (!long.TryParse(PlayerPrefs.GetString(key), out saveData.playTime))
		{
			saveData.playTime = 0;
			Debug.LogError("加载存档playTime 出错");
			bResult = false;
		}
		key = "chapterId";
		// Int keys read as 0 when absent and do not change bResult.
		saveData.chapter = PlayerPrefs.GetInt(key);

		key = "levelId";
		saveData.levelId = PlayerPrefs.GetInt(key);
		key = "chapterProgross";
		saveData.chapterProgross = PlayerPrefs.GetInt(key);
		return saveData;
	}

	public void Remove()
	{
		string key = "createTime";
		PlayerPrefs.DeleteKey(key);
		key = "lastSaveTime";
		PlayerPrefs.DeleteKey(key);
		key = "playTime";
		PlayerPrefs.DeleteKey(key);
		key = "chapterId";
		PlayerPrefs.DeleteKey(key);

		key = "levelId";
		PlayerPrefs.DeleteKey(key);
		key = "chapterProgross";
		PlayerPrefs.DeleteKey(key);

		// Also resets the in-memory fields so isEmpty turns true.
		Clear();
	}
}
