/*
 * Plays the campus buildings' jobs end to end. Each test starts a fresh game, sends Host.Do
 * commands to show panels, press row buttons and set widget values, then checks both the panels'
 * texts and the school data behind them. Most helpers follow one pattern: find a Transform by
 * child path, turn it into a full scene path with PathOf, and send a "call" or "set" command at
 * that path. Confirmations go through Yes; days pass through Until, PlayUntil and Reach. Money is
 * usually set to an exact figure first, so that a remainder of zero or of a known amount proves
 * the exact cost charged.
 */
using System.Linq;
using SchoolMaster;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The campus buildings' jobs (J43–J51), played through the panels of the host's scene "main".</summary>
public class BuildingJobTests : ServerTests
{
    /// <summary>
    /// Reads every expected value from the same ConfManager instance the game uses, so the
    /// assertions follow the configuration rather than fixed numbers.
    /// </summary>
    private static ConfManager Conf { get { return ConfManager.Instance; } }

    /// <summary>
    /// With a null path this reads the Text on t itself; otherwise it reads the Text on the child
    /// found at path. A missing child or a missing Text component throws, which fails the test at
    /// that step.
    /// </summary>
    private static string T(Transform t, string path = null)
    {
        return (path == null ? t : t.Find(path)).GetComponent<Text>().text;
    }

    /// <summary>The names on a list's shown rows.</summary>
    private static string[] Names(Transform list)
    {
        // Walks the direct children in sibling order and skips any whose own activeSelf is false,
        // so rows the panel has hidden are not counted. The resulting order is the on-screen order
        // that the Equal assertions compare against.
        return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(r => r.gameObject.activeSelf).Select(r => T(r, "nameT")).ToArray();
    }

    /// <summary>
    /// Recurses up to the root and joins the names with slashes. For example, a row "0" under
    /// "itemParent" under "Canvas" gives "Canvas/itemParent/0". The host commands address objects
    /// by this path.
    /// </summary>
    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>What the scene button on that row does: its itemBtn's click.</summary>
    private static void Press(Transform t, string path = null)
    {
        // The click is sent as a host "call" at the button's full path, either on t itself or on
        // its child at path.
        Host.Do("call " + PathOf(path == null ? t : t.Find(path)) + ":itemBtn.btnClick");
    }

    /// <summary>
    /// Concatenating a bool gives "True" or "False", so Show("CanteenPanel", false) sends "call
    /// UIManage.ShowCanteenPanel False".
    /// </summary>
    private static void Show(string panel, bool show = true)
    {
        Host.Do("call UIManage.Show" + panel + " " + show);
    }

    /// <summary>
    /// Asked, Error and Toast read whatever text is in place right now: the question on the
    /// two-button confirm, the message inside the one-button tip's scroll view, and the
    /// PanelAnima's Text1. Because of this, text left over from an earlier step can still match.
    /// </summary>
    private static string Asked { get { return T(TipsPanel.nInstace.twoPanel.transform, "Body"); } }
    private static string Error { get { return T(TipsPanel.nInstace.onePanel.transform, "Scroll/Viewport/Body"); } }
    private static string Toast { get { return PanelAnima.nInstace.Text1.text; } }

    /// <summary>The confirmation's yes button, which also closes it.</summary>
    private static void Yes()
    {
        Press(TipsPanel.nInstace.twoPanel.transform, "YesBtn");
        // The close is sent as a separate command after the yes press, and 0.6 of host time then
        // passes before the next step reads any panel.
        Host.Do("call SchoolMaster.TipsPanel.CloseTwoPanel");
        Host.Do("wait 0.6");
    }

    /// <summary>Closes the panel and plays on until the event of key shows, then answers it.</summary>
    private static void Until(string panel, string key, int days)
    {
        // The panel is hidden before days pass. If the event never shows, the assertion fails the
        // test; if it does, Settle runs. Most callers pass a configured build or upgrade duration
        // plus 2 as days.
        Show(panel, false);
        PlayUntil(key, days);
        Assert.True(Shows(key));
        Settle();
    }

    /// <summary>Ticks the toggle on; action is what its scene listener calls.</summary>
    private static void TickOn(Toggle toggle, string action)
    {
        // After isOn is set, the listener's action is called explicitly, and the tests then assert
        // its effect, such as an Auto or Open value becoming 1.
        Host.Do("set " + PathOf(toggle.transform) + ":UnityEngine.UI.Toggle.isOn true");
        Host.Do("call " + action);
    }

    /// <summary>Below its level the map building only says so; at it, it opens.</summary>
    private static void Unlock(SchoolData school, string panel, string func)
    {
        // Money is raised first so that only the level can block. The first Show must only toast
        // limit_desc and leave no panel open. Level is then set to exactly the configured limit,
        // and the second Show opens the panel.
        school.Attr.Money.Update(10000000);
        Show(panel);
        Assert.Equal(Conf.FuncDescs[func].limit_desc, Toast);
        Assert.Empty(OpenPanels());
        school.Attr.Level.Update(Conf.FuncDescs[func].limit);
        Show(panel);
    }

    private static string Money(long value)
    {
        // Expected amounts go through the same DescribeTool.ValueAddUnit the panels use, so the
        // compared strings carry the same units.
        return DescribeTool.ValueAddUnit(value);
    }

    [Fact]
    public void J43_CanteensUpgradeAndTheMealRateSetsPopularity()
    {
        SchoolData school = NewGame().School;
        CanteenData self = school.CanteenMgr.Datas[1];
        CanteenLevel level = Conf.CanteenLevels[1][1], next = Conf.CanteenLevels[1][2];
        // Next_cost plus 1000 is given so that the 1000 remaining after Yes proves exactly
        // next_cost was charged.
        school.Attr.Money.Update(level.next_cost + 1000);
        Show("CanteenPanel");
        Transform panel = UIManage.nInstace.canteenPanel.transform;
        Press(panel, "selfSupport/sjBtn");
        // The upgrade confirm quotes three amounts in this order: the rise in upkeep, the current
        // upkeep, and the next level's upkeep.
        Assert.Equal(string.Format(Txt("Tipsdesc23"), Money(next.keep_cost - level.keep_cost), Money(level.keep_cost), Money(next.keep_cost)), Asked);
        Yes();
        Assert.Equal(1000, school.Attr.Money.Value);
        Assert.Equal(string.Format(Txt("TimeDesc3"), level.next_days), T(panel, "selfSupport/sjBtn/timeT"));
        // With only 1000 left, the contract canteen's upgrade fails once confirmed, showing the
        // money error.
        Press(panel, "contractSupport/sjBtn");
        Yes();
        Assert.Equal("货币不够", Error);

        // The third rate: its popularity at once, its effect ratio on what the canteen gives.
        Host.Do("set " + PathOf(panel) + "/selfSupport/Dropdown:UnityEngine.UI.Dropdown.value 2");
        CanteenRate rate = Conf.CanteenRates[3];
        // Dropdown index 2 (zero-based) becomes Profit 3, which is the key of CanteenRates used
        // for the expected popularity and ratio.
        Assert.Equal(3, self.Profit.Value);
        Assert.Equal(Txt("MoodDesc") + rate.popular, T(panel, "selfSupport/rqT"));
        // Expenses and the StudentFeel effect are recorded before the upgrade, so the later checks
        // compare only the change.
        long expend = school.GetExpend();
        float feel = school.CanteenMgr.GetEffect(-1, EffectType.StudentFeel);
        Until("CanteenPanel", "CanteenUpgrade", level.next_days + 2);
        Assert.Equal(2, self.Level);
        Assert.Equal(expend + next.keep_cost - level.keep_cost, school.GetExpend());
        int k = (int)EffectType.StudentFeel;
        // The effect rises by the StudentFeel difference between the two levels, times the chosen
        // rate's effect_ratio, compared to 3 decimal places.
        Assert.Equal(feel + (next.GetEffect(k) - level.GetEffect(k)) * rate.effect_ratio, school.CanteenMgr.GetEffect(-1, EffectType.StudentFeel), 3);
    }

    [Fact]
    public void J44_TenantsComeWithPopularityLeaveBelowItAndCanBeEvicted()
    {
        SchoolData school = NewGame().School;
        CanteenData hall = school.CanteenMgr.Datas[2];
        int step = Conf.GetConstInt("CanteenShopPopular");
        // With step 100 this sets 250, and Change(1) makes it 251; the hall then holds 2 shops.
        hall.Popular.Update(2 * step + step / 2);
        hall.Popular.Change(1);
        Assert.Equal(2, hall.ShopCount);
        float add = Conf.SchoolLevels[1].canteen_add;
        // Each shop's rent lies between its rent_dw and rent_up, both scaled by the level-1
        // school's canteen_add and truncated to int.
        Assert.All(hall.Shops, s => Assert.InRange(s.Value, (int)(Conf.CanteenShops[s.Key].rent_dw * add), (int)(Conf.CanteenShops[s.Key].rent_up * add)));
        // Dropping to half a step (50 with step 100) leaves 1 shop, and going back to 250 brings
        // the count back to 2.
        hall.Popular.Update(step / 2);
        Assert.Equal(1, hall.ShopCount);
        hall.Popular.Update(2 * step + step / 2);
        Assert.Equal(2, hall.ShopCount);

        Show("CanteenPanel");
        Host.Do("call CanteenPanel.ShowCanteen");
        Transform rows = UIManage.nInstace.canteenPanel.itemParent;
        // Rents are sorted highest first to match the rows: row 0 shows rents[0], and the attract
        // row sits third, after the two shop rows.
        int[] rents = hall.Shops.Values.OrderByDescending(r => r).ToArray();
        Assert.Equal(Txt("MonthlyRent") + rents[0], T(rows.GetChild(0), "rentT"));
        Assert.Equal(Txt("attractDesc"), T(rows.GetChild(2), "nameT"));
        // Evicting the first row's shop leaves 1 shop and lowers popularity by one step, from 250
        // to 150 with step 100. It also hides the attract row and leaves rents[1] as the month's
        // rent.
        Press(rows.GetChild(0), "Button");
        Assert.Equal(1, hall.ShopCount);
        Assert.Equal(step + step / 2, hall.Popular.Intv);
        Assert.False(rows.GetChild(2).gameObject.activeSelf);
        Assert.Equal(Txt("BusinessNumber") + 1, T(UIManage.nInstace.canteenPanel.contractSupport, "sjT"));
        Assert.Equal(rents[1], school.CanteenMgr.MonthRent());
    }

    [Fact]
    public void J45_DormitoryShowsItsRoomsExpandsWithinMoneyAndLimitAndUpgradesPerBed()
    {
        SchoolData school = NewGame().School;
        DormtryData dorm = school.DormtryMgr.Datas[1];
        DormtryLevel level = Conf.DormtryLevels[1][1];
        Assert.Equal(Conf.DormtryItems[1].init_capacity, dorm.Capacity);
        // A count one above expend_limit is refused with the wrong-count code before any money is
        // checked.
        Assert.Equal(ConfigType.ErrorCode.扩建数量不对, dorm.CanExpend(Conf.DormtryItems[1].expend_limit + 1));
        // Money is set for exactly 150 beds at expend_cost, which is the count the input is capped
        // to below.
        school.Attr.Money.Update(level.expend_cost * 150L);
        Show("DormitoryPanel");
        DormitoryPanel panel = UIManage.nInstace.dormitoryPanel;
        Transform row = panel.itemParent.GetChild(0);
        Press(row, "pzBtn");
        // The configure list shows the level's infos by their configured names, in the order
        // given.
        Assert.Equal(level.infos.Select(id => Conf.DormtryInfos[id].name), Names(panel.deployParent));

        Press(row, "kjBtn");
        // Confirming before any count has been entered gives only the TipsDesc8 toast.
        Press(panel.extendPanel, "YesBtn");
        Assert.Equal(Txt("TipsDesc8"), Toast);
        Host.Do("set " + PathOf(panel.extendPanel) + "/InputField:UnityEngine.UI.InputField.text 9999");
        // InputEnd is called after the text is set, and the label then shows the 9999 entered
        // capped to 150/150.
        Host.Do("call " + PathOf(panel.extendPanel) + "/InputField:ItemInput.InputEnd");
        Assert.Equal(Txt("ExtensionDesc") + ":150/150", T(panel.extendPanel, "NumberT"));
        // With 100 money the expansion fails with the money error. Restoring exactly 150 ×
        // expend_cost then succeeds and leaves 0.
        school.Attr.Money.Update(100);
        Press(panel.extendPanel, "YesBtn");
        Assert.Equal("货币不够", Error);
        school.Attr.Money.Update(level.expend_cost * 150L);
        Press(panel.extendPanel, "YesBtn");
        Assert.Equal(Txt("Result3Desc"), Toast);
        Assert.Equal(0, school.Attr.Money.Value);
        Assert.Equal(Txt("ExtensionDesc1"), T(row, "kjBtn/Text"));
        // Once expanded, the button reads ExtensionDesc1 and CanExpend(1) refuses any further
        // expansion.
        Assert.Equal(ConfigType.ErrorCode.不能扩容, dorm.CanExpend(1));

        int capacity = dorm.Capacity;
        long expend = school.GetExpend();
        Until("DormitoryPanel", "DormtryExpend", 5);
        Show("DormitoryPanel");
        Assert.Equal(capacity + 150, dorm.Capacity);
        // Upkeep is charged per bed, so 150 new beds raise expenses by keep_cost × 150, and the
        // row shows keep_cost × capacity.
        Assert.Equal(expend + level.keep_cost * 150, school.GetExpend());
        Assert.Equal(Txt("MaintainDesc") + Money(level.keep_cost * dorm.Capacity), T(row, "whT"));

        // The upgrade is paid per bed; its confirm quotes the upkeep as the row does (per bed × capacity).
        school.Attr.Money.Update((long)level.next_cost * dorm.Capacity);
        // The money was set just above to next_cost × capacity, computed in long through the cast.
        // The 0 left after Yes therefore shows the upgrade is charged per bed.
        Press(row, "sjBtn");
        int next = Conf.DormtryLevels[1][2].keep_cost * dorm.Capacity;
        Assert.Equal(string.Format(Txt("Tipsdesc23"), Money(next - level.keep_cost * dorm.Capacity), Money(level.keep_cost * dorm.Capacity), Money(next)), Asked);
        Yes();
        Assert.Equal(0, school.Attr.Money.Value);
        Until("DormitoryPanel", "DormtryUpgrade", dorm.Days + 2);
        Assert.Equal(2, dorm.Level);
    }

    [Fact]
    public void J46_LibrariesOfTheSchoolsCollegesAreBuiltAutoBuyBooksAndUpgrade()
    {
        SchoolData school = RichGame();
        Show("VenuePanel");
        VenuePanel panel = UIManage.nInstace.venuePanel;
        Host.Do("call VenuePanel.CreatBtn");
        // Only library 101 is offered for building here.
        Assert.Equal(new[] { Conf.LibraryItems[101].name }, Names(panel.creatItemParent));
        long money = school.Attr.Money.Value;
        Press(panel.creatItemParent.GetChild(0), "Button");
        // The build confirm quotes the level-1 keep_cost, and accepting it takes build_cost off
        // the money.
        Assert.Equal(string.Format(Txt("Tipsdesc24"), Money(Conf.LibraryLevels[101][1].keep_cost)), Asked);
        Yes();
        Assert.Equal(money - Conf.LibraryItems[101].build_cost, school.Attr.Money.Value);
        Assert.Equal(Txt("Result1Desc"), Toast);
        // Ticking the auto toggle sets LibraryMgr.Auto to 1.
        TickOn(panel.aiToggle, "VenuePanel.AIToggle");
        Assert.Equal(1, school.LibraryMgr.Auto.Value);

        Until("VenuePanel", "LibraryBuild", Conf.LibraryItems[101].build_days + 2);
        Show("VenuePanel");
        LibraryData library = school.LibraryMgr.Datas[101];
        Assert.Equal(1, library.Level);
        Assert.Equal(Txt("MaintainDesc") + Money(Conf.LibraryLevels[101][1].keep_cost), T(panel.itemParent.GetChild(0), "whT"));
        // Once built, the library gives college 101 a positive StudentStudy effect.
        Assert.True(school.LibraryMgr.GetEffect(101, EffectType.StudentStudy) > 0);

        // On the buying day the books are paid at their price.
        Show("VenuePanel", false);
        var time = school.TimeMgr;
        int books = library.Books.Value;
        // Moves to LibraryBookDay of the next month, with December wrapping into January of the
        // next year. Month 12 gives year + 1 and 12 % 12 + 1 = 1; month 5 gives the same year and
        // 6.
        Reach(time.CurrentMonth == 12 ? time.CurrentYear + 1 : time.CurrentYear, time.CurrentMonth % 12 + 1, Conf.GetConstInt("LibraryBookDay"));
        int bought = library.Books.Value - books;
        // The books bought fall within the level's min_buy..max_buy, and the toast quotes the
        // count and count × book_price.
        Assert.InRange(bought, Conf.LibraryLevels[101][1].min_buy, Conf.LibraryLevels[101][1].max_buy);
        Assert.Equal(string.Format(Txt("LibraryBookNotify"), bought, bought * Conf.LibraryItems[101].book_price), Toast);

        // Exactly next_cost is given, so the 0 after Yes proves the full upgrade charge.
        school.Attr.Money.Update(Conf.LibraryLevels[101][1].next_cost);
        Show("VenuePanel");
        Press(panel.itemParent.GetChild(0), "Button");
        Yes();
        Assert.Equal(0, school.Attr.Money.Value);
        Until("VenuePanel", "LibraryUpgrade", Conf.LibraryLevels[101][1].next_days + 2);
        Assert.Equal(2, library.Level);
    }

    [Fact]
    public void J47_StadiumIsBuiltOpenedAndUpgraded()
    {
        SchoolData school = NewGame().School;
        StadiumItem item = Conf.StadiumItems[1];
        StadiumLevel level = Conf.StadiumLevels[1][1];
        // Exactly build_cost is given, so the build only succeeds if it costs no more than that.
        school.Attr.Money.Update(item.build_cost);
        Show("SportVenuePanel");
        SportVenuePanel panel = UIManage.nInstace.sportVenuePanel;
        Host.Do("call SportVenuePanel.CreatBtn");
        Press(panel.creatItemParent.GetChild(0), "Button");
        Yes();
        Transform row = panel.itemParent.GetChild(0);
        Assert.Equal(string.Format(Txt("TimeDesc3"), item.build_days), T(row, "Button/timeT"));
        // A second DoBuild of the same stadium is refused with the already-created code.
        Assert.Equal(ConfigType.ErrorCode.已经创建了, school.StadiumMgr.DoBuild(1));
        TickOn(panel.aiToggle, "SportVenuePanel.AIToggle");
        Assert.Equal(1, school.StadiumMgr.Open.Value);

        long expend = school.GetExpend();
        Until("SportVenuePanel", "StadiumBuild", item.build_days + 2);
        // Finishing the build adds the level-1 keep_cost to expenses.
        Assert.Equal(expend + level.keep_cost, school.GetExpend());
        Show("SportVenuePanel");
        // One short of next_cost fails with the money error. Exactly next_cost then succeeds and
        // leaves 0.
        school.Attr.Money.Update(level.next_cost - 1);
        Press(row, "Button");
        Yes();
        Assert.Equal("货币不够", Error);
        school.Attr.Money.Update(level.next_cost);
        Press(row, "Button");
        Yes();
        Assert.Equal(0, school.Attr.Money.Value);
        // While the upgrade is under way, CanUpgrade refuses another one.
        Assert.Equal(ConfigType.ErrorCode.不能升级, school.StadiumMgr.GetData(1).CanUpgrade());
        float power = school.StadiumMgr.GetEffect(-1, EffectType.StudentPower);
        Until("SportVenuePanel", "StadiumUpgrade", level.next_days + 2);
        Show("SportVenuePanel");
        Assert.Equal(Txt("MaintainDesc") + Money(Conf.StadiumLevels[1][2].keep_cost), T(row, "whT"));
        // At level 2 the StudentPower effect is double that at level 1, compared to 3 decimals.
        Assert.Equal(2 * power, school.StadiumMgr.GetEffect(-1, EffectType.StudentPower), 3);

        // 开放的体育馆在教学日挣的钱, 月初记作上月收入
        PlayUntil("MonthSettle", 10);
        Assert.True(school.StadiumMgr.GetLastfit() > 0);
    }

    [Fact]
    public void J48_ServiceCentreOpensAtItsLevelManagesItsPartnersAndUpgrades()
    {
        SchoolData school = NewGame().School;
        Unlock(school, "ServicePanel", "service");
        ServicePanel panel = UIManage.nInstace.servicePanel;
        Host.Do("call ServicePanel.CreatBtn");
        // Builds the first centre offered, right after Unlock has opened the panel.
        Press(panel.creatItemParent.GetChild(0), "Button");
        Yes();
        Transform row = panel.itemParent.GetChild(0);
        Press(row, "xqBtn");
        // Before any partner schools exist, the details button only toasts TipsDesc6.
        Assert.Equal(Txt("TipsDesc6"), Toast);

        CooperaData highs = school.CooperaMgr.GetData(Conf.ServiceItems[1].coopera);
        // Info entries are put under keys 1 and 5. After XQClose the row counts 2 partners and the
        // list names two schools.
        highs.Info.Update(1, 30);
        highs.Info.Update(5, 10);
        Host.Do("call ServicePanel.XQClose");
        Assert.Equal(Txt("CooperationDesc1") + 2, T(row, "xqBtn/Text"));
        Press(row, "xqBtn");
        Transform partners = panel.xqParentPanel;
        Assert.Equal(new[] { "第一中学", "第二中学" }, Names(partners));
        Assert.Equal(Txt("AutomaticDesc1"), T(panel.aiToggle.transform, "Label"));
        // Inviting the first listed partner adds key 1 to Act.
        Press(partners.GetChild(0), "yqBtn");
        Assert.Contains(1, highs.Act.Datas);
        // For this toggle the listener is its own ToggleBtn.btnClick, addressed by the toggle's
        // path.
        TickOn(panel.aiToggle, PathOf(panel.aiToggle.transform) + ":ToggleBtn.btnClick");
        Assert.Equal(1, highs.Auto.Value);
        Press(partners.GetChild(1), "zzBtn");
        Assert.Equal(new[] { "第一中学" }, Names(partners));
        // Ending the last one closes the list and counts 0.
        Press(partners.GetChild(0), "zzBtn");
        Assert.False(panel.xqPanel.gameObject.activeSelf);
        Assert.Equal(Txt("CooperationDesc1") + 0, T(row, "xqBtn/Text"));
        // Key 1's Info is set back to 30 before closing, so the later 31..33 range shows growth
        // from a known start.
        highs.Info.Update(1, 30);
        Host.Do("call ServicePanel.XQClose");

        // The invited partner arrives before the centre is done.
        long expend = school.GetExpend();
        Until("ServicePanel", "ServiceBuild", Conf.ServiceItems[1].build_days + 2);
        Assert.InRange(highs.Info.Value(1), 31, 33);
        Assert.Equal(expend + Conf.ServiceLevels[1][1].keep_cost, school.GetExpend());

        // Exactly next_cost is given, so the 0 after Yes proves the charge.
        school.Attr.Money.Update(Conf.ServiceLevels[1][1].next_cost);
        Show("ServicePanel");
        Press(row, "sjBtn");
        Yes();
        Assert.Equal(0, school.Attr.Money.Value);
        Until("ServicePanel", "ServiceUpgrade", Conf.ServiceLevels[1][1].next_days + 2);
        Assert.Equal(2, school.ServiceMgr.Datas[1].Level);
    }

    [Fact]
    public void J49_ClubsOpenAtTheirLevelAreFoundedSupportedAndUpgraded()
    {
        SchoolData school = NewGame().School;
        Unlock(school, "CorporationPanel", "associa");
        CorporationPanel panel = UIManage.nInstace.corporationPanel;
        Assert.Equal(Txt("attractDesc4") + school.AssociaMgr.Progress + "%", T(panel.itemParent.GetChild(0), "progressT"));
        Host.Do("call CorporationPanel.CreatBtn");
        Assert.Equal(Conf.AssociaItems[1].name, T(panel.creatParent.GetChild(0), "nameT"));
        Press(panel.creatParent.GetChild(0), "Button");
        Yes();
        // Unlock left 10,000,000 in money, so the remainder is that minus the club's build_cost.
        Assert.Equal(10000000 - Conf.AssociaItems[1].build_cost, school.Attr.Money.Value);

        // A club that asked to join costs nothing until it is supported.
        school.AssociaMgr.Append(2);
        // Club 2 is appended unsupported, and the upkeep label reads 0 for it.
        Show("CorporationPanel");
        Transform joined = panel.itemParent.GetChild(1);
        Transform upkeep = panel.transform.Find("UpkeepText");
        Assert.Equal(Txt("mMaintainDesc") + Money(0), T(upkeep));
        int keep = Conf.AssociaLevels[2][1].keep_cost;
        // One short of its level-1 keep_cost, support fails. With exactly keep_cost, support adds
        // that cost to expenses and to the label; withdrawing it (bzcBtn) takes both back.
        school.Attr.Money.Update(keep - 1);
        Press(joined, "ShowXQ/zcBtn");
        Assert.Equal("货币不够", Error);
        school.Attr.Money.Update(keep);
        long expend = school.GetExpend();
        Press(joined, "ShowXQ/zcBtn");
        Assert.Equal(expend + keep, school.GetExpend());
        Assert.Equal(Txt("mMaintainDesc") + Money(keep), T(upkeep));
        Press(joined, "ShowXQ/bzcBtn");
        Assert.Equal(expend, school.GetExpend());
        Assert.Equal(Txt("mMaintainDesc") + Money(0), T(upkeep));

        Until("CorporationPanel", "AssociaBuild", Conf.AssociaItems[1].build_days + 2);
        Assert.Equal(1, school.AssociaMgr.Datas[1].Level);
        // Building club 1 adds its level-1 keep_cost on top of the baseline recorded while club 2
        // was unsupported.
        Assert.Equal(expend + Conf.AssociaLevels[1][1].keep_cost, school.GetExpend());

        school.Attr.Money.Update(Conf.AssociaLevels[1][1].next_cost);
        Show("CorporationPanel");
        Press(panel.itemParent.GetChild(0), "ShowXQ/sjBtn");
        Yes();
        Assert.Equal(0, school.Attr.Money.Value);
        Until("CorporationPanel", "AssociaUpgrade", Conf.AssociaLevels[1][1].next_days + 2);
        Assert.Equal(2, school.AssociaMgr.Datas[1].Level);
    }

    [Fact]
    public void J50_BusinessStreetOpensAPlotFindsATenantAndClosesAShop()
    {
        SchoolData school = NewGame().School;
        BusinessMgr street = school.BusinessMgr;
        BusinessField field = Conf.BusinessFields[2];
        // Find is the level-1 school's business_find. The plot row quotes it, and searching for a
        // tenant takes exactly that amount.
        int find = Conf.SchoolLevels[1].business_find;
        Show("BusinessPanel");
        BusinessPanel panel = UIManage.nInstace.nBusinessPanel;
        Assert.Equal(street.Datas[1].ShopName(), T(panel.itemParent.GetChild(0), "nameT"));
        // One short of open_cost, opening fails. With open_cost + find, it succeeds and leaves
        // exactly find for the tenant search.
        school.Attr.Money.Update(field.open_cost - 1);
        Host.Do("call BusinessPanel.BuildBtn");
        Assert.Equal("货币不够", Error);
        school.Attr.Money.Update(field.open_cost + find);
        Host.Do("call BusinessPanel.BuildBtn");
        Assert.Equal(string.Format(Txt("BuildDesc5"), Money(field.open_cost)), Asked);
        Yes();
        Assert.Equal(find, school.Attr.Money.Value);
        // The upkeep label sums the keep_cost of plots 1 and 2. The build button then reads Max,
        // and a further build fails with the limit error.
        Assert.Equal(Txt("mMaintainDesc") + Money(Conf.BusinessFields[1].keep_cost + field.keep_cost), T(panel.transform, "UpkeepText"));
        Assert.Equal("Max", T(panel.transform, "buildBtn/Text"));
        Host.Do("call BusinessPanel.BuildBtn");
        Assert.Equal("达到上限", Error);

        Transform plot = panel.itemParent.GetChild(1);
        Assert.Equal(Txt("TipsDesc13"), T(plot, "nameT"));
        Assert.Equal(Txt("TipsDesc15") + Money(find), T(plot, "xhT"));
        // Searching takes find and leaves 0. The offer text is saved before Yes so it can be
        // compared with the shop that arrives.
        Press(plot, "zsBtn");
        Assert.Equal(0, school.Attr.Money.Value);
        string offer = Asked;
        Yes();
        Assert.True(street.Datas[2].HasShop());
        Assert.Equal(Txt("MoodDesc") + street.Datas[2].Popular.Intv, T(plot, "rqT"));
        // The offer quotes the shop's name, then its popularity twice.
        Assert.Equal(string.Format(Txt("TipsDesc14"), street.Datas[2].ShopName(), street.Datas[2].Popular.Intv, street.Datas[2].Popular.Intv), offer);

        // After shop 1 is closed, searching for a new tenant with 0 money gives the money message
        // as a toast, not in the error panel.
        Press(panel.itemParent.GetChild(0), "zzBtn");
        Assert.False(street.Datas[1].HasShop());
        Press(panel.itemParent.GetChild(0), "zsBtn");
        Assert.Equal("货币不够", Toast);
    }

    [Fact]
    public void J51_MuseumAndStatueAreNotOpenYet()
    {
        NewGame();
        Show("MuseumPanel");
        Assert.Equal(Txt("TipsDesc5"), Toast);
        // The toast is cleared between the two panels so the second check cannot pass on the first
        // panel's leftover text.
        PanelAnima.nInstace.Text1.text = "";
        Show("PrincipalPanel");
        Assert.Equal(Txt("TipsDesc5"), Toast);
        Assert.Empty(OpenPanels());
    }
}
