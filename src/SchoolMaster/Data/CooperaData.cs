/*
 * Holds the cooperation state of one partner kind: which partner ids are unlocked, the points
 * collected toward the next unlock, and pending invitations with their countdowns. Points arrive
 * through HandlePoint or AddEffect. Once they reach a randomly rolled limit, a random eligible
 * partner from the config is unlocked and the surplus carries over. Unlocked partners can be
 * invited through DoInvite or, when auto is set, by the daily handler. Each pending invite counts
 * down one day per DayHandle and, on arrival, is recorded and reported to the school. The act set
 * allows each partner only one invitation per year and is cleared in YearHandle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class CooperaData : StorageData
    {
        private int kind;
        /// <summary>
        /// Days left before an automatic invitation may be sent. DayHandle counts it down and
        /// rerolls it from invite_cd when an invite round ends or no partner is available.
        /// </summary>
        private StorageInt cd;
        /// <summary>
        /// A value above 0 enables automatic invitations in DayHandle.
        /// </summary>
        private StorageInt auto;
        /// <summary>
        /// Partner ids invited in the current year; YearHandle clears it.
        /// </summary>
        private StorageSetI act;
        /// <summary>
        /// Unlocked partner ids. HandlePoint adds them with value 0, and arrivals update them
        /// through Append.
        /// </summary>
        private StorageDict info;
        /// <summary>
        /// Pending invitations: partner id mapped to the days left until arrival.
        /// </summary>
        private StorageDict invt;
        /// <summary>
        /// Points collected toward the next unlock; limit is the threshold that triggers it, rolled
        /// between limit_dw and limit_up inclusive.
        /// </summary>
        private StorageInt point;
        private StorageInt limit;

        /// <summary>
        /// Sum of the configured score of every unlocked partner.
        /// </summary>
        public int Score
        {
            get
            {
                int ret = 0;
                ConfManager conf = ConfManager.Instance;

                foreach (int id in info.Datas.Keys)
                {
                    ret += conf.CooperaItem1s[id].score;
                }

                return ret;
            }
        }

        public int Kind
        {
            get { return kind; }
        }

        public StorageInt Auto
        {
            get { return auto; }
        }

        public StorageSetI Act
        {
            get { return act; }
        }

        public StorageDict Info
        {
            get { return info; }
        }

        public int Count
        {
            get { return info.Datas.Count; }
        }

        /// <summary>
        /// Integer percentage of progress toward the next unlock; for example, 45 of 60 points
        /// gives 75.
        /// </summary>
        public int Progress
        {
            get { return point.Value * 100 / limit.Value; }
        }

        public CooperaData(SchoolData school, string root, int kind)
            : base(school, root)
        {
            this.kind = kind;

            cd = new StorageInt(school, key + "_cd");
            auto = new StorageInt(school, key + "_auto");
            act = new StorageSetI(school, key + "_act");

            info = new StorageDict(school, key + "_info");
            invt = new StorageDict(school, key + "_invt");

            point = new StorageInt(school, key + "_point");
            limit = new StorageInt(school, key + "_limit");
        }

        public int CondValue(Value9_IDType type)
        {
            switch (type)
            {
                case Value9_IDType.数量:
                    {
                        return info.Datas.Count;
                    }
                case Value9_IDType.点数:
                    {
                        return point.Value;
                    }
            }
            
            return 0;
        }

        /// <summary>
        /// Only point effects are applied. The 乘 and 除 operations are accepted but change nothing.
        /// The new value is not compared with limit, so no unlock happens here.
        /// </summary>
        public void AddEffect(Value9_IDType type, int operate, int value)
        {
            if (type == Value9_IDType.点数)
            {
                switch ((OperateType)operate)
                {
                    case OperateType.乘:
                    case OperateType.除:
                        {
                            break;
                        }
                    case OperateType.加:
                        {
                            this.point.Value += value;

                            break;
                        }
                    case OperateType.减:
                        {
                            this.point.Value -= value;

                            break;
                        }
                    case OperateType.等于:
                        {
                            this.point.Value = value;

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Below the limit, the points are simply stored. Otherwise a random partner is drawn from
        /// this kind's CooperaItem2s entries whose level_lmt is within the school level and which
        /// are not yet unlocked. That partner is unlocked, the surplus carries over and a new limit
        /// is rolled. For example, with 80 points, a limit of 100 and 30 added, the partner unlocks
        /// and 10 points remain. If no partner qualifies, the points stay at their previous value.
        /// </summary>
        public void HandlePoint(int point)
        {
            int new_point = this.point.Value + point;

            if (new_point < limit.Value)
            {
                this.point.Value = new_point;

                return;
            }

            int level = root.Attr.Level.Value;
            ConfManager conf = ConfManager.Instance;
            List<CooperaItem> source = new List<CooperaItem>();

            foreach (CooperaItem item in conf.CooperaItem2s[kind].Values)
            {
                if (item.level_lmt <= level && !info.Datas.ContainsKey(item.id))
                {
                    source.Add(item);
                }
            }

            if (source.Count > 0)
            {
                CooperaItem target = source[CommonTool.Random(0, source.Count)];
                CooperaKind conf2 = conf.CooperaKinds[kind];

                info.Update(target.id, 0);
                root.DoCooperaUnlock(target.id);

                this.point.Value = new_point - limit.Value;
                // The +1 makes limit_up a possible result. This matches index-style calls such as
                // Random(0, source.Count), where the upper bound is exclusive.
                limit.Value = CommonTool.Random(conf2.limit_dw, conf2.limit_up + 1);
            }
        }

        /// <summary>
        /// Returns -1 if the partner was already invited this year. Otherwise the arrival is
        /// scheduled after the latest pending one, and the resulting day count is returned. For
        /// example, pending invites at 3 and 5 days plus a roll of 2 give 7.
        /// </summary>
        public int DoInvite(int id)
        {
            if (act.Datas.Contains(id))
            {
                return -1;
            }

            int maxday = 0;
            CooperaKind conf = ConfManager.Instance.CooperaKinds[kind];

            foreach (KeyValuePair<int, int> item in invt.Datas)
            {
                if (item.Value > maxday)
                {
                    maxday = item.Value;
                }
            }

            maxday += CommonTool.Random(conf.invite_day[0], conf.invite_day[1] + 1);
            invt.Update(id, maxday);
            act.Append(id);

            return maxday;
        }

        /// <summary>
        /// Restores each stored value as saved. Create sets the defaults instead, with a freshly
        /// rolled limit.
        /// </summary>
        protected override void Load()
        {
            cd.Init();
            auto.Init();
            act.Init();

            info.Init();
            invt.Init();

            point.Init();
            limit.Init();
        }

        protected override void Create()
        {
            CooperaKind conf = ConfManager.Instance.CooperaKinds[kind];

            cd.Init(0);
            auto.Init(0);
            act.Init();

            info.Init();
            invt.Init();

            point.Init(0);
            limit.Init(CommonTool.Random(conf.limit_dw, conf.limit_up + 1));
        }

        protected override void DayHandle()
        {
            ConfManager conf = ConfManager.Instance;
            CooperaKind conf2 = conf.CooperaKinds[kind];

            // Nothing happens for kinds whose invite setting is 0.
            if (conf2.invite == 0) return;

            // With invites pending, each counts down one day; an invite with 1 day left arrives
            // today.
            if (invt.Datas.Count > 0)
            {
                Dictionary<int, int> temp = new Dictionary<int, int>();
                int arrive;

                foreach (KeyValuePair<int, int> day in invt.Datas)
                {
                    if (day.Value - 1 <= 0) //对方到达
                    {
                        // An arrival only counts if the partner is in info. It then receives a
                        // random arrive_add amount, and the school is notified.
                        if (info.Datas.ContainsKey(day.Key))
                        {
                            arrive = CommonTool.Random(conf2.arrive_add[0], conf2.arrive_add[1] + 1);
                            info.Append(day.Key, arrive, 100, 0);

                            root.DoCooperaArrive(day.Key);
                        }
                    }
                    else
                    {
                        temp[day.Key] = day.Value - 1;
                    }
                }

                // invt is rebuilt from the remaining invites instead of being edited while it is
                // enumerated.
                invt.Reset(temp);

                // Once the last invite has arrived, the cooldown is rolled before the next
                // automatic invite.
                if (temp.Count == 0)
                {
                    cd.Value = CommonTool.Random(conf2.invite_cd[0], conf2.invite_cd[1] + 1);
                }
            }
            else
            {
                // With nothing pending, the cooldown runs down, and an automatic invite is tried
                // once it reaches 0 and auto is on.
                if (cd.Value > 0)
                {
                    cd.Value--;
                }

                if (auto.Value > 0 && cd.Value <= 0)
                {
                    int result = RandInvite(conf2);

                    if (result > 0)
                    {
                        int sday = CommonTool.Random(conf2.invite_day[0], conf2.invite_day[1] + 1);
                        // invt is empty in this branch, so the rolled days are used directly
                        // instead of being added to earlier arrivals as in DoInvite.
                        invt.Update(result, sday);

                        string desc = string.Format(LanguageTool.Get(conf2.invite_desc), conf.CooperaItem1s[result].name, sday);
                        root.DoSchoolPrompt(desc);
                    }
                    else
                    {
                        // No partner is left to invite this year, so another cooldown is rolled
                        // before the next try.
                        cd.Value = CommonTool.Random(conf2.invite_cd[0], conf2.invite_cd[1] + 1);
                    }
                }
            }
        }

        protected override void YearHandle()
        {
            act.Clear();
        }

        /// <summary>
        /// Picks a random unlocked partner that has not been invited this year and marks it in act
        /// straight away. Returns -1 when no unlocked partner remains uninvited, including when
        /// none is unlocked.
        /// </summary>
        private int RandInvite(CooperaKind conf)
        {
            List<int> source = new List<int>();

            foreach (KeyValuePair<int, int> item in info.Datas)
            {
                if (!act.Datas.Contains(item.Key))
                {
                    source.Add(item.Key);
                }
            }

            if (source.Count == 0)
            {
                return -1;
            }

            int ret = source[CommonTool.Random(0, source.Count)];
            act.Append(ret);

            return ret;
        }

        /// <summary>
        /// The table-based hooks are empty; this class keeps its state in its Storage fields.
        /// </summary>
        public override void Reset() { }
        protected override void Init(Hashtable table) { }
        protected override Hashtable Pack() { return null; }
    }
}
