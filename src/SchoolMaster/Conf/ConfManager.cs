/*
 * Loads the game's JSON configuration tables from Unity Resources into in-memory lookup containers
 * held by one lazily created shared instance. A caller passes a MonoBehaviour to AsyncLoad, which
 * runs the LoadConfs coroutine on it. That coroutine clears and refills one table at a time
 * through LoadConf, waits a frame after each, and calls the end callback once the last table is
 * filled. LoadConf decodes a file into rows and hands each row to a per-table handler, which
 * builds a record and files it under one or more keys. Other code reads the public containers
 * directly, or reaches the two protected ones through GetShowDesc and GetConstInt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SchoolMaster.Conf {
	/// <summary>
	/// A plain class, not a component, so it cannot run coroutines by itself. Loading needs a live
	/// MonoBehaviour, supplied to AsyncLoad.
	/// </summary>
	public class ConfManager {
		/// <summary>
		/// Per-row callback used by LoadConf. It receives one decoded JSON object per call, in file
		/// order, and decides which containers the row goes into and under which keys.
		/// </summary>
		private delegate void OnConfLoad(Hashtable table);

		/// <summary>
		/// Backing field for Instance. It is created on first access and then reused, so every
		/// reader sees the same containers.
		/// </summary>
		private static ConfManager _instance;

		/// <summary>
		/// Flat text lookup filled from show_info rows, mapping the row's "key" to its "value". It
		/// is read through GetShowDesc, which turns a missing key into an empty string.
		/// </summary>
		protected Dictionary<string, string> ShowInfos;
		/// <summary>
		/// Integer constants filled from const_int rows and read through GetConstInt, where a
		/// missing key gives 0. That means an absent constant cannot be told apart from one set to
		/// 0.
		/// </summary>
		protected Dictionary<string, int> ConstInts;

		/// <summary>
		/// String-keyed tables. Each record is filed under its own key field, and a later row with
		/// the same key replaces the earlier one.
		/// </summary>
		public Dictionary<string, LangInfo> LangInfos;
		public Dictionary<string, FormInfo> FormInfos;
		public Dictionary<string, FuncDesc> FuncDescs;

		/// <summary>
		/// GameItems is keyed by id. The colour, black and calc tables are keyed by stage.
		/// </summary>
		public Dictionary<int, GameItem> GameItems;
		public Dictionary<int, GameColor> GameColors;
		public Dictionary<int, GameBlack> GameBlacks;
		public Dictionary<int, GameCalc> GameCalcs;
		public Dictionary<int, GameNumber> GameNumbers;

		/// <summary>
		/// Both trigger tables are keyed by the record's string key. If two rows share a key, the
		/// later row is kept.
		/// </summary>
		public Dictionary<string, TriggFixed> TriggFixeds;
		public Dictionary<string, TriggRand1> TriggRand1s;

		/// <summary>
		/// Thing data is spread across several tables. ThingItems holds one record per id.
		/// ThingConds keeps every condition row for an id in a list, in file order. ThingEffcs
		/// groups effect rows by bid, the same key ThingBack1s uses.
		/// </summary>
		public Dictionary<int, ThingItem> ThingItems;
		public Dictionary<int, List<ThingCond>> ThingConds;
		public Dictionary<int, ThingBack> ThingBack1s;
		/// <summary>
		/// Nested grouping of thing_back rows: id, then opt, then a list of rows. The same records
		/// are also indexed one by one in ThingBack1s by bid.
		/// </summary>
		public Dictionary<int, Dictionary<int, List<ThingBack>>> ThingBack2s;
		public Dictionary<int, List<ThingEffc>> ThingEffcs;
		/// <summary>
		/// Only the "desc" text of each gossip_info row is kept, in file order, and duplicates stay
		/// as separate entries.
		/// </summary>
		public List<string> GossipInfos;
		public List<PromptInfo> PromptInfos;
		public Dictionary<string, PromptItem> PromptItems;

		/// <summary>
		/// BuildMaps is keyed by map_id and BuildKinds by kind. Build items are indexed twice, as
		/// shown in the next two fields.
		/// </summary>
		public Dictionary<int, BuildMap> BuildMaps;
		public Dictionary<int, BuildKind> BuildKinds;
		/// <summary>
		/// BuildItem1s looks up an item by id. BuildItem2s groups the same record objects by kind,
		/// then id. Both are filled from one file, so the two views always describe the same rows.
		/// </summary>
		public Dictionary<int, BuildItem> BuildItem1s;
		public Dictionary<int, Dictionary<int, BuildItem>> BuildItem2s;

		/// <summary>
		/// Sheet and score tables, each keyed by id, with the last row for an id kept.
		/// </summary>
		public Dictionary<int, SheetItem> SheetItems;
		public Dictionary<int, ScoreItem1> ScoreItem1s;
		public Dictionary<int, ScoreItem2> ScoreItem2s;

		/// <summary>
		/// SchoolLevels is keyed by level, SchoolConds by level then id, and SchoolLoans by year.
		/// The three calc lists keep every row in file order, with no keying.
		/// </summary>
		public Dictionary<int, SchoolLevel> SchoolLevels;
		public Dictionary<int, Dictionary<int, SchoolCond>> SchoolConds;
		public Dictionary<int, SchoolLoan> SchoolLoans;
		public List<SchoolCalc1> SchoolCalc1s;
		public List<SchoolCalc2> SchoolCalc2s;
		public List<SchoolCalc3> SchoolCalc3s;

		public Dictionary<int, LibraryItem> LibraryItems;
		/// <summary>
		/// Keyed by id, then level. Stadium, dormitory, canteen, association, service, logistics
		/// and cbuild levels use the same two-step layout, so a lookup such as LibraryLevels[5][2]
		/// means item 5 at level 2.
		/// </summary>
		public Dictionary<int, Dictionary<int, LibraryLevel>> LibraryLevels;
		public List<LibraryCalc1> LibraryCalc1s;
		public List<LibraryCalc2> LibraryCalc2s;

		public Dictionary<int, StadiumItem> StadiumItems;
		public Dictionary<int, Dictionary<int, StadiumLevel>> StadiumLevels;
		public List<StadiumCalc> StadiumCalcs;

		public Dictionary<int, DormtryItem> DormtryItems;
		public Dictionary<int, Dictionary<int, DormtryLevel>> DormtryLevels;
		public Dictionary<int, DormtryInfo> DormtryInfos;
		public List<DormtryCalc1> DormtryCalc1s;
		public List<DormtryCalc2> DormtryCalc2s;

		public Dictionary<int, CanteenItem> CanteenItems;
		public Dictionary<int, Dictionary<int, CanteenLevel>> CanteenLevels;
		public Dictionary<int, CanteenShop> CanteenShops;
		public Dictionary<int, CanteenRate> CanteenRates;
		public List<CanteenCalc> CanteenCalcs;

		public Dictionary<int, AssociaItem> AssociaItems;
		public Dictionary<int, Dictionary<int, AssociaLevel>> AssociaLevels;

		public Dictionary<int, ServiceItem> ServiceItems;
		public Dictionary<int, Dictionary<int, ServiceLevel>> ServiceLevels;
		public List<ServiceCalc1> ServiceCalc1s;

		public Dictionary<int, PolicyKind> PolicyKinds;
		/// <summary>
		/// Policy items are grouped by kind, then id. PolicyKinds holds the kind records
		/// themselves.
		/// </summary>
		public Dictionary<int, Dictionary<int, PolicyItem>> PolicyItems;

		public Dictionary<int, LogistcItem> LogistcItems;
		public Dictionary<int, Dictionary<int, LogistcLevel>> LogistcLevels;

		public Dictionary<int, CooperaKind> CooperaKinds;
		/// <summary>
		/// Coopera items use the same double index as build items. CooperaItem1s is keyed by id,
		/// and CooperaItem2s by kind then id, sharing the record objects.
		/// </summary>
		public Dictionary<int, CooperaItem> CooperaItem1s;
		public Dictionary<int, Dictionary<int, CooperaItem>> CooperaItem2s;
		public List<CooperaCalc1> CooperaCalc1s;
		public List<CooperaCalc2> CooperaCalc2s;
		public List<CooperaCalc3> CooperaCalc3s;

		public Dictionary<int, ActivityItem> ActivityItems;
		/// <summary>
		/// ActivityCosts puts level on the outside and id inside. ActivityEffcs puts id on the
		/// outside and hold inside, so the two tables are walked in opposite orders.
		/// </summary>
		public Dictionary<int, Dictionary<int, ActivityCost>> ActivityCosts;
		public Dictionary<int, Dictionary<int, ActivityEffc>> ActivityEffcs;
		public List<ActivityCalc1> ActivityCalc1s;
		public List<ActivityCalc2> ActivityCalc2s;

		public Dictionary<int, ContestItem> ContestItems;
		public Dictionary<int, Dictionary<int, ContestCost>> ContestCosts;
		/// <summary>
		/// Contest costs are keyed by level then id. Contest backs are keyed by contest id, then
		/// the row's back value.
		/// </summary>
		public Dictionary<int, Dictionary<int, ContestBack>> ContestBacks;

		public Dictionary<int, CollegeKind> CollegeKinds;
		public Dictionary<int, CollegeItem> CollegeItems;
		/// <summary>
		/// CollegeLevels is keyed by level alone. CollegeConds groups conditions by level, then id.
		/// </summary>
		public Dictionary<int, CollegeLevel> CollegeLevels;
		public Dictionary<int, Dictionary<int, CollegeCond>> CollegeConds;

		public Dictionary<int, StudentKind> StudentKinds;
		public Dictionary<int, StudentLevel> StudentLevels;
		/// <summary>
		/// Grades grouped by student kind, then grade. The feel, grow and calc lists keep raw rows
		/// in file order.
		/// </summary>
		public Dictionary<int, Dictionary<int, StudentGrade>> StudentGrades;
		public List<StudentFeel> StudentFeels;
		public List<StudentGrow> StudentGrows;
		public List<StudentCalc1> StudentCalc1s;
		public List<StudentCalc2> StudentCalc2s;

		public Dictionary<int, TeacherLevel> TeacherLevels;
		/// <summary>
		/// TeacherSkill1s finds a skill by id. TeacherSkill2s lists the same skills per college, in
		/// file order.
		/// </summary>
		public Dictionary<int, TeacherSkill> TeacherSkill1s;
		public Dictionary<int, List<TeacherSkill>> TeacherSkill2s;
		public List<TeacherName> TeacherNames;
		/// <summary>
		/// Wage rows are keyed by tch_lv, then colg_lv. For example, TeacherWages[3][1] is the row
		/// with tch_lv 3 and colg_lv 1.
		/// </summary>
		public Dictionary<int, Dictionary<int, TeacherWage>> TeacherWages;
		public List<TeacherGrow> TeacherGrows;

		public Dictionary<int, ArticleLevel> ArticleLevels;
		public Dictionary<int, PatentLevel> PatentLevels;
		public Dictionary<int, AwardsLevel> AwardsLevels;
		/// <summary>
		/// Awards items are indexed by id in AwardsItem1s, and by college then id in AwardsItem2s.
		/// Both views share the record objects.
		/// </summary>
		public Dictionary<int, AwardsItem> AwardsItem1s;
		public Dictionary<int, Dictionary<int, AwardsItem>> AwardsItem2s;

		public Dictionary<int, ElectivItem> ElectivItem1s;
		public List<ElectivCalc1> ElectivCalc1s;
		public List<ElectivCalc2> ElectivCalc2s;
		/// <summary>
		/// Elective items grouped by college, then id. They are filled together with ElectivItem1s
		/// from electiv_item.
		/// </summary>
		public Dictionary<int, Dictionary<int, ElectivItem>> ElectivItem2s;

		public Dictionary<int, SubjectItem> SubjectItem1s;
		public Dictionary<int, Dictionary<int, SubjectItem>> SubjectItem2s;

		public Dictionary<int, CbuildItem> CbuildItem1s;
		public Dictionary<int, Dictionary<int, CbuildItem>> CbuildItem2s;
		public Dictionary<int, Dictionary<int, CbuildLevel>> CbuildLevels;

		public Dictionary<int, ProjectLevel> ProjectLevels;

		/// <summary>
		/// ProjectKind1s is keyed by kind alone, but ProjectKind2s by college then kind. If two
		/// colleges define kind 4, both rows stay in ProjectKind2s, while ProjectKind1s[4] keeps
		/// only the one loaded later.
		/// </summary>
		public Dictionary<int, ProjectKind> ProjectKind1s;
		public Dictionary<int, Dictionary<int, ProjectKind>> ProjectKind2s;

		public Dictionary<int, ProjectItem> ProjectItem1s;
		public Dictionary<int, Dictionary<int, ProjectItem>> ProjectItem2s;
		/// <summary>
		/// Keyed by colg_lv, then proj_lv, one row per pair.
		/// </summary>
		public Dictionary<int, Dictionary<int, ProjectApply>> ProjectApplys;
		/// <summary>
		/// Prize rows grouped by college, then awards_id, with all matching rows kept as a list in
		/// file order.
		/// </summary>
		public Dictionary<int, Dictionary<int, List<ProjectPrize>>> ProjectPrizes;

		public Dictionary<int, RecruitKind> RecruitKinds;
		/// <summary>
		/// Recruit calc rows grouped by recruit kind, then college_lv, and kept as lists in file
		/// order.
		/// </summary>
		public Dictionary<int, Dictionary<int, List<RecruitCalc>>> RecruitCalcs;

		/// <summary>
		/// The three enroll calc tables each group their rows by level into file-ordered lists.
		/// EnrollSchfees is a flat list.
		/// </summary>
		public Dictionary<int, List<EnrollBdCalc>> EnrollBdCalcs;
		public Dictionary<int, List<EnrollMdCalc>> EnrollMdCalcs;
		public Dictionary<int, List<EnrollDdCalc>> EnrollDdCalcs;
		public List<EnrollSchfee> EnrollSchfees;
		public Dictionary<int, Dictionary<int, EnrollBdPub>> EnrollBdPubs;

		/// <summary>
		/// Three-level lookup: clevel, then skind, then slevel, one row per triple. For example,
		/// DepartCalc1s[2][1][3] is the row with clevel 2, skind 1 and slevel 3.
		/// </summary>
		public Dictionary<int, Dictionary<int, Dictionary<int, DepartCalc1>>> DepartCalc1s;
		public Dictionary<int, List<DepartCalc2>> DepartCalc2s;
		public List<DepartCalc3> DepartCalc3s;
		/// <summary>
		/// Keyed by slevel first, then skind, which is the reverse of the skind-then-slevel order
		/// inside DepartCalc1s.
		/// </summary>
		public Dictionary<int, Dictionary<int, DepartReport>> DepartReports;
		public List<DepartReward> DepartRewards;

		public Dictionary<int, WarningKind> WarningKinds;
		/// <summary>
		/// Fine rows keyed by warning kind, then level. WarningKinds holds the kind records.
		/// </summary>
		public Dictionary<int, Dictionary<int, WarningFine>> WarningFines;

		public Dictionary<int, BusinessKind> BusinessKinds;
		public Dictionary<int, BusinessName> BusinessNames;
		/// <summary>
		/// BusinessKinds is keyed by kind, BusinessNames by id, and BusinessFields by the record's
		/// field value.
		/// </summary>
		public Dictionary<int, BusinessField> BusinessFields;

		/// <summary>
		/// Bonus rows keyed by clevel, then level.
		/// </summary>
		public Dictionary<int, Dictionary<int, StbonusLevel>> StbonusLevels;

		/// <summary>
		/// Creates the shared instance the first time it is read, and returns the same one
		/// afterwards. Its containers start empty until a load finishes.
		/// </summary>
		public static ConfManager Instance {
			get {
				if (_instance == null) {
					_instance = new ConfManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Private, so Instance is the only way in. It allocates the containers before any load, so
		/// readers never meet a null container, only empty ones.
		/// </summary>
		private ConfManager() {
			ShowInfos = new Dictionary<string, string>();
			ConstInts = new Dictionary<string, int>();

			LangInfos = new Dictionary<string, LangInfo>();
			FormInfos = new Dictionary<string, FormInfo>();
			FuncDescs = new Dictionary<string, FuncDesc>();

			GameItems = new Dictionary<int, GameItem>();
			GameColors = new Dictionary<int, GameColor>();
			GameBlacks = new Dictionary<int, GameBlack>();
			GameCalcs = new Dictionary<int, GameCalc>();
			GameNumbers = new Dictionary<int, GameNumber>();

			TriggFixeds = new Dictionary<string, TriggFixed>();
			TriggRand1s = new Dictionary<string, TriggRand1>();

			ThingItems = new Dictionary<int, ThingItem>();
			ThingConds = new Dictionary<int, List<ThingCond>>();
			ThingBack1s = new Dictionary<int, ThingBack>();
			ThingBack2s = new Dictionary<int, Dictionary<int, List<ThingBack>>>();
			ThingEffcs = new Dictionary<int, List<ThingEffc>>();
			GossipInfos = new List<string>();
			PromptInfos = new List<PromptInfo>();
			PromptItems = new Dictionary<string, PromptItem>();

			BuildMaps = new Dictionary<int, BuildMap>();
			BuildKinds = new Dictionary<int, BuildKind>();
			BuildItem1s = new Dictionary<int, BuildItem>();
			BuildItem2s = new Dictionary<int, Dictionary<int, BuildItem>>();

			SheetItems = new Dictionary<int, SheetItem>();
			ScoreItem1s = new Dictionary<int, ScoreItem1>();
			ScoreItem2s = new Dictionary<int, ScoreItem2>();

			SchoolLevels = new Dictionary<int, SchoolLevel>();
			SchoolConds = new Dictionary<int, Dictionary<int, SchoolCond>>();
			SchoolLoans = new Dictionary<int, SchoolLoan>();
			SchoolCalc1s = new List<SchoolCalc1>();
			SchoolCalc2s = new List<SchoolCalc2>();
			SchoolCalc3s = new List<SchoolCalc3>();

			LibraryItems = new Dictionary<int, LibraryItem>();
			LibraryLevels = new Dictionary<int, Dictionary<int, LibraryLevel>>();
			LibraryCalc1s = new List<LibraryCalc1>();
			LibraryCalc2s = new List<LibraryCalc2>();

			StadiumItems = new Dictionary<int, StadiumItem>();
			StadiumLevels = new Dictionary<int, Dictionary<int, StadiumLevel>>();
			StadiumCalcs = new List<StadiumCalc>();

			DormtryItems = new Dictionary<int, DormtryItem>();
			DormtryLevels = new Dictionary<int, Dictionary<int, DormtryLevel>>();
			DormtryInfos = new Dictionary<int, DormtryInfo>();
			DormtryCalc1s = new List<DormtryCalc1>();
			DormtryCalc2s = new List<DormtryCalc2>();

			CanteenItems = new Dictionary<int, CanteenItem>();
			CanteenLevels = new Dictionary<int, Dictionary<int, CanteenLevel>>();
			CanteenShops = new Dictionary<int, CanteenShop>();
			CanteenRates = new Dictionary<int, CanteenRate>();
			CanteenCalcs = new List<CanteenCalc>();

			AssociaItems = new Dictionary<int, AssociaItem>();
			AssociaLevels = new Dictionary<int, Dictionary<int, AssociaLevel>>();

			ServiceItems = new Dictionary<int, ServiceItem>();
			ServiceLevels = new Dictionary<int, Dictionary<int, ServiceLevel>>();
			ServiceCalc1s = new List<ServiceCalc1>();

			PolicyKinds = new Dictionary<int, PolicyKind>();
			PolicyItems = new Dictionary<int, Dictionary<int, PolicyItem>>();

			LogistcItems = new Dictionary<int, LogistcItem>();
			LogistcLevels = new Dictionary<int, Dictionary<int, LogistcLevel>>();

			CooperaKinds = new Dictionary<int, CooperaKind>();
			CooperaItem1s = new Dictionary<int, CooperaItem>();
			CooperaItem2s = new Dictionary<int, Dictionary<int, CooperaItem>>();
			CooperaCalc1s = new List<CooperaCalc1>();
			CooperaCalc2s = new List<CooperaCalc2>();
			CooperaCalc3s = new List<CooperaCalc3>();

			ActivityItems = new Dictionary<int, ActivityItem>();
			ActivityCosts = new Dictionary<int, Dictionary<int, ActivityCost>>();
			ActivityEffcs = new Dictionary<int, Dictionary<int, ActivityEffc>>();
			ActivityCalc1s = new List<ActivityCalc1>();
			ActivityCalc2s = new List<ActivityCalc2>();

			ContestItems = new Dictionary<int, ContestItem>();
			ContestCosts = new Dictionary<int, Dictionary<int, ContestCost>>();
			ContestBacks = new Dictionary<int, Dictionary<int, ContestBack>>();

			CollegeKinds = new Dictionary<int, CollegeKind>();
			CollegeItems = new Dictionary<int, CollegeItem>();
			CollegeLevels = new Dictionary<int, CollegeLevel>();
			CollegeConds = new Dictionary<int, Dictionary<int, CollegeCond>>();

			StudentKinds = new Dictionary<int, StudentKind>();
			StudentLevels = new Dictionary<int, StudentLevel>();
			StudentGrades = new Dictionary<int, Dictionary<int, StudentGrade>>();
			StudentFeels = new List<StudentFeel>();
			StudentGrows = new List<StudentGrow>();
			StudentCalc1s = new List<StudentCalc1>();
			StudentCalc2s = new List<StudentCalc2>();

			TeacherLevels = new Dictionary<int, TeacherLevel>();
			TeacherSkill1s = new Dictionary<int, TeacherSkill>();
			TeacherSkill2s = new Dictionary<int, List<TeacherSkill>>();
			TeacherNames = new List<TeacherName>();
			TeacherWages = new Dictionary<int, Dictionary<int, TeacherWage>>();
			TeacherGrows = new List<TeacherGrow>();

			ArticleLevels = new Dictionary<int, ArticleLevel>();
			PatentLevels = new Dictionary<int, PatentLevel>();
			AwardsLevels = new Dictionary<int, AwardsLevel>();
			AwardsItem1s = new Dictionary<int, AwardsItem>();
			AwardsItem2s = new Dictionary<int, Dictionary<int, AwardsItem>>();

			ElectivItem1s = new Dictionary<int, ElectivItem>();
			ElectivItem2s = new Dictionary<int, Dictionary<int, ElectivItem>>();
			ElectivCalc1s = new List<ElectivCalc1>();
			ElectivCalc2s = new List<ElectivCalc2>();

			SubjectItem1s = new Dictionary<int, SubjectItem>();
			SubjectItem2s = new Dictionary<int, Dictionary<int, SubjectItem>>();

			CbuildItem1s = new Dictionary<int, CbuildItem>();
			CbuildItem2s = new Dictionary<int, Dictionary<int, CbuildItem>>();
			CbuildLevels = new Dictionary<int, Dictionary<int, CbuildLevel>>();

			ProjectLevels = new Dictionary<int, ProjectLevel>();
			ProjectKind1s = new Dictionary<int, ProjectKind>();
			ProjectKind2s = new Dictionary<int, Dictionary<int, ProjectKind>>();

			ProjectItem1s = new Dictionary<int, ProjectItem>();
			ProjectItem2s = new Dictionary<int, Dictionary<int, ProjectItem>>();
			ProjectApplys = new Dictionary<int, Dictionary<int, ProjectApply>>();
			ProjectPrizes = new Dictionary<int, Dictionary<int, List<ProjectPrize>>>();

			RecruitKinds = new Dictionary<int, RecruitKind>();
			RecruitCalcs = new Dictionary<int, Dictionary<int, List<RecruitCalc>>>();

			EnrollBdCalcs = new Dictionary<int, List<EnrollBdCalc>>();
			EnrollMdCalcs = new Dictionary<int, List<EnrollMdCalc>>();
			EnrollDdCalcs = new Dictionary<int, List<EnrollDdCalc>>();
			EnrollSchfees = new List<EnrollSchfee>();
			EnrollBdPubs = new Dictionary<int, Dictionary<int, EnrollBdPub>>();

			DepartCalc1s = new Dictionary<int, Dictionary<int, Dictionary<int, DepartCalc1>>>();
			DepartCalc2s = new Dictionary<int, List<DepartCalc2>>();
			DepartCalc3s = new List<DepartCalc3>();
			DepartReports = new Dictionary<int, Dictionary<int, DepartReport>>();
			DepartRewards = new List<DepartReward>();

			WarningKinds = new Dictionary<int, WarningKind>();
			WarningFines = new Dictionary<int, Dictionary<int, WarningFine>>();

			BusinessKinds = new Dictionary<int, BusinessKind>();
			BusinessNames = new Dictionary<int, BusinessName>();
			BusinessFields = new Dictionary<int, BusinessField>();

			StbonusLevels = new Dictionary<int, Dictionary<int, StbonusLevel>>();
		}

		/// <summary>
		/// Starts the load and returns at once. The containers fill over the following frames, and
		/// end runs when the load completes. The coroutine belongs to mb, so if that object is
		/// destroyed or deactivated first, loading stops and end is never called. Two overlapping
		/// calls would clear and fill the same shared containers, so start one load at a time.
		/// </summary>
		public void AsyncLoad(MonoBehaviour mb, UnityAction end) {
			mb.StartCoroutine(LoadConfs(end));
		}

		/// <summary>
		/// The ContainsKey check means a missing key gives an empty string instead of throwing
		/// KeyNotFoundException. A null key still throws, because Dictionary rejects null keys.
		/// </summary>
		public string GetShowDesc(string key) {
			if (!ShowInfos.ContainsKey(key)) {
				return string.Empty;
			}
			return ShowInfos[key];
		}

		/// <summary>
		/// Returns 0 for an unknown key, so callers that need to tell "absent" from "zero" cannot
		/// do so here.
		/// </summary>
		public int GetConstInt(string key) {
			if (!ConstInts.ContainsKey(key)) {
				return 0;
			}
			return ConstInts[key];
		}

		/// <summary>
		/// Fills one table per frame. Each table is cleared and fully refilled within a single
		/// frame, then the coroutine yields once. An exception from any handler, a missing resource
		/// or a bad number ends the coroutine. The tables already done keep their new data, the
		/// later ones keep whatever they held before, and end is not called.
		/// </summary>
		private IEnumerator LoadConfs(UnityAction end) {
			// Clearing first makes a reload replace the table instead of merging with old rows.
			// Clear and refill happen in the same frame, so no other frame sees this table
			// half-filled.
			ShowInfos.Clear();
			LoadConf("Config/show_info", delegate (Hashtable table) {
				ShowInfos[table["key"].ToString()] = table["value"].ToString();
			});
			// Returning null resumes on the next frame, spreading the parsing cost over frames
			// rather than stalling one.
			yield return null;

			ConstInts.Clear();
			LoadConf("Config/const_int", delegate (Hashtable table) {
				// int.Parse needs a plain integer string. A value such as "12.5", or one beyond
				// the int range, throws, which stops the whole load at this table.
				ConstInts[table["key"].ToString()] = int.Parse(table["value"].ToString());
			});
			yield return null;
			LangInfos.Clear();
			LoadConf("Config/lang_info", delegate (Hashtable table) {
				// The record type reads its own fields from the row, and only its key decides
				// where it is stored. With duplicate keys, the later row silently overwrites the
				// earlier one.
				LangInfo info = new LangInfo(table);
				LangInfos[info.key] = info;
			});
			yield return null;
			FormInfos.Clear();
			LoadConf("Config/form_info", delegate (Hashtable table) {
				FormInfo info = new FormInfo(table);
				FormInfos[info.key] = info;
			});
			yield return null;
			FuncDescs.Clear();
			LoadConf("Config/func_desc", delegate (Hashtable table) {
				FuncDesc info = new FuncDesc(table);
				FuncDescs[info.key] = info;
			});
			yield return null;

			GameItems.Clear();
			// Indexer assignment rather than Add, so repeated ids never throw. The last row in the
			// file wins.
			LoadConf("Config/game_item", delegate (Hashtable table) {
				GameItem info = new GameItem(table);
				GameItems[info.id] = info;
			});
			yield return null;
			GameColors.Clear();
			LoadConf("Config/game_color", delegate (Hashtable table) {
				GameColor info = new GameColor(table);
				// Colour, black and calc rows are filed by stage, so each stage keeps one row per
				// table.
				GameColors[info.stage] = info;
			});
			yield return null;
			GameBlacks.Clear();
			LoadConf("Config/game_black", delegate (Hashtable table) {
				GameBlack info = new GameBlack(table);
				GameBlacks[info.stage] = info;
			});
			yield return null;
			GameCalcs.Clear();
			LoadConf("Config/game_calc", delegate (Hashtable table) {
				GameCalc info = new GameCalc(table);
				GameCalcs[info.stage] = info;
			});
			yield return null;
			// Keyed by the guesses taken (click), not by stage.
			GameNumbers.Clear();
			LoadConf("Config/game_number", delegate (Hashtable table) {
				GameNumber info = new GameNumber(table);
				GameNumbers[info.click] = info;
			});
			yield return null;

			TriggFixeds.Clear();
			LoadConf("Config/trigg_fixed", delegate (Hashtable table) {
				TriggFixed info = new TriggFixed(table);
				TriggFixeds[info.key] = info;
			});
			yield return null;
			TriggRand1s.Clear();
			LoadConf("Config/trigg_rand1", delegate (Hashtable table) {
				TriggRand1 info = new TriggRand1(table);
				TriggRand1s[info.key] = info;
			});
			yield return null;

			ThingItems.Clear();
			LoadConf("Config/thing_item", delegate (Hashtable table) {
				ThingItem info = new ThingItem(table);
				ThingItems[info.id] = info;
			});
			yield return null;
			ThingConds.Clear();
			// The list for an id is created on its first row. Rows for id 7 at file positions 2
			// and 9 both end up in ThingConds[7], in that order.
			LoadConf("Config/thing_cond", delegate (Hashtable table) {
				ThingCond info = new ThingCond(table);
				if (!ThingConds.ContainsKey(info.id)) {
					ThingConds[info.id] = new List<ThingCond>();
				}
				ThingConds[info.id].Add(info);
			});
			yield return null;
			ThingBack1s.Clear();
			ThingBack2s.Clear();
			// One pass builds both thing_back views. For example, rows {id 3, opt 1, bid 30} and
			// {id 3, opt 1, bid 31} give ThingBack2s[3][1] = [row 30, row 31], plus
			// ThingBack1s[30] and ThingBack1s[31].
			LoadConf("Config/thing_back", delegate (Hashtable table) {
				ThingBack info = new ThingBack(table);
				if (!ThingBack2s.ContainsKey(info.id)) {
					ThingBack2s[info.id] = new Dictionary<int, List<ThingBack>>();
				}
				if (!ThingBack2s[info.id].ContainsKey(info.opt)) {
					ThingBack2s[info.id][info.opt] = new List<ThingBack>();
				}
				// ThingBack1s is keyed by bid alone, so a bid repeated under another id or opt
				// replaces the earlier entry here. Both rows still stay in ThingBack2s.
				ThingBack1s[info.bid] = info;
				ThingBack2s[info.id][info.opt].Add(info);
			});
			yield return null;
			ThingEffcs.Clear();
			// Effects are grouped by bid, so the back row found in ThingBack1s[bid] and its
			// effects in ThingEffcs[bid] share one key.
			LoadConf("Config/thing_effc", delegate (Hashtable table) {
				ThingEffc info = new ThingEffc(table);
				if (!ThingEffcs.ContainsKey(info.bid)) {
					ThingEffcs[info.bid] = new List<ThingEffc>();
				}
				ThingEffcs[info.bid].Add(info);
			});
			yield return null;
			GossipInfos.Clear();
			LoadConf("Config/gossip_info", delegate (Hashtable table) {
				// The rest of the row is discarded. A row whose "desc" is missing makes the
				// Hashtable indexer return null, and ToString then throws.
				GossipInfos.Add(table["desc"].ToString());
			});
			yield return null;
			PromptInfos.Clear();
			LoadConf("Config/prompt_info", delegate (Hashtable table) {
				PromptInfo info = new PromptInfo(table);
				PromptInfos.Add(info);
			});
			yield return null;
			PromptItems.Clear();
			LoadConf("Config/prompt_item", delegate (Hashtable table) {
				PromptItem info = new PromptItem(table);
				PromptItems[info.key] = info;
			});
			yield return null;

			BuildMaps.Clear();
			LoadConf("Config/build_map", delegate (Hashtable table) {
				BuildMap info = new BuildMap(table);
				BuildMaps[info.map_id] = info;
			});
			yield return null;
			BuildKinds.Clear();
			LoadConf("Config/build_kind", delegate (Hashtable table) {
				BuildKind info = new BuildKind(table);
				BuildKinds[info.kind] = info;
			});
			yield return null;
			BuildItem1s.Clear();
			BuildItem2s.Clear();
			// The kind group is created on its first item, then the same record is stored in both
			// indexes.
			LoadConf("Config/build_item", delegate (Hashtable table) {
				BuildItem info = new BuildItem(table);
				if (!BuildItem2s.ContainsKey(info.kind)) {
					BuildItem2s[info.kind] = new Dictionary<int, BuildItem>();
				}
				BuildItem1s[info.id] = info;
				BuildItem2s[info.kind][info.id] = info;
			});
			yield return null;

			SheetItems.Clear();
			LoadConf("Config/sheet_item", delegate (Hashtable table) {
				SheetItem info = new SheetItem(table);
				SheetItems[info.id] = info;
			});
			yield return null;
			ScoreItem1s.Clear();
			LoadConf("Config/score_item1", delegate (Hashtable table) {
				ScoreItem1 info = new ScoreItem1(table);
				ScoreItem1s[info.id] = info;
			});
			yield return null;
			ScoreItem2s.Clear();
			LoadConf("Config/score_item2", delegate (Hashtable table) {
				ScoreItem2 info = new ScoreItem2(table);
				ScoreItem2s[info.id] = info;
			});
			yield return null;

			SchoolLevels.Clear();
			LoadConf("Config/school_level", delegate (Hashtable table) {
				SchoolLevel info = new SchoolLevel(table);
				SchoolLevels[info.level] = info;
			});
			yield return null;
			SchoolConds.Clear();
			// Groups conditions per level. A row repeating a level and id pair replaces the
			// earlier one.
			LoadConf("Config/school_cond", delegate (Hashtable table) {
				SchoolCond info = new SchoolCond(table);
				if (!SchoolConds.ContainsKey(info.level)) {
					SchoolConds[info.level] = new Dictionary<int, SchoolCond>();
				}
				SchoolConds[info.level][info.id] = info;
			});
			yield return null;
			SchoolLoans.Clear();
			LoadConf("Config/school_loan", delegate (Hashtable table) {
				SchoolLoan info = new SchoolLoan(table);
				// Loan terms are keyed by year, one row per year.
				SchoolLoans[info.year] = info;
			});
			yield return null;
			SchoolCalc1s.Clear();
			// Calc tables keep every row in file order with no key, so code reading them depends
			// on the order rows appear in the file.
			LoadConf("Config/school_calc1", delegate (Hashtable table) {
				SchoolCalc1 info = new SchoolCalc1(table);
				SchoolCalc1s.Add(info);
			});
			yield return null;
			SchoolCalc2s.Clear();
			LoadConf("Config/school_calc2", delegate (Hashtable table) {
				SchoolCalc2 info = new SchoolCalc2(table);
				SchoolCalc2s.Add(info);
			});
			yield return null;
			SchoolCalc3s.Clear();
			LoadConf("Config/school_calc3", delegate (Hashtable table) {
				SchoolCalc3 info = new SchoolCalc3(table);
				SchoolCalc3s.Add(info);
			});
			yield return null;

			LibraryItems.Clear();
			LoadConf("Config/library_item", delegate (Hashtable table) {
				LibraryItem info = new LibraryItem(table);
				LibraryItems[info.id] = info;
			});
			yield return null;
			LibraryLevels.Clear();
			// Each item id gets its own level map on its first row. Row {id 5, level 2} is then
			// stored at LibraryLevels[5][2].
			LoadConf("Config/library_level", delegate (Hashtable table) {
				LibraryLevel info = new LibraryLevel(table);
				if (!LibraryLevels.ContainsKey(info.id)) {
					LibraryLevels[info.id] = new Dictionary<int, LibraryLevel>();
				}
				LibraryLevels[info.id][info.level] = info;
			});
			yield return null;
			LibraryCalc1s.Clear();
			LoadConf("Config/library_calc1", delegate (Hashtable table) {
				LibraryCalc1 info = new LibraryCalc1(table);
				LibraryCalc1s.Add(info);
			});
			yield return null;
			LibraryCalc2s.Clear();
			LoadConf("Config/library_calc2", delegate (Hashtable table) {
				LibraryCalc2 info = new LibraryCalc2(table);
				LibraryCalc2s.Add(info);
			});
			yield return null;

			StadiumItems.Clear();
			LoadConf("Config/stadium_item", delegate (Hashtable table) {
				StadiumItem info = new StadiumItem(table);
				StadiumItems[info.id] = info;
			});
			yield return null;
			StadiumLevels.Clear();
			LoadConf("Config/stadium_level", delegate (Hashtable table) {
				StadiumLevel info = new StadiumLevel(table);
				if (!StadiumLevels.ContainsKey(info.id)) {
					StadiumLevels[info.id] = new Dictionary<int, StadiumLevel>();
				}
				StadiumLevels[info.id][info.level] = info;
			});
			yield return null;
			StadiumCalcs.Clear();
			LoadConf("Config/stadium_calc", delegate (Hashtable table) {
				StadiumCalc info = new StadiumCalc(table);
				StadiumCalcs.Add(info);
			});
			yield return null;

			DormtryItems.Clear();
			LoadConf("Config/dormtry_item", delegate (Hashtable table) {
				DormtryItem info = new DormtryItem(table);
				DormtryItems[info.id] = info;
			});
			yield return null;
			DormtryLevels.Clear();
			LoadConf("Config/dormtry_level", delegate (Hashtable table) {
				DormtryLevel info = new DormtryLevel(table);
				if (!DormtryLevels.ContainsKey(info.id)) {
					DormtryLevels[info.id] = new Dictionary<int, DormtryLevel>();
				}
				DormtryLevels[info.id][info.level] = info;
			});
			yield return null;
			DormtryInfos.Clear();
			LoadConf("Config/dormtry_info", delegate (Hashtable table) {
				DormtryInfo info = new DormtryInfo(table);
				DormtryInfos[info.id] = info;
			});
			yield return null;
			DormtryCalc1s.Clear();
			LoadConf("Config/dormtry_calc1", delegate (Hashtable table) {
				DormtryCalc1 info = new DormtryCalc1(table);
				DormtryCalc1s.Add(info);
			});
			yield return null;
			DormtryCalc2s.Clear();
			LoadConf("Config/dormtry_calc2", delegate (Hashtable table) {
				DormtryCalc2 info = new DormtryCalc2(table);
				DormtryCalc2s.Add(info);
			});
			yield return null;

			CanteenItems.Clear();
			LoadConf("Config/canteen_item", delegate (Hashtable table) {
				CanteenItem info = new CanteenItem(table);
				CanteenItems[info.id] = info;
			});
			yield return null;
			CanteenLevels.Clear();
			LoadConf("Config/canteen_level", delegate (Hashtable table) {
				CanteenLevel info = new CanteenLevel(table);
				if (!CanteenLevels.ContainsKey(info.id)) {
					CanteenLevels[info.id] = new Dictionary<int, CanteenLevel>();
				}
				CanteenLevels[info.id][info.level] = info;
			});
			yield return null;
			CanteenShops.Clear();
			LoadConf("Config/canteen_shop", delegate (Hashtable table) {
				CanteenShop info = new CanteenShop(table);
				CanteenShops[info.id] = info;
			});
			yield return null;
			CanteenRates.Clear();
			LoadConf("Config/canteen_rate", delegate (Hashtable table) {
				CanteenRate info = new CanteenRate(table);
				CanteenRates[info.id] = info;
			});
			yield return null;
			CanteenCalcs.Clear();
			LoadConf("Config/canteen_calc", delegate (Hashtable table) {
				CanteenCalc info = new CanteenCalc(table);
				CanteenCalcs.Add(info);
			});
			yield return null;

			AssociaItems.Clear();
			LoadConf("Config/associa_item", delegate (Hashtable table) {
				AssociaItem info = new AssociaItem(table);
				AssociaItems[info.id] = info;
			});
			yield return null;
			AssociaLevels.Clear();
			LoadConf("Config/associa_level", delegate (Hashtable table) {
				AssociaLevel info = new AssociaLevel(table);
				if (!AssociaLevels.ContainsKey(info.id)) {
					AssociaLevels[info.id] = new Dictionary<int, AssociaLevel>();
				}
				AssociaLevels[info.id][info.level] = info;
			});
			yield return null;

			ServiceItems.Clear();
			LoadConf("Config/service_item", delegate (Hashtable table) {
				ServiceItem info = new ServiceItem(table);
				ServiceItems[info.id] = info;
			});
			yield return null;
			ServiceLevels.Clear();
			LoadConf("Config/service_level", delegate (Hashtable table) {
				ServiceLevel info = new ServiceLevel(table);
				if (!ServiceLevels.ContainsKey(info.id)) {
					ServiceLevels[info.id] = new Dictionary<int, ServiceLevel>();
				}
				ServiceLevels[info.id][info.level] = info;
			});
			yield return null;
			ServiceCalc1s.Clear();
			LoadConf("Config/service_calc1", delegate (Hashtable table) {
				ServiceCalc1 info = new ServiceCalc1(table);
				ServiceCalc1s.Add(info);
			});
			yield return null;

			PolicyKinds.Clear();
			LoadConf("Config/policy_kind", delegate (Hashtable table) {
				PolicyKind info = new PolicyKind(table);
				PolicyKinds[info.kind] = info;
			});
			yield return null;
			PolicyItems.Clear();
			// Grouped by kind first. Two kinds may reuse the same item id without clashing, since
			// each kind has its own inner map.
			LoadConf("Config/policy_item", delegate (Hashtable table) {
				PolicyItem info = new PolicyItem(table);
				if (!PolicyItems.ContainsKey(info.kind)) {
					PolicyItems[info.kind] = new Dictionary<int, PolicyItem>();
				}
				PolicyItems[info.kind][info.id] = info;
			});
			yield return null;

			LogistcItems.Clear();
			LoadConf("Config/logistc_item", delegate (Hashtable table) {
				LogistcItem info = new LogistcItem(table);
				LogistcItems[info.id] = info;
			});
			yield return null;
			LogistcLevels.Clear();
			LoadConf("Config/logistc_level", delegate (Hashtable table) {
				LogistcLevel info = new LogistcLevel(table);
				if (!LogistcLevels.ContainsKey(info.id)) {
					LogistcLevels[info.id] = new Dictionary<int, LogistcLevel>();
				}
				LogistcLevels[info.id][info.level] = info;
			});
			yield return null;

			CooperaKinds.Clear();
			LoadConf("Config/coopera_kind", delegate (Hashtable table) {
				CooperaKind info = new CooperaKind(table);
				CooperaKinds[info.kind] = info;
			});
			yield return null;
			CooperaItem1s.Clear();
			CooperaItem2s.Clear();
			// Coopera items are filed by id and by kind then id. An id reused under two kinds
			// keeps only the later row in CooperaItem1s, but both rows in CooperaItem2s.
			LoadConf("Config/coopera_item", delegate (Hashtable table) {
				CooperaItem info = new CooperaItem(table);
				if (!CooperaItem2s.ContainsKey(info.kind)) {
					CooperaItem2s[info.kind] = new Dictionary<int, CooperaItem>();
				}
				CooperaItem1s[info.id] = info;
				CooperaItem2s[info.kind][info.id] = info;
			});
			yield return null;
			CooperaCalc1s.Clear();
			LoadConf("Config/coopera_calc1", delegate (Hashtable table) {
				CooperaCalc1 info = new CooperaCalc1(table);
				CooperaCalc1s.Add(info);
			});
			yield return null;
			CooperaCalc2s.Clear();
			LoadConf("Config/coopera_calc2", delegate (Hashtable table) {
				CooperaCalc2 info = new CooperaCalc2(table);
				CooperaCalc2s.Add(info);
			});
			yield return null;
			CooperaCalc3s.Clear();
			LoadConf("Config/coopera_calc3", delegate (Hashtable table) {
				CooperaCalc3 info = new CooperaCalc3(table);
				CooperaCalc3s.Add(info);
			});
			yield return null;

			ActivityItems.Clear();
			LoadConf("Config/activity_item", delegate (Hashtable table) {
				ActivityItem info = new ActivityItem(table);
				ActivityItems[info.id] = info;
			});
			yield return null;
			ActivityCosts.Clear();
			// The outer key is level, not id. ActivityCosts[2] gathers every activity's level-2
			// cost row.
			LoadConf("Config/activity_cost", delegate (Hashtable table) {
				ActivityCost info = new ActivityCost(table);
				if (!ActivityCosts.ContainsKey(info.level)) {
					ActivityCosts[info.level] = new Dictionary<int, ActivityCost>();
				}
				ActivityCosts[info.level][info.id] = info;
			});
			yield return null;
			ActivityEffcs.Clear();
			// Effects keyed by activity id, then the row's hold value, one row per pair.
			LoadConf("Config/activity_effc", delegate (Hashtable table) {
				ActivityEffc info = new ActivityEffc(table);
				if (!ActivityEffcs.ContainsKey(info.id)) {
					ActivityEffcs[info.id] = new Dictionary<int, ActivityEffc>();
				}
				ActivityEffcs[info.id][info.hold] = info;
			});
			yield return null;
			ActivityCalc1s.Clear();
			LoadConf("Config/activity_calc1", delegate (Hashtable table) {
				ActivityCalc1 info = new ActivityCalc1(table);
				ActivityCalc1s.Add(info);
			});
			yield return null;
			ActivityCalc2s.Clear();
			LoadConf("Config/activity_calc2", delegate (Hashtable table) {
				ActivityCalc2 info = new ActivityCalc2(table);
				ActivityCalc2s.Add(info);
			});
			yield return null;

			ContestItems.Clear();
			LoadConf("Config/contest_item", delegate (Hashtable table) {
				ContestItem info = new ContestItem(table);
				ContestItems[info.id] = info;
			});
			yield return null;
			ContestCosts.Clear();
			LoadConf("Config/contest_cost", delegate (Hashtable table) {
				ContestCost info = new ContestCost(table);
				if (!ContestCosts.ContainsKey(info.level)) {
					ContestCosts[info.level] = new Dictionary<int, ContestCost>();
				}
				ContestCosts[info.level][info.id] = info;
			});
			yield return null;
			ContestBacks.Clear();
			// Inner key is the back value. Rows {id 4, back 1} and {id 4, back 2} both sit under
			// ContestBacks[4].
			LoadConf("Config/contest_back", delegate (Hashtable table) {
				ContestBack info = new ContestBack(table);
				if (!ContestBacks.ContainsKey(info.id)) {
					ContestBacks[info.id] = new Dictionary<int, ContestBack>();
				}
				ContestBacks[info.id][info.back] = info;
			});
			yield return null;

			CollegeKinds.Clear();
			LoadConf("Config/college_kind", delegate (Hashtable table) {
				CollegeKind info = new CollegeKind(table);
				CollegeKinds[info.kind] = info;
			});
			yield return null;
			CollegeItems.Clear();
			LoadConf("Config/college_item", delegate (Hashtable table) {
				CollegeItem info = new CollegeItem(table);
				CollegeItems[info.id] = info;
			});
			yield return null;
			CollegeLevels.Clear();
			LoadConf("Config/college_level", delegate (Hashtable table) {
				CollegeLevel info = new CollegeLevel(table);
				CollegeLevels[info.level] = info;
			});
			yield return null;
			CollegeConds.Clear();
			LoadConf("Config/college_cond", delegate (Hashtable table) {
				CollegeCond info = new CollegeCond(table);
				if (!CollegeConds.ContainsKey(info.level)) {
					CollegeConds[info.level] = new Dictionary<int, CollegeCond>();
				}
				CollegeConds[info.level][info.id] = info;
			});
			yield return null;

			StudentKinds.Clear();
			LoadConf("Config/student_kind", delegate (Hashtable table) {
				StudentKind info = new StudentKind(table);
				StudentKinds[info.kind] = info;
			});
			yield return null;
			StudentLevels.Clear();
			LoadConf("Config/student_level", delegate (Hashtable table) {
				StudentLevel info = new StudentLevel(table);
				StudentLevels[info.level] = info;
			});
			yield return null;
			StudentGrades.Clear();
			// Grouped by student kind, then grade, so StudentGrades[kind][grade] gives one row.
			LoadConf("Config/student_grade", delegate (Hashtable table) {
				StudentGrade info = new StudentGrade(table);
				if (!StudentGrades.ContainsKey(info.kind)) {
					StudentGrades[info.kind] = new Dictionary<int, StudentGrade>();
				}
				StudentGrades[info.kind][info.grade] = info;
			});
			yield return null;
			StudentFeels.Clear();
			LoadConf("Config/student_feel", delegate (Hashtable table) {
				StudentFeel info = new StudentFeel(table);
				StudentFeels.Add(info);
			});
			yield return null;
			StudentGrows.Clear();
			LoadConf("Config/student_grow", delegate (Hashtable table) {
				StudentGrow info = new StudentGrow(table);
				StudentGrows.Add(info);
			});
			yield return null;
			StudentCalc1s.Clear();
			LoadConf("Config/student_calc1", delegate (Hashtable table) {
				StudentCalc1 info = new StudentCalc1(table);
				StudentCalc1s.Add(info);
			});
			yield return null;
			StudentCalc2s.Clear();
			LoadConf("Config/student_calc2", delegate (Hashtable table) {
				StudentCalc2 info = new StudentCalc2(table);
				StudentCalc2s.Add(info);
			});
			yield return null;

			TeacherLevels.Clear();
			LoadConf("Config/teacher_level", delegate (Hashtable table) {
				TeacherLevel info = new TeacherLevel(table);
				TeacherLevels[info.level] = info;
			});
			yield return null;
			TeacherSkill1s.Clear();
			TeacherSkill2s.Clear();
			// Skills are indexed by id and also listed per college. The list keeps file order and
			// duplicates, while the id map keeps the last row.
			LoadConf("Config/teacher_skill", delegate (Hashtable table) {
				TeacherSkill info = new TeacherSkill(table);
				if (!TeacherSkill2s.ContainsKey(info.college)) {
					TeacherSkill2s[info.college] = new List<TeacherSkill>();
				}
				TeacherSkill1s[info.id] = info;
				TeacherSkill2s[info.college].Add(info);
			});
			yield return null;
			TeacherNames.Clear();
			LoadConf("Config/teacher_name", delegate (Hashtable table) {
				TeacherName info = new TeacherName(table);
				TeacherNames.Add(info);
			});
			yield return null;
			TeacherWages.Clear();
			// Two-key wage lookup. A row repeating a tch_lv and colg_lv pair replaces the earlier
			// wage.
			LoadConf("Config/teacher_wage", delegate (Hashtable table) {
				TeacherWage info = new TeacherWage(table);
				if (!TeacherWages.ContainsKey(info.tch_lv)) {
					TeacherWages[info.tch_lv] = new Dictionary<int, TeacherWage>();
				}
				TeacherWages[info.tch_lv][info.colg_lv] = info;
			});
			yield return null;
			TeacherGrows.Clear();
			LoadConf("Config/teacher_grow", delegate (Hashtable table) {
				TeacherGrow info = new TeacherGrow(table);
				TeacherGrows.Add(info);
			});
			yield return null;

			ArticleLevels.Clear();
			LoadConf("Config/article_level", delegate (Hashtable table) {
				ArticleLevel info = new ArticleLevel(table);
				ArticleLevels[info.level] = info;
			});
			yield return null;
			PatentLevels.Clear();
			LoadConf("Config/patent_level", delegate (Hashtable table) {
				PatentLevel info = new PatentLevel(table);
				PatentLevels[info.level] = info;
			});
			yield return null;
			AwardsLevels.Clear();
			LoadConf("Config/awards_level", delegate (Hashtable table) {
				AwardsLevel info = new AwardsLevel(table);
				AwardsLevels[info.level] = info;
			});
			yield return null;
			AwardsItem1s.Clear();
			AwardsItem2s.Clear();
			// Same double index as elective and subject items: id alone, and college then id.
			LoadConf("Config/awards_item", delegate (Hashtable table) {
				AwardsItem info = new AwardsItem(table);
				if (!AwardsItem2s.ContainsKey(info.college)) {
					AwardsItem2s[info.college] = new Dictionary<int, AwardsItem>();
				}
				AwardsItem1s[info.id] = info;
				AwardsItem2s[info.college][info.id] = info;
			});
			yield return null;

			ElectivItem1s.Clear();
			ElectivItem2s.Clear();
			LoadConf("Config/electiv_item", delegate (Hashtable table) {
				ElectivItem info = new ElectivItem(table);
				if (!ElectivItem2s.ContainsKey(info.college)) {
					ElectivItem2s[info.college] = new Dictionary<int, ElectivItem>();
				}
				ElectivItem1s[info.id] = info;
				ElectivItem2s[info.college][info.id] = info;
			});
			yield return null;
			ElectivCalc1s.Clear();
			LoadConf("Config/electiv_calc1", delegate (Hashtable table) {
				ElectivCalc1 info = new ElectivCalc1(table);
				ElectivCalc1s.Add(info);
			});
			yield return null;
			ElectivCalc2s.Clear();
			LoadConf("Config/electiv_calc2", delegate (Hashtable table) {
				ElectivCalc2 info = new ElectivCalc2(table);
				ElectivCalc2s.Add(info);
			});
			yield return null;

			SubjectItem1s.Clear();
			SubjectItem2s.Clear();
			LoadConf("Config/subject_item", delegate (Hashtable table) {
				SubjectItem info = new SubjectItem(table);
				if (!SubjectItem2s.ContainsKey(info.college)) {
					SubjectItem2s[info.college] = new Dictionary<int, SubjectItem>();
				}
				SubjectItem1s[info.id] = info;
				SubjectItem2s[info.college][info.id] = info;
			});
			yield return null;

			CbuildItem1s.Clear();
			CbuildItem2s.Clear();
			LoadConf("Config/cbuild_item", delegate (Hashtable table) {
				CbuildItem info = new CbuildItem(table);
				if (!CbuildItem2s.ContainsKey(info.college)) {
					CbuildItem2s[info.college] = new Dictionary<int, CbuildItem>();
				}
				CbuildItem1s[info.id] = info;
				CbuildItem2s[info.college][info.id] = info;
			});
			yield return null;
			CbuildLevels.Clear();
			LoadConf("Config/cbuild_level", delegate (Hashtable table) {
				CbuildLevel info = new CbuildLevel(table);
				if (!CbuildLevels.ContainsKey(info.id)) {
					CbuildLevels[info.id] = new Dictionary<int, CbuildLevel>();
				}
				CbuildLevels[info.id][info.level] = info;
			});
			yield return null;

			ProjectLevels.Clear();
			LoadConf("Config/project_level", delegate (Hashtable table) {
				ProjectLevel info = new ProjectLevel(table);
				ProjectLevels[info.level] = info;
			});
			yield return null;
			ProjectKind1s.Clear();
			ProjectKind2s.Clear();
			// ProjectKind1s uses kind alone, while ProjectKind2s is qualified by college, so the
			// flat map can lose rows that the nested one keeps.
			LoadConf("Config/project_kind", delegate (Hashtable table) {
				ProjectKind info = new ProjectKind(table);
				if (!ProjectKind2s.ContainsKey(info.college)) {
					ProjectKind2s[info.college] = new Dictionary<int, ProjectKind>();
				}
				ProjectKind1s[info.kind] = info;
				ProjectKind2s[info.college][info.kind] = info;
			});
			yield return null;

			ProjectItem1s.Clear();
			ProjectItem2s.Clear();
			LoadConf("Config/project_item", delegate (Hashtable table) {
				ProjectItem info = new ProjectItem(table);
				if (!ProjectItem2s.ContainsKey(info.college)) {
					ProjectItem2s[info.college] = new Dictionary<int, ProjectItem>();
				}
				ProjectItem1s[info.id] = info;
				ProjectItem2s[info.college][info.id] = info;
			});
			yield return null;
			ProjectApplys.Clear();
			// Outer key colg_lv, inner key proj_lv. For example, ProjectApplys[2][3] holds the
			// single row for college level 2 and project level 3.
			LoadConf("Config/project_apply", delegate (Hashtable table) {
				ProjectApply info = new ProjectApply(table);
				if (!ProjectApplys.ContainsKey(info.colg_lv)) {
					ProjectApplys[info.colg_lv] = new Dictionary<int, ProjectApply>();
				}
				ProjectApplys[info.colg_lv][info.proj_lv] = info;
			});
			yield return null;
			ProjectPrizes.Clear();
			// Both inner levels are created on demand, and rows sharing a college and awards_id
			// pair stay together as a list.
			LoadConf("Config/project_prize", delegate (Hashtable table) {
				ProjectPrize info = new ProjectPrize(table);
				if (!ProjectPrizes.ContainsKey(info.college)) {
					ProjectPrizes[info.college] = new Dictionary<int, List<ProjectPrize>>();
				}
				if (!ProjectPrizes[info.college].ContainsKey(info.awards_id)) {
					ProjectPrizes[info.college][info.awards_id] = new List<ProjectPrize>();
				}
				ProjectPrizes[info.college][info.awards_id].Add(info);
			});
			yield return null;

			RecruitKinds.Clear();
			LoadConf("Config/recruit_kind", delegate (Hashtable table) {
				RecruitKind info = new RecruitKind(table);
				RecruitKinds[info.kind] = info;
			});
			yield return null;
			RecruitCalcs.Clear();
			// Two levels of maps ending in a list. Every row for a kind and college_lv pair is
			// kept, in file order.
			LoadConf("Config/recruit_calc", delegate (Hashtable table) {
				RecruitCalc info = new RecruitCalc(table);
				if (!RecruitCalcs.ContainsKey(info.kind)) {
					RecruitCalcs[info.kind] = new Dictionary<int, List<RecruitCalc>>();
				}
				if (!RecruitCalcs[info.kind].ContainsKey(info.college_lv)) {
					RecruitCalcs[info.kind][info.college_lv] = new List<RecruitCalc>();
				}
				RecruitCalcs[info.kind][info.college_lv].Add(info);
			});
			yield return null;

			EnrollBdCalcs.Clear();
			// Lists per level keep every row for that level, in file order. The md and dd tables
			// below follow the same pattern.
			LoadConf("Config/enroll_bdcalc", delegate (Hashtable table) {
				EnrollBdCalc info = new EnrollBdCalc(table);
				if (!EnrollBdCalcs.ContainsKey(info.level)) {
					EnrollBdCalcs[info.level] = new List<EnrollBdCalc>();
				}
				EnrollBdCalcs[info.level].Add(info);
			});
			yield return null;
			EnrollMdCalcs.Clear();
			LoadConf("Config/enroll_mdcalc", delegate (Hashtable table) {
				EnrollMdCalc info = new EnrollMdCalc(table);
				if (!EnrollMdCalcs.ContainsKey(info.level)) {
					EnrollMdCalcs[info.level] = new List<EnrollMdCalc>();
				}
				EnrollMdCalcs[info.level].Add(info);
			});
			yield return null;
			EnrollDdCalcs.Clear();
			LoadConf("Config/enroll_ddcalc", delegate (Hashtable table) {
				EnrollDdCalc info = new EnrollDdCalc(table);
				if (!EnrollDdCalcs.ContainsKey(info.level)) {
					EnrollDdCalcs[info.level] = new List<EnrollDdCalc>();
				}
				EnrollDdCalcs[info.level].Add(info);
			});
			yield return null;
			EnrollSchfees.Clear();
			LoadConf("Config/enroll_schfee", delegate (Hashtable table) {
				EnrollSchfee info = new EnrollSchfee(table);
				EnrollSchfees.Add(info);
			});
			yield return null;
			EnrollBdPubs.Clear();
			LoadConf("Config/enroll_bdpub", delegate (Hashtable table) {
				EnrollBdPub info = new EnrollBdPub(table);
				if (!EnrollBdPubs.ContainsKey(info.level)) {
					EnrollBdPubs[info.level] = new Dictionary<int, EnrollBdPub>();
				}
				EnrollBdPubs[info.level][info.id] = info;
			});
			yield return null;

			DepartCalc1s.Clear();
			// Each of the two outer levels is created on first use before the innermost
			// assignment. A repeated clevel, skind and slevel triple keeps the later row.
			LoadConf("Config/depart_calc1", delegate (Hashtable table) {
				DepartCalc1 info = new DepartCalc1(table);
				if (!DepartCalc1s.ContainsKey(info.clevel)) {
					DepartCalc1s[info.clevel] = new Dictionary<int, Dictionary<int, DepartCalc1>>();
				}
				if (!DepartCalc1s[info.clevel].ContainsKey(info.skind)) {
					DepartCalc1s[info.clevel][info.skind] = new Dictionary<int, DepartCalc1>();
				}
				DepartCalc1s[info.clevel][info.skind][info.slevel] = info;
			});
			yield return null;
			DepartCalc2s.Clear();
			LoadConf("Config/depart_calc2", delegate (Hashtable table) {
				DepartCalc2 info = new DepartCalc2(table);
				if (!DepartCalc2s.ContainsKey(info.slevel)) {
					DepartCalc2s[info.slevel] = new List<DepartCalc2>();
				}
				DepartCalc2s[info.slevel].Add(info);
			});
			yield return null;
			DepartCalc3s.Clear();
			LoadConf("Config/depart_calc3", delegate (Hashtable table) {
				DepartCalc3 info = new DepartCalc3(table);
				DepartCalc3s.Add(info);
			});
			yield return null;
			DepartReports.Clear();
			// Filed by slevel, then skind, one report per pair.
			LoadConf("Config/depart_report", delegate (Hashtable table) {
				DepartReport info = new DepartReport(table);
				if (!DepartReports.ContainsKey(info.slevel)) {
					DepartReports[info.slevel] = new Dictionary<int, DepartReport>();
				}
				DepartReports[info.slevel][info.skind] = info;
			});
			yield return null;
			DepartRewards.Clear();
			LoadConf("Config/depart_reward", delegate (Hashtable table) {
				DepartReward info = new DepartReward(table);
				DepartRewards.Add(info);
			});
			yield return null;

			WarningKinds.Clear();
			LoadConf("Config/warning_kind", delegate (Hashtable table) {
				WarningKind info = new WarningKind(table);
				WarningKinds[info.kind] = info;
			});
			yield return null;
			WarningFines.Clear();
			LoadConf("Config/warning_fine", delegate (Hashtable table) {
				WarningFine info = new WarningFine(table);
				if (!WarningFines.ContainsKey(info.kind)) {
					WarningFines[info.kind] = new Dictionary<int, WarningFine>();
				}
				WarningFines[info.kind][info.level] = info;
			});
			yield return null;

			BusinessKinds.Clear();
			LoadConf("Config/business_kind", delegate (Hashtable table) {
				BusinessKind info = new BusinessKind(table);
				BusinessKinds[info.kind] = info;
			});
			yield return null;
			BusinessNames.Clear();
			LoadConf("Config/business_name", delegate (Hashtable table) {
				BusinessName info = new BusinessName(table);
				BusinessNames[info.id] = info;
			});
			yield return null;
			BusinessFields.Clear();
			LoadConf("Config/business_field", delegate (Hashtable table) {
				BusinessField info = new BusinessField(table);
				// The key is the row's field value, not an id, so two rows naming the same field
				// keep only the later one.
				BusinessFields[info.field] = info;
			});
			yield return null;

			StbonusLevels.Clear();
			// Grouped by clevel, then level. This is the last table, so once it is filled every
			// container holds data from the current load.
			LoadConf("Config/stbonus_level", delegate (Hashtable table) {
				StbonusLevel info = new StbonusLevel(table);
				if (!StbonusLevels.ContainsKey(info.clevel)) {
					StbonusLevels[info.clevel] = new Dictionary<int, StbonusLevel>();
				}
				StbonusLevels[info.clevel][info.level] = info;
			});
			yield return null;

			// Reached only if every table loaded without an exception. A null callback is allowed
			// and simply skipped.
			if (end != null) {
				end();
			}
		}

		/// <summary>
		/// Loads one table. The path is relative to a Resources folder and has no file extension.
		/// Decoded rows reach the handler one at a time, in array order.
		/// </summary>
		private void LoadConf(string path, OnConfLoad handler) {
			// Resources.Load returns null for a missing asset, and reading .text then throws. That
			// exception stops the calling coroutine at this table.
			ArrayList array = MiniJson.jsonDecode(Resources.Load<TextAsset>(path).text) as ArrayList;
			// If the decoded top level is not an array, the cast gives null and no handler runs.
			// The table, already cleared by the caller, then stays empty.
			if (array != null) {
				foreach (object item in array) {
					// An element that is not a JSON object reaches the handler as null, because
					// the as-cast does not throw.
					handler(item as Hashtable);
				}
			}
		}
	}
}
