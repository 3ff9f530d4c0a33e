/*
 * Builds typed objects from configuration rows, each given as a Hashtable keyed by field name,
 * with one class per row shape. Most constructors read each field by key through
 * DataParseTool.Parse. Classes that share keys inherit them from ItemObject, KindObject,
 * LevelObject, RatioObject or EffectObject, and the C# rules run the base constructor before the
 * derived one. EffectObject reads the table by hand, gathering up to seven numbered effect slots
 * into dictionaries that GetEffect looks up. The three Enroll*Calc classes keep a private weight
 * map and expose the chosen value through a mutable weight field, which is meaningful only after
 * SetWeight has been called.
 */
using System.Collections;
using System.Collections.Generic;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// Flat row of five ints and a description. Each Parse call passes 0, or an empty string for
    /// desc, as its last argument, and each field is looked up by key, so the order of entries in
    /// the table does not matter.
    /// </summary>
    public class ContestBack {
        public int id;
        public int back;
        public int popular;
        public int impact;
        public int money;
        public string desc;
        public ContestBack(Hashtable table) {
            DataParseTool.Parse(table, "id", out id, 0);
            DataParseTool.Parse(table, "back", out back, 0);
            DataParseTool.Parse(table, "popular", out popular, 0);
            DataParseTool.Parse(table, "impact", out impact, 0);
            DataParseTool.Parse(table, "money", out money, 0);
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
    /// <summary>
    /// Row pairing a level and an id with one int cost. Nothing here checks that the level and id
    /// combination is unique across rows.
    /// </summary>
    public class ContestCost {
        public int level;
        public int id;
        public int cost;
        public ContestCost(Hashtable table) {
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "id", out id, 0);
            DataParseTool.Parse(table, "cost", out cost, 0);
        }
    }
    /// <summary>
    /// Adds add_year, hold_month and hold_day to the id, name and desc that ItemObject reads. The
    /// base constructor runs first, so those three fields are already set when the date keys are
    /// parsed.
    /// </summary>
    public class ContestItem : ItemObject {
        public int add_year;
        public int hold_month;
        public int hold_day;
        public ContestItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "add_year", out add_year, 0);
            DataParseTool.Parse(table, "hold_month", out hold_month, 0);
            DataParseTool.Parse(table, "hold_day", out hold_day, 0);
        }
    }
    /// <summary>
    /// Maps the int pair count_dw and count_up to a level. Each bound is read on its own, and
    /// nothing here checks that count_dw is at most count_up.
    /// </summary>
    public class CooperaCalc1 {
        public int count_dw;
        public int count_up;
        public int level;
        public CooperaCalc1(Hashtable table) {
            DataParseTool.Parse(table, "count_dw", out count_dw, 0);
            DataParseTool.Parse(table, "count_up", out count_up, 0);
            DataParseTool.Parse(table, "level", out level, 0);
        }
    }
    /// <summary>
    /// Has the same int pair as CooperaCalc1 but yields a float ratio. Passing 0.0f with an out
    /// float field selects the float overload of Parse.
    /// </summary>
    public class CooperaCalc2 {
        public int count_dw;
        public int count_up;
        public float ratio;
        public CooperaCalc2(Hashtable table) {
            DataParseTool.Parse(table, "count_dw", out count_dw, 0);
            DataParseTool.Parse(table, "count_up", out count_up, 0);
            DataParseTool.Parse(table, "ratio", out ratio, 0.0f);
        }
    }
    /// <summary>
    /// Has the same keys and types as CooperaCalc2, but the two classes share no base, so a key
    /// rename made in one is not picked up by the other.
    /// </summary>
    public class CooperaCalc3 {
        public int count_dw;
        public int count_up;
        public float ratio;
        public CooperaCalc3(Hashtable table) {
            DataParseTool.Parse(table, "count_dw", out count_dw, 0);
            DataParseTool.Parse(table, "count_up", out count_up, 0);
            DataParseTool.Parse(table, "ratio", out ratio, 0.0f);
        }
    }
    /// <summary>
    /// Extends ItemObject with kind, score and level_lmt as ints, each given 0 as its default
    /// argument.
    /// </summary>
    public class CooperaItem : ItemObject {
        public int kind;
        public int score;
        public int level_lmt;
        public CooperaItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "kind", out kind, 0);
            DataParseTool.Parse(table, "score", out score, 0);
            DataParseTool.Parse(table, "level_lmt", out level_lmt, 0);
        }
    }
    /// <summary>
    /// Extends KindObject's kind and name with int flags, several description strings and three
    /// List&lt;int&gt; fields. The list overload of Parse is called without a default argument, so
    /// what invite_cd, invite_day and arrive_add hold when their key is absent is decided inside
    /// DataParseTool.
    /// </summary>
    public class CooperaKind : KindObject {
        public string desc;
        public int show;
        public int invite;
        public List<int> invite_cd;
        public List<int> invite_day;
        public List<int> arrive_add;
        public int limit_dw;
        public int limit_up;
        public string unlock_desc;
        public string invite_desc;
        public string arrive_desc;
        public CooperaKind(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "desc", out desc, "");
            DataParseTool.Parse(table, "show", out show, 0);
            DataParseTool.Parse(table, "invite", out invite, 0);
            DataParseTool.Parse(table, "invite_cd", out invite_cd);
            DataParseTool.Parse(table, "invite_day", out invite_day);
            DataParseTool.Parse(table, "arrive_add", out arrive_add);
            DataParseTool.Parse(table, "limit_dw", out limit_dw, 0);
            DataParseTool.Parse(table, "limit_up", out limit_up, 0);
            DataParseTool.Parse(table, "unlock_desc", out unlock_desc, "");
            DataParseTool.Parse(table, "invite_desc", out invite_desc, "");
            DataParseTool.Parse(table, "arrive_desc", out arrive_desc, "");
        }
    }
    /// <summary>
    /// Row identified by the clevel, skind and slevel ints. It carries three int weights, a wage_dw
    /// and wage_up pair and two description strings. Every int is passed 0 as its default and both
    /// strings an empty string.
    /// </summary>
    public class DepartCalc1 {
        public int clevel;
        public int skind;
        public int slevel;
        public int nfree_weight;
        public int up_weight;
        public int work_weight;
        public int wage_up;
        public int wage_dw;
        public string desc;
        public string desc2;
        public DepartCalc1(Hashtable table) {
            DataParseTool.Parse(table, "clevel", out clevel, 0);
            DataParseTool.Parse(table, "skind", out skind, 0);
            DataParseTool.Parse(table, "slevel", out slevel, 0);
            DataParseTool.Parse(table, "nfree_weight", out nfree_weight, 0);
            DataParseTool.Parse(table, "up_weight", out up_weight, 0);
            DataParseTool.Parse(table, "work_weight", out work_weight, 0);
            DataParseTool.Parse(table, "wage_up", out wage_up, 0);
            DataParseTool.Parse(table, "wage_dw", out wage_dw, 0);
            DataParseTool.Parse(table, "desc", out desc, "");
            DataParseTool.Parse(table, "desc2", out desc2, "");
        }
    }
    /// <summary>
    /// The up_school field is read through the dictionary overload of Parse, which takes no default
    /// argument. The other fields use the int and string overloads with 0 and an empty string.
    /// </summary>
    public class DepartCalc2 {
        public int slevel;
        public int study_dw;
        public int study_up;
        public int up_weight;
        public Dictionary<int, int> up_school;
        public string desc;
        public DepartCalc2(Hashtable table) {
            DataParseTool.Parse(table, "slevel", out slevel, 0);
            DataParseTool.Parse(table, "study_dw", out study_dw, 0);
            DataParseTool.Parse(table, "study_up", out study_up, 0);
            DataParseTool.Parse(table, "up_weight", out up_weight, 0);
            DataParseTool.Parse(table, "up_school", out up_school);
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
    /// <summary>
    /// Here wage_ratio is an int, not a float as the ratio fields of other rows are, so any
    /// fractional value has to be scaled before it is stored in this table.
    /// </summary>
    public class DepartCalc3 {
        public int qualt_dw;
        public int qualt_up;
        public int wage_ratio;
        public int work_weight;
        public string desc;
        public DepartCalc3(Hashtable table) {
            DataParseTool.Parse(table, "qualt_dw", out qualt_dw, 0);
            DataParseTool.Parse(table, "qualt_up", out qualt_up, 0);
            DataParseTool.Parse(table, "wage_ratio", out wage_ratio, 0);
            DataParseTool.Parse(table, "work_weight", out work_weight, 0);
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
    /// <summary>
    /// Mixes float bounds (min_nfreer and max_nfreer, min_upr and max_upr) with int bounds (min_avg
    /// and max_avg) plus a money amount. Each min and max pair is read as two independent keys,
    /// with no order check.
    /// </summary>
    public class DepartReport {
        public int slevel;
        public int skind;
        public float min_nfreer;
        public float max_nfreer;
        public float min_upr;
        public float max_upr;
        public int min_avg;
        public int max_avg;
        public int money;
        public DepartReport(Hashtable table) {
            DataParseTool.Parse(table, "slevel", out slevel, 0);
            DataParseTool.Parse(table, "skind", out skind, 0);
            DataParseTool.Parse(table, "min_nfreer", out min_nfreer, 0.0f);
            DataParseTool.Parse(table, "max_nfreer", out max_nfreer, 0.0f);
            DataParseTool.Parse(table, "min_upr", out min_upr, 0.0f);
            DataParseTool.Parse(table, "max_upr", out max_upr, 0.0f);
            DataParseTool.Parse(table, "min_avg", out min_avg, 0);
            DataParseTool.Parse(table, "max_avg", out max_avg, 0);
            DataParseTool.Parse(table, "money", out money, 0);
        }
    }
    /// <summary>
    /// Holds a float rate_dw and rate_up pair, a float reward_ratio, an int impact and a
    /// description. The floats use 0.0f defaults so that the float overload is chosen.
    /// </summary>
    public class DepartReward {
        public float rate_dw;
        public float rate_up;
        public float reward_ratio;
        public int impact;
        public string desc;
        public DepartReward(Hashtable table) {
            DataParseTool.Parse(table, "rate_dw", out rate_dw, 0.0f);
            DataParseTool.Parse(table, "rate_up", out rate_up, 0.0f);
            DataParseTool.Parse(table, "reward_ratio", out reward_ratio, 0.0f);
            DataParseTool.Parse(table, "impact", out impact, 0);
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
    /// <summary>
    /// Adds a float ratio_dw and ratio_up pair to the effect slots of EffectObject. The base
    /// constructor parses effect_key1 and later slots before these two fields are read.
    /// </summary>
    public class DormtryCalc1 : EffectObject {
        public float ratio_dw;
        public float ratio_up;
        public DormtryCalc1(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "ratio_dw", out ratio_dw, 0.0f);
            DataParseTool.Parse(table, "ratio_up", out ratio_up, 0.0f);
        }
    }
    /// <summary>
    /// Matches DormtryCalc1 field for field, and the two types are not related except through
    /// EffectObject.
    /// </summary>
    public class DormtryCalc2 : EffectObject {
        public float ratio_dw;
        public float ratio_up;
        public DormtryCalc2(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "ratio_dw", out ratio_dw, 0.0f);
            DataParseTool.Parse(table, "ratio_up", out ratio_up, 0.0f);
        }
    }
    /// <summary>
    /// Adds no fields or logic to ItemObject, so an instance holds only id, name and desc.
    /// </summary>
    public class DormtryInfo : ItemObject {
        public DormtryInfo(Hashtable table) : base(table) {
        }
    }
    /// <summary>
    /// Building row on top of ItemObject. It has six int fields covering ownership, cost, duration,
    /// starting level, starting capacity and expend_limit, each defaulting to 0.
    /// </summary>
    public class DormtryItem : ItemObject {
        public int have;
        public int build_cost;
        public int build_days;
        public int init_level;
        public int init_capacity;
        public int expend_limit;
        public DormtryItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "have", out have, 0);
            DataParseTool.Parse(table, "build_cost", out build_cost, 0);
            DataParseTool.Parse(table, "build_days", out build_days, 0);
            DataParseTool.Parse(table, "init_level", out init_level, 0);
            DataParseTool.Parse(table, "init_capacity", out init_capacity, 0);
            DataParseTool.Parse(table, "expend_limit", out expend_limit, 0);
        }
    }
    /// <summary>
    /// Level row with effect slots. Here next_days and expend_days are floats, while LibraryLevel
    /// and LogistcLevel store next_days as an int. The infos field is a List&lt;int&gt; read
    /// without a default argument.
    /// </summary>
    public class DormtryLevel : EffectObject {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public float next_days;
        public int expend_cost;
        public float expend_days;
        public int fee_add;
        public int colg_lmt;
        public List<int> infos;
        public DormtryLevel(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "id", out id, 0);
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "name", out name, "");
            DataParseTool.Parse(table, "score", out score, 0);
            DataParseTool.Parse(table, "keep_cost", out keep_cost, 0);
            DataParseTool.Parse(table, "next_level", out next_level, 0);
            DataParseTool.Parse(table, "next_cost", out next_cost, 0);
            DataParseTool.Parse(table, "next_days", out next_days, 0.0f);
            DataParseTool.Parse(table, "expend_cost", out expend_cost, 0);
            DataParseTool.Parse(table, "expend_days", out expend_days, 0.0f);
            DataParseTool.Parse(table, "fee_add", out fee_add, 0);
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt, 0);
            DataParseTool.Parse(table, "infos", out infos);
        }
    }
    /// <summary>
    /// Base for rows with up to seven effect slots, each made of effect_keyN, effect_numN and an
    /// optional effect_lmtN. Unlike the other classes, it reads the table directly with ToString
    /// plus int.Parse or float.Parse rather than through DataParseTool.
    /// </summary>
    public class EffectObject {
        /// <summary>
        /// Maps each positive effect key to its value. If the same key appears in two slots, the
        /// later slot wins because the indexer overwrites.
        /// </summary>
        public Dictionary<int, float> effects;
        /// <summary>
        /// Gets an entry only when a slot with a positive key also has effect_lmtN, so it can
        /// contain fewer keys than effects.
        /// </summary>
        public Dictionary<int, int> limits;
        public EffectObject(Hashtable table) {
            // Both dictionaries are created before the loop, so they are non-null even when
            // effect_key1 is missing and the loop ends at once.
            limits = new Dictionary<int, int>();
            effects = new Dictionary<int, float>();
            int key;
            string akey;
            string lkey;
            // Slots are scanned from 1 to 7 in order, and the first missing effect_keyN ends the
            // scan. A table with effect_key1 and effect_key3 but no effect_key2 therefore yields
            // only slot 1.
            for (int i = 1; i <= 7; i++) {
                akey = "effect_key" + i.ToString();
                lkey = "effect_lmt" + i.ToString();
                if (!table.ContainsKey(akey)) break;
                // Calling ToString and then int.Parse accepts a boxed integer or a numeric string.
                // A value that is not an integer throws FormatException and aborts the whole
                // constructor.
                key = int.Parse(table[akey].ToString());
                // A key of 0 or less marks an empty slot, which is skipped without ending the
                // loop. For example, effect_key1 = 5 with effect_num1 = 0.2, effect_key2 = 0,
                // effect_key3 = 8 with effect_num3 = 1.5, and no effect_key4 gives effects {5:
                // 0.2, 8: 1.5}.
                if (key > 0) {
                    if (table.ContainsKey(lkey)) {
                        limits[key] = int.Parse(table[lkey].ToString());
                    }
                    // No ContainsKey check guards effect_numN, so a positive key needs its number
                    // present. Otherwise the Hashtable indexer returns null and ToString throws
                    // NullReferenceException.
                    effects[key] = float.Parse(table["effect_num" + i.ToString()].ToString());
                }
            }
        }
        /// <summary>
        /// Returns the stored value, or 0 when no slot set the key, so a caller cannot tell an
        /// absent effect from one configured as 0. The limits dictionary is not consulted here.
        /// </summary>
        public float GetEffect(int key) {
            if (effects.ContainsKey(key)) return effects[key];
            return 0;
        }
    }
    /// <summary>
    /// Holds the int pair count_dw and count_up with an int elct_ratio. Unlike the float ratios of
    /// the Coopera and Library rows, this ratio is parsed as an int.
    /// </summary>
    public class ElectivCalc1 {
        public int count_dw;
        public int count_up;
        public int elct_ratio;
        public ElectivCalc1(Hashtable table) {
            DataParseTool.Parse(table, "count_dw", out count_dw, 0);
            DataParseTool.Parse(table, "count_up", out count_up, 0);
            DataParseTool.Parse(table, "elct_ratio", out elct_ratio, 0);
        }
    }
    /// <summary>
    /// Adds the count_dw and count_up pair after EffectObject has parsed the effect slots, so both
    /// the pair and the effects come from the same table.
    /// </summary>
    public class ElectivCalc2 : EffectObject {
        public int count_dw;
        public int count_up;
        public ElectivCalc2(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "count_dw", out count_dw, 0);
            DataParseTool.Parse(table, "count_up", out count_up, 0);
        }
    }
    /// <summary>
    /// Extends ItemObject with college, score and level_lmt ints, each defaulting to 0.
    /// </summary>
    public class ElectivItem : ItemObject {
        public int college;
        public int score;
        public int level_lmt;
        public ElectivItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "college", out college, 0);
            DataParseTool.Parse(table, "score", out score, 0);
            DataParseTool.Parse(table, "level_lmt", out level_lmt, 0);
        }
    }
    /// <summary>
    /// Holds a score band for a level and up to six weights, weight0 to weight5. The public weight
    /// field is a selection that SetWeight overwrites, so one instance holds only one selection at
    /// a time.
    /// </summary>
    public class EnrollBdCalc {
        public int level;
        public int min_score;
        public int max_score;
        public int weight;
        /// <summary>
        /// Maps a slot index from 0 to 5 to its weight. An index whose weightN key is absent is not
        /// stored at all.
        /// </summary>
        private Dictionary<int, int> weights;
        public EnrollBdCalc(Hashtable table) {
            // Starts weight at 0 so it has a defined value before the first SetWeight call.
            weight = 0;
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "min_score", out min_score, 0);
            DataParseTool.Parse(table, "max_score", out max_score, 0);
            weights = new Dictionary<int, int>();
            string key;
            // The upper bound is inclusive, giving six slots, so keys such as weight6 are never
            // read.
            for (int i = 0; i <= 5; i++) {
                key = "weight" + i.ToString();
                if (table.ContainsKey(key)) {
                    // Parsing happens here, so a non-integer weightN throws during construction
                    // rather than later inside SetWeight.
                    weights[i] = int.Parse(table[key].ToString());
                }
            }
        }
        /// <summary>
        /// Copies the slot's weight into weight, or writes 0 when the slot is absent or outside 0
        /// to 5. For example, with weight2 = 40 in the table, SetWeight(2) gives 40, and a later
        /// SetWeight(6) resets weight to 0.
        /// </summary>
        public void SetWeight(int key) {
            if (weights.ContainsKey(key)) weight = weights[key];
            else weight = 0;
        }
    }
    /// <summary>
    /// Extends ItemObject with an int level and cost and a float min and max pair, read as two
    /// separate keys.
    /// </summary>
    public class EnrollBdPub : ItemObject {
        public int level;
        public int cost;
        public float min;
        public float max;
        public EnrollBdPub(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "cost", out cost, 0);
            DataParseTool.Parse(table, "min", out min, 0.0f);
            DataParseTool.Parse(table, "max", out max, 0.0f);
        }
    }
    /// <summary>
    /// Has the same keys, parsing and SetWeight behaviour as EnrollBdCalc without sharing a base,
    /// so any change to the weight slots must be repeated in each Enroll*Calc class.
    /// </summary>
    public class EnrollDdCalc {
        public int level;
        public int min_score;
        public int max_score;
        public int weight;
        private Dictionary<int, int> weights;
        public EnrollDdCalc(Hashtable table) {
            weight = 0;
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "min_score", out min_score, 0);
            DataParseTool.Parse(table, "max_score", out max_score, 0);
            weights = new Dictionary<int, int>();
            string key;
            for (int i = 0; i <= 5; i++) {
                key = "weight" + i.ToString();
                if (table.ContainsKey(key)) {
                    weights[i] = int.Parse(table[key].ToString());
                }
            }
        }
        /// <summary>
        /// Behaves exactly as EnrollBdCalc.SetWeight: it picks the stored slot or resets weight to
        /// 0.
        /// </summary>
        public void SetWeight(int key) {
            if (weights.ContainsKey(key)) weight = weights[key];
            else weight = 0;
        }
    }
    /// <summary>
    /// Third copy of the Enroll*Calc shape, which includes the six-slot loop and SetWeight that
    /// resets to 0.
    /// </summary>
    public class EnrollMdCalc {
        public int level;
        public int min_score;
        public int max_score;
        public int weight;
        private Dictionary<int, int> weights;
        public EnrollMdCalc(Hashtable table) {
            weight = 0;
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "min_score", out min_score, 0);
            DataParseTool.Parse(table, "max_score", out max_score, 0);
            weights = new Dictionary<int, int>();
            string key;
            for (int i = 0; i <= 5; i++) {
                key = "weight" + i.ToString();
                if (table.ContainsKey(key)) {
                    weights[i] = int.Parse(table[key].ToString());
                }
            }
        }
        public void SetWeight(int key) {
            if (weights.ContainsKey(key)) weight = weights[key];
            else weight = 0;
        }
    }
    /// <summary>
    /// Takes ratio_dw and ratio_up from RatioObject, whose constructor runs first, and adds
    /// sign_ratio as a float.
    /// </summary>
    public class EnrollSchfee : RatioObject {
        public float sign_ratio;
        public EnrollSchfee(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "sign_ratio", out sign_ratio, 0.0f);
        }
    }
    /// <summary>
    /// Made entirely of strings apart from the int close. It holds a key, a title and content, five
    /// ordered option strings from first to fifth, and a sound string, each defaulting to an empty
    /// string.
    /// </summary>
    public class FormInfo {
        public string key;
        public string title;
        public string content;
        public string first;
        public string second;
        public string third;
        public string fourth;
        public string fifth;
        public string sound;
        public int close;
        public FormInfo(Hashtable table) {
            DataParseTool.Parse(table, "key", out key, "");
            DataParseTool.Parse(table, "title", out title, "");
            DataParseTool.Parse(table, "content", out content, "");
            DataParseTool.Parse(table, "first", out first, "");
            DataParseTool.Parse(table, "second", out second, "");
            DataParseTool.Parse(table, "third", out third, "");
            DataParseTool.Parse(table, "fourth", out fourth, "");
            DataParseTool.Parse(table, "fifth", out fifth, "");
            DataParseTool.Parse(table, "sound", out sound, "");
            DataParseTool.Parse(table, "close", out close, 0);
        }
    }
    /// <summary>
    /// Pairs a string key with an int limit and two description strings.
    /// </summary>
    public class FuncDesc {
        public string key;
        public int limit;
        public string unlock_desc;
        public string limit_desc;
        public FuncDesc(Hashtable table) {
            DataParseTool.Parse(table, "key", out key, "");
            DataParseTool.Parse(table, "limit", out limit, 0);
            DataParseTool.Parse(table, "unlock_desc", out unlock_desc, "");
            DataParseTool.Parse(table, "limit_desc", out limit_desc, "");
        }
    }
    /// <summary>
    /// Effect row whose time is a float, while GameCalc and GameColor parse time as an int.
    /// </summary>
    public class GameBlack : EffectObject {
        public int stage;
        public float time;
        public string effect_desc;
        public GameBlack(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "stage", out stage, 0);
            DataParseTool.Parse(table, "time", out time, 0.0f);
            DataParseTool.Parse(table, "effect_desc", out effect_desc, "");
        }
    }
    /// <summary>
    /// Effect row with an int stage and time plus num_count, num_min and num_max. No check here
    /// ties num_min to num_max.
    /// </summary>
    public class GameCalc : EffectObject {
        public int stage;
        public int time;
        public int num_count;
        public int num_min;
        public int num_max;
        public string effect_desc;
        public GameCalc(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "stage", out stage, 0);
            DataParseTool.Parse(table, "time", out time, 0);
            DataParseTool.Parse(table, "num_count", out num_count, 0);
            DataParseTool.Parse(table, "num_min", out num_min, 0);
            DataParseTool.Parse(table, "num_max", out num_max, 0);
            DataParseTool.Parse(table, "effect_desc", out effect_desc, "");
        }
    }
    /// <summary>
    /// Effect row holding an int range for each of rand_r, rand_g and rand_b, int weight and height
    /// fields, and a nested colour list built by hand below.
    /// </summary>
    public class GameColor : EffectObject {
        public int stage;
        public int time;
        public int weight;
        public int height;
        public int rand_rmin;
        public int rand_rmax;
        public int rand_gmin;
        public int rand_gmax;
        public int rand_bmin;
        public int rand_bmax;
        public string effect_desc;
        public List<List<int>> main_colors;
        public GameColor(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "stage", out stage, 0);
            DataParseTool.Parse(table, "time", out time, 0);
            DataParseTool.Parse(table, "weight", out weight, 0);
            DataParseTool.Parse(table, "height", out height, 0);
            DataParseTool.Parse(table, "rand_rmin", out rand_rmin, 0);
            DataParseTool.Parse(table, "rand_rmax", out rand_rmax, 0);
            DataParseTool.Parse(table, "rand_gmin", out rand_gmin, 0);
            DataParseTool.Parse(table, "rand_gmax", out rand_gmax, 0);
            DataParseTool.Parse(table, "rand_bmin", out rand_bmin, 0);
            DataParseTool.Parse(table, "rand_bmax", out rand_bmax, 0);
            DataParseTool.Parse(table, "effect_desc", out effect_desc, "");
            // The main_colors key is nested, so it cannot use DataParseTool.Parse. Each element of
            // the outer ArrayList is itself an ArrayList handed to DataCodeTool.Decode.
            main_colors = new List<List<int>>();
            // The as cast gives null when main_colors is missing or not an ArrayList, and the
            // foreach then throws NullReferenceException, so every GameColor row needs this key as
            // a list.
            ArrayList array = table["main_colors"] as ArrayList;
            foreach (var item in array) {
                // Each entry gets its own new List<int>, which is passed to Decode and then
                // appended, so main_colors keeps the outer array's order.
                List<int> color = new List<int>();
                DataCodeTool.Decode(item as ArrayList, color);
                main_colors.Add(color);
            }
        }
    }
    /// <summary>
    /// Extends ItemObject with an int count, a string effect and an int stages.
    /// </summary>
    public class GameItem : ItemObject {
        public int count;
        public string effect;
        public int stages;
        public GameItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "count", out count, 0);
            DataParseTool.Parse(table, "effect", out effect, "");
            DataParseTool.Parse(table, "stages", out stages, 0);
        }
    }
    /// <summary>
    /// Guess-the-number reward row, keyed by the guesses taken; its effect slots are parsed by the EffectObject base.
    /// </summary>
    public class GameNumber : EffectObject {
        public int click;
        public string effect_desc;
        public GameNumber(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "click", out click, 0);
            DataParseTool.Parse(table, "effect_desc", out effect_desc, "");
        }
    }
    /// <summary>
    /// Base for rows identified by an int id with a name and desc. Derived constructors chain to it
    /// with : base(table), so these three keys are read before any derived key.
    /// </summary>
    public class ItemObject {
        public int id;
        public string name;
        public string desc;
        public ItemObject(Hashtable table) {
            DataParseTool.Parse(table, "id", out id, 0);
            DataParseTool.Parse(table, "name", out name, "");
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
    /// <summary>
    /// Base that holds an int kind and a name. CooperaKind, PolicyKind, ProjectKind and RecruitKind
    /// extend it.
    /// </summary>
    public class KindObject {
        public int kind;
        public string name;
        public KindObject(Hashtable table) {
            DataParseTool.Parse(table, "kind", out kind, 0);
            DataParseTool.Parse(table, "name", out name, "");
        }
    }
    /// <summary>
    /// Row that pairs a string key with two text columns, schinese and tchinese, each defaulting to
    /// an empty string.
    /// </summary>
    public class LangInfo {
        public string key;
        public string schinese;
        public string tchinese;
        public LangInfo(Hashtable table) {
            DataParseTool.Parse(table, "key", out key, "");
            DataParseTool.Parse(table, "schinese", out schinese, "");
            DataParseTool.Parse(table, "tchinese", out tchinese, "");
        }
    }
    /// <summary>
    /// Base holding an int level and a name, extended by PatentLevel and ProjectLevel.
    /// </summary>
    public class LevelObject {
        public int level;
        public string name;
        public LevelObject(Hashtable table) {
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "name", out name, "");
        }
    }
    /// <summary>
    /// Holds the int pair book_dw and book_up with an int popular_ratio.
    /// </summary>
    public class LibraryCalc1 {
        public int book_dw;
        public int book_up;
        public int popular_ratio;
        public LibraryCalc1(Hashtable table) {
            DataParseTool.Parse(table, "book_dw", out book_dw, 0);
            DataParseTool.Parse(table, "book_up", out book_up, 0);
            DataParseTool.Parse(table, "popular_ratio", out popular_ratio, 0);
        }
    }
    /// <summary>
    /// Holds the int pair popular_dw and popular_up with a float ratio parsed through the float
    /// overload.
    /// </summary>
    public class LibraryCalc2 {
        public int popular_dw;
        public int popular_up;
        public float ratio;
        public LibraryCalc2(Hashtable table) {
            DataParseTool.Parse(table, "popular_dw", out popular_dw, 0);
            DataParseTool.Parse(table, "popular_up", out popular_up, 0);
            DataParseTool.Parse(table, "ratio", out ratio, 0.0f);
        }
    }
    /// <summary>
    /// Extends ItemObject with int ownership, build cost, build days, starting level, starting book
    /// count and book price fields.
    /// </summary>
    public class LibraryItem : ItemObject {
        public int have;
        public int build_cost;
        public int build_days;
        public int init_level;
        public int init_books;
        public int book_price;
        public LibraryItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "have", out have, 0);
            DataParseTool.Parse(table, "build_cost", out build_cost, 0);
            DataParseTool.Parse(table, "build_days", out build_days, 0);
            DataParseTool.Parse(table, "init_level", out init_level, 0);
            DataParseTool.Parse(table, "init_books", out init_books, 0);
            DataParseTool.Parse(table, "book_price", out book_price, 0);
        }
    }
    /// <summary>
    /// Level row with effect slots and int fields for upkeep, next level, cost, days and buy
    /// bounds. It also has an associa_key and associa_add pair, a float popular_point and colg_lmt.
    /// </summary>
    public class LibraryLevel : EffectObject {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public int next_days;
        public int min_buy;
        public int max_buy;
        public int associa_key;
        public int associa_add;
        public float popular_point;
        public int colg_lmt;
        public LibraryLevel(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "id", out id, 0);
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "name", out name, "");
            DataParseTool.Parse(table, "score", out score, 0);
            DataParseTool.Parse(table, "keep_cost", out keep_cost, 0);
            DataParseTool.Parse(table, "next_level", out next_level, 0);
            DataParseTool.Parse(table, "next_cost", out next_cost, 0);
            DataParseTool.Parse(table, "next_days", out next_days, 0);
            DataParseTool.Parse(table, "min_buy", out min_buy, 0);
            DataParseTool.Parse(table, "max_buy", out max_buy, 0);
            DataParseTool.Parse(table, "associa_key", out associa_key, 0);
            DataParseTool.Parse(table, "associa_add", out associa_add, 0);
            DataParseTool.Parse(table, "popular_point", out popular_point, 0.0f);
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt, 0);
        }
    }
    /// <summary>
    /// Like LibraryItem but with a coopera int in place of the book fields. It defines no capacity
    /// field.
    /// </summary>
    public class LogistcItem : ItemObject {
        public int have;
        public int coopera;
        public int build_cost;
        public int build_days;
        public int init_level;
        public LogistcItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "have", out have, 0);
            DataParseTool.Parse(table, "coopera", out coopera, 0);
            DataParseTool.Parse(table, "build_cost", out build_cost, 0);
            DataParseTool.Parse(table, "build_days", out build_days, 0);
            DataParseTool.Parse(table, "init_level", out init_level, 0);
        }
    }
    /// <summary>
    /// Level row with effect slots, int upkeep and next-level fields, per_point and colg_lmt. Here
    /// next_days is an int.
    /// </summary>
    public class LogistcLevel : EffectObject {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public int next_days;
        public int per_point;
        public int colg_lmt;
        public LogistcLevel(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "id", out id, 0);
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "name", out name, "");
            DataParseTool.Parse(table, "score", out score, 0);
            DataParseTool.Parse(table, "keep_cost", out keep_cost, 0);
            DataParseTool.Parse(table, "next_level", out next_level, 0);
            DataParseTool.Parse(table, "next_cost", out next_cost, 0);
            DataParseTool.Parse(table, "next_days", out next_days, 0);
            DataParseTool.Parse(table, "per_point", out per_point, 0);
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt, 0);
        }
    }
    /// <summary>
    /// Adds score, empower_fee, a share_dw and share_up pair and two donate ints to LevelObject's
    /// level and name.
    /// </summary>
    public class PatentLevel : LevelObject {
        public int score;
        public int empower_fee;
        public int share_dw;
        public int share_up;
        public int donate_cfeel;
        public int donate_repute;
        public PatentLevel(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "score", out score, 0);
            DataParseTool.Parse(table, "empower_fee", out empower_fee, 0);
            DataParseTool.Parse(table, "share_dw", out share_dw, 0);
            DataParseTool.Parse(table, "share_up", out share_up, 0);
            DataParseTool.Parse(table, "donate_cfeel", out donate_cfeel, 0);
            DataParseTool.Parse(table, "donate_repute", out donate_repute, 0);
        }
    }
    /// <summary>
    /// Derives from EffectObject rather than ItemObject, so it parses its own id, name and desc
    /// after the effect slots, along with kind and colg_lmt.
    /// </summary>
    public class PolicyItem : EffectObject {
        public int kind;
        public int id;
        public string name;
        public string desc;
        public int colg_lmt;
        public PolicyItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "kind", out kind, 0);
            DataParseTool.Parse(table, "id", out id, 0);
            DataParseTool.Parse(table, "name", out name, "");
            DataParseTool.Parse(table, "desc", out desc, "");
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt, 0);
        }
    }
    /// <summary>
    /// Adds init_id and desc to KindObject's kind and name.
    /// </summary>
    public class PolicyKind : KindObject {
        public int init_id;
        public string desc;
        public PolicyKind(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "init_id", out init_id, 0);
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
    /// <summary>
    /// Links colg_lv and proj_lv to an int min_rate and max_rate pair.
    /// </summary>
    public class ProjectApply {
        public int colg_lv;
        public int proj_lv;
        public int min_rate;
        public int max_rate;
        public ProjectApply(Hashtable table) {
            DataParseTool.Parse(table, "colg_lv", out colg_lv, 0);
            DataParseTool.Parse(table, "proj_lv", out proj_lv, 0);
            DataParseTool.Parse(table, "min_rate", out min_rate, 0);
            DataParseTool.Parse(table, "max_rate", out max_rate, 0);
        }
    }
    /// <summary>
    /// Here fund is a long, and passing 0L selects the long overload of Parse. The award field is a
    /// Dictionary&lt;int, int&gt; read without a default argument.
    /// </summary>
    public class ProjectItem : ItemObject {
        public int college;
        public int level;
        public int kind;
        public int point;
        public long fund;
        public int rate;
        public Dictionary<int, int> award;
        public int need_subject;
        public int need_project;
        public ProjectItem(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "college", out college, 0);
            DataParseTool.Parse(table, "level", out level, 0);
            DataParseTool.Parse(table, "kind", out kind, 0);
            DataParseTool.Parse(table, "point", out point, 0);
            DataParseTool.Parse(table, "fund", out fund, 0L);
            DataParseTool.Parse(table, "rate", out rate, 0);
            DataParseTool.Parse(table, "award", out award);
            DataParseTool.Parse(table, "need_subject", out need_subject, 0);
            DataParseTool.Parse(table, "need_project", out need_project, 0);
        }
    }
    /// <summary>
    /// Adds only a college int to KindObject.
    /// </summary>
    public class ProjectKind : KindObject {
        public int college;
        public ProjectKind(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "college", out college, 0);
        }
    }
    /// <summary>
    /// Adds only a score int to LevelObject.
    /// </summary>
    public class ProjectLevel : LevelObject {
        public int score;
        public ProjectLevel(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "score", out score, 0);
        }
    }
    /// <summary>
    /// Row of four ints linking college, proj_id and awards_id to a rate.
    /// </summary>
    public class ProjectPrize {
        public int college;
        public int proj_id;
        public int awards_id;
        public int rate;
        public ProjectPrize(Hashtable table) {
            DataParseTool.Parse(table, "college", out college, 0);
            DataParseTool.Parse(table, "proj_id", out proj_id, 0);
            DataParseTool.Parse(table, "awards_id", out awards_id, 0);
            DataParseTool.Parse(table, "rate", out rate, 0);
        }
    }
    /// <summary>
    /// Pairs an info string with an int level.
    /// </summary>
    public class PromptInfo {
        public string info;
        public int level;
        public PromptInfo(Hashtable table) {
            DataParseTool.Parse(table, "info", out info, "");
            DataParseTool.Parse(table, "level", out level, 0);
        }
    }
    /// <summary>
    /// Like PromptInfo but keyed by a string key, and it stores the text in desc.
    /// </summary>
    public class PromptItem {
        public string key;
        public string desc;
        public int level;
        public PromptItem(Hashtable table) {
            DataParseTool.Parse(table, "key", out key, "");
            DataParseTool.Parse(table, "desc", out desc, "");
            DataParseTool.Parse(table, "level", out level, 0);
        }
    }
    /// <summary>
    /// Base holding a float ratio_dw and ratio_up pair. Only EnrollSchfee extends it here, while
    /// DormtryCalc1 and DormtryCalc2 declare the same two keys on top of EffectObject instead.
    /// </summary>
    public class RatioObject {
        public float ratio_dw;
        public float ratio_up;
        public RatioObject(Hashtable table) {
            DataParseTool.Parse(table, "ratio_dw", out ratio_dw, 0.0f);
            DataParseTool.Parse(table, "ratio_up", out ratio_up, 0.0f);
        }
    }
    /// <summary>
    /// Maps kind, college_lv and teacher_lv to an int min and max pair read as separate keys.
    /// </summary>
    public class RecruitCalc {
        public int kind;
        public int college_lv;
        public int teacher_lv;
        public int min;
        public int max;
        public RecruitCalc(Hashtable table) {
            DataParseTool.Parse(table, "kind", out kind, 0);
            DataParseTool.Parse(table, "college_lv", out college_lv, 0);
            DataParseTool.Parse(table, "teacher_lv", out teacher_lv, 0);
            DataParseTool.Parse(table, "min", out min, 0);
            DataParseTool.Parse(table, "max", out max, 0);
        }
    }
    /// <summary>
    /// Here level is a List&lt;int&gt; read through the list overload, not an int as in
    /// LevelObject. It sits alongside an int cost, an int npc and desc.
    /// </summary>
    public class RecruitKind : KindObject {
        public int cost;
        public int npc;
        public List<int> level;
        public string desc;
        public RecruitKind(Hashtable table) : base(table) {
            DataParseTool.Parse(table, "cost", out cost, 0);
            DataParseTool.Parse(table, "npc", out npc, 0);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
    /// <summary>
    /// Holds the int pair impact_dw and impact_up with an int sign_ratio, whereas EnrollSchfee
    /// stores its sign_ratio as a float.
    /// </summary>
    public class SchoolCalc1 {
        public int impact_dw;
        public int impact_up;
        public int sign_ratio;
        public string desc;
        public SchoolCalc1(Hashtable table) {
            DataParseTool.Parse(table, "impact_dw", out impact_dw, 0);
            DataParseTool.Parse(table, "impact_up", out impact_up, 0);
            DataParseTool.Parse(table, "sign_ratio", out sign_ratio, 0);
            DataParseTool.Parse(table, "desc", out desc, "");
        }
    }
}
