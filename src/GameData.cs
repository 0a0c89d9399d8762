/*
 * Loads the game's balance tables and works out the player's current stat multipliers from them.
 * ParseTables decrypts an index table. It then decrypts each table the index lists, checks that
 * table against the hash the index stores for it, splits every table into semicolon-separated
 * rows, and passes each row list to a Set…Table method that fills one dictionary. The properties
 * and RefreshStatusValues combine those dictionaries with the levels held in
 * App.Instance.UserProperty, so ParseTables must succeed before they are used. RefreshStatusValues
 * writes BattleStatusDic and LobbyStatusDic, which several properties read; until it runs, both
 * dictionaries hold only the zeros the constructor puts in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Globalization;
using Encryption;
using UnityEngine.UI;

public class GameData {
	/// <summary>
	/// Both start at -1, and nothing in this class reads or changes them after that.
	/// </summary>
	public int RequestStartStage = -1;
	public int RequestStartShowdownStage = -1;
	/// <summary>
	/// Passed to MakeZombieLevelDB for every zombie, so each zombie's per-level data is built up to
	/// this level; ZombieMaxLevel exposes it.
	/// </summary>
	private const int zombieMaxLevel = 1000;		// 좀비 최대 레벨
	/// <summary>
	/// Static, so the CoolTimeADBuff initializer below can use it. Four hours is 14400 seconds, the
	/// base that ShowdownCoolTime scales.
	/// </summary>
	public static double ShowdownDefaultCoolSec = TimeSpan.FromHours(4).TotalSeconds;
	public readonly TimeSpan ShowdownOpenDuration = TimeSpan.FromHours(1);

	/// <summary>
	/// These maxima start at 0 and are raised while SetStageTable, SetZombieTable and
	/// SetMonsterTable run, so they are meaningful only after ParseTables.
	/// </summary>
	public int MaxNormalStage;						// 최대 일반 스테이지
	public int MaxBossStage;						// 최대 보스 스테이지
	public int MaxZombieID;							// 최대 좀비 id
	public int MaxNormalMonsterID;					// 최대 몬스터 id
	public int MaxBossMonsterID;					// 최대 보스 몬스터 id
	/// <summary>
	/// SetZombieTable sets this to the smallest zombie ID in the table, and NewbieID returns it as
	/// the base grade.
	/// </summary>
	private int defaultNewbieID;					// 뉴비 기본 id (4등급)
	private readonly int overloadGemCost = 1000;	// 오버로드 사용 가격
	public readonly float BaseNewbieProductTime = 8.0f;		// 뉴비 생산 시간 (테이블에서 감소)
	public readonly float BaseAutoAttackTime = 5.0f;		// 자동 전투 시간 (테이블에서 감소)

	public readonly float BonusItemPercent = 1f / 3f;
	/// <summary>
	/// The weights add up to 1.0 (0.025+0.15+0.15+0.2+0.125+0.05+0.15+0.15), which is the value
	/// BonusItemChanceSum returns.
	/// </summary>
	public readonly Dictionary<eStageBonus, float> BonusItemPercentDic = new Dictionary<eStageBonus, float>() {
		{eStageBonus.GodofGold,		0.025f},
		{eStageBonus.MoveSpeedUp,	0.15f	},
		{eStageBonus.AttackUp,		0.15f	},
		{eStageBonus.Gold,			0.2f	},
		{eStageBonus.Candy,			0.125f	},
		{eStageBonus.MonsterAllDead,0.05f	},
		{eStageBonus.MonsterAllDamage, 0.15f},
		{eStageBonus.MonsterStop, 0.15f},
	};
	/// <summary>
	/// Filled by SetZombieTable only for zombie IDs where (ID - 100) is a multiple of 5, mapping
	/// that ID to the bonus from column 9.
	/// </summary>
	public Dictionary<int, int> ZombieSetReward = new Dictionary<int, int>();

	private readonly int inventionPickGemCost = 300;
	public readonly Dictionary<eInvention, int> InventionPickBasePercentDic = new Dictionary<eInvention, int>() {
		{eInvention.Faster, 55			},	// 속도업 (2)
		{eInvention.AddAttCount, 10		},	// 공격횟수 (3)
		{eInvention.AddAttPower, 70		},	// 공격력
		{eInvention.DiscountComposite, 75},	// 합성할인 (4)
		{eInvention.DeathCandy, 15		},	// 사망캔디 (12)
		{eInvention.AddUpgradeComp, 10	},	// 합성업그레이드 (5)
		{eInvention.AddGold, 30			},	// 골드증가 (6)
		{eInvention.BonusBoxPercent, 140},	// 선물상자
		{eInvention.AddAccountLvReward, 100}, // 보상량 (7)
		{eInvention.AddAccountLvExp, 95	},	// 경험치 (8)
		{eInvention.ReduceMonsterHP, 50	},	// 몬스터 체력 감소
		{eInvention.ReduceShowdownCool, 75},	// 파견쿨감소 (9)
		{eInvention.LaunchDerive, 100	},	// 유도폭탄 (10)
		{eInvention.AddCriticalRatio, 75},	// 크리티컬 (11)
		{eInvention.AddDispatchReward, 100},// 파견보상 (13)
	};

	public readonly float DispatchGetCandyDefaultChance = 0.1f;	// 파견 성공 시 캔디 획득 기본 확률
	public readonly float BattleAddGoldRewardRatio = 0.3f;		// 전투 시 획득 골드량: 보통 보다 0.3 증가
	public readonly TimeSpan BonusItemSpeedUpTime	= TimeSpan.FromSeconds(60f);	// 보너스 상자 이속업 시간
	public readonly TimeSpan BonusItemAttackUpTime	= TimeSpan.FromSeconds(60f);	// 보너스 상자 공격력업 시간
	/// <summary>
	/// The ShowdownClose entry uses the plain four-hour base, without the invention reduction that
	/// ShowdownCoolTime applies.
	/// </summary>
	public readonly Dictionary<eCoolTime, TimeSpan> CoolTimeADBuff = new Dictionary<eCoolTime, TimeSpan>() {
		{eCoolTime.ADGoldBuff,			TimeSpan.FromMinutes(10) },
		{eCoolTime.ADAttBuff,			TimeSpan.FromMinutes(10) },
		{eCoolTime.ADSpeedBuff,			TimeSpan.FromMinutes(20) },
		{eCoolTime.ADCandy,				TimeSpan.FromMinutes(20) },
		{eCoolTime.Overload,			TimeSpan.FromMinutes(2) },
		{eCoolTime.ShowdownClose,		TimeSpan.FromSeconds(ShowdownDefaultCoolSec) },
	};

	// Overload
	public readonly TimeSpan WorkTimeOverload	= TimeSpan.FromSeconds(120f);
	public readonly float OverloadProductTime	= 0.10f;
	public readonly float OverloadComposite		= 0.10f;

    // 테이블
	public Dictionary<int, StageInfoLevelDB> StageDic = new Dictionary<int, StageInfoLevelDB>();
	public Dictionary<int, StageInfoLevelDB> ShowdownDic = new Dictionary<int, StageInfoLevelDB>();
	public Dictionary<int, MonsterStatusDB> MonsterDic = new Dictionary<int, MonsterStatusDB>();
	public Dictionary<int, ZombieStatusDB> ZombieDic = new Dictionary<int, ZombieStatusDB>();
	public Dictionary<int, BattleFactorDB> BattleFactorDic = new Dictionary<int, BattleFactorDB>();
	public Dictionary<int, BattleFactorGemDB> BattleFactorGemDic = new Dictionary<int, BattleFactorGemDB>();
	public Dictionary<int, AutoAttackTimeDB> AutoAttackTimeDic = new Dictionary<int, AutoAttackTimeDB>();
	public Dictionary<int, ProductTableDB> ProductDic = new Dictionary<int, ProductTableDB>();
	public Dictionary<int, ProductAutoDB> ProductAutoDic = new Dictionary<int, ProductAutoDB>();
	public Dictionary<int, LobbyUpgradeDB> LobbyUpgradeDic = new Dictionary<int, LobbyUpgradeDB>();
	public Dictionary<int, DMUpgradeDB> DMUpgradeDic = new Dictionary<int, DMUpgradeDB>();
	public Dictionary<int, UpgradeChanceDB> UpgradeChanceDic = new Dictionary<int, UpgradeChanceDB>();
	public Dictionary<int, DispatchDB> DispatchDic = new Dictionary<int, DispatchDB>();
	public Dictionary<int, AccountDB> AccountDic = new Dictionary<int, AccountDB>();
	public Dictionary<string, CandyShopDB> CandyShopDic = new Dictionary<string, CandyShopDB>();
	public Dictionary<eAchieveItem, AchievementDB> AchieveDic = new Dictionary<eAchieveItem, AchievementDB>();
	public Dictionary<eTraitType, TraitDB> TraitDic = new Dictionary<eTraitType, TraitDB>();
	public Dictionary<int, TraitGemCostDB> TraitGemCostDic = new Dictionary<int, TraitGemCostDB>();
	public Dictionary<eInvention, InventionDB> InventionDic = new Dictionary<eInvention, InventionDB>();
	public Dictionary<int, LocalizeDB> LocalizeDic = new Dictionary<int, LocalizeDB>();

	/// <summary>
	/// The constructor gives these a key for every enum value. RefreshStatusValues later overwrites
	/// the values with fractions or multipliers built from percentages.
	/// </summary>
	public Dictionary<eBattleStatus, float> BattleStatusDic = new Dictionary<eBattleStatus, float>();
	public Dictionary<eLobbyStatus, float> LobbyStatusDic = new Dictionary<eLobbyStatus, float>();

	/// <summary>
	/// Pre-seeding every enum key with 0 means the indexer reads in properties and the overwrites
	/// in RefreshStatusValues never hit a missing key.
	/// </summary>
	public GameData() {
		foreach (eBattleStatus status in Enum.GetValues(typeof(eBattleStatus)))
			BattleStatusDic.Add(status, 0f);

		foreach (eLobbyStatus status in Enum.GetValues(typeof(eLobbyStatus)))
			LobbyStatusDic.Add(status, 0f);
	}

	public int ZombieMaxLevel { get { return zombieMaxLevel; } }

	/// <summary>
	/// Holds, for each table, the two strings passed as the decryption parameters; every eTable,
	/// Index included, needs an entry with at least two items.
	/// </summary>
	private static Dictionary<eTable, string[]> addressDic {
		get { return ParseInfo.AddressDic; }
	}


	/// <summary>
	/// Returns false if a decryption throws, if an index row names an unknown table, or if a hash
	/// check fails. All of these happen before any Set…Table call, so on false no table dictionary
	/// has been filled. Parse errors in the setters and a table missing from the index throw
	/// instead of returning false.
	/// </summary>
	public bool ParseTables() {
		Dictionary<eTable, TextAsset> dirtyTableDic = Assets.GetAllTables();
		Dictionary<eTable, List<string[]>> resultDics= new Dictionary<eTable, List<string[]>>();
		Dictionary<eTable, string> cleanTableDic	= new Dictionary<eTable, string>();
		// 인덱스 파일 처리
		string dirtyIndex = dirtyTableDic[eTable.Index].text;
		string decryptedIndexRowString = string.Empty;
		eTable iTable = eTable.Index;
		try {
			// The index is decrypted first because it carries the names and hashes that the later
			// steps check each table against.
			decryptedIndexRowString = Encrypt.DecryptAESPKCS7Padding(dirtyIndex, addressDic[iTable][0], addressDic[iTable][1], false);
		} catch (System.Exception) {
			return false;
		}

		TextReader indexReader = new StringReader(decryptedIndexRowString);
		List<string[]> indexList = new List<string[]>();
		string indexLine = null;
		// 타이틀 Skip
		indexLine = indexReader.ReadLine();
		while( (indexLine = indexReader.ReadLine()) != null ) {
			// Each index row gives a table name in column 0 and that table's hash in column 1.
			string[] indexData = indexLine.Split(new char[] {';'});
			indexList.Add(indexData);
		}
		indexReader.Close();

		for (int i=0; i<indexList.Count; i++) {
			string[] iValues = indexList[i];
			eTable targetTable = eTable.Index;
			// Compares the row's name with each enum member's name, case-sensitively. If none
			// matches, targetTable stays Index, and that is treated as a failure below.
			foreach (eTable t in Enum.GetValues(typeof(eTable))) {
				if (t == eTable.Index) continue;
				if (string.Compare(t.ToString(), iValues[0]) == 0) {
					targetTable = t;
				}
			}
			if (targetTable == eTable.Index) {
				return false;
			}

			string testKey = iValues[1];
			string testString = string.Empty;
			try {
				testString = Encrypt.DecryptAESPKCS7Padding(dirtyTableDic[targetTable].text, addressDic[targetTable][0], addressDic[targetTable][1], false);
			} catch (System.Exception) {
				return false;
			}

			// The decrypted text of each table must match the SHA1 hash from the index, or the
			// whole load is abandoned.
			if (Encrypt.VerifySHA1Hash(testString, testKey)) {
				// Add throws if the index lists the same table twice.
				cleanTableDic.Add(targetTable, testString);
			} else {
				return false;
			}
		}

		dirtyTableDic.Clear();

		// Looks up each non-Index table in cleanTableDic, which holds only tables the index
		// listed. Any table missing from the index makes this lookup throw KeyNotFoundException.
		foreach (eTable dTable in Enum.GetValues(typeof(eTable))) {
			if (dTable == eTable.Index) continue;

			TextReader cReader = new StringReader(cleanTableDic[dTable]);
			resultDics.Add(dTable, new List<string[]>());
			string cRow = null;
			// 타이틀 Skip
			cRow = cReader.ReadLine();
			while( (cRow = cReader.ReadLine()) != null ) {
				string[] cValues = cRow.Split(new char[] {';'});
				resultDics[dTable].Add(cValues);
			}
			cReader.Close();
		}
		
		// Setters run in enum declaration order. None of them reads another table's dictionary, so
		// the order does not change the result.
		foreach (eTable rTable in Enum.GetValues(typeof(eTable))) {
			if (rTable == eTable.Index) continue;
			switch (rTable) {
			case eTable.Stage:		 				SetStageTable(resultDics[rTable]);						break;
			case eTable.Showdown:		 			SetShowdownTable(resultDics[rTable]);					break;
			case eTable.Zombie:		 				SetZombieTable(resultDics[rTable]);						break;
			case eTable.Monster:	 				SetMonsterTable(resultDics[rTable]);					break;
			case eTable.BattleFactor: 				SetBattleFactorTable(resultDics[rTable]);				break;
			case eTable.BattleFactorGem:			SetBattleFactorGemTable(resultDics[rTable]);			break;
			case eTable.AutoAttackTime:	 			SetAutoAttackTimeTable(resultDics[rTable]);				break;
			case eTable.ProductFactor:	 			SetProductTable(resultDics[rTable]);					break;
			case eTable.ProductAutoFactor:			SetProductAutoTable(resultDics[rTable]);				break;
			case eTable.LobbyUpgrade:	 			SetLobbyUpgradeTable(resultDics[rTable]);				break;
			case eTable.DMUpgrade:		 			SetDMUpgradeTable(resultDics[rTable]);					break;
			case eTable.UpgradeChance:	 			SetUpgradeChanceTable(resultDics[rTable]);				break;
			case eTable.Dispatch:		 			SetDispatchTable(resultDics[rTable]);					break;
			case eTable.AccountLevel:	 			SetAccountTable(resultDics[rTable]);					break;
			case eTable.CandyShop:		 			SetCandyShopTable(resultDics[rTable]);					break;
			case eTable.Achievement:	 			SetAchievementTable(resultDics[rTable]);				break;
			case eTable.Trait:			 			SetTraitTable(resultDics[rTable]);						break;
			case eTable.Invention:		 			SetInventionTable(resultDics[rTable]);					break;
			case eTable.Localize:		 			SetLocalizeTable(resultDics[rTable]);					break;
			}
		}

		return true;
	}

	/// <summary>
	/// Keeps normal stages and boss stages in one dictionary. Normal stage numbers must count up 1,
	/// 2, 3… in row order, and boss stages from 100050 up must step by 50. The first row that
	/// breaks this ends the load without error, and the rows after it are dropped.
	/// </summary>
	private void SetStageTable(List<string[]> lineDatas) {
		int refID = 0;
		for (int i=0; i<lineDatas.Count; i++) {
			StageInfoLevelDB db = new StageInfoLevelDB();

			string[] values = lineDatas[i];
			int stage = int.Parse(values[0]);

			// Example: after normal stage 3, refID becomes 4. A row 100050 fails the equality
			// check but sets refID to 0, which is a multiple of 50, so it is kept. The next row
			// must then be 100100, which gives refID 50. A row 100051 would give refID 1 and stop
			// the load.
			refID++;
			if (stage != refID) {
				bool rejectRow = true;
				if (stage >= 100050) {
					refID = stage - 100050;
					if (refID % 50 == 0) {
						rejectRow = false;
					}
				}
				if (rejectRow) {
					return;
				}
			}

			// Normal stages keep the running maximum. For boss stages the last row accepted wins,
			// which is the highest because of the 50-step check.
			if (stage < 100050) {
				MaxNormalStage = MaxNormalStage < stage  ? stage : MaxNormalStage;
			} else {
				MaxBossStage = stage;
			}
			db.StageSpeed = float.Parse(values[1], CultureInfo.InvariantCulture);
			db.MonsterList = new List<int>();
			// Reads columns 2 through 31 at most, so a stage holds up to 30 monsters. IDs of zero
			// or below are skipped, so padding columns can be 0.
			for (int j=2; j<values.Length; j++) {
				if (j > 31) break;
				
				int mID = int.Parse (values[j]);
				if (mID <= 0 ) continue;
				db.MonsterList.Add(mID);
			}
			StageDic.Add(stage, db);
		}
	}

	/// <summary>
	/// Same row layout as SetStageTable, but with no check on the order of stage numbers and no
	/// maximum tracked.
	/// </summary>
	private void SetShowdownTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {		
			StageInfoLevelDB db = new StageInfoLevelDB();
			string[] values = lineDatas[i];
			int stage = int.Parse(values[0]);
			db.StageSpeed = float.Parse(values[1], CultureInfo.InvariantCulture);
			db.MonsterList = new List<int>();
			for (int j=2; j<values.Length; j++) {
				if (j > 31) break;
				
				int mID = int.Parse (values[j]);
				if (mID <= 0 ) continue;
				db.MonsterList.Add(mID);
			}
			ShowdownDic.Add(stage, db);
		}
	}

	/// <summary>
	/// Resets both running values before the loop. With an empty table, defaultNewbieID stays
	/// int.MaxValue and MaxZombieID stays 0.
	/// </summary>
	private void SetZombieTable(List<string[]> lineDatas) {
		defaultNewbieID = int.MaxValue;
		MaxZombieID = 0;
		for (int i=0; i<lineDatas.Count; i++) {
			ZombieStatusDB db = new ZombieStatusDB();
			string[] values = lineDatas[i];
			int zID             = Convert.ToInt32(values[0]);
			db.NameID           = Convert.ToInt32(values[1]);
			db.MoveSpeed        = Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
			db.BaseAttackPower  = Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
			db.AttackPowerPerLv = Convert.ToSingle(values[4], CultureInfo.InvariantCulture);
			db.MoneySeedCost    = Convert.ToInt64(values[5]);
			db.CompositeCost    = Convert.ToInt64(values[6]);
			db.Dispatch1mReward = Convert.ToInt32(values[7]);
			db.FirstCompositeReward = Convert.ToInt32(values[8]);
			// Only IDs such as 100, 105 and 110 carry a set bonus in column 9; for other rows that
			// column is not read.
			if ( (zID - 100) % 5 == 0) {
				int setBonus        = Convert.ToInt32(values[9]);
				ZombieSetReward.Add(zID, setBonus);
			}
			db.LvRewardSeed     = Convert.ToInt32(values[10]);
			// Prefab lookup and level-table construction run per row, so App.Instance.ZomElements
			// must exist before ParseTables is called.
			db.Prefab = App.Instance.ZomElements.GetPrefab(zID);
			db.MakeZombieLevelDB(zombieMaxLevel, db.BaseAttackPower, db.AttackPowerPerLv, db.MoneySeedCost);
			ZombieDic.Add(zID, db);

			if (zID < defaultNewbieID) {
				defaultNewbieID = zID;
			}

			if (zID > MaxZombieID) MaxZombieID = zID;
		}
	}

	
	/// <summary>
	/// IDs below 2000 are normal monsters and use the normal prefab lookup. IDs of 2000 and above
	/// use the boss lookup, but MaxBossMonsterID counts only IDs below 3000.
	/// </summary>
	private void SetMonsterTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			MonsterStatusDB db = new MonsterStatusDB();
			string[] values = lineDatas[i];
			int mID					= Convert.ToInt32(values[0]);
			db.NameID               = Convert.ToInt32(values[1]);
			db.MaxHP                = Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
			db.MaxShield            = Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
            db.Reward				= Convert.ToInt64(values[4]);
            db.GemReward			= Convert.ToInt32(values[5]);
            db.LibKillReward		= Convert.ToInt64(values[6]);
			if (mID < 2000) {
				db.Prefab = App.Instance.MonElements.GetPrefab(mID);
				if (mID > MaxNormalMonsterID) MaxNormalMonsterID = mID;
			} else {
				db.Prefab = App.Instance.MonElements.GetBossPrefab(mID);
				if (mID < 3000 && mID > MaxBossMonsterID) MaxBossMonsterID = mID;
			}
			MonsterDic.Add(mID, db);
		}
	}
	
	/// <summary>
	/// Factor columns are percentages; RefreshStatusValues multiplies their sums by 0.01.
	/// </summary>
	private void SetBattleFactorTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			BattleFactorDB db = new BattleFactorDB();
			string[] values = lineDatas[i];
			int id					= Convert.ToInt32(values[0]);
			db.AddAttackPowerRatio	= Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
			db.CriticalChance		= Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
			db.CriticalRatio		= Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
            db.AddMoney				= Convert.ToSingle(values[4], CultureInfo.InvariantCulture);
            db.Cost					= Convert.ToInt64(values[5]);
			BattleFactorDic.Add(id, db);
		}
	}

	private void SetBattleFactorGemTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			BattleFactorGemDB db = new BattleFactorGemDB();
			string[] values = lineDatas[i];
			int id					= Convert.ToInt32(values[0]);
			db.AddAttackPowerRatio	= Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
			db.CriticalChance		= Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
			db.CriticalRatio		= Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
            db.AddMoney				= Convert.ToSingle(values[4], CultureInfo.InvariantCulture);
            db.GemCost				= Convert.ToInt32(values[5]);
            BattleFactorGemDic.Add(id, db);
		}
	}

	/// <summary>
	/// ReduceRatio is a percentage. RefreshStatusValues turns it into a multiplier, so 20 gives 0.8
	/// of the base auto-attack time.
	/// </summary>
	private void SetAutoAttackTimeTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			AutoAttackTimeDB db = new AutoAttackTimeDB();
			string[] values = lineDatas[i];
			int id					= Convert.ToInt32(values[0]);
			db.ReduceRatio			= Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
            db.GemCost				= Convert.ToInt32(values[2]);
            AutoAttackTimeDic.Add(id, db);
		}
	}

	/// <summary>
	/// MaxNewbieStack levels read MaxStackCount, and MaxZombieStackCount indexes this dictionary
	/// with no level-0 guard, so a row must exist for every reachable level.
	/// </summary>
	private void SetProductTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			ProductTableDB db = new ProductTableDB();
			string[] values							= lineDatas[i];
			int id									= Convert.ToInt32(values[0]);
			db.MaxStackCount						= Convert.ToInt32(values[1]);
			db.MSCGemCost							= Convert.ToInt32(values[2]);
			db.ReduceProductTime					= Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
			db.RPTGemCost							= Convert.ToInt32(values[4]);
			ProductDic.Add(id, db);
		}
	}

	/// <summary>
	/// AutoProductTime and AutoCompositeTime index this dictionary directly by the user's level, so
	/// a row is needed for every reachable level, including 0.
	/// </summary>
	private void SetProductAutoTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			ProductAutoDB db = new ProductAutoDB();
			string[] values						= lineDatas[i];
			int id								= Convert.ToInt32(values[0]);
			db.AutoCompositeTime				= Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
			db.AutoProductTime					= Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
			db.GemCost							= Convert.ToInt32(values[3]);
			ProductAutoDic.Add(id, db);
		}
	}
	
	/// <summary>
	/// MaxZombieInvenCount indexes this dictionary directly by the user's level, so every reachable
	/// level needs a row.
	/// </summary>
	private void SetLobbyUpgradeTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			LobbyUpgradeDB db = new LobbyUpgradeDB();
			string[] values							= lineDatas[i];
			int id									= Convert.ToInt32(values[0]);
			db.MaxCount								= Convert.ToInt32(values[1]);
			db.GemCost								= Convert.ToInt32(values[2]);
			LobbyUpgradeDic.Add(id, db);
		}
	}
	
	/// <summary>
	/// Each level's NewbieID is the upper bound, inclusive, for the random high-grade roll in
	/// NewbieID.
	/// </summary>
	private void SetDMUpgradeTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			DMUpgradeDB db = new DMUpgradeDB();
			string[] values							= lineDatas[i];
			int id									= Convert.ToInt32(values[0]);
			db.NewbieID								= Convert.ToInt32(values[1]);
			db.GemCost								= Convert.ToInt32(values[2]);
			DMUpgradeDic.Add(id, db);
		}
	}
	
	private void SetUpgradeChanceTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			UpgradeChanceDB db = new UpgradeChanceDB();
			string[] values							= lineDatas[i];
			int id									= Convert.ToInt32(values[0]);
			db.UpgradeChance						= Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
			db.GemCost								= Convert.ToInt32(values[2]);
			UpgradeChanceDic.Add(id, db);
		}
	}
	
	private void SetDispatchTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			DispatchDB db = new DispatchDB();
			string[] values							= lineDatas[i];
			int id									= Convert.ToInt32(values[0]);
			db.MaxAllowZombieID						= Convert.ToInt32(values[1]);
			db.Minutes								= Convert.ToInt32(values[2]);
			db.AllowCount							= Convert.ToInt32(values[3]);
			DispatchDic.Add(id, db);
		}
	}
	private void SetAccountTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			AccountDB db = new AccountDB();
			string[] values							= lineDatas[i];
			int id									= Convert.ToInt32(values[0]);
			db.EXP									= Convert.ToDouble(values[1], CultureInfo.InvariantCulture);
			db.Gold = Convert.ToInt64 (values[2]);
			db.Gem									= Convert.ToInt32(values[3]);
			AccountDic.Add(id, db);
		}
	}
	
	/// <summary>
	/// The shop key is column 0 taken as a string, unchanged.
	/// </summary>
	private void SetCandyShopTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			CandyShopDB db = new CandyShopDB();
			string[] values							= lineDatas[i];
			string id								= values[0];
			db.GoodsCount							= Convert.ToInt32(values[1]);
			db.GoodsBonusCount						= Convert.ToInt32(values[2]);
			db.GoldBonusCount = Convert.ToInt64 (values[3]);
			CandyShopDic.Add(id, db);
		}
	}
	
	/// <summary>
	/// Column 0 is cast straight to eAchieveItem, so table IDs must match that enum's values.
	/// </summary>
	private void SetAchievementTable(List<string[]> lineDatas) {
		for (int i=0; i<lineDatas.Count; i++) {
			AchievementDB db = new AchievementDB();
			string[] values							= lineDatas[i];
			int id									= Convert.ToInt32(values[0]);
			db.DiscriptStringID						= Convert.ToInt32(values[1]);
			db.Count = Convert.ToInt64(values[2]);
			db.GemReward							= Convert.ToInt32(values[3]);
			AchieveDic.Add((eAchieveItem)id, db);
		}
	}
	
	/// <summary>
	/// Creates an entry for every trait except NONE, then reads the rows. Row 0 holds pick weights;
	/// each later row holds one level's gem cost and the per-trait factors, in columns 2 through
	/// 11.
	/// </summary>
	private void SetTraitTable(List<string[]> lineDatas) {
		foreach (eTraitType type in Enum.GetValues(typeof(eTraitType))) {
			if (type == eTraitType.NONE) continue;
			TraitDic.Add(type, new TraitDB());
			// Seeding index 0 with 0 makes LevelFactor[n] the factor from the nth level row,
			// provided the level rows appear in order.
			TraitDic[type].LevelFactor.Add(0);
		}
		for (int i=0; i<lineDatas.Count; i++) {
			string[] values	= lineDatas[i];
			if (i > 0) { // 강화 단계 관련 
				TraitGemCostDB costDb	= new TraitGemCostDB();
				int level					= Convert.ToInt32(values[0]);
				costDb.GemCost			= Convert.ToInt32(values[1]);
				TraitGemCostDic.Add (level, costDb);
				// Column order is fixed. It is AddAttCount, Faster, Splash, CrossSplash, Death,
				// AddAttPower, DotDamage, ExploDeath, AddCriChance, AddCriPower, and row 0 below
				// uses the same order.
				TraitDic[eTraitType.AddAttCount].LevelFactor.Add(Convert.ToSingle(values[2], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.Faster].LevelFactor.Add(Convert.ToSingle(values[3], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.Splash].LevelFactor.Add(Convert.ToSingle(values[4], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.CrossSplash].LevelFactor.Add(Convert.ToSingle(values[5], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.Death].LevelFactor.Add(Convert.ToSingle(values[6], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.AddAttPower].LevelFactor.Add(Convert.ToSingle(values[7], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.DotDamage].LevelFactor.Add(Convert.ToSingle(values[8], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.ExploDeath].LevelFactor.Add(Convert.ToSingle(values[9], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.AddCriChance].LevelFactor.Add(Convert.ToSingle(values[10], CultureInfo.InvariantCulture));
				TraitDic[eTraitType.AddCriPower].LevelFactor.Add(Convert.ToSingle(values[11], CultureInfo.InvariantCulture));
			} else { // 생성 확률 관련
				TraitDic[eTraitType.AddAttCount].PickChance		= Convert.ToInt32(values[2]);
				TraitDic[eTraitType.Faster].PickChance			= Convert.ToInt32(values[3]);
				TraitDic[eTraitType.Splash].PickChance			= Convert.ToInt32(values[4]);
				TraitDic[eTraitType.CrossSplash].PickChance		= Convert.ToInt32(values[5]);
				TraitDic[eTraitType.Death].PickChance			= Convert.ToInt32(values[6]);
				TraitDic[eTraitType.AddAttPower].PickChance		= Convert.ToInt32(values[7]);
				TraitDic[eTraitType.DotDamage].PickChance		= Convert.ToInt32(values[8]);
				TraitDic[eTraitType.ExploDeath].PickChance		= Convert.ToInt32(values[9]);
				TraitDic[eTraitType.AddCriChance].PickChance	= Convert.ToInt32(values[10]);
				TraitDic[eTraitType.AddCriPower].PickChance		= Convert.ToInt32(values[11]);
			}
		}
	}
	
	/// <summary>
	/// Each column of the table is one invention and each row is one level. The method turns the
	/// layout around into one InventionDB per invention, keyed by level.
	/// </summary>
	private void SetInventionTable(List<string[]> lineDatas) {
		foreach (eInvention key in Enum.GetValues(typeof(eInvention))) {
			// Every enum value first gets a null placeholder. Only the keys the loop below
			// produces are then given data.
			InventionDic.Add(key, null);
		}
		for (int i=1; i<16; i++) {
			InventionDB db = new InventionDB();
			// Column i maps to key 500000 + i*10, so column 1 gives 500010 and column 15 gives
			// 500150; these values must exist in eInvention.
			int key = i * 10 + 500000;
			for (int j=0; j<lineDatas.Count; j++) {
				InventionLvDB levelDB = new InventionLvDB();
				string[] values = lineDatas[j];
				int level = Convert.ToInt32(values[0]);
				levelDB.Factor = Convert.ToSingle(values[i], CultureInfo.InvariantCulture);
				db.Value.Add(level, levelDB);
			}
			InventionDic[(eInvention)key] = db;
		}
	}

	/// <summary>
	/// Each row is a word ID followed by eleven language columns, in the fixed order of the Add
	/// calls below.
	/// </summary>
	private void SetLocalizeTable(List<string[]> lineDatas) {
		var tokenize = new Func<string, string>(delegate(string oriWord) {
			// A backslash in the table text becomes a line break, so multi-line strings can sit on
			// a single table line.
			oriWord = oriWord.Replace('\\', '\n');
			return oriWord;
		});

		for (int i=0; i<lineDatas.Count; i++) {
			LocalizeDB db = new LocalizeDB();
			string[] values = lineDatas[i];
			int wordID = int.Parse (values[0]);
			db.Word.Add(eLang.KR, tokenize(values[1]));
			db.Word.Add(eLang.EN, tokenize(values[2]));
			db.Word.Add(eLang.JP, tokenize(values[3]));
			db.Word.Add(eLang.ZhHant, tokenize(values[4]));
			db.Word.Add(eLang.DE, tokenize(values[5]));
			db.Word.Add(eLang.FR, tokenize(values[6]));
			db.Word.Add(eLang.ZhHans, tokenize(values[7]));
			db.Word.Add(eLang.ES, tokenize(values[8]));
			db.Word.Add(eLang.HI, tokenize(values[9]));
			db.Word.Add(eLang.RU, tokenize(values[10]));
			db.Word.Add(eLang.TH, tokenize(values[11]));
			LocalizeDic.Add(wordID, db);
		}
	}

	/// <summary>
	/// With no DeadlyMachineUpgrade level, this always returns the base ID. Otherwise a roll
	/// against HighGradeNewbieChance picks a random higher ID, up to the bound for that level,
	/// inclusive.
	/// </summary>
	public int NewbieID {
		get {
			int dmIndex = App.Instance.UserProperty.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade];
			if (dmIndex == 0) return defaultNewbieID;
			int maxID = DMUpgradeDic[dmIndex].NewbieID;
			int newbieID = defaultNewbieID;
			if (UnityEngine.Random.value <= HighGradeNewbieChance) {
				// Range excludes its upper bound for ints, so maxID+1 makes maxID itself possible;
				// for example, base 1 and maxID 4 gives 2, 3 or 4.
				newbieID = UnityEngine.Random.Range(defaultNewbieID+1, maxID+1);
			} else {
				newbieID = defaultNewbieID;
			}
			return newbieID;		
		}
	}

	/// <summary>
	/// The chance grows by 0.1% per upgrade level from 2.6%; level 5 gives 0.026 + 0.005 = 0.031.
	/// </summary>
	public float HighGradeNewbieChance {
		get {
			int dmIndex = App.Instance.UserProperty.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade];
			if (dmIndex > 0) return 0.026f + (dmIndex * 0.001f);
			return 0f;
		}
	}

	/// <summary>
	/// Scrolling is allowed only once the inventory upgrade level passes 35, and never before user
	/// data exists.
	/// </summary>
	public bool IsAllowLobbyScroll {
		get {
			if (App.Instance.UserProperty == null) return false;
			if (App.Instance.UserProperty.ProductLevelDic[eProductFirmType.MaxZombieInven] > 35) {	// 500칸까지 강화시
				return true;
			}
			return false;
		}
	}

	public Vector2 ExtendLobbyFloorPosition { get { return new Vector2(0f, 4.3f); } }

	/// <summary>
	/// Scales the four-hour base by the ReduceShowdownCool multiplier; an invention factor of 20
	/// gives 0.8 × 14400 = 11520 seconds. The result is zero until RefreshStatusValues has run.
	/// </summary>
	public TimeSpan ShowdownCoolTime {
		get {
			float t = (float)(ShowdownDefaultCoolSec * LobbyStatusDic[eLobbyStatus.ReduceShowdownCool]);
			return TimeSpan.FromSeconds(t);
		}
	}

	public int OverloadGemCost { get { return overloadGemCost; } }

	public int InventionPickGemCost { get { return inventionPickGemCost; } }

	/// <summary>
	/// The 8-second base times the lobby multiplier; a reduction of 25 gives 8 × 0.75 = 6 seconds.
	/// Like ShowdownCoolTime, it reads 0 before RefreshStatusValues.
	/// </summary>
	public float NewbieProductTime { get {
			return BaseNewbieProductTime * LobbyStatusDic[eLobbyStatus.NewbieProductTime];
		}
	}

	public float UpgradeChance { get { return LobbyStatusDic[eLobbyStatus.CompUpgradeChance]; } }

	public float AutoProductTime { get {
			int index = App.Instance.UserProperty.ProductLevelDic[eProductFirmType.AutoProductTime];
			return ProductAutoDic[index].AutoProductTime;
		}
	}

	public float AutoCompositeTime { get {
			int index = App.Instance.UserProperty.ProductLevelDic[eProductFirmType.AutoCompositeTime];
			return ProductAutoDic[index].AutoCompositeTime;
		}
	}

	public int MaxZombieInvenCount { get {
			int index = App.Instance.UserProperty.ProductLevelDic[eProductFirmType.MaxZombieInven];
			return LobbyUpgradeDic[index].MaxCount;
		}
	}
	public int MaxZombieStackCount { get {
			int index = App.Instance.UserProperty.ProductLevelDic[eProductFirmType.MaxNewbieStack];
			return ProductDic[index].MaxStackCount;
		}
	}

	public float BonusItemChanceSum {
		get {
			// 보너스 아이템 확률 합산
			float sum = 0f;
			foreach (float val in BonusItemPercentDic.Values)
				sum += val;
			return sum;
		}
	}

	// 좀비 레벨 정보 가져오기
	public ZombieStatus GetZombieStatus(int id, int level) {
		var db = ZombieDic[id];
		var info = db.LevelProperty[level];
		var zs = new ZombieStatus() {
			ID				= id,
			Level			= level,
			Prefab			= db.Prefab,
			MoveSpeed		= db.MoveSpeed,
			AttackPower		= info.AttackPower,
			AttackCount		= info.AttackCount
		};
		return zs;
	}
	// 몬스터 레벨 정보 가져오기
	public MonsterStatus GetMonsterStatus(int id) {
		var db = MonsterDic[id];
		var ms = new MonsterStatus() {
			ID				= id,
			Prefab			= db.Prefab,
			MaxHP			= db.MaxHP,
			MaxShield		= db.MaxShield,
			Reward			= db.Reward
		};
		return ms;
	}

	/// <summary>
	/// Adds up trait pick weights, leaving out one type and scaling another. With weights A=10,
	/// B=20, C=30, excluding B and scaling C by 0.5, the sum is 10 + 15 = 25.
	/// </summary>
	public float TraitChanceSum(eTraitType exceptType, eTraitType controlTarget, float rate) {
		float sum = 0;
		foreach (var type in TraitDic.Keys) {
			if (type == exceptType) continue;
			float target = TraitDic[type].PickChance;
			if (type == controlTarget) target *= rate;
			sum += target;
		}
		return sum;
	}

	/// <summary>
	/// Half the stage number, truncated, so stage 7 gives 3.
	/// </summary>
	public int GetCandyForBattleAddGold (int stage) {
		return (int)(stage * 0.5);
	}

	/// <summary>
	/// Rebuilds every battle and lobby modifier from the user's upgrade and invention levels. Table
	/// values are percentages, turned into fractions (×0.01) or into multipliers (1 ± value×0.01).
	/// A level of 0 usually means a contribution of 0, and the tables are read only above 0.
	/// </summary>
	public void RefreshStatusValues () {
		var userProperty = App.Instance.UserProperty;
		foreach (eBattleStatus status in Enum.GetValues(typeof(eBattleStatus))) {
			switch (status) {
			case eBattleStatus.AtkPower:
				int selectGold			= userProperty.BattleLevelDic[eBattleFirmType.AttackPowerGold];
				int selectGem			= userProperty.BattleLevelDic[eBattleFirmType.AttackPowerGem];
				int invenAtkPwLevel		= userProperty.InventionLevelDic[eInvention.AddAttPower];
				// Example: a gold factor of 10, a gem factor of 5 and an invention factor of 20
				// add up to 35, which is stored as 0.35.
				float goldFactor		= selectGold > 0	? BattleFactorDic[selectGold].AddAttackPowerRatio		: 0f;
				float gemFactor			= selectGem > 0		? BattleFactorGemDic[selectGem].AddAttackPowerRatio		: 0f;
				float inventionFactor	= invenAtkPwLevel > 0 ? InventionDic[eInvention.AddAttPower].Value[invenAtkPwLevel].Factor : 0f;
				BattleStatusDic[status] = goldFactor + gemFactor + inventionFactor;
				BattleStatusDic[status] *= 0.01f;
				break;
			case eBattleStatus.AtkCount:
				int invenAtkTimesLv		= userProperty.InventionLevelDic[eInvention.AddAttCount];
				float atkTimesFactor	= invenAtkTimesLv > 0 ? InventionDic[eInvention.AddAttCount].Value[invenAtkTimesLv].Factor : 0f;
				// The attack count factor is stored as read, without the 0.01 scaling the other
				// stats get.
				BattleStatusDic[status] = atkTimesFactor;
				break;
			case eBattleStatus.MoveSpeed:
				int invenMoveSpeedLevel	= userProperty.InventionLevelDic[eInvention.Faster];
				float moveSpeed			= invenMoveSpeedLevel > 0 ? InventionDic[eInvention.Faster].Value[invenMoveSpeedLevel].Factor : 0f;
				BattleStatusDic[status] = moveSpeed * 0.01f;
				break;
			case eBattleStatus.CriChance:
				selectGold					= userProperty.BattleLevelDic[eBattleFirmType.CriticalChanceGold];
				selectGem					= userProperty.BattleLevelDic[eBattleFirmType.CriticalChanceGem];
				// The gold critical lookups here and in CriRatio have no level-0 guard, so
				// BattleFactorDic needs a row for every gold level, including 0.
				goldFactor					= BattleFactorDic[selectGold].CriticalChance;
				gemFactor					= selectGem > 0 ? BattleFactorGemDic[selectGem].CriticalChance : 0f;
				BattleStatusDic[status] = (goldFactor + gemFactor) * 0.01f;
				break;
			case eBattleStatus.CriRatio:
				selectGold						= userProperty.BattleLevelDic[eBattleFirmType.CriticalRatioGold];
				selectGem						= userProperty.BattleLevelDic[eBattleFirmType.CriticalRatioGem];
				int invenCriticalLevel			= userProperty.InventionLevelDic[eInvention.AddCriticalRatio];
				goldFactor						= BattleFactorDic[selectGold].CriticalRatio;
				gemFactor						= selectGem > 0 ? BattleFactorGemDic[selectGem].CriticalRatio : 0f;
				inventionFactor					= invenCriticalLevel > 0 ? InventionDic[eInvention.AddCriticalRatio].Value[invenCriticalLevel].Factor : 0f;
				BattleStatusDic[status] = goldFactor + gemFactor + inventionFactor;
				BattleStatusDic[status] *= 0.01f;
				break;
			case eBattleStatus.GoldReward:
				selectGold							= userProperty.BattleLevelDic[eBattleFirmType.AddGoldGold];
				selectGem							= userProperty.BattleLevelDic[eBattleFirmType.AddGoldGem];
				int invenGoldLevel					= userProperty.InventionLevelDic[eInvention.AddGold];
				goldFactor							= selectGold > 0 ? BattleFactorDic[selectGold].AddMoney : 0f;
				gemFactor							= selectGem > 0 ? BattleFactorGemDic[selectGem].AddMoney : 0f;
				inventionFactor						= invenGoldLevel > 0 ? InventionDic[eInvention.AddGold].Value[invenGoldLevel].Factor : 0f;
				BattleStatusDic[status] = goldFactor + gemFactor + inventionFactor;
				BattleStatusDic[status] *= 0.01f;
				break;
			case eBattleStatus.AutoAttackTime:
				selectGem							= userProperty.BattleLevelDic[eBattleFirmType.ReduceAutoAttackGem];
				gemFactor							= selectGem > 0 ? AutoAttackTimeDic[selectGem].ReduceRatio : 0f;
				// A reduction of 20 gives 1 − 0.2 = 0.8, a multiplier on BaseAutoAttackTime; with
				// no gem upgrade it stays 1.
				BattleStatusDic[status] = 1f - gemFactor * 0.01f;
				break;
			case eBattleStatus.StageSpeed: // 구현 전이므로 고정값
				BattleStatusDic[status] = 1f;
				break;
			case eBattleStatus.BonusBoxPercent:
				int invenBonusLevel				= userProperty.InventionLevelDic[eInvention.BonusBoxPercent];
				float bonusBoxPercent			= invenBonusLevel > 0 ? InventionDic[eInvention.BonusBoxPercent].Value[invenBonusLevel].Factor : 0f;
				// Raises the bonus box rate as a multiplier; a factor of 40 gives 1.4.
				BattleStatusDic[status] = 1f + bonusBoxPercent * 0.01f;
				break;
			case eBattleStatus.ReduceMonHP:
				int invenReduceMonLevel			= userProperty.InventionLevelDic[eInvention.ReduceMonsterHP];
				float reduceMonsterHP			= invenReduceMonLevel > 0 ? InventionDic[eInvention.ReduceMonsterHP].Value[invenReduceMonLevel].Factor : 0f;
				// A factor of 10 leaves monsters with 0.9 of their HP.
				BattleStatusDic[status] = 1f - reduceMonsterHP * 0.01f;
				break;
			case eBattleStatus.DeriveChance:
				int invenDeriveLevel			= userProperty.InventionLevelDic[eInvention.LaunchDerive];
				float launchDerive				= invenDeriveLevel > 0 ? InventionDic[eInvention.LaunchDerive].Value[invenDeriveLevel].Factor : 0f;
				BattleStatusDic[status] = launchDerive * 0.01f;
				break;
			case eBattleStatus.DeathCandy:
				int invenDeathCandyLevel		= userProperty.InventionLevelDic[eInvention.DeathCandy];
				float deathCandy				= invenDeathCandyLevel > 0 ? InventionDic[eInvention.DeathCandy].Value[invenDeathCandyLevel].Factor : 0f;
				BattleStatusDic[status] = deathCandy * 0.01f;
				break;
			}
		}

		foreach (eLobbyStatus status in Enum.GetValues(typeof(eLobbyStatus))) {
			switch (status) {
			case eLobbyStatus.DiscountComposite:
				int invenDiscountCompLevel		= userProperty.InventionLevelDic[eInvention.DiscountComposite];
				float discountComposite			= invenDiscountCompLevel > 0 ? InventionDic[eInvention.DiscountComposite].Value[invenDiscountCompLevel].Factor : 0f;
				// A composite discount of 15 gives a cost multiplier of 0.85.
				LobbyStatusDic[status] = 1f - discountComposite * 0.01f;
				break;
			case eLobbyStatus.CompUpgradeChance:
			 	int tableIndex					= userProperty.ProductLevelDic[eProductFirmType.UpgradeChance];
				int invenAddCompUpLevel			= userProperty.InventionLevelDic[eInvention.AddUpgradeComp];
				float upgradeChance				= tableIndex > 0 ? UpgradeChanceDic[tableIndex].UpgradeChance : 0f;
				float invenAddUpgradeCompChance	= invenAddCompUpLevel > 0 ? InventionDic[eInvention.AddUpgradeComp].Value[invenAddCompUpLevel].Factor : 0f;
				// The product upgrade chance and the invention chance add together before scaling,
				// so 5 + 3 becomes 0.08.
				LobbyStatusDic[status] = (upgradeChance + invenAddUpgradeCompChance) * 0.01f;
				break;
			case eLobbyStatus.AddAccountLvReward:
				int invenAddAccountRewardLevel	= userProperty.InventionLevelDic[eInvention.AddAccountLvReward];
				float accountRew				= invenAddAccountRewardLevel > 0 ? InventionDic[eInvention.AddAccountLvReward].Value[invenAddAccountRewardLevel].Factor : 0f;
				LobbyStatusDic[status] = accountRew * 0.01f;
				break;
			case eLobbyStatus.AddAccountLvExp:
				int invenAddAccountExpLevel		= userProperty.InventionLevelDic[eInvention.AddAccountLvExp];
				float accountExp				= invenAddAccountExpLevel > 0 ? InventionDic[eInvention.AddAccountLvExp].Value[invenAddAccountExpLevel].Factor : 0f;
				LobbyStatusDic[status] = accountExp * 0.01f;
				break;
			case eLobbyStatus.NewbieProductTime:
				int reduceProductIndex			= userProperty.ProductLevelDic[eProductFirmType.NewbieReduceProductTime];
				float reduceProductTime			= reduceProductIndex > 0 ? ProductDic[reduceProductIndex].ReduceProductTime : 0f;
				// This multiplier feeds NewbieProductTime; with no upgrade it is 1, so production
				// takes the full base time.
				LobbyStatusDic[status] = 1f - reduceProductTime * 0.01f;
				break;
			case eLobbyStatus.ReduceShowdownCool:
				int invenReduceShowdownLevel	= userProperty.InventionLevelDic[eInvention.ReduceShowdownCool];
				float reduceShowdownCool		= invenReduceShowdownLevel > 0 ? InventionDic[eInvention.ReduceShowdownCool].Value[invenReduceShowdownLevel].Factor : 0f;
				// This multiplier feeds ShowdownCoolTime; with no invention level it is 1, leaving
				// the full four hours.
				LobbyStatusDic[status] = 1f - reduceShowdownCool * 0.01f;
				break;
			case eLobbyStatus.AddDispatchReward:
				int invenAddDispatchRewardLevel	= userProperty.InventionLevelDic[eInvention.AddDispatchReward];
				float addDispatchReward			= invenAddDispatchRewardLevel > 0 ? InventionDic[eInvention.AddDispatchReward].Value[invenAddDispatchRewardLevel].Factor : 0f;
				LobbyStatusDic[status] = addDispatchReward * 0.01f;
				break;
			}
		}
	}
}
