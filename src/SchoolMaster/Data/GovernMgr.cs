/*
 * Keeps a school's policy choices, student subsidy and loan repayment state, and runs activity and
 * contest actions that spend school money and apply configured results. Every value lives in a
 * storage object keyed from the manager key, so Create seeds fresh values and Load reads saved
 * ones before the getters are used. For a loan, LoanStart sets the remaining months and the
 * monthly payment together, GetRefund reports the payment only while months remain, and
 * MonthHandle counts the months down. Activities and contests both check the cost first and then
 * pass an outcome code to a lookup of configured effects: -1 or 1 for activities, and -1, 0 or 1
 * for contests.
 */
namespace SchoolMaster.Data
{
    using Base;
    using System.Collections;
    using System.Collections.Generic;
    using Conf;


    /// <summary>
    /// ＊　脚本功能：政策相关数据管理
    /// </summary>
    public class GovernMgr : StorageData
    {
        /// <summary>
        /// Maps each policy kind to the policy ID currently chosen for it, and GetEffect reads the
        /// config as PolicyItems[kind][id].
        /// </summary>
        private StorageDict policy;                 // 政策(类型,ID)
        private StorageInt subsidy;                 // 学生补助
        private StorageInt refund;                  // 每月还款
        private StorageInt remonth;                 // 还款月数
        /// <summary>
        /// Create and Load only initialise this set and the activity set below. Other code reaches
        /// them through the Contest and Activity properties.
        /// </summary>
        private StorageSetI contest;                // 参加过的比赛
        private StorageSetI activity;               // 举办过的活动

        /// <summary>
        /// 政策视图
        /// </summary>
        public StorageDict Policy { get { return policy; } }

        /// <summary>
        /// 比赛记录
        /// </summary>
        public StorageSetI Contest { get { return contest; } }

        /// <summary>
        /// 活动记录
        /// </summary>
        public StorageSetI Activity { get { return activity; } }


        public GovernMgr(SchoolData school, string root) : base(school, root)
        {
            // Each store key is the manager key plus its own suffix, so the suffixes must stay
            // distinct for each value to map to its own saved entry.
            policy = new StorageDict(school, key + "_poli");
            subsidy = new StorageInt(school, key + "_subs");
            refund = new StorageInt(school, key + "_refd");
            remonth = new StorageInt(school, key + "_remt");
            contest = new StorageSetI(school, key + "_cont");
            activity = new StorageSetI(school, key + "_actv");
        }


        /// <summary>
        /// 获取补助信息
        /// </summary>
        public int GetSubsidy() { return subsidy.Value; }


        /// <summary>
        /// 计算补助(入学时，当月会影响爱校投入)
        /// </summary>
        public int CalcSubsidy(StudentFeel conf)
        {
            // subsidy_ratio is in ten-thousandths and the result is truncated: a base subsidy of
            // 500 with a ratio of 2000 gives 500 × 1.2 = 600.
            int res = (int)(conf.subsidy * (1f + root.CfeelCalc().subsidy_ratio / 10000f));
            // The computed value replaces the stored one, so GetSubsidy and MultiSubsidy work from
            // it afterwards.
            subsidy.Value = res;
            return res;
        }


        /// <summary>
        /// 乘上补助(入学时，当月会影响爱校投入)
        /// </summary>
        public int MultiSubsidy(int multi)
        {
            // The stored subsidy is multiplied in place, so repeated calls compound: 600 doubled
            // twice becomes 2400.
            subsidy.Value *= multi;
            return subsidy.Value;
        }


        /// <summary>
        /// 获取每月还款
        /// </summary>
        public int GetRefund() { return remonth.Value > 0 ? refund.Value : 0; }


        /// <summary>
        /// 计算每月还款
        /// </summary>
        public int LoanCalc(int year)
        {
            var config = ConfManager.Instance;
            // The loan amount depends only on the school's current level.
            int money = config.SchoolLevels[root.Attr.Level.Value].loan_money;
            // With no loan config for this term, the whole loan amount comes back without interest
            // or any split by month.
            if (!config.SchoolLoans.ContainsKey(year)) return money;

            // 利息=贷款金额×利率
            int interest = (int)(money * config.SchoolLoans[year].rate / 100f);
            // The rate is a percentage. Example: 10000 at rate 5 over 2 years gives interest 500,
            // a total of 10500 and 24 months.
            int months = year * 12;
            money += interest;
            // This is integer ceiling division: (10500 - 1) / 24 + 1 = 437 + 1 = 438, so the
            // payments cover at least the total.
            return (money - 1) / months + 1;
        }


        /// <summary>
        /// 贷款开始
        /// </summary>
        public void LoanStart(int year)
        {
            // The month count and the payment are set together, because GetRefund returns the
            // payment only while remonth is above zero.
            remonth.Value = year * 12;
            refund.Value = LoanCalc(year);

            // 兑现贷款效果
            var level = ConfManager.Instance.SchoolLevels[root.Attr.Level.Value];
            // The school gets the loan money at once and loses reputation, both taken from the
            // same level row that LoanCalc used.
            root.Attr.Money.Change(level.loan_money);
            root.Attr.Repute.Change(-level.loan_repute);
        }


        /// <summary>
        /// 获取政策效果
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float result = 0f;
            PolicyItem conf;
            var config = ConfManager.Instance;
            // Sums the effect of the current policy of each kind.
            foreach (var pair in policy.Datas)
            {
                conf = config.PolicyItems[pair.Key][pair.Value];
                // A negative colg_lmt means the policy applies to every colg value. Otherwise it
                // applies only to an exact match.
                if (conf.colg_lmt < 0 || conf.colg_lmt == colg)
                    result += conf.GetEffect((int)type);
            }

            return result;
        }


        /// <summary>
        /// 是否能举办活动
        /// </summary>
        public bool CanHold(ActivityItem conf)
        {
            int year = root.TimeMgr.CurrentYear;
            if (conf.start_year > year)
                return false;
            // A times_year above zero limits the activity to years divisible by it: with
            // times_year 3, year 6 passes and year 7 does not.
            if (conf.times_year > 0 && year % conf.times_year != 0)
                return false;
            return true;
        }


        /// <summary>
        /// 举办活动
        /// </summary>
        public bool ActivityHold(ActivityItem conf)
        {
            // 花费不足，直接失败
            var cost = ConfManager.Instance.ActivityCosts[root.Attr.Level.Value][conf.id];
            // When the school cannot pay, the outcome -1 effects are applied and no money is
            // charged.
            if (!root.Attr.Money.Check(-cost.cost))
            {
                ActivityEffc(conf, -1);
                return false;
            }

            // 花费
            root.Attr.Money.Change(-cost.cost);
            // The cost is taken before the success effects are applied.
            ActivityEffc(conf, 1);
            return true;
        }


        /// <summary>
        /// 活动影响效果
        /// </summary>
        /// <param name="conf">活动配置</param>
        /// <param name="hold">是否举办成功</param>
        public void ActivityEffc(ActivityItem conf, int hold)
        {
            var config = ConfManager.Instance;
            // An activity with no effect config for this outcome does nothing and shows no prompt.
            if (!config.ActivityEffcs.ContainsKey(conf.id)) return;
            if (!config.ActivityEffcs[conf.id].ContainsKey(hold)) return;

            var effc = config.ActivityEffcs[conf.id][hold];
            root.AddEffect(-1, effc, 1f);
            // A prompt is shown only when the effect has a non-empty description key.
            if (effc.desc != string.Empty) root.DoSchoolPrompt(LanguageTool.Get(effc.desc));
        }


        // 检查比赛
        public bool CheckContest()
        {
            // Returns true as soon as any configured contest can be joined. It returns false when
            // no contests are configured.
            foreach (var item in ConfManager.Instance.ContestItems.Values)
            {
                if (CanJoin(item))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// 是否能参加比赛
        /// 是否有对应联合会
        /// </summary>
        public bool CanJoin(ContestItem conf)
        {
            // A contest can be joined only when association data exists under the same id as the
            // contest and that club is built (a club still being built is at level 0).
            return root.AssociaMgr.GetData(conf.id) != null && root.AssociaMgr.GetData(conf.id).Level > 0;
        }


        /// <summary>
        /// 参加比赛
        /// 1. 扣除费用
        /// 2. 参赛是否成功
        /// </summary>
        public int ContestHold(ContestItem conf)
        {
            var config = ConfManager.Instance;
            var cost = config.ContestCosts[root.Attr.Level.Value][conf.id];
            // When the school cannot pay, -1 is returned after applying the -1 outcome, and
            // nothing is charged.
            if (!root.Attr.Money.Check(-cost.cost))
            {
                ContestBack(conf, -1);
                return -1;
            }

            // 花费
            root.Attr.Money.Change(-cost.cost);
            AssociaData data = root.AssociaMgr.GetData(conf.id);
            // contest_rate is compared with a draw from CommonTool.Random(0, 10000), so it works
            // as a chance out of 10000 that depends on the association's ident and level.
            if (CommonTool.Random(0, 10000) < config.AssociaLevels[data.Ident][data.Level].contest_rate)
            {
                ContestBack(conf, 1);
                // Only wins are added to the record manager's contest tally.
                root.RecordMgr.Contest.Append(conf.id, 1);
                return 1;
            }

            // Returns 0 for a paid entry that did not win.
            ContestBack(conf, 0);
            return 0;
        }


        /// <summary>
        /// 比赛返回
        /// </summary>
        /// <param name="conf">比赛配置</param>
        /// <param name="back">返回类型</param>
        public void ContestBack(ContestItem conf, int back)
        {
            var config = ConfManager.Instance;
            // Outcome codes with no config, or contests with no config, leave everything
            // unchanged.
            if (!config.ContestBacks.ContainsKey(conf.id)) return;
            if (!config.ContestBacks[conf.id].ContainsKey(back)) return;

            // 联合会人气，学校知名度，学校资金
            var result = config.ContestBacks[conf.id][back];
            // The configured amounts are applied as signed changes to the association's
            // popularity, the school's impact and the school's money.
            root.AssociaMgr.GetData(conf.id).Popular.Change(result.popular);
            root.Attr.Impact.Change(result.impact);
            root.Attr.Money.Change(result.money);
        }


        /// <summary>
        /// 加载
        /// </summary>
        protected override void Load()
        {
            // Every store is initialised from its saved data before the policy dictionary is
            // patched below.
            policy.Init();
            subsidy.Init();
            refund.Init();
            remonth.Init();
            contest.Init();
            activity.Init();

            var config = ConfManager.Instance;
            // Adds the initial policy for any configured kind missing from the saved dictionary,
            // so GetEffect and the Policy view cover every kind.
            foreach (var conf in config.PolicyKinds.Values)
            {
                if (!policy.Datas.ContainsKey(conf.kind))
                    policy.Append(conf.kind, conf.init_id);
            }
        }


        /// <summary>
        /// 创建
        /// </summary>
        protected override void Create()
        {
            var config = ConfManager.Instance;
            var newdata = new Dictionary<int, int>();
            foreach (var conf in config.PolicyKinds.Values)
                newdata[conf.kind] = conf.init_id;

            policy.Init(newdata);
            // A new school starts with the constant subsidy, no monthly payment and no months left
            // to repay.
            subsidy.Init(config.GetConstInt("SubsidyMoney"));
            refund.Init(0);
            remonth.Init(0);
            contest.Init();
            activity.Init();
        }


        /// <summary>
        /// 月处理
        /// </summary>
        protected override void MonthHandle()
        {
            // Stops at zero, after which GetRefund returns 0.
            if (remonth.Value > 0) remonth.Value--;
        }


        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
        }


        /// <summary>
        /// 读档时初始化
        /// </summary>
        protected override void Init(Hashtable table)
        {
        }


        /// <summary>
        /// 转换成存档数据
        /// </summary>
        protected override Hashtable Pack() { return null; }
    }
}
