/*
 * SchoolData is the root object of one saved school. It owns the persisted counters, sets and
 * facility managers, and builds each with itself plus a short storage key. Create starts a new
 * save and Load restores one: each calls storage_mgr.Init first, then initialises every component
 * in a fixed order, then calls SaveKeys. Once built, it ticks countdowns on the time manager's
 * day, month and year events, and totals scores, costs, income and effects across the managers. It
 * also picks config rows by value range and raises the UI events through DoNotifyEvent.
 */
using System;
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class SchoolData : NotifyData, IRootManager
    {
        /// <summary>
        /// Time source passed to the constructor; its day, month and year events drive the private
        /// handlers at the bottom of the class.
        /// </summary>
        private ITimeManager time_mgr;
        /// <summary>
        /// Created last in the constructor and initialised first in Create and Load, before any
        /// component's Init runs.
        /// </summary>
        private StorageMgr storage_mgr;
        private SchoolAttr attr;

        /// <summary>
        /// Persisted copy of time_mgr.CurrentTime, rewritten every day so Load can hand it back to
        /// time_mgr.Init.
        /// </summary>
        private StorageInt time;
        private StorageInt guide;
        /// <summary>
        /// thing, gossip and patent are day countdowns: Create seeds them with random values and
        /// OnDayChange lowers them by one each day, stopping at zero.
        /// </summary>
        private StorageInt thing;
        private StorageInt gossip;
        private StorageInt patent;
        /// <summary>
        /// Reset to 0 at the start of every month by OnMonthChange.
        /// </summary>
        private StorageInt sponsor;

        private StorageSetS aguide;
        /// <summary>
        /// ytrigg is cleared every year and mtrigg every month; apart from that, this class only
        /// initialises them and hands them out.
        /// </summary>
        private StorageSetS ytrigg;
        private StorageSetS mtrigg;

        /// <summary>
        /// Read by CondValue(ThingCond), which uses the condition's type3 as the key.
        /// </summary>
        private StorageDict enroll;

        private RecordMgr record_mgr;
        private GovernMgr govern_mgr;
        private LibraryMgr library_mgr;
        private StadiumMgr stadium_mgr;
        private DormtryMgr dormtry_mgr;
        private CanteenMgr canteen_mgr;
        private AssociaMgr associa_mgr;
        private ServiceMgr service_mgr;
        private LogistcMgr logistc_mgr;
        private CooperaMgr coopera_mgr;
        private CollegeMgr college_mgr;
        private WarningMgr warning_mgr;
        /// <summary>
        /// Each manager is given this object and its own short key in the constructor; the keys are
        /// all different.
        /// </summary>
        private BusinessMgr business_mgr;

        //订阅事件
        public event NotifyEvent<bool> OnMoneyWarning;

        public event NotifyEvent<int> OnTeacherChange;
        public event NotifyEvent<int> OnStudentChange;

        public event NotifyEvent<int> OnCollegeBuild;

        public event NotifyEvent<int> OnCooperaUnlock;
        public event NotifyEvent<int> OnCooperaArrive;

        public event NotifyEvent<int> OnCanteenEnter;
        public event NotifyEvent<int> OnCanteenLeave;
        public event NotifyEvent<int> OnCanteenUpgrade;

        public event NotifyEvent<int> OnDormtryUpgrade;
        public event NotifyEvent<int> OnDormtryExpend;

        public event NotifyEvent<int> OnLibraryBuild;
        public event NotifyEvent<int> OnLibraryUpgrade;

        public event NotifyEvent<int> OnStadiumBuild;
        public event NotifyEvent<int> OnStadiumUpgrade;

        public event NotifyEvent<int> OnAssociaBuild;
        public event NotifyEvent<int> OnAssociaUnlock;
        public event NotifyEvent<int> OnAssociaUpgrade;

        public event NotifyEvent<int> OnServiceBuild;
        public event NotifyEvent<int> OnServiceUpgrade;

        public event NotifyEvent<int> OnLogistcBuild;
        public event NotifyEvent<int> OnLogistcUpgrade;

        public event NotifyEvent<int> OnElectivUnlock;

        public event NotifyEvent<int> OnCbuildBuild;
        public event NotifyEvent<int> OnCbuildUpgrade;

        public event NotifyEvent<int> OnSubjectOpen;

        public event NotifyEvent<int, ProjectPause> OnProjectPause;
        public event NotifyEvent<int> OnProjectOver;
        public event NotifyEvent<int, int> OnProjectPrize;

        /// <summary>
        /// OnSchoolNotify fires for explicit DoSchoolNotify calls and also for the text
        /// RandomGossip picks when the gossip countdown runs out.
        /// </summary>
        public event NotifyEvent<string> OnSchoolPrompt;
        public event NotifyEvent<string> OnSchoolNotify;

        //基本接口
        public int Index
        {
            // Slot number passed to storage_mgr.Init by the last Create or Load.
            get { return storage_mgr.Index; }
        }

        public int Score
        {
            // Adds the eight facility scores, the scaled impact and repute scores and the score of
            // every college in college_mgr.
            get
            {
                int score = canteen_mgr.Score;
                score += dormtry_mgr.Score;
                score += library_mgr.Score;
                score += stadium_mgr.Score;
                score += associa_mgr.Score;
                score += service_mgr.Score;
                score += logistc_mgr.Score;
                score += coopera_mgr.Score;
                score += ImpactScore;
                score += ReputeScore;
                foreach (CollegeData cd in college_mgr.Datas.Values)
                {
                    score += cd.Score;
                }
                return score;
            }
        }

        public int Syear
        {
            get
            {
                // Compares the last four decimal digits of CurrentTime with the "Teach2End"
                // constant. Example: CurrentTime 1234567 leaves 4567, and with a deadline of 4000
                // the current year is returned. A remainder equal to the deadline or below it
                // returns the previous year.
                int deadline = SchoolMaster.Conf.ConfManager.Instance.GetConstInt("Teach2End");
                if ((time_mgr.CurrentTime % 10000) > deadline)
                {
                    return time_mgr.CurrentYear;
                }
                else
                {
                    return time_mgr.CurrentYear - 1;
                }
            }
        }

        public ITimeManager TimeMgr
        {
            get { return time_mgr; }
        }

        public StorageMgr StorageMgr
        {
            get { return storage_mgr; }
        }

        public SchoolAttr Attr
        {
            get { return attr; }
        }

        public StorageInt Guide
        {
            get { return guide; }
        }

        public StorageInt Thing
        {
            get { return thing; }
        }

        public StorageInt Gossip
        {
            get { return gossip; }
        }

        public StorageInt Patent
        {
            get { return patent; }
        }

        public StorageInt Sponsor
        {
            get { return sponsor; }
        }

        public StorageSetS Aguide
        {
            get { return aguide; }
        }

        public StorageSetS Ytrigg
        {
            get { return ytrigg; }
        }

        public StorageSetS Mtrigg
        {
            get { return mtrigg; }
        }

        public StorageDict Enroll
        {
            get { return enroll; }
        }

        public RecordMgr RecordMgr
        {
            get { return record_mgr; }
        }

        public GovernMgr GovernMgr
        {
            get { return govern_mgr; }
        }

        public LibraryMgr LibraryMgr
        {
            get { return library_mgr; }
        }

        public StadiumMgr StadiumMgr
        {
            get { return stadium_mgr; }
        }

        public DormtryMgr DormtryMgr
        {
            get { return dormtry_mgr; }
        }

        public CanteenMgr CanteenMgr
        {
            get { return canteen_mgr; }
        }

        public AssociaMgr AssociaMgr
        {
            get { return associa_mgr; }
        }

        public ServiceMgr ServiceMgr
        {
            get { return service_mgr; }
        }

        public LogistcMgr LogistcMgr
        {
            get { return logistc_mgr; }
        }

        public CooperaMgr CooperaMgr
        {
            get { return coopera_mgr; }
        }

        public CollegeMgr CollegeMgr
        {
            get { return college_mgr; }
        }

        public WarningMgr WarningMgr
        {
            get { return warning_mgr; }
        }

        public BusinessMgr BusinessMgr
        {
            get { return business_mgr; }
        }

        public int ImpactScore
        {
            get
            {
                // Linear in impact: with a constant of 5 and Impact.Intv 20 the result is 100. A
                // negative Intv gives a negative score.
                return SchoolMaster.Conf.ConfManager.Instance.GetConstInt("ImpactCalcScore") * attr.Impact.Intv;
            }
        }

        public int ReputeScore
        {
            get
            {
                // Works the same way as ImpactScore, using the "ReputeCalcScore" constant and
                // Repute.Intv.
                return SchoolMaster.Conf.ConfManager.Instance.GetConstInt("ReputeCalcScore") * attr.Repute.Intv;
            }
        }

        //创建与加载
        public SchoolData(ITimeManager manager)
        {
            // Subscribes to the time events before any storage exists, so the handlers must not
            // run until Create or Load has initialised the fields they touch.
            time_mgr = manager;
            manager.OnDayChange += OnDayChange;
            manager.OnMonthChange += OnMonthChange;
            manager.OnYearChange += OnYearChange;

            // Every component receives this object and a distinct key here; none of them is
            // initialised until Create or Load runs.
            attr = new SchoolAttr(this, "attr");

            time = new StorageInt(this, "time");
            guide = new StorageInt(this, "gui");
            thing = new StorageInt(this, "thi");
            gossip = new StorageInt(this, "gos");
            patent = new StorageInt(this, "pat");
            sponsor = new StorageInt(this, "spo");

            aguide = new StorageSetS(this, "agu");
            ytrigg = new StorageSetS(this, "ytr");
            mtrigg = new StorageSetS(this, "mtr");

            enroll = new StorageDict(this, "enr");

            record_mgr = new RecordMgr(this, "rec");
            govern_mgr = new GovernMgr(this, "gov");
            library_mgr = new LibraryMgr(this, "lib");
            stadium_mgr = new StadiumMgr(this, "sta");
            dormtry_mgr = new DormtryMgr(this, "dorm");
            canteen_mgr = new CanteenMgr(this, "catn");
            associa_mgr = new AssociaMgr(this, "asso");
            service_mgr = new ServiceMgr(this, "serv");
            logistc_mgr = new LogistcMgr(this, "logi");
            coopera_mgr = new CooperaMgr(this, "copr");
            college_mgr = new CollegeMgr(this, "colg");
            warning_mgr = new WarningMgr(this, "warn");
            business_mgr = new BusinessMgr(this, "busi");

            // Assigned after all components are built, so StorageMgr returns null while their
            // constructors run.
            storage_mgr = new StorageMgr();
        }

        public void Load(int index)
        {
            // The false flag loads an existing slot, whereas Create passes true; every Init below
            // reads from the slot opened here.
            storage_mgr.Init(index, false);
            attr.Init();

            time.Init();
            guide.Init();
            thing.Init();
            gossip.Init();
            patent.Init();
            sponsor.Init();

            aguide.Init();
            ytrigg.Init();
            mtrigg.Init();

            enroll.Init();

            // time must be initialised before this line, because the stored value restores the
            // clock.
            time_mgr.Init(time.Value);
            record_mgr.Init();
            govern_mgr.Init();
            library_mgr.Init();
            stadium_mgr.Init();
            dormtry_mgr.Init();
            canteen_mgr.Init();
            associa_mgr.Init();
            service_mgr.Init();
            logistc_mgr.Init();
            coopera_mgr.Init();
            college_mgr.Init();
            warning_mgr.Init();
            business_mgr.Init();

            // Called only after every component has initialised its storage.
            storage_mgr.SaveKeys();

            // Load raises the money warning right away so listeners see the restored state; Create
            // does not.
            DoMoneyWarning();
        }

        public void Create(int index)
        {
            ConfManager config = ConfManager.Instance;
            // The start time seeds both the persisted copy and time_mgr, so the two agree from the
            // first day.
            int start_time = config.GetConstInt("GameStartTime");

            storage_mgr.Init(index, true);
            attr.Init();

            time.Init(start_time);
            time_mgr.Init(start_time);

            guide.Init(0);
            // The configured maximum gets +1 before the call. RandomGossip passes a list's Count
            // as the upper bound when picking an index, which fits an exclusive upper bound, so
            // the +1 lets the maximum itself come up. Example: min 3 and max 5 become Random(3,
            // 6).
            int cdtime = CommonTool.Random(config.GetConstInt("ThingCDTimeMin"), config.GetConstInt("ThingCDTimeMax") + 1);
            thing.Init(cdtime);
            cdtime = CommonTool.Random(config.GetConstInt("GossipCDTimeMin"), config.GetConstInt("GossipCDTimeMax") + 1);
            gossip.Init(cdtime);
            cdtime = CommonTool.Random(config.GetConstInt("PatentCDTimeMin"), config.GetConstInt("PatentCDTimeMax") + 1);
            patent.Init(cdtime);
            sponsor.Init(0);

            aguide.Init();
            ytrigg.Init();
            mtrigg.Init();

            enroll.Init();

            // Same component order as Load, without the time_mgr call, because time_mgr was
            // already set from start_time above.
            record_mgr.Init();
            govern_mgr.Init();
            library_mgr.Init();
            stadium_mgr.Init();
            dormtry_mgr.Init();
            canteen_mgr.Init();
            associa_mgr.Init();
            service_mgr.Init();
            logistc_mgr.Init();
            coopera_mgr.Init();
            college_mgr.Init();
            warning_mgr.Init();
            business_mgr.Init();

            storage_mgr.SaveKeys();
        }

        public long ExpectFee()
        {
            // Multiplies the months strictly between now and the "ExpectCalcMonth" month by the
            // current monthly expenditure. Example: month 3 with calc month 9 gives 5 months;
            // month 10 gives 12-10+9-1 = 10; month equal to the calc month gives 11; the month
            // just before it gives 0.
            int month = time_mgr.CurrentMonth;
            int calc_month = SchoolMaster.Conf.ConfManager.Instance.GetConstInt("ExpectCalcMonth");
            if (month >= calc_month)
            {
                return (12 - month + calc_month - 1) * GetExpend();
            }
            return (calc_month - month - 1) * GetExpend();
        }

        public long GetExpend()
        {
            // Adds the KeepCost of eight facility managers, the KeepCost of each college, teacher
            // wages and govern_mgr's refund. The result is taken as one month's cost by ExpectFee.
            long cost = 0;
            cost += canteen_mgr.KeepCost();
            cost += dormtry_mgr.KeepCost();
            cost += library_mgr.KeepCost();
            cost += stadium_mgr.KeepCost();
            cost += service_mgr.KeepCost();
            cost += associa_mgr.KeepCost();
            cost += logistc_mgr.KeepCost();
            cost += business_mgr.KeepCost();

            foreach (CollegeData cd in college_mgr.Datas.Values)
            {
                cost += cd.KeepCost();
            }
            cost += college_mgr.GetTchWage();
            cost += govern_mgr.GetRefund();
            return cost;
        }

        public long GetIncome()
        {
            // Monthly income: the government subsidy, canteen rent and the last recorded takings
            // of the canteen, stadium, business and colleges.
            long money = 0;
            money += govern_mgr.GetSubsidy();
            money += canteen_mgr.MonthRent();
            money += canteen_mgr.GetLastfit();
            money += stadium_mgr.GetLastfit();
            money += business_mgr.GetLastfit();
            money += college_mgr.GetLastshr();
            return money;
        }

        public int CondValue(CondObject cond)
        {
            ConfManager mgr = ConfManager.Instance;
            // lmt_type picks the measure. Condition types not listed in this switch yield 0, so
            // any threshold above 0 on them can never be met.
            CondType type = (CondType)cond.lmt_type;
            switch (type)
            {
                // These ten college-related types are answered entirely by college_mgr.
                case CondType.学院等级:
                case CondType.学院教师:
                case CondType.学院文章:
                case CondType.学院专利:
                case CondType.学院奖项:
                case CondType.学院设施:
                case CondType.学院选修:
                case CondType.累计毕业:
                case CondType.累计升学:
                case CondType.累计留学:
                    return college_mgr.CondValue(cond);
                case CondType.食堂等级:
                    // Each of the seven level cases counts the entries in one manager whose Level
                    // is at least lmt_args1. Example: canteens at levels 1, 3 and 4 with lmt_args1
                    // 3 give 2.
                    int ccount = 0;
                    foreach (CanteenData cc in canteen_mgr.Datas.Values)
                    {
                        if (cc.Level >= cond.lmt_args1) { ccount++; }
                    }
                    return ccount;
                case CondType.宿舍等级:
                    int dcount = 0;
                    foreach (DormtryData dd in dormtry_mgr.Datas.Values)
                    {
                        if (dd.Level >= cond.lmt_args1) { dcount++; }
                    }
                    return dcount;
                case CondType.图书馆等级:
                    int lcount = 0;
                    foreach (LibraryData ld in library_mgr.Datas.Values)
                    {
                        if (ld.Level >= cond.lmt_args1) { lcount++; }
                    }
                    return lcount;
                case CondType.体育馆等级:
                    int tcount = 0;
                    foreach (StadiumData sd in stadium_mgr.Datas.Values)
                    {
                        if (sd.Level >= cond.lmt_args1) { tcount++; }
                    }
                    return tcount;
                case CondType.后勤等级:
                    int hcount = 0;
                    foreach (LogistcData hd in logistc_mgr.Datas.Values)
                    {
                        if (hd.Level >= cond.lmt_args1) { hcount++; }
                    }
                    return hcount;
                case CondType.服务等级:
                    int fcount = 0;
                    foreach (ServiceData fd in service_mgr.Datas.Values)
                    {
                        if (fd.Level >= cond.lmt_args1) { fcount++; }
                    }
                    return fcount;
                case CondType.社团等级:
                    int acount = 0;
                    foreach (AssociaData ad in associa_mgr.Datas.Values)
                    {
                        if (ad.Level >= cond.lmt_args1) { acount++; }
                    }
                    return acount;
                case CondType.合作数据:
                    int coopera_count = 0;
                    // lmt_args1 is a cooperation id here; the value is the size of its Info.Datas,
                    // or 0 if that id is not present.
                    CooperaData cpr = coopera_mgr.GetData(cond.lmt_args1);
                    if (cpr != null)
                    {
                        coopera_count = cpr.Info.Datas.Count;
                    }
                    return coopera_count;
            }
            return 0;
        }

        public long CondValue(ThingCond conf)
        {
            // type2 picks the group and type3 the item inside it. An unknown item breaks out to
            // the final return 0.
            switch ((Value0Type)conf.type2)
            {
                case Value0Type.时间:
                    switch ((Value0_0Type)conf.type3)
                    {
                        case Value0_0Type.年:
                            return time_mgr.CurrentYear;
                        case Value0_0Type.月:
                            return time_mgr.CurrentMonth;
                        case Value0_0Type.日:
                            return time_mgr.CurrentDay;
                    }
                    break;
                case Value0Type.属性:
                    switch ((Value0_1Type)conf.type3)
                    {
                        case Value0_1Type.货币:
                            return attr.Money.Value;
                        case Value0_1Type.等级:
                            return attr.Level.Value;
                        case Value0_1Type.声望:
                            return attr.Impact.Intv;
                        case Value0_1Type.名声:
                            return attr.Repute.Intv;
                        case Value0_1Type.教学:
                            return attr.Teach;
                        case Value0_1Type.国内政府看法:
                            return attr.Cfeel.Intv;
                        case Value0_1Type.西方政府看法:
                            return attr.Wfeel.Intv;
                    }
                    break;
                case Value0Type.招生:
                    // For the last two groups, type3 is used directly as the key into enroll or
                    // the government policy store.
                    return enroll.Get(conf.type3);
                case Value0Type.政策:
                    return govern_mgr.Policy.Get(conf.type3);
            }
            return 0;
        }

        public void AddEffect(int type1, int type2, int operate, int value)
        {
            // Only type1 == 1, the school attributes, is handled; any other type1, stat or operate
            // value leaves state unchanged.
            if (type1 == 1)
            {
                Value0_1Type stype = (Value0_1Type)type2;
                switch (stype)
                {
                    case Value0_1Type.货币:
                        switch ((OperateType)operate)
                        {
                            // Subtraction passes the negated value to Change, and the equals case
                            // calls Update to overwrite.
                            case OperateType.加: attr.Money.Change(value); break;
                            case OperateType.减: attr.Money.Change(-value); break;
                            case OperateType.等于: attr.Money.Update(value); break;
                        }
                        break;
                    case Value0_1Type.声望:
                        switch ((OperateType)operate)
                        {
                            case OperateType.加: attr.Impact.Change(value); break;
                            case OperateType.减: attr.Impact.Change(-value); break;
                            case OperateType.等于: attr.Impact.Update(value); break;
                        }
                        break;
                    case Value0_1Type.名声:
                        switch ((OperateType)operate)
                        {
                            case OperateType.加: attr.Repute.Change(value); break;
                            case OperateType.减: attr.Repute.Change(-value); break;
                            case OperateType.等于: attr.Repute.Update(value); break;
                        }
                        break;
                    case Value0_1Type.教学:
                        switch ((OperateType)operate)
                        {
                            // Teach is a plain value, so it is changed in place instead of through
                            // Change or Update.
                            case OperateType.加: attr.Teach += value; break;
                            case OperateType.减: attr.Teach -= value; break;
                            case OperateType.等于: attr.Teach = value; break;
                        }
                        break;
                    case Value0_1Type.国内政府看法:
                        switch ((OperateType)operate)
                        {
                            case OperateType.加: attr.Cfeel.Change(value); break;
                            case OperateType.减: attr.Cfeel.Change(-value); break;
                            case OperateType.等于: attr.Cfeel.Update(value); break;
                        }
                        break;
                    case Value0_1Type.西方政府看法:
                        switch ((OperateType)operate)
                        {
                            case OperateType.加: attr.Wfeel.Change(value); break;
                            case OperateType.减: attr.Wfeel.Change(-value); break;
                            case OperateType.等于: attr.Wfeel.Update(value); break;
                        }
                        break;
                }
            }
        }

        public void AddEffect(int colg, EffectObject effc, float ratio = 1.0f)
        {
            // Each effect value is scaled by ratio and paired with its limit from effc.limits, or
            // 0 when that key has no limit. Example: effect 10 with ratio 0.5 is applied as 5.
            foreach (KeyValuePair<int, float> pair in effc.effects)
            {
                if (!effc.limits.ContainsKey(pair.Key))
                {
                    AddValue(colg, pair.Key, pair.Value * ratio, 0);
                }
                else
                {
                    AddValue(colg, pair.Key, pair.Value * ratio, effc.limits[pair.Key]);
                }
            }
        }

        public void AddValue(int colg, int type, float value, int limit)
        {
            // School-wide types change attr directly and ignore both colg and limit. Types not
            // listed here are dropped.
            EffectType etype = (EffectType)type;
            switch (etype)
            {
                case EffectType.SchoolImpact:
                    attr.Impact.Change(value);
                    break;
                case EffectType.SchoolRepute:
                    attr.Repute.Change(value);
                    break;
                case EffectType.SchoolCfeel:
                    attr.Cfeel.Change(value);
                    break;
                case EffectType.SchoolWfeel:
                    attr.Wfeel.Change(value);
                    break;
                case EffectType.GraduatedRate:
                case EffectType.AdmissionRate:
                case EffectType.AbroadRate:
                case EffectType.SecondStuRate:
                case EffectType.ThirdStuRate:
                case EffectType.StudentFeel:
                case EffectType.TeacherFeel:
                    // A positive colg targets one college and is skipped if that id does not
                    // exist; zero or a negative colg applies the value to every college.
                    if (colg > 0)
                    {
                        CollegeData cd = college_mgr.GetData(colg);
                        if (cd != null)
                        {
                            cd.AddValue(type, value, limit);
                        }
                    }
                    else
                    {
                        foreach (CollegeData cd in college_mgr.Datas.Values)
                        {
                            cd.AddValue(type, value, limit);
                        }
                    }
                    break;
            }
        }

        public float GetEffect(int colg, EffectType type)
        {
            float result = 0;
            // Adds the contribution of each facility manager for the given college and type, plus
            // the elective effect from college_mgr. OnDayChange passes -1 as colg.
            result += govern_mgr.GetEffect(colg, type);
            result += canteen_mgr.GetEffect(colg, type);
            result += dormtry_mgr.GetEffect(colg, type);
            result += library_mgr.GetEffect(colg, type);
            result += stadium_mgr.GetEffect(colg, type);
            result += service_mgr.GetEffect(colg, type);
            result += associa_mgr.GetEffect(colg, type);
            result += logistc_mgr.GetEffect(colg, type);
            result += college_mgr.ElecEffect(type);

            // Only the two feel types get an extra flat bonus from the row for the current school
            // level.
            SchoolLevel level_conf = ConfManager.Instance.SchoolLevels[attr.Level.Value];
            switch (type)
            {
                case EffectType.StudentFeel:
                    result += level_conf.sfeel_point;
                    break;
                case EffectType.TeacherFeel:
                    result += level_conf.tfeel_point;
                    break;
            }
            return result;
        }

        public bool HandleUpg()
        {
            ConfManager mgr = ConfManager.Instance;
            // Moves up at most one level per call. It stays put if no condition table exists for
            // the next level or any condition's value is below lmt_value. An empty condition table
            // means the next level is granted at once.
            int next_level = attr.Level.Value + 1;
            if (!mgr.SchoolConds.ContainsKey(next_level))
            {
                return false;
            }
            foreach (SchoolCond cond in mgr.SchoolConds[next_level].Values)
            {
                // Each SchoolCond is evaluated through CondValue(CondObject), so it follows the
                // counting rules above.
                if (CondValue(cond) < cond.lmt_value)
                {
                    return false;
                }
            }

            attr.Level.Update(next_level);
            return true;
        }

        public bool CheckFunc(string key, out string desc)
        {
            // desc is only filled when the function is blocked. Keys missing from FuncDescs are
            // always allowed.
            desc = string.Empty;
            ConfManager mgr = ConfManager.Instance;
            if (!mgr.FuncDescs.ContainsKey(key))
            {
                return true;
            }
            FuncDesc conf = mgr.FuncDescs[key];
            // Blocked while the school level is below the configured limit; a level equal to the
            // limit passes.
            if (conf.limit > attr.Level.Value)
            {
                desc = conf.limit_desc;
                return false;
            }
            return true;
        }

        public SchoolCalc1 ImpactCalc()
        {
            SchoolCalc1 result = null;
            // Returns the first row whose inclusive range holds the value. If none does, it falls
            // back to the first row in the list, so null comes back only for an empty list.
            // Example: rows [0,99] and [100,199] with impact 250 return the first row.
            int impact = attr.Impact.Intv;
            foreach (SchoolCalc1 conf in ConfManager.Instance.SchoolCalc1s)
            {
                if (conf.impact_dw <= impact && conf.impact_up >= impact)
                {
                    result = conf;
                    break;
                }
                if (result == null)
                {
                    result = conf;
                }
            }
            return result;
        }

        public SchoolCalc2 ReputeCalc()
        {
            SchoolCalc2 result = null;
            // Same range search and first-row fallback as ImpactCalc, applied to Repute.Intv.
            int repute = attr.Repute.Intv;
            foreach (SchoolCalc2 conf in ConfManager.Instance.SchoolCalc2s)
            {
                if (conf.repute_dw <= repute && conf.repute_up >= repute)
                {
                    result = conf;
                    break;
                }
                if (result == null)
                {
                    result = conf;
                }
            }
            return result;
        }

        public SchoolCalc3 CfeelCalc()
        {
            SchoolCalc3 result = null;
            // Same range search and first-row fallback, applied to Cfeel.Intv.
            int cfeel = attr.Cfeel.Intv;
            foreach (SchoolCalc3 conf in ConfManager.Instance.SchoolCalc3s)
            {
                if (conf.cfeel_dw <= cfeel && conf.cfeel_up >= cfeel)
                {
                    result = conf;
                    break;
                }
                if (result == null)
                {
                    result = conf;
                }
            }
            return result;
        }

        public StudentFeel SfeelCalc()
        {
            StudentFeel result = null;
            // Same lookup, keyed on the overall student feel reported by college_mgr.
            int sfeel = college_mgr.GetStudentFeel();
            foreach (StudentFeel conf in ConfManager.Instance.StudentFeels)
            {
                if (conf.feel_dw <= sfeel && conf.feel_up >= sfeel)
                {
                    result = conf;
                    break;
                }
                if (result == null)
                {
                    result = conf;
                }
            }
            return result;
        }

        public StudentCalc1 PressConf(int value)
        {
            // Returns the matching row straight away; otherwise falls back to the first row, or
            // null when the list is empty.
            StudentCalc1 result = null;
            foreach (StudentCalc1 conf in ConfManager.Instance.StudentCalc1s)
            {
                if (value <= conf.point_up && value >= conf.point_dw)
                {
                    return conf;
                }
                if (result == null)
                {
                    result = conf;
                }
            }
            return result;
        }

        public StudentCalc2 PowerConf(int value)
        {
            // Same inclusive range search and first-row fallback as PressConf, over StudentCalc2s.
            StudentCalc2 result = null;
            foreach (StudentCalc2 conf in ConfManager.Instance.StudentCalc2s)
            {
                if (value <= conf.point_up && value >= conf.point_dw)
                {
                    return conf;
                }
                if (result == null)
                {
                    result = conf;
                }
            }
            return result;
        }

        public DepartCalc3 QualtConf(int value)
        {
            // Same search over the qualt_dw and qualt_up bounds of DepartCalc3s.
            DepartCalc3 result = null;
            foreach (DepartCalc3 conf in ConfManager.Instance.DepartCalc3s)
            {
                if (value <= conf.qualt_up && value >= conf.qualt_dw)
                {
                    return conf;
                }
                if (result == null)
                {
                    result = conf;
                }
            }
            return result;
        }

        public DepartCalc2 StudyConf(int level, int value)
        {
            // Unlike the lookups above, there is no fallback: null is returned when the level has
            // no table or no range holds the value, so callers must handle null.
            DepartCalc2 result = null;
            ConfManager mgr = ConfManager.Instance;
            if (mgr.DepartCalc2s.ContainsKey(level))
            {
                foreach (DepartCalc2 conf in mgr.DepartCalc2s[level])
                {
                    if (value >= conf.study_dw && value <= conf.study_up)
                    {
                        result = conf;
                        break;
                    }
                }
            }
            return result;
        }

        //触发逻辑
        private void OnDayChange() //每日处理一些数据
        {
            // Saving the clock every day keeps the persisted time in step for the next Load.
            time.Value = time_mgr.CurrentTime;
            if (thing.Value > 0) thing.Value--;
            // Only gossip re-arms itself: reaching zero runs RandomGossip, which sets a fresh
            // countdown. thing and patent stay at zero until other code sets them. Example: gossip
            // at 1 drops to 0 and triggers one message.
            if (gossip.Value > 0)
            {
                gossip.Value--;
                if (gossip.Value == 0)
                {
                    RandomGossip();
                }
            }
            if (patent.Value > 0) patent.Value--;
            // Impact and repute drift every day by the summed effect for colg -1.
            attr.Impact.Change(GetEffect(-1, EffectType.SchoolImpact));
            attr.Repute.Change(GetEffect(-1, EffectType.SchoolRepute));
        }

        private void OnMonthChange() //每月处理一些数据
        {
            // Monthly reset of the month trigger set and the sponsor counter.
            mtrigg.Clear();
            sponsor.Value = 0;
        }

        private void OnYearChange() //每年处理一些数据
        {
            // Yearly reset of the year trigger set.
            ytrigg.Clear();
        }

        private void RandomGossip()
        {
            ConfManager config = ConfManager.Instance;
            // The "GossipOrPrompt" constant acts as the percent chance of a gossip line. Example:
            // 30 sends roll results 0 to 29 to gossip and the rest to level prompts.
            if (CommonTool.Random(0, 100) < config.GetConstInt("GossipOrPrompt"))
            {
                List<string> gossips = config.GossipInfos;
                if (gossips.Count > 0)
                {
                    string gossip = gossips[CommonTool.Random(0, gossips.Count)];
                    DoSchoolNotify(gossip);
                }
            }
            else
            {
                int level = attr.Level.Value;
                List<PromptInfo> prompts = new List<PromptInfo>();
                // Only prompts whose level is at or below the current school level are eligible.
                foreach (PromptInfo prompt in config.PromptInfos)
                {
                    if (prompt.level <= level)
                    {
                        prompts.Add(prompt);
                    }
                }
                if (prompts.Count > 0)
                {
                    string info = prompts[CommonTool.Random(0, prompts.Count)].info;
                    DoSchoolNotify(info);
                }
            }
            // The countdown is re-armed even when no message was shown because the chosen list was
            // empty.
            gossip.Value = CommonTool.Random(config.GetConstInt("GossipCDTimeMin"), config.GetConstInt("GossipCDTimeMax") + 1);
        }

        //触发事件
        public void DoMoneyWarning()
        {
            // Listeners get true when the fees expected before the calc month exceed the money on
            // hand.
            this.DoNotifyEvent(OnMoneyWarning, ExpectFee() > attr.Money.Value);
        }

        public void DoTeacherChange()
        {
            // Teacher counts are recalculated in every college before the total is read, so the
            // event carries the fresh sum.
            foreach (CollegeData cd in college_mgr.Datas.Values)
            {
                cd.TeacherMgr.CalcCount();
            }
            this.DoNotifyEvent(OnTeacherChange, college_mgr.GetTchCount());
        }

        public void DoStudentChange()
        {
            // Same recount-then-notify order as DoTeacherChange, applied to students.
            foreach (CollegeData cd in college_mgr.Datas.Values)
            {
                cd.StudentMgr.CalcCount();
            }
            this.DoNotifyEvent(OnStudentChange, college_mgr.GetStuCount());
        }

        public void DoCollegeBuild(int id)
        {
            // This and the following Do methods pass their arguments unchanged to the matching
            // event.
            this.DoNotifyEvent(OnCollegeBuild, id);
        }

        public void DoCooperaUnlock(int id)
        {
            this.DoNotifyEvent(OnCooperaUnlock, id);
        }

        public void DoCooperaArrive(int id)
        {
            this.DoNotifyEvent(OnCooperaArrive, id);
        }

        public void DoCanteenEnter(int id)
        {
            this.DoNotifyEvent(OnCanteenEnter, id);
        }

        public void DoCanteenLeave(int id)
        {
            this.DoNotifyEvent(OnCanteenLeave, id);
        }

        public void DoCanteenUpgrade(int id)
        {
            this.DoNotifyEvent(OnCanteenUpgrade, id);
        }

        public void DoDormtryUpgrade(int id)
        {
            this.DoNotifyEvent(OnDormtryUpgrade, id);
        }

        public void DoDormtryExpend(int id)
        {
            this.DoNotifyEvent(OnDormtryExpend, id);
        }

        public void DoLibraryBuild(int id)
        {
            this.DoNotifyEvent(OnLibraryBuild, id);
        }

        public void DoLibraryUpgrade(int id)
        {
            this.DoNotifyEvent(OnLibraryUpgrade, id);
        }

        public void DoStadiumBuild(int id)
        {
            this.DoNotifyEvent(OnStadiumBuild, id);
        }

        public void DoStadiumUpgrade(int id)
        {
            this.DoNotifyEvent(OnStadiumUpgrade, id);
        }

        public void DoAssociaBuild(int id)
        {
            this.DoNotifyEvent(OnAssociaBuild, id);
        }

        public void DoAssociaUnlock(int id)
        {
            this.DoNotifyEvent(OnAssociaUnlock, id);
        }

        public void DoAssociaUpgrade(int id)
        {
            this.DoNotifyEvent(OnAssociaUpgrade, id);
        }

        public void DoServiceBuild(int id)
        {
            this.DoNotifyEvent(OnServiceBuild, id);
        }

        public void DoServiceUpgrade(int id)
        {
            this.DoNotifyEvent(OnServiceUpgrade, id);
        }

        public void DoLogistcBuild(int id)
        {
            this.DoNotifyEvent(OnLogistcBuild, id);
        }

        public void DoLogistcUpgrade(int id)
        {
            this.DoNotifyEvent(OnLogistcUpgrade, id);
        }

        public void DoElectivUnlock(int id)
        {
            this.DoNotifyEvent(OnElectivUnlock, id);
        }

        public void DoCbuildBuild(int id)
        {
            this.DoNotifyEvent(OnCbuildBuild, id);
        }

        public void DoCbuildUpgrade(int id)
        {
            this.DoNotifyEvent(OnCbuildUpgrade, id);
        }

        public void DoSubjectOpen(int id)
        {
            this.DoNotifyEvent(OnSubjectOpen, id);
        }

        public void DoProjectPause(int id, ProjectPause reason)
        {
            // The pause reason is forwarded alongside the project id.
            this.DoNotifyEvent(OnProjectPause, id, reason);
        }

        public void DoProjectOver(int id)
        {
            this.DoNotifyEvent(OnProjectOver, id);
        }

        public void DoProjectPrize(int proj_id, int awards_id)
        {
            // Sends both the project id and the awards id to listeners.
            this.DoNotifyEvent(OnProjectPrize, proj_id, awards_id);
        }

        public void DoSchoolPrompt(string info)
        {
            this.DoNotifyEvent(OnSchoolPrompt, info);
        }

        public void DoSchoolNotify(string info)
        {
            // Also the route RandomGossip uses for its gossip and prompt text.
            this.DoNotifyEvent(OnSchoolNotify, info);
        }
    }
}
