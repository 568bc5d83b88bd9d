/*
 * Builds the play scene from bundled XML and saved preferences. Start first zeroes the pool
 * counters, then reads every tower, bomb, plane and bomb-help stat from towers_info. It then reads
 * the level file for starting life and money, weapon buttons, health scaling and enemy waves. From
 * the waves it pre-creates pooled enemies and effects through level_factory, and it restores
 * placed towers from one of three save sources. The public static lists are the shared state other
 * classes read. The call order in Start matters: the counters must exist before the waves are
 * counted, and towerParametrs must be filled before any tower is rebuilt.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class level_loader : MonoBehaviour
{
	Transform canvas;
	/// <summary>
	/// Pool counters, one entry per child of the matching level_factory container, indexed by
	/// subtype. needTanks, needPlanes and needShips end up holding the largest count of a subtype
	/// needed within one wave.
	/// </summary>
	public static List<float> needSmoke;
	public static List<float> needFlash;
	public static List<float> needRockets;
	public static List<float> needTrails;
	public static List<float> needTanks;
	public static List<float> needPlanes;
	public static List<float> needShips;

	/// <summary>
	/// One entry per level/enemy element, in document order. loadXML rebuilds it on every call.
	/// </summary>
	public static List<enemies_line> enemyLines;
	/// <summary>
	/// Largest total of num summed over the lines of a single wave, kept by loadXML.
	/// </summary>
	int maxNumEnemies;

	/// <summary>
	/// Indexed as [type][level]. loadGunsInfo fills it, keeping only the levels the player may use.
	/// </summary>
	public static List<List<gun_parametrs>> towerParametrs;
	public static List<gun_parametrs> bombParametrs;
	public static List<gun_parametrs> planeParametrs;
	public static List<gun_parametrs> bombHelpParametrs;

	public List<button_gun_script> towers;
	public button_gun_script bomb;
	public button_gun_script planes;
	public button_gun_script rockets;
	/// <summary>
	/// Read from game_info by LoadXMLgameInfo. If several XPtoLevel elements exist, the last one
	/// wins.
	/// </summary>
	public static float XPtoLevelUP;

	/// <summary>
	/// Set from level/coef. If the level has no such element, these statics keep whatever value
	/// they held before.
	/// </summary>
	public static float coefMoney;
	public static float coefXP;

	/// <summary>
	/// Makes Start restore towers from the current-stage save rather than the previous-stage or
	/// autosave data. It also sets difficulty and the GreatEqualizer pref to 0.
	/// </summary>
	private void TestF(int lvl, int stage) {
		isTest = true;
		PreLoadSceneController.idLevel = lvl;
		PreLoadSceneController.idStage = stage;
		GameParametrs.DIFFICULT = 0;
		PrefManager.SetPref(PrefManager.GreatEqualizer, 0);
	}

	public static bool isTest = false;
	/// <summary>
	/// When true, enemy health scales with the DaysPlay pref instead of the difficulty setting.
	/// </summary>
	public bool IsArena = false;
	/// <summary>
	/// The order is required. Counters exist before loadXML indexes them, stats exist before towers
	/// are rebuilt, and loadXML fills needTanks, needPlanes and needShips before createBasePrefabs
	/// reads them.
	/// </summary>
	void Start ()
	{
		canvas = GameObject.Find ("Canvas").transform;
		
		initBaseCounter ();
		loadGunsInfo ();
		RoadUnRepeaterToDefault ();
		loadXML ();
		createBasePrefabs ();
		// Clears the controllers' current enemy collections so nothing from a previous scene
		// carries over.
		tank_controller.ClearCurrentTanks ();
		plane_controller.ClearCurrentPlanes ();
		ship_controller.ClearCurrentShips ();
		// Test mode restores the current stage. Otherwise, an existing autosave wins over the
		// towers kept after the previous stage.
		if (isTest) {
			LoadCurrentProgressStage ();
		} else {
			if (!PrefManager.HasPref (PrefManager.AutoSaveIdLevel)) {
				LoadProgressStage ();	
			} else {
				LoadAutoSaveProgressStage ();
			}
		}
		LoadXMLgameInfo();
		// If an unlock or autosaved difficulty exists, every advice flag is set to 1, marking the
		// tutorial done. Otherwise, while the end flag is absent, the individual flags are deleted
		// so the tutorial runs from the start.
		if (PrefManager.HasPref(PrefManager.UnlockLevel) || PrefManager.HasPref(PrefManager.AutoSaveStageDifficult)) {
				PlayerPrefs.SetInt(PrefManager.IsEndShowAdviceGameScene, 1);
				PlayerPrefs.SetInt(PrefManager.IsShowAdviceSetupTowerGameScene, 1); PlayerPrefs.SetInt(PrefManager.IsShowAdviceOpenMenuTowerGameScene, 1); PlayerPrefs.SetInt(PrefManager.IsShowAdviceDescMenuTowerGameScene, 1); PlayerPrefs.SetInt(PrefManager.IsShowAdviceCloseMenuTowerGameScene, 1); PlayerPrefs.SetInt(PrefManager.IsShowAdviceStartWarGameScene, 1);PlayerPrefs.SetInt(PrefManager.IsShowAdviceTower1GameScene, 1);PlayerPrefs.SetInt(PrefManager.IsShowAdviceTower2GameScene, 1);PlayerPrefs.SetInt(PrefManager.IsShowAdviceTower3GameScene, 1);PlayerPrefs.SetInt(PrefManager.IsShowAdviceTowerUpXpGameScene, 1);PlayerPrefs.SetInt(PrefManager.IsShowAdviceDescTowerUpXpGameScene, 1);PlayerPrefs.SetInt(PrefManager.IsShowAdviceTowerUpXpDmgGameScene, 1);PlayerPrefs.SetInt(PrefManager.IsShowAdviceTowerUpXpSpeedGameScene, 1);
		} else if (!PrefManager.HasPref(PrefManager.IsEndShowAdviceGameScene)) {
		PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceSetupTowerGameScene); PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceOpenMenuTowerGameScene); PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceDescMenuTowerGameScene); PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceCloseMenuTowerGameScene); PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceStartWarGameScene);PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceTower1GameScene);PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceTower2GameScene);PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceTower3GameScene);PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceTowerUpXpGameScene);PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceDescTowerUpXpGameScene);PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceTowerUpXpDmgGameScene);PlayerPrefs.DeleteKey(PrefManager.IsShowAdviceTowerUpXpSpeedGameScene);
		}
		GPSManager.NumGames();
		PrepareEnemiesCounter();
	}

	/// <summary>
	/// Creates the destroyed-enemies pref with 0 when it is missing, so the read below always finds
	/// a value, then copies it into life_line.
	/// </summary>
	void PrepareEnemiesCounter() {
		if (!PrefManager.HasPref(PrefManager.NumEnemiseDestroy)) {
			PrefManager.SetPref(PrefManager.NumEnemiseDestroy, 0);
		}
		life_line.numEnemiesDestroy = PrefManager.GetIntPref(PrefManager.NumEnemiseDestroy);
	}

	/// <summary>
	/// The resource path joins the level and stage ids, e.g. level 2, stage 3 gives
	/// "level_info/level_2_3". A missing asset leaves asset null, and reading its text then throws.
	/// </summary>
	void loadXML () 
	{
		TextAsset asset = Resources.Load ("level_info/level_" + PreLoadSceneController.idLevel + "_" + PreLoadSceneController.idStage, typeof(TextAsset)) as TextAsset;
		XmlDocument xmlDoc = new XmlDocument (); //Create XmlDocument object 
		xmlDoc.LoadXml(asset.text); //load the file. 
		foreach(XmlElement node in xmlDoc.SelectNodes("level/start")) { 
			// Without an autosave, life and money come from the XML. In test mode the money is
			// skipped when a tower count is saved for this stage, because LoadCurrentProgressStage
			// later sets money from that save; that branch also leaves startMoney unchanged.
			if (!PrefManager.HasPref(PrefManager.AutoSaveIdLevel)) {
				interface_controller.life = int.Parse (node.GetAttribute ("life"));
				interface_controller.startLife = interface_controller.life;
				interface_controller.setLife ();
				if (isTest) {
					if (!PrefManager.HasPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
					{
						interface_controller.totalMoney = int.Parse(node.GetAttribute ("money"));
						interface_controller.setMoney(interface_controller.totalMoney);
					}
				} else {
					interface_controller.totalMoney = int.Parse (node.GetAttribute ("money"));
					interface_controller.setMoney (interface_controller.totalMoney);
					interface_controller.startMoney = interface_controller.totalMoney;
				}
			} else {
				// With an autosave, current life and displayed money come from the save. The start
				// values and totalMoney come from the XML, and difficulty is restored.
				interface_controller.life = PrefManager.GetIntPref(PrefManager.AutoSaveStageLife);
				interface_controller.startLife = int.Parse (node.GetAttribute ("life"));
				interface_controller.setLife ();
				interface_controller.totalMoney = int.Parse (node.GetAttribute ("money"));
				interface_controller.startMoney = interface_controller.totalMoney;
				interface_controller.setMoney(PrefManager.GetIntPref (PrefManager.AutoSaveStageMoney));
				GameParametrs.DIFFICULT = PrefManager.GetIntPref (PrefManager.AutoSaveStageDifficult);
			}
		} 
		foreach(XmlElement node in xmlDoc.SelectNodes("level/coef")) { 
			coefMoney = float.Parse (node.GetAttribute ("coefMoney"), CultureInfo.InvariantCulture);
			coefXP = float.Parse (node.GetAttribute ("coefXP"), CultureInfo.InvariantCulture);
		} 
		// Only tower types up to the unlocked id get a button. Each gets five pooled towers per
		// stored level, e.g. three levels give 15 createNewTower calls. towers must have more than
		// type entries.
		foreach(XmlElement node in xmlDoc.SelectNodes("level/towerBtn")) { 
			int type = int.Parse (node.GetAttribute("type"));
			if (type <= PrefManager.GetIntPref(PrefManager.UnlockTowerID)) {
				towers[type].init (0, type);
					for (int i = 0; i < 5; i++) {
						for (int j = 0; j < towerParametrs[type].Count; j++) {
							level_factory.createNewTower (type, j);
						}
					}
			}
		} 
		// Each bombBtn element re-initialises the single bomb button, so the last one decides its
		// type, and it pre-creates three bombs of that type.
		foreach(XmlElement node in xmlDoc.SelectNodes("level/bombBtn")) { 
			int type = int.Parse (node.GetAttribute("type"));
			bomb.init (1, type);
			for (int i = 0; i < 3; i++) {
				level_factory.createNewBomb (type);
			}
		} 
		foreach(XmlElement node in xmlDoc.SelectNodes("level/planeBtn")) { 
			int type = 0;
			// Counts consecutive PlaneBonus prefs from index 1. With prefs at 1 and 2 but not 3,
			// the loop sets type to 1 and then 2 and stops, giving 2; with none, type stays 0.
			for (int i = 0; PrefManager.HasPref(PrefManager.PlaneBonus, 0, i + 1); ++i, type = i) {}
			planes.init (2, type);
			level_factory.createNewAirAim ();
		} 
		foreach(XmlElement node in xmlDoc.SelectNodes("level/bombHelpBtn")) { 
			int type = 0;
			// Same consecutive count as the plane button, using RocketBonus prefs.
			for (int i = 0; PrefManager.HasPref(PrefManager.RocketBonus, 0, i + 1); ++i, type = i) {}
			rockets.init (3, type);
			level_factory.createNewBombHelpAim ();
		} 

		// These default to 0. A level without percentDif therefore feeds 0 into the health
		// multipliers below.
		float MaxD = 0f;
		float PercD = 0f;
		float UnrealD = 0f;
		float ChampD = 0f;
		foreach(XmlElement node in xmlDoc.SelectNodes("level/percentDif")) { 
			MaxD = float.Parse(node.GetAttribute("max"), CultureInfo.InvariantCulture);
			PercD = float.Parse(node.GetAttribute("percent"), CultureInfo.InvariantCulture);
			UnrealD = float.Parse(node.GetAttribute("unreal"), CultureInfo.InvariantCulture);
			ChampD = float.Parse(node.GetAttribute("champion"), CultureInfo.InvariantCulture);
		}

		// maxWave counts the lines marked last, one per wave.
		enemyLines = new List<enemies_line> (); 
		interface_controller.maxWave = 0;
		foreach(XmlElement node in xmlDoc.SelectNodes("level/enemy")) { 
			enemies_line currEnemyLine = new enemies_line ();
			int type = int.Parse (node.GetAttribute ("type"));
			int subType = int.Parse (node.GetAttribute ("subType"));
			int road = int.Parse (node.GetAttribute ("road"));
			float lives = float.Parse (node.GetAttribute ("lives"), CultureInfo.InvariantCulture);
				float speed = float.Parse (node.GetAttribute ("speed"), CultureInfo.InvariantCulture);
				int price = int.Parse (node.GetAttribute ("price"));
				float timeStart = float.Parse (node.GetAttribute ("timeStart"), CultureInfo.InvariantCulture);
				float timeDelta = float.Parse (node.GetAttribute ("timeDelta"), CultureInfo.InvariantCulture);
				int num = int.Parse (node.GetAttribute ("num"));
				bool waitPrevious = bool.Parse (node.GetAttribute ("waitPrevious"));
				bool last = bool.Parse (node.GetAttribute ("last"));
				if (last) {
					interface_controller.maxWave++;
				}
				if(!IsArena){
				// For normal difficulties the multiplier falls linearly with difficulty. With
				// equalizer 10, MaxD 1.2, PercD 0.1 and difficulty 2 it is 0.1 + 1.2 - 0.2 = 1.1,
				// so 100 lives become 110. Stage -1 drops the equalizer term.
				if (GameParametrs.DIFFICULT != -1 && GameParametrs.DIFFICULT != -2) {
					if (PreLoadSceneController.idStage != -1) {
						lives = lives * ((PrefManager.GetFloatPref(PrefManager.GreatEqualizer) / 100) + MaxD - (PercD * GameParametrs.DIFFICULT));
					} else {
						lives = lives * (MaxD - (PercD * GameParametrs.DIFFICULT));
					}
				} else if (GameParametrs.DIFFICULT == -1) {
					lives = lives * UnrealD;
				} else if (GameParametrs.DIFFICULT == -2) {
					lives = lives * ChampD;
				}
				}else{
					// The arena multiplier grows with days played. MaxD 1, PercD 0.05 and 4 days
					// give 1.2.
					int dayNum = 0;
					if (PrefManager.HasPref(PrefManager.DaysPlay)) {
						dayNum = PrefManager.GetIntPref(PrefManager.DaysPlay);
						}
					lives = lives * (MaxD + PercD * dayNum);
				}
				currEnemyLine.set (
					type,
					subType,
					road,
					lives,
					speed,
					price,
					timeStart,
					timeDelta,
					num, 
					waitPrevious,
					last);
		
				enemyLines.Add (currEnemyLine);
			// totalMoney grows by every bounty in the level. Starting money 100 plus one line with
			// price 5 and num 10 gives 150.
			interface_controller.totalMoney += price*num;
		} 
		
		// These lists are running per-wave totals per subtype. Each needed list keeps the maximum
		// over waves, which becomes the pool size createBasePrefabs builds.
		List<float> needTanksToLoad;
		List<float> needPlanesToLoad;
		List<float> needShipsToLoad;
		int numToRemove = 0;

		needTanksToLoad = new List<float> ();
		for(int i = 0; i < level_factory.tanks.childCount; i++) {
			needTanksToLoad.Add (0);
		}
		needPlanesToLoad = new List<float> ();
		for(int i = 0; i < level_factory.planes.childCount; i++) {
			needPlanesToLoad.Add (0);
		}
		needShipsToLoad = new List<float> ();
		for(int i = 0; i < level_factory.ships.childCount; i++) {
			needShipsToLoad.Add (0);
		}
		// Subtypes must be below the matching container's childCount, or the indexing throws.
		for (int i = 0; i < enemyLines.Count; i++) {
			numToRemove += enemyLines [i].num;
			if (enemyLines [i].type == 0) {
				needTanksToLoad [enemyLines [i].subType] = needTanksToLoad [enemyLines [i].subType] + enemyLines [i].num;
				if (needTanksToLoad [enemyLines [i].subType] > needTanks [enemyLines [i].subType]) {
					needTanks [enemyLines [i].subType] = needTanksToLoad [enemyLines [i].subType];
				}
			}
			if (enemyLines [i].type == 1) {
				needPlanesToLoad [enemyLines [i].subType] = needPlanesToLoad [enemyLines [i].subType] + enemyLines [i].num;
				if (needPlanesToLoad [enemyLines [i].subType] > needPlanes [enemyLines [i].subType]) {
					needPlanes [enemyLines [i].subType] = needPlanesToLoad [enemyLines [i].subType];
				}
			}if (enemyLines [i].type == 2) {
				needShipsToLoad [enemyLines [i].subType] = needShipsToLoad [enemyLines [i].subType] + enemyLines [i].num;
				if (needShipsToLoad [enemyLines [i].subType] > needShips [enemyLines [i].subType]) {
					needShips [enemyLines [i].subType] = needShipsToLoad [enemyLines [i].subType];
				}
			}
			// A last line closes a wave. The wave's total updates maxNumEnemies, and only the
			// running count for that line's own subtype is zeroed. For example, tank subtype 0
			// with num 4 then num 3 (last) gives 7, and a later wave of 5 leaves needTanks[0] at
			// 7.
			if (enemyLines [i].last) {
				if (numToRemove > maxNumEnemies) {
					maxNumEnemies = numToRemove;
				}
				numToRemove = 0;
				if (enemyLines [i].type == 0) {
					needTanksToLoad [enemyLines [i].subType] = 0;
				} 
				if (enemyLines [i].type == 1) {
					needPlanesToLoad [enemyLines [i].subType] = 0;
				} 
				if (enemyLines [i].type == 2) {
					needShipsToLoad [enemyLines [i].subType] = 0;
				} 
			}
		}
	}

	/// <summary>
	/// With all false the button at index 0 stays open and the rest close.
	/// </summary>
	public void CloseTowers(bool all) {
		if (!all) {
			for (int i = 1; i < towers.Count; i++) {
				towers [i].Close ();
			}
		} else {
			for (int i = 0; i < towers.Count; i++) {
				towers [i].Close ();
			}
		}
	}

	public void OpenTowers() {
		for (int i = 0; i < towers.Count; i++) {
			towers [i].Open ();
		}
	}

	/// <summary>
	/// Reads the experience threshold from the shared game_info resource.
	/// </summary>
	void LoadXMLgameInfo () 
	{
		TextAsset asset = Resources.Load ("game_info/game_info", typeof(TextAsset)) as TextAsset;
		XmlDocument xmlDoc = new XmlDocument (); //Create XmlDocument object 
		xmlDoc.LoadXml(asset.text); //load the file. 
		foreach(XmlElement node in xmlDoc.SelectNodes("game/XPtoLevel")) { 
			XPtoLevelUP = float.Parse(node.GetAttribute("xp"), CultureInfo.InvariantCulture);
		} 
	}
	/// <summary>
	/// Rebuilds the towers saved after the previous stage of the same level, e.g. stage 3 reads
	/// stage 2 keys. If no count is saved, nothing is created. Each tower's stats come from
	/// towerParametrs, so loadGunsInfo must have run.
	/// </summary>
	void LoadProgressStage() {
		int idStage = PreLoadSceneController.idStage - 1;
		if(PrefManager.HasPref(PrefManager.TowerNumAfterStage, PreLoadSceneController.idLevel, idStage)) {
			// The saved count is re-read from prefs on every pass of the loop.
			for(int i = 0; i<PrefManager.GetIntPref(PrefManager.TowerNumAfterStage, PreLoadSceneController.idLevel, idStage); i++) {
				int type = PrefManager.GetIntPref(PrefManager.TowerTypeAfterStage, PreLoadSceneController.idLevel, idStage, i);
				int lvl = PrefManager.GetIntPref(PrefManager.TowerLevelAfterStage, PreLoadSceneController.idLevel, idStage, i);
				float posX = PrefManager.GetFloatPref(PrefManager.TowerXAfterStage, PreLoadSceneController.idLevel, idStage, i);
				float posY = PrefManager.GetFloatPref(PrefManager.TowerYAfterStage, PreLoadSceneController.idLevel, idStage, i);
				float ang = PrefManager.GetFloatPref(PrefManager.TowerAngAfterStage, PreLoadSceneController.idLevel, idStage, i);
				int stars = PrefManager.GetIntPref(PrefManager.TowerStarsAfterStage, PreLoadSceneController.idLevel, idStage, i);
				int damageUp = PrefManager.GetIntPref(PrefManager.TowerXpDamageAfterStage, PreLoadSceneController.idLevel, idStage, i);
				int speedUp = PrefManager.GetIntPref(PrefManager.TowerXpSpeedAfterStage, PreLoadSceneController.idLevel, idStage, i);
				float currentXP = PrefManager.GetFloatPref(PrefManager.TowerXPAfterStage, PreLoadSceneController.idLevel, idStage, i);
				level_factory.createTower (type, lvl, Quaternion.Euler (0, 0, ang), new Vector3 (posX, posY, 0f),
					towerParametrs [type][lvl].radius, 
					towerParametrs [type][lvl].damage, 
					towerParametrs [type][lvl].vFire, 
					towerParametrs [type][lvl].vBullet,
					towerParametrs [type][lvl].price, stars, damageUp, speedUp, currentXP);
			}
		}
	}


	/// <summary>
	/// Autosave keys are indexed only by tower position, not by level or stage. This also restores
	/// the saved difficulty.
	/// </summary>
	void LoadAutoSaveProgressStage() {
		GameParametrs.DIFFICULT = PrefManager.GetIntPref(PrefManager.AutoSaveStageDifficult);

		for(int i = 0; i < PrefManager.GetIntPref(PrefManager.AutoSaveTowerNumInStage); i++) {
			int type = PrefManager.GetIntPref(PrefManager.AutoSaveTowerTypeInStage, i);
			int lvl = PrefManager.GetIntPref(PrefManager.AutoSaveTowerLevelInStage, i);
			float posX = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerXInStage, i);
			float posY = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerYInStage, i);
			float ang = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerAngInStage, i);
			int stars = PrefManager.GetIntPref(PrefManager.AutoSaveTowerStarsInStage, i);
			int damageUp = PrefManager.GetIntPref(PrefManager.AutoSaveTowerXpDamageInStage, i);
			int speedUp = PrefManager.GetIntPref(PrefManager.AutoSaveTowerXpSpeedInStage, i);
			float currentXP = PrefManager.GetFloatPref(PrefManager.AutoSaveTowerXPInStage, i);
			
				level_factory.createTower (type, lvl, Quaternion.Euler (0, 0, ang), new Vector3 (posX, posY, 0f),
					towerParametrs [type][lvl].radius, 
					towerParametrs [type][lvl].damage, 
					towerParametrs [type][lvl].vFire, 
					towerParametrs [type][lvl].vBullet,
					towerParametrs [type][lvl].price, stars, damageUp, speedUp, currentXP);
		}
	}
	/// <summary>
	/// Rebuilds towers saved for the current stage. Only when such a save exists does it replace
	/// the money with the saved stage money.
	/// </summary>
	void LoadCurrentProgressStage() {
		int idStage = PreLoadSceneController.idStage;
		if (PrefManager.HasPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel, idStage)) {
			for (int i = 0; i < PrefManager.GetIntPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel, idStage); i++) {
				int type = PrefManager.GetIntPref(PrefManager.TowerTypeInStage, PreLoadSceneController.idLevel, idStage, i);
				int lvl = PrefManager.GetIntPref(PrefManager.TowerLevelInStage, PreLoadSceneController.idLevel, idStage, i);
				float posX = PrefManager.GetFloatPref(PrefManager.TowerXInStage, PreLoadSceneController.idLevel, idStage, i);
				float posY = PrefManager.GetFloatPref(PrefManager.TowerYInStage, PreLoadSceneController.idLevel, idStage, i);
				float ang = PrefManager.GetFloatPref(PrefManager.TowerAngInStage, PreLoadSceneController.idLevel, idStage, i);
				int stars = PrefManager.GetIntPref(PrefManager.TowerStarsInStage, PreLoadSceneController.idLevel, idStage, i);
				int damageUp = PrefManager.GetIntPref(PrefManager.TowerXpDamageInStage, PreLoadSceneController.idLevel, idStage, i);
				int speedUp = PrefManager.GetIntPref(PrefManager.TowerXpSpeedInStage, PreLoadSceneController.idLevel, idStage, i);
				float currentXP = PrefManager.GetFloatPref(PrefManager.TowerXPInStage, PreLoadSceneController.idLevel, idStage, i);

				level_factory.createTower (type, lvl, Quaternion.Euler (0, 0, ang), new Vector3 (posX, posY, 0f),
					towerParametrs [type][lvl].radius, 
					towerParametrs [type][lvl].damage, 
					towerParametrs [type][lvl].vFire, 
					towerParametrs [type][lvl].vBullet,
					towerParametrs [type][lvl].price, stars, damageUp, speedUp, currentXP);
			}
			interface_controller.totalMoney = PrefManager.GetIntPref(PrefManager.StageMoney, PreLoadSceneController.idLevel, idStage);
			interface_controller.setMoney (interface_controller.totalMoney);
		}
	}
	/// <summary>
	/// Allocates each counter with one zero per child of its level_factory container, so later code
	/// can index by subtype.
	/// </summary>
	void initBaseCounter() {
		needBangs = new List<float> ();
		needSmoke = new List<float> ();
		needFlash = new List<float> ();
		needRockets = new List<float> ();
		needTrails = new List<float> ();
		needPlanes = new List<float> ();
		needTanks = new List<float> ();
		needShips = new List<float> ();

		for(int i = 0; i < level_factory.bangs.childCount; i++) {
			needBangs.Add (0);
		}
		for(int i = 0; i < level_factory.smoke.childCount; i++) {
			needSmoke.Add (0);
		}
		for(int i = 0; i < level_factory.flashTransform.childCount; i++) {
			needFlash.Add (0);
		}
		for(int i = 0; i < level_factory.rockets.childCount; i++) {
			needRockets.Add (0);
		}
		for(int i = 0; i < level_factory.trails.childCount; i++) {
			needTrails.Add (0);
		}
		for(int i = 0; i < level_factory.tanks.childCount; i++) {
			needTanks.Add (0);
		}
		for(int i = 0; i < level_factory.planes.childCount; i++) {
			needPlanes.Add (0);
		}
		for(int i = 0; i < level_factory.ships.childCount; i++) {
			needShips.Add (0);
		}
	}
	/// <summary>
	/// Gives each controller a fresh empty prevRoad list for this scene.
	/// </summary>
	void RoadUnRepeaterToDefault() {
		tank_controller.prevRoad = new List<int> ();
		plane_controller.prevRoad = new List<int> ();
		ship_controller.prevRoad = new List<int> ();
	}
	/// <summary>
	/// Pre-creates pooled objects from the counters. Tanks are capped at 150 per subtype, so a need
	/// of 200 creates 150, while planes, ships, rockets and flashes are not capped.
	/// </summary>
	void createBasePrefabs() {
		for(int i = 0; i < level_factory.tanks.childCount; i++) {
			float endPoint = Mathf.Clamp (needTanks [i], 0, 150);
			for (int j = 0; j < endPoint; j++) {
				level_factory.createNewEnemy (0, i);
			}
		}
		for(int i = 0; i < level_factory.planes.childCount; i++) {
			for (int j = 0; j < needPlanes [i]; j++) {
				level_factory.createNewEnemy (1, i);
			}
		}
		for(int i = 0; i < level_factory.ships.childCount; i++) {
			for (int j = 0; j < needShips [i]; j++) {
				level_factory.createNewEnemy (2, i);
			}
		}
		for(int i = 0; i < level_factory.rockets.childCount; i++) {
			for (int j = 0; j < needRockets [i]; j++) {
				level_factory.createNewRocket (i);
			}
		}
		for(int i = 0; i < level_factory.bangs.childCount; i++) {
			// Bang type 0 uses its counter. Every other bang type always gets ten instances.
			if (i == 0) {
				for (int j = 0; j < needBangs[i]; j++) {
					level_factory.createNewBang (i);
				}
			} else {
				for (int j = 0; j < 10; j++) {
					level_factory.createNewBang (i);
				}
			}
		}
		for(int i = 0; i < level_factory.flashTransform.childCount; i++) {
			for (int j = 0; j < needFlash [i]; j++) {
				level_factory.createNewFlash (i);
			}
		}
		for (int i = 0; i < level_factory.trails.childCount; i++) {
			// trailCurrentId receives the need clamped to 0..600 and truncated to int, while the
			// creation loop still runs needTrails[i] times.
			int endPoint = (int)Mathf.Clamp (needTrails [i], 0f, 600f);
			level_factory.trailCurrentId.Add (endPoint);
			for (int j = 0; j < needTrails[i]; j++) {
				level_factory.createNewTrail (i);
			}
		}
	}

	/// <summary>
	/// Allocated in initBaseCounter. createBasePrefabs reads only its first entry.
	/// </summary>
	public static List<float> needBangs = null;

	/// <summary>
	/// Parses towers_info into the static stat lists. Damage and fire rate have the player's bonus
	/// prefs applied here.
	/// </summary>
	void loadGunsInfo () 
	{
		TextAsset asset = Resources.Load ("towers_info/towers_info", typeof(TextAsset)) as TextAsset;

		XmlDocument xmlDoc = new XmlDocument (); //Create XmlDocument object 
		xmlDoc.LoadXml(asset.text); //load the file.

		towerParametrs = new List<List<gun_parametrs>> ();

		foreach(XmlElement node in xmlDoc.SelectNodes("info/tower")) {
			
			gun_parametrs tmp = new gun_parametrs ();
			int type = int.Parse (node.GetAttribute("type"));
			int level = int.Parse (node.GetAttribute("level"));
			// Type 2 and levels 0 to 2 are always kept. A higher level is kept only when the
			// TowerBonus pref for its type and level minus 3 equals 1.
			bool add = false;
			if (type == 2) {
				add = true;
			} else if (level < 3) {
				add = true;
			} else {
				if (PrefManager.GetIntPref (PrefManager.TowerBonus, type, level - 3) == 1) {
					add = true;
				}
			}
			if (add) {
				float radius = float.Parse (node.GetAttribute ("radius"), CultureInfo.InvariantCulture);
				float bonusPartDamage = 0f;
				if(PrefManager.HasPref(PrefManager.PlayerBonus, 1)) {
					bonusPartDamage += PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1);
				}
				if(PrefManager.HasPref(PrefManager.TowerDamageBonus, type)) {
					bonusPartDamage += PrefManager.GetFloatPref(PrefManager.TowerDamageBonus, type);
				}
				if(PrefManager.HasPref(PrefManager.RewardBonusDmg)) {
					bonusPartDamage += PrefManager.GetFloatPref(PrefManager.RewardBonusDmg);
				}
				// Bonuses are percentages summed before use. Bonuses of 10, 5 and 0 give 1.15, so
				// XML damage 20 becomes 23.
				bonusPartDamage = 1f + (bonusPartDamage/100f);
				float damage = float.Parse (node.GetAttribute ("damage"), CultureInfo.InvariantCulture) * bonusPartDamage;
				float vFire = float.Parse (node.GetAttribute ("vFire"), CultureInfo.InvariantCulture);
				float vBullet = float.Parse (node.GetAttribute ("vBullet"), CultureInfo.InvariantCulture);
				int price = int.Parse (node.GetAttribute ("price"));
				float expirience = float.Parse (node.GetAttribute ("expirience"), CultureInfo.InvariantCulture);
				// Types 2 and 4 keep their XML fire rate. Other types get the summed fire-speed
				// percentages applied the same way as damage.
				if (type != 2 && type != 4) {
					float bonusPartFireSpeed = 0f;
					if(PrefManager.HasPref(PrefManager.PlayerBonus, 0)) {
						bonusPartFireSpeed += PrefManager.GetFloatPref(PrefManager.PlayerBonus, 0);
					}
					if(PrefManager.HasPref(PrefManager.TowerAttackSpeedBonus, type)) {
						bonusPartFireSpeed += PrefManager.GetFloatPref(PrefManager.TowerAttackSpeedBonus, type);
					}
					bonusPartFireSpeed = 1f + (bonusPartFireSpeed/100f);
					vFire = vFire * bonusPartFireSpeed;
				}
				tmp.set (
					type,
					level,
					radius,
					damage,
					vFire,
					vBullet,
					price, expirience);

				// Each type must equal the number of types stored so far or already exist, and
				// each level must equal its type's current count or already exist, or the
				// assignment below throws. An existing slot is overwritten.
				if (type == towerParametrs.Count) {
					towerParametrs.Add (new List<gun_parametrs> ());
				}
				if (level == towerParametrs [type].Count) {
					towerParametrs [type].Add (new gun_parametrs ());
				}
				towerParametrs [type] [level] = tmp;
			}

		}

		// Bomb, plane and bomb-help stats are stored in XML order. Their type attribute is stored
		// in the entry but not used as the list index.
		bombParametrs = new List<gun_parametrs> ();
		foreach (XmlElement node in xmlDoc.SelectNodes("info/bomb")) {

			gun_parametrs tmp = new gun_parametrs ();
			int type = int.Parse (node.GetAttribute("type"));
			float radius = float.Parse (node.GetAttribute ("radius"), CultureInfo.InvariantCulture);
			float damage = float.Parse (node.GetAttribute ("damage"), CultureInfo.InvariantCulture);
			int price = int.Parse (node.GetAttribute ("price"));
			tmp.set (
				type,
				radius,
				damage,
				price);
			bombParametrs.Add (tmp);
		}


		planeParametrs = new List<gun_parametrs> ();
		foreach (XmlElement node in xmlDoc.SelectNodes("info/plane")) {

			gun_parametrs tmp = new gun_parametrs ();
			int type = int.Parse (node.GetAttribute("type"));
			int num = int.Parse (node.GetAttribute("num"));
			float v = float.Parse (node.GetAttribute ("v"), CultureInfo.InvariantCulture);
			float radius = float.Parse (node.GetAttribute ("radius"), CultureInfo.InvariantCulture);
			float damage = float.Parse (node.GetAttribute ("damage"), CultureInfo.InvariantCulture);
			float timeAttack = float.Parse (node.GetAttribute ("timeAttack"), CultureInfo.InvariantCulture);
			int price = int.Parse (node.GetAttribute ("price"));
			tmp.setWN(
				type,
				num,
				v,
				radius,
				damage,
				timeAttack,
				price);
			planeParametrs.Add (tmp);
		}

		bombHelpParametrs = new List<gun_parametrs> ();
		foreach (XmlElement node in xmlDoc.SelectNodes("info/bombHelp")) {

			gun_parametrs tmp = new gun_parametrs ();
			int type = int.Parse (node.GetAttribute("type"));
			int num = int.Parse (node.GetAttribute("num"));
			float v = float.Parse (node.GetAttribute ("v"), CultureInfo.InvariantCulture);
			float radius = float.Parse (node.GetAttribute ("radius"), CultureInfo.InvariantCulture);
			float damage = float.Parse (node.GetAttribute ("damage"), CultureInfo.InvariantCulture);
			float timeAttack = float.Parse (node.GetAttribute ("timeAttack"), CultureInfo.InvariantCulture);
			int price = int.Parse (node.GetAttribute ("price"));
			tmp.setWN(
				type,
				num,
				v,
				radius,
				damage,
				timeAttack,
				price);
			bombHelpParametrs.Add (tmp);
		}
	}
}
