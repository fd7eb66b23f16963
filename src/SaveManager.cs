/*
 * Keeps the player's settings, unlocks, upgrades and running totals in memory, backed by
 * PlayerPrefs, and merges them with a cloud copy. Awake makes one persistent instance and calls
 * load, which reads every key into the private fields. Each property setter writes its key back
 * and saves at once, and most setters also raise updateData. Cloud data arrives as a 22-byte block
 * in onCloudData. It keeps the larger number or the set flag for each value and raises updateData
 * when the local copy is ahead. Update packs the same layout and sends it, but only once
 * receivedData is set, and helper methods read and write byte and short arrays as files under
 * persistentDataPath.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zip;
using System.IO;

public class SaveManager : MonoBehaviour {

	// static
	static SaveManager instance = null;
	/// <summary>
	/// Set by the first SaveManager to run Awake; null until then.
	/// </summary>
	public static SaveManager Instance {
		get { return instance; }
	}

	// delete all in PlayerPrefs
	public bool deleteAll = false;

	// save vars
	bool _music;
	bool _sound;
	bool _vibration;
	bool _noFirstGame;
	int _levelUnlock;
	bool _bonus2ndLuck;
	bool _bonusShield;
	bool _bonusSlow;
	bool _bonusSquirrel;
	bool _bonusFish;
	bool _bonusUpgradeAll;
	bool _bonusAll;
	int _totalGold;
	int _totalDistance;
	int _currentGold;
	bool _noPub;
	int _nbGames;

	/// <summary>
	/// Raised by onCloudChange when a cloud key/value does not replace the local value;
	/// onCloudFinish then pushes all sixteen synced keys and clears it.
	/// </summary>
	bool cloudToSend = false;

	// user save define
	public bool			userDefine				= false;
	public SaveUserDefine	saveUserDefine		= null;

	// upgrade
	int _upgradeShield;
	int _upgradeSlow;
	int _upgradeSquirrel;
	int _upgradeFish;
	int _upgradeHeart;

	// cloud sync state
	bool updateData;
	/// <summary>
	/// updateData marks local changes that should be uploaded. receivedData becomes true only at
	/// the end of onCloudData and gates every upload in Update, so nothing is sent before a cloud
	/// block has been merged.
	/// </summary>
	bool receivedData;

	void Awake() {
		// A second SaveManager destroys its component and its whole GameObject, leaving the first
		// instance and its loaded values in place.
		if (instance != null && instance != this) {
			Destroy(this);
			Destroy(gameObject);
			return;
		}
		instance = this;

		// Keeps this instance alive across scene loads, so later copies find instance already set
		// and remove themselves.
		DontDestroyOnLoad(this);

		// if we delete all:
		if (deleteAll) {
			Debug.LogWarning("SAVE MANAGER DELETE ALL");
			// Wiping happens before load(), so the fields come back with load's defaults.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}

		if (userDefine) {
			Debug.LogWarning("SAVE MANAGER USER DEFINE");
		}

		// load
		load();
	}

	void Start () {
		// cloud subscribtion
		PluginScript.Instance.CloudData += new PluginScript.PluginDataCloudDelegate (onCloudData);
		// The handler is attached before initCloud, so onCloudData is already subscribed when the
		// cloud is started.
		PluginScript.Instance.initCloud ();
	}

	/// <summary>
	/// Takes one "key/value" string, for example "levelUnlock/7", and merges it per key: flags only
	/// go from false to true, and counters take the cloud value when it is at least the local one.
	/// Whenever the local value is kept, including a flag already true or a cloud 0, cloudToSend is
	/// raised. int.Parse throws on a non-numeric value, a missing '/' makes keyval[1] out of range,
	/// and unknown keys fall to default and are ignored.
	/// </summary>
	void onCloudChange(string keyvalue) {
		int val;
		string[] keyval = keyvalue.Split('/');
		switch (keyval [0]) {
		case "noFirstGame":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_noFirstGame) {
					_noFirstGame = true;
					PlayerPrefs.SetInt ("noFirstGame", _noFirstGame ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "levelUnlock":
				val = int.Parse (keyval [1]);
				// Equal values also take this branch and just rewrite the same number. For
				// example, local 5 with cloud 7 saves 7, while cloud 3 keeps 5 and raises
				// cloudToSend.
				if (val >= _levelUnlock) {
					_levelUnlock = val;
					PlayerPrefs.SetInt ("levelUnlock", _levelUnlock);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "bonus2ndLuck":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_bonus2ndLuck) {
					_bonus2ndLuck = true;
					PlayerPrefs.SetInt ("bonus2ndLuck", _bonus2ndLuck ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "bonusShield":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_bonusShield) {
					_bonusShield = true;
					PlayerPrefs.SetInt ("bonusShield", _bonusShield ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
			break;
		case "bonusSlow":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_bonusSlow) {
					_bonusSlow = true;
					PlayerPrefs.SetInt ("bonusSlow", _bonusSlow ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "bonusSquirrel":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_bonusSquirrel) {
					_bonusSquirrel = true;
					PlayerPrefs.SetInt ("bonusSquirrel", _bonusSquirrel ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "bonusFish":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_bonusFish) {
					_bonusFish = true;
					PlayerPrefs.SetInt ("bonusFish", _bonusFish ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "bonusUpgradeAll":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_bonusUpgradeAll) {
					_bonusUpgradeAll = true;
					PlayerPrefs.SetInt ("bonusUpgradeAll", _bonusUpgradeAll ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "bonusAll":
				val = int.Parse (keyval [1]);
				if (val >= 1 && !_bonusAll) {
					_bonusAll = true;
					PlayerPrefs.SetInt ("bonusAll", _bonusAll ? 1 : 0);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "totalGold":
				val = int.Parse (keyval [1]);
				if (val >= _totalGold) {
					_totalGold = val;
					PlayerPrefs.SetInt ("totalGold", _totalGold);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "totalDistance":
				val = int.Parse (keyval [1]);
				if (val >= _totalDistance) {
					_totalDistance = val;
					PlayerPrefs.SetInt ("totalDistance", _totalDistance);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "upgradeShield":
				val = int.Parse (keyval [1]);
				if (val >= _upgradeShield) {
					_upgradeShield = val;
					PlayerPrefs.SetInt ("upgradeShield", _upgradeShield);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "upgradeSlow":
				val = int.Parse (keyval [1]);
				if (val >= _upgradeSlow) {
					_upgradeSlow = val;
					PlayerPrefs.SetInt ("upgradeSlow", _upgradeSlow);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "upgradeSquirrel":
				val = int.Parse (keyval [1]);
				if (val >= _upgradeSquirrel) {
					_upgradeSquirrel = val;
					PlayerPrefs.SetInt ("upgradeSquirrel", _upgradeSquirrel);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "upgradeFish":
				val = int.Parse (keyval [1]);
				if (val >= _upgradeFish) {
					_upgradeFish = val;
					PlayerPrefs.SetInt ("upgradeFish", _upgradeFish);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		case "upgradeHeart":
				val = int.Parse (keyval [1]);
				if (val >= _upgradeHeart) {
					_upgradeHeart = val;
					PlayerPrefs.SetInt ("upgradeHeart", _upgradeHeart);
					PlayerPrefs.Save ();
				} else {
					cloudToSend = true;
				}
				break;
		default:
				break;
		}
	}

	/// <summary>
	/// Sends each synced key with its own call rather than as the 22-byte block. music, sound,
	/// vibration, currentGold, noPub and nbGames are not among them.
	/// </summary>
	void onCloudFinish() {
		// save our data to the cloud if we need to
		if (cloudToSend) {
			PluginScript.Instance.saveBoolForCloudIOS ("noFirstGame", _noFirstGame);
			PluginScript.Instance.saveIntForCloudIOS ("levelUnlock", _levelUnlock);
			PluginScript.Instance.saveBoolForCloudIOS ("bonus2ndLuck", _bonus2ndLuck);
			PluginScript.Instance.saveBoolForCloudIOS ("bonusShield", _bonusShield);
			PluginScript.Instance.saveBoolForCloudIOS ("bonusSlow", _bonusSlow);
			PluginScript.Instance.saveBoolForCloudIOS ("bonusSquirrel", _bonusSquirrel);
			PluginScript.Instance.saveBoolForCloudIOS ("bonusFish", _bonusFish);
			PluginScript.Instance.saveBoolForCloudIOS ("bonusUpgradeAll", _bonusUpgradeAll);
			PluginScript.Instance.saveBoolForCloudIOS ("bonusAll", _bonusAll);
			PluginScript.Instance.saveIntForCloudIOS ("totalGold", _totalGold);
			PluginScript.Instance.saveIntForCloudIOS ("totalDistance", _totalDistance);
			PluginScript.Instance.saveIntForCloudIOS ("upgradeShield", _upgradeShield);
			PluginScript.Instance.saveIntForCloudIOS ("upgradeSlow", _upgradeSlow);
			PluginScript.Instance.saveIntForCloudIOS ("upgradeSquirrel", _upgradeSquirrel);
			PluginScript.Instance.saveIntForCloudIOS ("upgradeFish", _upgradeFish);
			PluginScript.Instance.saveIntForCloudIOS ("upgradeHeart", _upgradeHeart);
			// Cleared only after all sixteen calls, so a later onCloudChange that keeps a local
			// value raises it again for the next finish.
			cloudToSend = false;
		}
	}

	/// <summary>
	/// Reads every PlayerPrefs key into its field with no cloud or achievement side effects. music,
	/// sound and vibration default to on (1) and everything else to 0 or false. Flags are true only
	/// for a stored 1, so any other stored number reads as false.
	/// </summary>
	public void load() {
		_music = PlayerPrefs.GetInt ("music", 1) == 1;
		_sound = PlayerPrefs.GetInt ("sound", 1) == 1;
		_vibration = PlayerPrefs.GetInt ("vibration", 1) == 1;
		_noFirstGame = PlayerPrefs.GetInt ("noFirstGame", 0) == 1;
		_levelUnlock = PlayerPrefs.GetInt ("levelUnlock", 0);
		_bonus2ndLuck = PlayerPrefs.GetInt ("bonus2ndLuck", 0) == 1;
		_bonusShield = PlayerPrefs.GetInt ("bonusShield", 0) == 1;
		_bonusSlow = PlayerPrefs.GetInt ("bonusSlow", 0) == 1;
		_bonusSquirrel = PlayerPrefs.GetInt ("bonusSquirrel", 0) == 1;
		_bonusFish = PlayerPrefs.GetInt ("bonusFish", 0) == 1;
		_bonusUpgradeAll = PlayerPrefs.GetInt ("bonusUpgradeAll", 0) == 1;
		_bonusAll = PlayerPrefs.GetInt ("bonusAll", 0) == 1;
		_upgradeShield = PlayerPrefs.GetInt ("upgradeShield", 0);
		_upgradeSlow = PlayerPrefs.GetInt ("upgradeSlow", 0);
		_upgradeSquirrel = PlayerPrefs.GetInt ("upgradeSquirrel", 0);
		_upgradeFish = PlayerPrefs.GetInt ("upgradeFish", 0);
		_upgradeHeart = PlayerPrefs.GetInt ("upgradeHeart", 0);
		_totalGold = PlayerPrefs.GetInt ("totalGold", 0);
		_totalDistance = PlayerPrefs.GetInt ("totalDistance", 0);
		_currentGold = PlayerPrefs.GetInt ("currentGold", 0);
		_noPub = PlayerPrefs.GetInt ("noPub", 0) == 1;
		_nbGames = PlayerPrefs.GetInt ("nbGames", 0);
	}

	/// <summary>
	/// The music, sound and vibration setters save locally only. They do not raise updateData and
	/// are not in the uploaded block, so they stay on this device.
	/// </summary>
	public bool music{
		get{
			return _music;
		}
		set {
			this._music = value;
			PlayerPrefs.SetInt ("music", _music ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public bool sound{
		get{
			return _sound;
		}
		set {
			this._sound = value;
			PlayerPrefs.SetInt ("sound", _sound ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public bool vibration{
		get{
			return _vibration;
		}
		set {
			this._vibration = value;
			PlayerPrefs.SetInt ("vibration", _vibration ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public bool noFirstGame{
		get{
			return _noFirstGame;
		}
		set {
			this._noFirstGame = value;
			PlayerPrefs.SetInt ("noFirstGame", _noFirstGame ? 1 : 0);
			PlayerPrefs.Save ();
			// Raising updateData queues the whole 22-byte block for the next Update after cloud
			// data has arrived. Several setters called in one frame still cause a single send.
			updateData = true;
		}
	}

	public int levelUnlock{
		get{
			return _levelUnlock;
		}
		set {
			this._levelUnlock = value;
			PlayerPrefs.SetInt ("levelUnlock", _levelUnlock);
			PlayerPrefs.Save ();
			// Reports progress for achievements 0 to 4 as a percentage of 2, 10, 20, 40 and 60
			// levels, clamped to 0..100 and truncated to int. For example, levelUnlock 5 gives 100
			// (250 clamped), 50, 25, 12 and 8.
			PluginScript.Instance.submitAchievementIncrement(0, (int)(Mathf.Clamp((((float)_levelUnlock / 2f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(1, (int)(Mathf.Clamp((((float)_levelUnlock / 10f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(2, (int)(Mathf.Clamp((((float)_levelUnlock / 20f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(3, (int)(Mathf.Clamp((((float)_levelUnlock / 40f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(4, (int)(Mathf.Clamp((((float)_levelUnlock / 60f) * 100f), 0f, 100f)));
			updateData = true;
		}
	}

	public bool bonus2ndLuck{
		get{
			return _bonus2ndLuck;
		}
		set {
			this._bonus2ndLuck = value;
			PlayerPrefs.SetInt ("bonus2ndLuck", _bonus2ndLuck ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public bool bonusShield{
		get{
			return _bonusShield;
		}
		set {
			this._bonusShield = value;
			PlayerPrefs.SetInt ("bonusShield", _bonusShield ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public bool bonusSlow{
		get{
			return _bonusSlow;
		}
		set {
			this._bonusSlow = value;
			PlayerPrefs.SetInt ("bonusSlow", _bonusSlow ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public bool bonusSquirrel{
		get{
			return _bonusSquirrel;
		}
		set {
			this._bonusSquirrel = value;
			PlayerPrefs.SetInt ("bonusSquirrel", _bonusSquirrel ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public bool bonusFish{
		get{
			return _bonusFish;
		}
		set {
			this._bonusFish = value;
			PlayerPrefs.SetInt ("bonusFish", _bonusFish ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}

	public bool bonusUpgradeAll{
		get{
			return _bonusUpgradeAll;
		}
		set {
			this._bonusUpgradeAll = value;
			PlayerPrefs.SetInt ("bonusUpgradeAll", _bonusUpgradeAll ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public bool bonusAll{
		get{
			return _bonusAll;
		}
		set {
			this._bonusAll = value;
			PlayerPrefs.SetInt ("bonusAll", _bonusAll ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public int totalGold{
		get{
			return _totalGold;
		}
		set {
			this._totalGold = value;
			PlayerPrefs.SetInt ("totalGold", _totalGold);
			PlayerPrefs.Save ();
			// Uses the same percentage scheme for achievements 5 to 8 against 1000, 10000, 50000
			// and 100000 gold. For example, 2500 gold gives 100 (250 clamped), 25, 5 and 2.
			PluginScript.Instance.submitAchievementIncrement(5, (int)(Mathf.Clamp((((float)_totalGold / 1000f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(6, (int)(Mathf.Clamp((((float)_totalGold / 10000f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(7, (int)(Mathf.Clamp((((float)_totalGold / 50000f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(8, (int)(Mathf.Clamp((((float)_totalGold / 100000f) * 100f), 0f, 100f)));
			updateData = true;
		}
	}
	
	public int totalDistance{
		get{
			return _totalDistance;
		}
		set {
			this._totalDistance = value;
			PlayerPrefs.SetInt ("totalDistance", _totalDistance);
			PlayerPrefs.Save ();
			// Achievements 9 to 12 measure against 100, 500, 1000 and 5000. For example, distance
			// 250 gives 100, 50, 25 and 5.
			PluginScript.Instance.submitAchievementIncrement(9, (int)(Mathf.Clamp((((float)_totalDistance / 100f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(10, (int)(Mathf.Clamp((((float)_totalDistance / 500f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(11, (int)(Mathf.Clamp((((float)_totalDistance / 1000f) * 100f), 0f, 100f)));
			PluginScript.Instance.submitAchievementIncrement(12, (int)(Mathf.Clamp((((float)_totalDistance / 5000f) * 100f), 0f, 100f)));
			updateData = true;
		}
	}
	
	public int currentGold{
		get{
			return _currentGold;
		}
		set {
			this._currentGold = value;
			PlayerPrefs.SetInt ("currentGold", _currentGold);
			PlayerPrefs.Save ();
			// currentGold, noPub and nbGames are not in the block Update builds, so setting them
			// only triggers a resend of the synced values.
			updateData = true;
		}
	}

	public bool noPub{
		get{
			return _noPub;
		}
		set {
			this._noPub = value;
			PlayerPrefs.SetInt ("noPub", _noPub ? 1 : 0);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	 
	public int nbGames{
		get{
			return _nbGames;
		}
		set {
			this._nbGames = value;
			PlayerPrefs.SetInt ("nbGames", _nbGames);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}

	/*
	 * UPGRADES
	 */
	public int upgradeShield{
		get{
			return _upgradeShield;
		}
		set {
			// Each upgrade level travels in one byte of the cloud block (indexes 9 to 13), and a
			// merge keeps the higher of the cloud and local levels.
			this._upgradeShield = value;
			PlayerPrefs.SetInt ("upgradeShield", _upgradeShield);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public int upgradeSlow{
		get{
			return _upgradeSlow;
		}
		set {
			this._upgradeSlow = value;
			PlayerPrefs.SetInt ("upgradeSlow", _upgradeSlow);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public int upgradeSquirrel{
		get{
			return _upgradeSquirrel;
		}
		set {
			this._upgradeSquirrel = value;
			PlayerPrefs.SetInt ("upgradeSquirrel", _upgradeSquirrel);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	
	public int upgradeFish{
		get{
			return _upgradeFish;
		}
		set {
			this._upgradeFish = value;
			PlayerPrefs.SetInt ("upgradeFish", _upgradeFish);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}
	public int upgradeHeart {
		get{
			return _upgradeHeart;
		}
		set {
			this._upgradeHeart = value;
			PlayerPrefs.SetInt ("upgradeHeart", _upgradeHeart);
			PlayerPrefs.Save ();
			updateData = true;
		}
	}

	// save as bytes array
	public void saveBytes(byte[] data, string name) {
		string filePath = Application.persistentDataPath + "/" + name;
		
		// FileMode.Create creates the file or truncates an existing one, so afterwards the file
		// holds exactly the bytes of data.
		FileStream fs = new FileStream(filePath, FileMode.Create);
		fs.Write(data, 0, data.Length);
		fs.Flush();
		fs.Close();
	}
	
	// read as bytes array
	public void loadBytes(byte[] data, string name) {
		string filePath = Application.persistentDataPath + "/" + name;
		
		// FileMode.Open throws FileNotFoundException when the file does not exist.
		FileStream fs = new FileStream(filePath, FileMode.Open);
		// The read length is capped at the buffer size. A longer file is cut at data.Length, and a
		// shorter one leaves the tail of data unchanged.
		fs.Read(data, 0, (int)Mathf.Min(data.Length, fs.Length));
		fs.Close();
	}
	
	// read as bytes array
	public byte[] loadBytes(string name) {
		byte[] data;
		
		string filePath = Application.persistentDataPath + "/" + name;
		
		FileStream fs = new FileStream(filePath, FileMode.Open);
		// The buffer is sized from the file length, so the whole file comes back as one array.
		data = new byte[fs.Length];
		fs.Read(data, 0, (int)fs.Length);
		fs.Close();
		
		return data;
	}

	public void saveShorts(short[] data, string name) {
		string filePath = Application.persistentDataPath + "/" + name;
		
		FileStream fs = new FileStream(filePath, FileMode.Create);
		// BinaryWriter stores each short as two little-endian bytes, so the file is 2 ×
		// data.Length bytes long, which is what loadShorts reads back.
		BinaryWriter w = new BinaryWriter (fs);
		for (int i = 0; i < data.Length; i++) {
			w.Write (data [i]);
		}
		fs.Flush();
		fs.Close();
	}
	
	public void loadShorts(short[] data, string name) {
		string filePath = Application.persistentDataPath + "/" + name;
		
		FileStream fs = new FileStream(filePath, FileMode.Open);
		BinaryReader r = new BinaryReader (fs);
		// Reads exactly data.Length shorts; a shorter file throws EndOfStreamException from
		// ReadInt16, and the file is closed either way.
		try {
			for (int i = 0; i < data.Length; i++) {
				data[i] = r.ReadInt16 ();
			}
		} finally {
			fs.Close();
		}
	}

	void Update() {
		// Polls every frame and uploads only when there is a local change and a cloud block has
		// been merged at least once.
		if (updateData && receivedData) {
			// This layout is shared with onCloudData: 0 is noFirstGame, 1 is levelUnlock, 2 to 8
			// are the bonus flags, 9 to 13 are upgrade levels, 14 to 17 hold totalGold and 18 to
			// 21 hold totalDistance.
			byte[] bytes = new byte[22];
			// write all values
			bytes[0] = (byte)(_noFirstGame == true ? 1 : 0);
			bytes[1] = (byte)(_levelUnlock);
			bytes[2] = (byte)(_bonus2ndLuck == true ? 1 : 0);
			bytes[3] = (byte)(_bonusShield == true ? 1 : 0);
			bytes[4] = (byte)(_bonusSlow == true ? 1 : 0);
			bytes[5] = (byte)(_bonusSquirrel == true ? 1 : 0);
			bytes[6] = (byte)(_bonusFish == true ? 1 : 0);
			bytes[7] = (byte)(_bonusUpgradeAll == true ? 1 : 0);
			bytes[8] = (byte)(_bonusAll == true ? 1 : 0);
			bytes[9] = (byte)(_upgradeShield);
			bytes[10] = (byte)(_upgradeSlow);
			bytes[11] = (byte)(_upgradeSquirrel);
			bytes[12] = (byte)(_upgradeFish);
			bytes[13] = (byte)(_upgradeHeart);
			// Four-byte values are little-endian, low byte first. For example, totalGold 1000
			// (0x3E8) gives bytes 14..17 = 0xE8, 0x03, 0x00, 0x00.
			bytes[14] = (byte)(_totalGold & 0xff);
			bytes[15] = (byte)((_totalGold >> 8) & 0xff);
			bytes[16] = (byte)((_totalGold >> 16) & 0xff);
			bytes[17] = (byte)((_totalGold >> 24) & 0xff);
			bytes[18] = (byte)(_totalDistance & 0xff);
			bytes[19] = (byte)((_totalDistance >> 8) & 0xff);
			bytes[20] = (byte)((_totalDistance >> 16) & 0xff);
			bytes[21] = (byte)((_totalDistance >> 24) & 0xff);
			PluginScript.Instance.saveDataForCloud(bytes);
			// Cleared after the block is handed over; any setter called later raises it again for
			// another send.
			updateData = false;
		}
	}

	/// <summary>
	/// Merges the cloud block field by field. A flag is copied only when the cloud has it and the
	/// local copy does not, and a count or level is taken whenever the cloud value is at least the
	/// local one. A null block returns at once without setting receivedData, so uploads stay
	/// blocked.
	/// </summary>
	void onCloudData(byte[] data) {
		if (data == null)
			return;
		// the first byte is the noFirstGame var, if 1, we have played at least once
		if(data[0] >= 1 && !_noFirstGame) {
			// at least one more game, we have to change the value
			_noFirstGame = true;
			PlayerPrefs.SetInt ("noFirstGame", _noFirstGame ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_noFirstGame) {
			// A local flag that is already set raises updateData even when the cloud has it too.
			// Only a flag that is false on both sides leaves updateData alone.
			updateData = true;
		}

		// the second byte is the levelUnlocked
		if(data[1] >= _levelUnlock) {
			// data[1] is an unsigned byte, so the cloud level it carries lies in 0..255 when
			// compared with the local int.
			_levelUnlock = data[1];
			PlayerPrefs.SetInt ("levelUnlock", _levelUnlock);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// the third is the second luck bonus
		if (data[2] >= 1 && !_bonus2ndLuck) {
			_bonus2ndLuck = true;
			PlayerPrefs.SetInt ("bonus2ndLuck", _bonus2ndLuck ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_bonus2ndLuck) {
			updateData = true;
		}

		// the fourth is the bonus shield unlocked
		if (data[3] >= 1 && !_bonusShield) {
			_bonusShield = true;
			PlayerPrefs.SetInt ("bonusShield", _bonusShield ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_bonusShield) {
			updateData = true;
		}

		// the fifth is the bonus slow unlocked
		if (data[4] >= 1 && !_bonusSlow) {
			_bonusSlow = true;
			PlayerPrefs.SetInt ("bonusSlow", _bonusSlow ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_bonusSlow) {
			updateData = true;
		}

		// the sixth is the bonus squirrel unlocked
		if (data[5] >= 1 && !_bonusSquirrel) {
			_bonusSquirrel = true;
			PlayerPrefs.SetInt ("bonusSquirrel", _bonusSquirrel ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_bonusSquirrel) {
			updateData = true;
		}

		// the seventh is the bonus fish unlocked 
		if (data[6] >= 1 && !_bonusFish) {
			_bonusFish = true;
			PlayerPrefs.SetInt ("bonusFish", _bonusFish ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_bonusFish) {
			updateData = true;
		}

		// the eighth is the bonus upgradeAll unlocked 
		if (data[7] >= 1 && !_bonusUpgradeAll) {
			_bonusUpgradeAll = true;
			PlayerPrefs.SetInt ("bonusUpgradeAll", _bonusUpgradeAll ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_bonusUpgradeAll) {
			updateData = true;
		}

		// the ninth is the bonus all  
		if (data[8] >= 1 && !_bonusAll) {
			_bonusAll = true;
			PlayerPrefs.SetInt ("bonusAll", _bonusAll ? 1 : 0);
			PlayerPrefs.Save ();
		} else if(_bonusAll) {
			updateData = true;
		}

		// the 10th is the upgradeShield
		if(data[9] >= _upgradeShield) {
			_upgradeShield = data[9];
			PlayerPrefs.SetInt ("upgradeShield", _upgradeShield);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// the 11th is the upgradeSlow
		if(data[10] >= _upgradeSlow) {
			_upgradeSlow = data[10];
			PlayerPrefs.SetInt ("upgradeSlow", _upgradeSlow);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// the 12th is the upgradeSquirrel
		if(data[11] >= _upgradeSquirrel) {
			_upgradeSquirrel = data[11];
			PlayerPrefs.SetInt ("upgradeSquirrel", _upgradeSquirrel);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// the 13th is the upgradeFish
		if(data[12] >= _upgradeFish) {
			_upgradeFish = data[12];
			PlayerPrefs.SetInt ("upgradeFish", _upgradeFish);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// the 14th is the upgradeHeart
		if(data[13] >= _upgradeHeart) {
			_upgradeHeart = data[13];
			PlayerPrefs.SetInt ("upgradeHeart", _upgradeHeart);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// the 15-16-17-18th is the totalGold
		int val = data[14] | data[15] << 8 | data[16] << 16 | data[17] << 24;
		// val rebuilds the little-endian value written in Update. For example, bytes E8 03 00 00
		// give 1000, which replaces a local 900 but not a local 1200.
		if(val >= _totalGold) {
			_totalGold = val;
			PlayerPrefs.SetInt ("totalGold", _totalGold);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// the 19-20-21-22th is the totalDistance
		val = data[18] | data[19] << 8 | data[20] << 16 | data[21] << 24;
		if(val >= _totalDistance) {
			_totalDistance = val;
			PlayerPrefs.SetInt ("totalDistance", _totalDistance);
			PlayerPrefs.Save ();
		} else {
			updateData = true;
		}

		// Set only after a non-null block has been merged, which opens the gate in Update, so any
		// updateData raised above is sent on the next frame.
		receivedData = true;
	}
}
