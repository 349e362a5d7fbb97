/*
 * Holds the game's static configuration (buildings, units, research, achievements, quests, shop
 * items, battle positions), filled by Json.NET from JSON and stored in the local file
 * "constants.data" through FileSerializer. After deserialization, OnDeserialized attaches Unity
 * sprites and materials loaded from Resources, and builds the ordered battleUnits and defenseUnits
 * lists. It matches entries in the deserialized dictionaries to sprite sheets through the static
 * name and index tables in this class, so those dictionaries must contain the keys the tables
 * name. Nested types read shared state through Models (con, town, user, i18n) for titles, icons
 * and research progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using mercApp.core;
using mercApp.models.types;

using Newtonsoft.Json;

using UnityEngine;

namespace mercApp.models
{
	[Serializable]
	public sealed class Constants
		: ChangeEventSource<Constants>
	{

		[Serializable]
		public sealed class Game
		{
			public int sectorChangeCoins;

			/// <summary>
			/// Not serialized; on Android it returns androidAppStore, and on every other platform
			/// it returns iosAppStore.
			/// </summary>
			[JsonIgnore]
			public string storeUrl {
				get {
					RuntimePlatform p = Application.platform;
					if (p == RuntimePlatform.Android) {
						return androidAppStore;
					}
					return iosAppStore;
				}
			}

			public int hofGroupsCoinsFirst;

			public int hofGroupsCoinsSecond;

			public int hofGroupsCoinsThird;

			public int hofUsersCoinsFirst;

			public int hofUsersCoinsSecond;

			public int hofUsersCoinsThird;

			public int videoCoins;


			public string androidAppStore;

			public string iosAppStore;

		}


		/// <summary>
		/// TryReadFromFile and SaveToFile both use this name, so a saved copy is what the next load
		/// reads.
		/// </summary>
		static readonly string SERIALIZATION_FILE = "constants.data";


		public int version;

		public Game game;

		public Dictionary<string, Building> buildings;

		public Dictionary<string, Unit> units;

		public Dictionary<string, Research> research;

		public Dictionary<int, Achievement> achievements;

		public Dictionary<int, Quest> quests;

		public List<int> ranks;

		public Dictionary<string, SkinItem> skinItems;

		public Dictionary<string, BoosterItem> boosterItems;

		public Dictionary<string, PremiumItem> premiumItems;

		public List<BattlePosition> battlePositions;


		[Serializable]
		public sealed class Building
		{
			public string type;

			public int maxLevel;

			/// <summary>
			/// When the JSON has no such key, the initializer leaves this empty rather than null.
			/// </summary>
			public string clazz = string.Empty;

			public string resource = string.Empty;


			[JsonIgnore]
			public Sprite icon { get; internal set; }

			[JsonIgnore]
			public Sprite productionIcon { get; internal set; }
		}


		/// <summary>
		/// Position i names the building whose productionIcon becomes sprite i of the
		/// "buildings-100x100" sheet, so the order must match the sheet; every name must be a key
		/// in buildings, or OnDeserialized throws KeyNotFoundException.
		/// </summary>
		static readonly string[] _productionIconSpriteIndex = {
			"main", "lab", "barracks", "defense", "energy", "fuel", "fuel_bonus",
			"food", "food_bonus", "ammo", "ammo_bonus", "buildingMat", "buildingMat_bonus",
			"den", "fuel_depot", "food_depot", "ammo_depot", "buildingMat_depot", "wall"
		};


		/// <summary>
		/// Together with buildingResource and buildingStorage, this splits the nineteen building
		/// types of the production icon table into three groups that don't overlap.
		/// </summary>
		public static readonly string[] buildingStrategic = {
			"main", "lab", "barracks", "defense", "den", "wall"
		};

		public static readonly string[] buildingResource = {
			"energy", "fuel", "fuel_bonus",
			"food", "food_bonus", "ammo", "ammo_bonus",
			"buildingMat", "buildingMat_bonus"
		};

		public static readonly string[] buildingStorage = {
			"fuel_depot", "food_depot", "ammo_depot", "buildingMat_depot"
		};


		/// <summary>
		/// For each research type, the first index is its base icon and the second is its icon once
		/// researched; for example, "recon" shows sprite 4 of "research/icons" at level 0 and
		/// sprite 10 from level 1.
		/// </summary>
		static readonly Dictionary<string, int[]> _researchIconSpriteIndex = new Dictionary<string, int[]>() {
			{ "trooper", new int[] { 0, 6 } },
			{ "engineer", new int[] { 1, 7 } },
			{ "support", new int[] { 2, 8 } },
			{ "assault", new int[] { 3, 9 } },
			{ "recon", new int[] { 4, 10 } },
			{ "specops", new int[] { 5, 11 } }
		};


		/// <summary>
		/// This order sets the order of battleUnits, and GetThumbnail uses a type's position here
		/// as its sprite index.
		/// </summary>
		static readonly string[] _battleUnitTypes = {
			"trooper", "engineer", "support", "assault", "recon", "specops"
		};

		/// <summary>
		/// Position i here is the defense counterpart of position i in _battleUnitTypes, so this
		/// order sets defenseUnits.
		/// </summary>
		static readonly string[] _defenseUnitTypes = {
			"trooper2", "gunner", "support2", "assault2", "sniper", "response"
		};

		/// <summary>
		/// Both maps are static, so every Constants instance returns the same dictionary objects.
		/// </summary>
		[JsonIgnore]
		public Dictionary<string, string> battleUnit2defenseUnit {
			get { return _battleUnit2defenseUnit; }
		}

		[JsonIgnore]
		public Dictionary<string, string> defenseUnit2battleUnit {
			get { return _defenseUnit2battleUnit; }
		}


		[Serializable]
		public sealed class Unit
		{
			public string type;

			public string clazz;

			/// <summary>
			/// This is a key of Models.town.research; IsResearched counts the unit as researched
			/// from level 1 upward.
			/// </summary>
			public string research;

			public int duration;

			public int health;

			public Ware costs;

			public Dictionary<string, int> power;


			[JsonIgnore]
			public Sprite typeIcon { get; internal set; }

			[JsonIgnore]
			public Sprite image { get; internal set; }


			/// <summary>
			/// For skin type "x" and unit "recon", this loads "units/skins/x_recon"; Resources.Load
			/// gives null if no such sprite exists.
			/// </summary>
			public Sprite GetSkinedImage(SkinItem skin) {
				return Resources.Load<Sprite>(string.Format("units/skins/{0}_{1}", skin.type, type));
			}

			public bool IsResearched() {
				return Models.town.research[research] >= 1;
			}

			public string GetTitle() {
				return Models.i18n.Get(string.Format("units_{0}_name", type));
			}
		}


		/// <summary>
		/// Built in OnDeserialized in _battleUnitTypes order; types missing from units are left
		/// out.
		/// </summary>
		[JsonIgnore]
		public List<Unit> battleUnits { get; internal set; }

		[JsonIgnore]
		public List<Unit> defenseUnits { get; internal set; }


		[Serializable]
		public sealed class Research
		{
			public string type;

			public List<int> duration;

			public List<Ware> costs;

			public Dictionary<string, int> buildingRequirements = new Dictionary<string, int>();

			public Dictionary<string, int> researchRequirements = new Dictionary<string, int>();


			[JsonIgnore]
			Sprite _icon { get; set; }

			[JsonIgnore]
			Sprite _iconBase { get; set; }


			/// <summary>
			/// This is the only place the icons are set; OnDeserialized calls it for each research.
			/// </summary>
			internal void SetData(Sprite icon, Sprite iconBase) {
				_icon = icon;
				_iconBase = iconBase;
			}

			/// <summary>
			/// Level 0, the default, gives the base icon; any level of 1 or more gives the
			/// researched icon.
			/// </summary>
			public Sprite GetIcon(int level = 0) {
				return level >= 1 ? _icon : _iconBase;
			}

			/// <summary>
			/// First throws InvalidOperationException when no battle-class unit names this
			/// research.
			/// </summary>
			public Sprite GetUnitIcon() {
				return GetAttackerUnit().typeIcon;
			}

			/// <summary>
			/// For example, type "support" is at position 2 in _battleUnitTypes, so this returns
			/// the third sprite in the current skin's thumbnail folder.
			/// </summary>
			public Sprite GetThumbnail() {
				Sprite[] sprites = Resources.LoadAll<Sprite>(string.Format("research/thumbnails/{0}", Models.user.currentSkin));
				return sprites[_battleUnitTypes.ToList().IndexOf(type)];
			}

			public string GetTitle() {
				return Models.i18n.Get(string.Format("research_{0}_name", type));
			}

			public string GetDescription() {
				return Models.i18n.Get(string.Format("research_{0}_text", type));
			}

			/// <summary>
			/// Returns the first match in the dictionary's enumeration order; First throws
			/// InvalidOperationException when nothing matches, and the same holds for
			/// GetDefenderUnit.
			/// </summary>
			public Unit GetAttackerUnit() {
				return Models.con.units
					.First(e => e.Value.clazz == "battle" && e.Value.research == type)
					.Value;
			}

			public Unit GetDefenderUnit() {
				return Models.con.units
					.First(e => e.Value.clazz == "defense" && e.Value.research == type)
					.Value;
			}
		}


		/// <summary>
		/// In stages, scores and coinRewards, a list with one element applies to every stage.
		/// </summary>
		[Serializable]
		public sealed class Achievement
		{
			public int acvID;
			public string clazz;
			public string category;
			public string type;
			public string subtype;
			public List<int> stages;
			public List<int> scores;
			public List<int> coinRewards;

			public string GetTitle() {
				string key = string.Format("acv_{0}_{1}_{2}_{3}_title", clazz, category, type, subtype);
				return Models.i18n.Get(key);
			}

			/// <summary>
			/// Stage 0 uses the text for stage 1, and the &amp;&amp;stageNum&amp;&amp; placeholder
			/// gets GetStage(stage); with stages [10, 50], stage 2 fills in 50.
			/// </summary>
			public string GetDescription(int stage) {
				string key = string.Format("acv_{0}_{1}_{2}_{3}_{4}_text", clazz, category, type, subtype, stage == 0 ? 1 : stage);
				int num = GetStage(stage);
				return Models.i18n.Get(key, "stageNum", num.ToString());
			}

			/// <summary>
			/// Unlike GetStage, the stage is used as the index unchanged, so with three rewards
			/// stage 2 reads coinRewards[2].
			/// </summary>
			public int GetReward(int stage) {
				return coinRewards.Count == 1 ? coinRewards[0] : coinRewards[stage];
			}

			public int GetScore(int stage) {
				return scores.Count == 1 ? scores[0] : scores[stage];
			}

			public string GetScoreText(int stage) {
				int num = GetScore(stage);
				// The singular label is used only for exactly 1 point; 0 and all other counts get
				// the plural.
				return string.Format("{0} {1}", num, num == 1 ? Models.i18n.Get("acv.points.sg") : Models.i18n.Get("acv.points.pl"));
			}

			/// <summary>
			/// Stage n from 1 upward reads stages[n - 1]; stage 0 or below reads stages[0].
			/// </summary>
			public int GetStage(int stage) {
				return stages.Count == 1 || stage < 1 ? stages[0] : stages[stage - 1];
			}

			public Sprite GetIcon() {
				return Resources.Load<Sprite>("achievements/" + acvID);
			}

			/// <summary>
			/// Returns null when the user has no entry for this achievement's ID.
			/// </summary>
			public User.UserAchievement GetUserAchievement() {
				User.UserAchievement result = null;
				Models.user.achievements.TryGetValue(acvID, out result);
				return result;
			}
		}


		[Serializable]
		public sealed class Quest
		{
			public int questID;
			public int acvID;

			public bool isDaily;
			/// <summary>
			/// Defaults to true, so titles carry the level unless the data sets this to false.
			/// </summary>
			public bool isLevel = true;

			public Dictionary<int, float> awards = new Dictionary<int, float>();

			/// <summary>
			/// For questID 7 and level 3, this returns the text of "quest.7.title" followed
			/// directly by "(3)".
			/// </summary>
			public string GetTitle(int level) {
				string key = string.Format("quest.{0}.title", questID);
				string result = Models.i18n.Get(key);
				if (isLevel) {
					result += string.Format("({0})", level);
				}

				return result;
			}

			public string GetDescription(int required) {
				string key = string.Format("quest.{0}.description", questID);
				// Localization.Get replaces the &&value&& placeholder with the required count.
				return Models.i18n.Get(key, "value", required);
			}

			public float GetReward(int level) {
				float result = 0.0f;
				// A positive acvID takes the linked achievement's reward for the stage level.
				// Otherwise the level is used as a key into awards.
				if (acvID > 0) {
					// For example, acvID 4 and level 2 returns achievement 4's GetReward(2), while
					// acvID 0 and level 2 returns awards[2].
					result = Models.con.achievements[acvID].GetReward(level);
				} else {
					result = awards[level];
				}

				return result;
			}

			public Sprite GetIcon() {
				return Resources.Load<Sprite>("quests/" + questID);
			}
		}


		/// <summary>
		/// Position i names the premium item whose icon becomes sprite i of "shop/icons"; a null
		/// entry leaves that sprite unused.
		/// </summary>
		static readonly string[] _premiumItemIconSpriteIndex = {
			"productionAll", "timeUnits", "timeBuildings", "timeResearch", null, "storageAll", "hideoutResources"
		};

		/// <summary>
		/// The same "shop/icons" sheet; for example, "medEvac" at position 7 maps to sprite 7 in
		/// effectIcons.
		/// </summary>
		static readonly string[] _skinItemIconSpriteIndex = {
			"lootBonus", null, null, null, null, null, null, "medEvac", "health.all", "power.all"
		};

		public sealed class SkinItem
		{
			public string type;
			public string name;
			public int coin;
			public int sort;

			public Dictionary<string, double> effects;


			[JsonIgnore]
			public Dictionary<string, Sprite> effectIcons { get; internal set; }

			[JsonIgnore]
			public Material material { get; internal set; }
		}

		public sealed class BoosterItem
		{
			public string type;
			public int charges;
			public int coin;

			public Dictionary<string, double> effects;


			[JsonIgnore]
			public string title { get { return Models.i18n.Get(string.Format("booster_{0}_title", type)); } }

			[JsonIgnore]
			public string description { get { return Models.i18n.Get(string.Format("booster_{0}_description", type)); } }

			[JsonIgnore]
			public Sprite icon { get; internal set; }

		}

		public sealed class PremiumItem
		{
			public string type;
			public int duration;
			public int coin;

			public Dictionary<string, double> effects;


			[JsonIgnore]
			public Sprite icon { get; internal set; }

		}


		/// <summary>
		/// This map and _battleUnit2defenseUnit are exact inverses, and they use the same pairs as
		/// unitMap in OnDeserialized.
		/// </summary>
		static readonly Dictionary<string, string> _defenseUnit2battleUnit = new Dictionary<string, string>() {
			{ "trooper2", "trooper" },
			{ "gunner", "engineer" },
			{ "support2", "support" },
			{ "sniper", "recon" },
			{ "assault2", "assault" },
			{ "response", "specops" },
		};

		static readonly Dictionary<string, string> _battleUnit2defenseUnit = new Dictionary<string, string>() {
			{ "trooper", "trooper2" },
			{ "engineer", "gunner" },
			{ "support", "support2" },
			{ "recon", "sniper" },
			{ "assault", "assault2" },
			{ "specops", "response" },
		};


		public sealed class BattlePosition
		{
			public int position;

			public double effectValue;
		}

		public Sprite GetRankSprite(int rank) {
			// Ranks start at 1, so rank 5 gives rankIcons[4], and rank 0 or below gives the first
			// icon.
			int rankIndex = Math.Max(0, rank - 1);
			return rankIcons[rankIndex];
		}

		[JsonIgnore]
		public List<Sprite> groupMemberStatusIcons { get; internal set; }

		[JsonIgnore]
		public Sprite[] rankIcons { get; internal set; }

		[JsonIgnore]
		public Dictionary<string, Sprite> effectIcons { get; internal set; }

		/// <summary>
		/// Returns null when the serializer gives nothing; otherwise logs the loaded version.
		/// </summary>
		public static Constants TryReadFromFile() {
			Constants result = new FileSerializer<Constants>().Load(SERIALIZATION_FILE);

			if (result == null) {
				return null;
			}

			Debug.Log("loaded constants at version " + result.version);
			return result;
		}

		public void SaveToFile() {
			new FileSerializer<Constants>().Save(SERIALIZATION_FILE, this);
		}

		/// <summary>
		/// Json.NET calls this after all fields are filled, so sprites are attached on every
		/// deserialization, whether from the file or from elsewhere.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx) {

			Sprite[] buildingSprites = Resources.LoadAll<Sprite>("buildings-100x100");
			for (int i = 0, count = _productionIconSpriteIndex.Length; i < count; i++) {
				buildings[_productionIconSpriteIndex[i]].productionIcon = buildingSprites[i];
			}
			// Every building gets an icon, including buildings the production table doesn't list.
			foreach (Building building in buildings.Values) {
				building.icon = Resources.Load<Sprite>("buildings/black/" + building.type);
			}

			Sprite[] researchSprites = Resources.LoadAll<Sprite>("research/icons");
			foreach (Research res in research.Values) {
				// Every research type must be one of the six keys in the table, or this throws
				// KeyNotFoundException.
				int[] spriteIndices = _researchIconSpriteIndex[res.type];
				res.SetData(researchSprites[spriteIndices[1]], researchSprites[spriteIndices[0]]);
			}
			// A JSON null replaces the field initializers, so null requirement maps are swapped
			// for this one empty dictionary, shared by every research that had null.
			Dictionary<string, int> emptyDict = new Dictionary<string, int>();
			foreach (Research res in research.Values) {
				res.buildingRequirements = res.buildingRequirements != null ? res.buildingRequirements : emptyDict;
				res.researchRequirements = res.researchRequirements != null ? res.researchRequirements : emptyDict;
			}

			// LINQ join keeps the order of the outer sequence, so battleUnits follows
			// _battleUnitTypes.
			battleUnits = (
				from type in _battleUnitTypes
				join unit in units.Values on type equals unit.type
				select unit
			).ToList();

			defenseUnits = (
				from type in _defenseUnitTypes
				join unit in units.Values on type equals unit.type
				select unit
			).ToList();

			// Row r gives sprite r of "units-100x100" to both the battle unit and its defense
			// counterpart; for example, "recon" and "sniper" both get sprite 4.
			List<string[]> unitMap = new List<string[]>() {
				new string[] { "trooper", "trooper2" },
				new string[] { "engineer", "gunner" },
				new string[] { "support", "support2" },
				new string[] { "assault", "assault2" },
				new string[] { "recon", "sniper" },
				new string[] { "specops", "response" }
			};
			Sprite[] unitSprites = Resources.LoadAll<Sprite>("units-100x100");
			int row = -1;
			foreach (string[] unitTypes in unitMap) {
				row++;
				foreach (string unitType in unitTypes) {
					units[unitType].typeIcon = unitSprites[row];
				}
			}
			foreach (var unit in units) {
				unit.Value.image = Resources.Load<Sprite>("units/" + unit.Value.type);
			}

			rankIcons = Resources.LoadAll<Sprite>("ranks-200x200");

			Sprite[] shopPremiumSprites = Resources.LoadAll<Sprite>("shop/icons");
			// Null entries and items missing from premiumItems are skipped, and only missing items
			// are logged.
			for (int i = 0, count = _premiumItemIconSpriteIndex.Length; i < count; i++) {
				if (_premiumItemIconSpriteIndex[i] == null) {
					continue;
				}
				string iconName = _premiumItemIconSpriteIndex[i];
				if (!premiumItems.ContainsKey(iconName)) {
					Debug.LogError("premiumItem " + iconName + " dun exist, skipping");
					continue;
				}
				premiumItems[_premiumItemIconSpriteIndex[i]].icon = shopPremiumSprites[i];
			}

			// Dictionary.Add throws on a repeated key, so the non-null names in
			// _skinItemIconSpriteIndex must stay unique.
			effectIcons = new Dictionary<string, Sprite>();
			Sprite[] shopSkinSprites = Resources.LoadAll<Sprite>("shop/icons");
			for (int i = 0, count = _skinItemIconSpriteIndex.Length; i < count; i++) {
				string effectName = _skinItemIconSpriteIndex[i];
				if (effectName == null) {
					continue;
				}
				effectIcons.Add(effectName, shopSkinSprites[i]);
			}

			foreach (SkinItem item in skinItems.Values) {
				item.material = Resources.Load<Material>("skins/materials/" + item.type);
			}

			// Callers index this list by position, so the order of the three backgrounds matters.
			groupMemberStatusIcons = new List<Sprite>() {
				Resources.Load<Sprite>("logos/group/background/4"),
				Resources.Load<Sprite>("logos/group/background/3"),
				Resources.Load<Sprite>("logos/group/background/9"),
			};

			// These indices point into the same "shop/icons" sheet and match
			// _skinItemIconSpriteIndex: both health types use the "health.all" sprite at 8, and
			// both power types use the "power.all" sprite at 9.
			Dictionary<string, int> spriteIndex = new Dictionary<string, int>() {
				{ "healthDefensive", 8 },
				{ "healthOffensive", 8 },
				{ "lootBonus", 0 },
				{ "medEvac", 7 },
				{ "powerDefensive", 9 },
				{ "powerOffensive", 9 },
			};
			Sprite[] sprites = Resources.LoadAll<Sprite>("shop/icons");
			foreach (var entry in boosterItems) {
				BoosterItem boosterItem = entry.Value;
				// A booster type not in this table is logged and keeps a null icon.
				if (!spriteIndex.ContainsKey(boosterItem.type)) {
					Debug.LogError("boosterItem " + boosterItem.type + " dun exist, skipping");
					continue;
				}
				boosterItem.icon = sprites[spriteIndex[boosterItem.type]];
			}
		}

	}

}
