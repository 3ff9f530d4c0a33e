// Scene "main" of the host example. The game's scenes are not written, so this builds the roots and
// components the game's code expects and only the scene data the code reads that nothing else
// supplies: the map slots (CollegeBtnData.mapID), the building icons (CollegeBtns.images), the
// tutorial steps (GuideControl.Items), the save-slot rows and the lists' template rows (rows are
// copied from child 0; the enrollment and scholarship lists hold a row per college slot), the
// campus buildings' sub-dialogs (hidden), the college panel's own sub-panels, the rank rows of the
// college and system panels, the answer buttons of the mental-arithmetic game, and the canvas's
// reference resolution and size (screen fitting). The rest is left blank for the engine stand-in to fill.
// Panels are saved inactive, as in a scene; the map slots, which the tutorial raises, carry their
// scene click (Button.onClick -> itemBtn.btnClick), since the tutorial listens on the Button, and
// the enrollment and scholarship rows' sliders and the dormitory's extend slider their scene change
// (Slider.onValueChanged -> ItemSlider.DragClick, DormitoryPanel.ExtendSliderChange).
using System.Reflection;
using SchoolMaster;
using UnityEngine;
using UnityEngine.UI;
using static ConfigType;

/// <summary>
/// Build creates one Canvas root holding StartPanel, StagePanel and the shared roots, and every
/// name it passes to Child becomes a segment of the paths that the transform.Find calls further
/// down resolve against.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The save slots are children named "0" to "2" under Slots; OnfileControl walks its children
    /// and passes each child's index to its slot loader, so this count is the number of slots
    /// offered.
    /// </summary>
    const int SlotCount = 3;
    /// <summary>
    /// Shared by the map slots, the icons and the enrollment and scholarship rows, so slot, icon
    /// and row line up: slot3 gets mapID 学院建筑1 + 2, icon3 and row "2".
    /// </summary>
    const int MapSlotCount = 10;
    /// <summary>
    /// Answer buttons of nGame4, named "0" to "3".
    /// </summary>
    const int AnswerCount = 4;
    /// <summary>
    /// Rank rows per leaderboard, named "0" to "9" and created inactive.
    /// </summary>
    const int RankRowCount = 10;
    /// <summary>
    /// Portrait reference resolution; the width also fixes the canvas width below.
    /// </summary>
    const int ReferenceWidth = 1080;
    const int ReferenceHeight = 1920;

    /// <summary>
    /// Order matters: Panels(ui) must run before any ui panel field is read, since it creates those
    /// panels; the guide items need the slots and collegeListPanel built first, and GameControl is
    /// added last so both screens exist when it is assigned.
    /// </summary>
    public static void Build()
    {
        var canvas = new GameObject("Canvas");

        // 开始界面: ShowPanel 下的存档界面
        var start = Child(canvas, "StartPanel", false);
        // The save list sits at StartPanel/ShowPanel/OnfileControl and starts inactive; its Open
        // activates it.
        var files = Child(Child(start, "ShowPanel"), "OnfileControl", false).AddComponent<OnfileControl>();
        files.itemParent = Child(files.gameObject, "Slots").transform;
        for (int i = 0; i < SlotCount; i++)
            Child(files.itemParent.gameObject, i.ToString());
        // StartManager receives the save list by reference.
        start.AddComponent<StartManager>().OnfileControl = files;

        // 学校界面: 选了存档后显示
        var stage = Child(canvas, "StagePanel", false);
        // StageManager is bound to its layout and popup controls directly; the popup starts
        // hidden.
        var stageMgr = stage.AddComponent<StageManager>();
        stageMgr.LayoutControl = Child(stage, "LayoutControl").AddComponent<LayoutControl>();
        stageMgr.PopupControl = Child(stage, "PopupControl", false).AddComponent<PopupControl>();

        var map = Child(stage, "CollegeBtns");
        var slots = new GameObject[MapSlotCount];
        for (int i = 0; i < MapSlotCount; i++)
        {
            // Names are 1-based (slot1 to slot10) while the mapID offset i is 0-based.
            slots[i] = Child(map, "slot" + (i + 1));
            slots[i].AddComponent<CollegeBtnData>().mapID = BuildMapID.学院建筑1 + i;
            // AddComponent<itemBtn> runs inside the argument, so each slot's Button calls the
            // itemBtn on the same object.
            slots[i].AddComponent<Button>().onClick.AddListener(slots[i].AddComponent<itemBtn>().btnClick);
        }
        var icons = Child(map, "Icons", false);
        var images = new Image[MapSlotCount];
        for (int i = 0; i < MapSlotCount; i++)
            images[i] = Child(icons, "icon" + (i + 1)).AddComponent<Image>();
        // images[i] pairs with slots[i] by index; the Icons holder is inactive, so the icons stay
        // hidden until it is shown.
        map.AddComponent<CollegeBtns>().images = images;

        // 屏幕适配: 画布按参考分辨率的宽度缩放 (CanvasScaler), 学校界面取画布大小 (AdaptControl), 地图随学校界面的高度缩放 (MapFitControy)
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(ReferenceWidth, ReferenceHeight);
        // Width stays at 1080 and height follows the screen's aspect: a 720x1280 screen gives 1080
        // * 1280 / 720 = 1920, a 1080x2400 screen gives 2400; the product is integer, the division
        // is float.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(ReferenceWidth, ReferenceWidth * Screen.height / (float)Screen.width);
        canvas.AddComponent<AdaptControl>().Panel = stage;
        stage.AddComponent<MapFitControy>().mapPanel = map.transform;

        var ui = Child(stage, "UIManage").AddComponent<UIManage>();
        // Panels fills every public FormControl field of UIManage with a new inactive child named
        // after the field, so ui.collegeListPanel and the other panels used below exist only from
        // here on.
        Panels(ui);
        // 学院列表的行从第 0 行复制
        ui.collegeListPanel.itemParent = Child(ui.collegeListPanel.gameObject, "itemParent").transform;
        Child(ui.collegeListPanel.itemParent.gameObject, "0");
        // 录取, 报到, 毕业, 评估和晋级的列表也从第 0 行复制
        Row(ui.detailsPanel, "itemParent", out ui.detailsPanel.itemParent);
        Row(ui.reportPanel, "itemParent", out ui.reportPanel.itemParent);
        Row(ui.graduationPanel, "itemParent", out ui.graduationPanel.itemParent);
        // Graduation and evaluation each carry a second list, so both of their parents get a
        // template row.
        Row(ui.graduationPanel, "xqItemParent", out ui.graduationPanel.xqItemParent);
        Row(ui.nEstimatePanel, "itemParent", out ui.nEstimatePanel.itemParent);
        Row(ui.nEstimatePanel, "xqListParent", out ui.nEstimatePanel.xqListParent);
        Row(ui.studentPromotionPanel, "itemParent", out ui.studentPromotionPanel.itemParent);
        Row(ui.teacjerPromotionPanel, "itemParent", out ui.teacjerPromotionPanel.itemParent);
        // 招生和奖学金: 每个学院空位一行 (复制的行不带场景事件), 行里有滑动条和输入框, 滑动条的场景事件调 ItemSlider.DragClick
        ui.enrollmentPanel.itemParent = Child(ui.enrollmentPanel.gameObject, "itemParent").transform;
        ui.nScholarshipPanel.itemParent = Child(ui.nScholarshipPanel.gameObject, "itemParent").transform;
        for (int i = 0; i < MapSlotCount; i++)
        {
            GameObject row = Child(ui.enrollmentPanel.itemParent.gameObject, i.ToString());
            // Each enrollment row has two sliders and two input fields; each scholarship row has
            // one of each.
            Drag(row, "rsSlider", "xfSlider");
            Input(row, "StudentInput", "TranslateInput");
            row = Child(ui.nScholarshipPanel.itemParent.gameObject, i.ToString());
            Drag(row, "pSlider");
            Input(row, "InputField");
        }

        // 校园建筑: 子界面先隐藏, 各列表的行从第 0 行复制; 宿舍扩建的输入框和滑动条 (场景事件调 ExtendSliderChange)
        CanteenPanel canteen = ui.canteenPanel;
        // Canteen rows live under the hidden listPanel rather than on the panel itself, so the
        // list shows only with listPanel.
        canteen.listPanel = Child(canteen.gameObject, "listPanel", false).transform;
        Row(canteen.listPanel, "itemParent", out canteen.itemParent);
        DormitoryPanel dorm = ui.dormitoryPanel;
        Row(dorm, "itemParent", out dorm.itemParent);
        dorm.extendPanel = Child(dorm.gameObject, "extendPanel", false).transform;
        Input(dorm.extendPanel.gameObject, "InputField");
        dorm.extendSlider = Child(dorm.extendPanel.gameObject, "extendSlider").AddComponent<Slider>();
        // The slider value v is discarded; ExtendSliderChange runs with no argument on every
        // change.
        dorm.extendSlider.onValueChanged.AddListener(v => dorm.ExtendSliderChange());
        dorm.allocatedPanel = Child(dorm.gameObject, "allocatedPanel", false).transform;
        // Deploy rows sit under the hidden allocatedPanel.
        Row(dorm.allocatedPanel, "deployParent", out dorm.deployParent);
        VenuePanel library = ui.venuePanel;
        Row(library, "itemParent", out library.itemParent);
        library.creatVenuePanel = Child(library.gameObject, "creatVenuePanel", false).transform;
        Row(library.creatVenuePanel, "creatItemParent", out library.creatItemParent);
        SportVenuePanel stadium = ui.sportVenuePanel;
        Row(stadium, "itemParent", out stadium.itemParent);
        stadium.creatVenuePanel = Child(stadium.gameObject, "creatVenuePanel", false).transform;
        Row(stadium.creatVenuePanel, "creatItemParent", out stadium.creatItemParent);
        ServicePanel service = ui.servicePanel;
        Row(service, "itemParent", out service.itemParent);
        service.creatServicPanel = Child(service.gameObject, "creatServicPanel", false).transform;
        Row(service.creatServicPanel, "creatItemParent", out service.creatItemParent);
        service.xqPanel = Child(service.gameObject, "xqPanel", false).transform;
        Row(service.xqPanel, "xqParentPanel", out service.xqParentPanel);
        // The toggle lives inside the hidden xqPanel.
        service.aiToggle = Child(service.xqPanel.gameObject, "aiToggle").AddComponent<Toggle>();
        CorporationPanel club = ui.corporationPanel;
        Row(club, "itemParent", out club.itemParent);
        club.creatPanel = Child(club.gameObject, "creatPanel", false).transform;
        Row(club.creatPanel, "creatParent", out club.creatParent);
        Row(ui.nBusinessPanel, "itemParent", out ui.nBusinessPanel.itemParent);

        // 帮助: 提示列表的行从第 0 行复制
        Row(ui.nHelpPanel, "itemParent");
        // 行政楼: 政策、后勤、建造、合作及合作详情的行从第 0 行复制; 建造列表是后勤页下的 CreatPanel;
        // 建造列表和两个详情框点开才显示
        ui.adminPanel.hqCreatPanel = ui.adminPanel.transform.Find("hqPanel/CreatPanel").gameObject;
        // The CreatPanel reference is taken before it is hidden; hiding leaves the stored
        // reference intact.
        foreach (string shut in new[] { "hqPanel/CreatPanel", "hqXQPanel", "hzXQPanel" })
            ui.adminPanel.transform.Find(shut).gameObject.SetActive(false);
        // The Find-based Row overload is used because these list parents are not fields; each gets
        // row "0".
        foreach (string rows in new[] { "zcPanel/Viewport/Content", "hqPanel/Scroll/Viewport/Content", "hqPanel/CreatPanel/Scroll View/Viewport/Content",
            "hqXQPanel/Scroll View/Viewport/Content", "hzPanel/Viewport/Content", "hzXQPanel/Scroll View/Viewport/Content" })
            Row(ui.adminPanel, rows);
        // 活动与比赛: 行从第 0 行复制
        Row(ui.activityPanel, "itemParent");
        Row(ui.nCompetitionPanel, "itemParent");
        // 消费统计: 行从第 0 行复制
        Row(ui.payPanel, "zpParent");
        // 学校数据: 教师、科研、选修课的行从第 0 行复制
        foreach (string rows in new[] { "allTeacherPanel/itemParent", "allResearchXQPanel/jxParent", "electivePanel/itemParent" })
            Row(ui.nSchoolDataPanel, rows);

        // 学院界面 (子面板在首次显示时才取到): 各列表的行从第 0 行复制; 评分与毕业历史是学院自己的子面板; 缺教师的提示有自己的框;
        // 招聘建议框是招聘页的 TipPanel (CloseRecruitTip 关的就是它);
        // 排行、毕业去向与专利的行在其弹窗里, 排行只显示场景里备好的行
        CollegePanel colg = ui.collegePanel;
        // Score and history sub-panels are new inactive children of the college panel, so the Row
        // paths below that start with nScorePanel or nHistoryPanel resolve under them.
        colg.nScorePanel = Child(colg.gameObject, "nScorePanel", false).AddComponent<ScorePanel>();
        colg.nHistoryPanel = Child(colg.gameObject, "nHistoryPanel", false).AddComponent<HistoryPanel>();
        // xqItemParent itself is active, but its parent xqPanel is not, so its rows stay hidden
        // until xqPanel is shown.
        colg.nHistoryPanel.xqItemParent = Child(Child(colg.nHistoryPanel.gameObject, "xqPanel", false), "xqItemParent").transform;
        colg.nTeachingTxt = Child(Child(colg.gameObject, "lackPanel"), "nTeachingTxt").AddComponent<Text>();
        // zpPanel must already be under the college panel; TipPanel is created hidden inside it.
        colg.recruitTipPanel = Child(colg.transform.Find("zpPanel").gameObject, "TipPanel", false);
        colg.phParent = colg.transform.Find("phPanel/phParent");
        // Unlike the template rows elsewhere, which are active, these rows start inactive.
        for (int i = 0; i < RankRowCount; i++)
            Child(colg.phParent.gameObject, i.ToString(), false);
        Row(ui.collegeXQPanel, "itemParent");
        // Transform.Find reaches inactive objects, so paths through hidden panels resolve; the
        // last path is the parent made above, which gets its row 0 here.
        foreach (string rows in new[] { "zpPanel/Scroll_ZP/Viewport/Content", "recruitNPCPanel/Scroll View/Viewport/Content",
            "majorPanel/Scroll View/Viewport/Content", "xxkPanel/Scroll View/Viewport/Content",
            "teacherXQPanel/itemParent", "teacherXQPanel/npcPanel/Scroll View/Viewport/Content",
            "researchpanel/wwcParent", "researchpanel/yksParent", "researchpanel/ywcsParent", "researchpanel/tipPanel/Scroll/Viewport/Content",
            "facilitiesPanel/itemParent", "facilitiesPanel/creatParent", "nScorePanel/zpParent", "nHistoryPanel/itemParent", "nHistoryPanel/xqPanel/xqItemParent" })
            Row(colg, rows);
        // 学校评分 (统计页) 有自己的评分子面板
        StatisticsPanel stats = Child(ui.nSchoolDataPanel.gameObject, "statisticsPanel").AddComponent<StatisticsPanel>();
        ui.nSchoolDataPanel.statisticsPanel = stats;
        stats.nScorePanel = Child(stats.gameObject, "nScorePanel", false).AddComponent<ScorePanel>();
        // The row path reaches into the score panel made on the line above.
        Row(stats, "nScorePanel/zpParent");
        // patentParent is looked up and kept; the loop below gives the same parent its row 0.
        ui.achievementPanel.patentParent = ui.achievementPanel.transform.Find("patentPanel/patentParent");
        foreach (string rows in new[] { "wzPanel/Viewport/Content", "zlPanel/Viewport/Content", "jxPanel/Viewport/Content", "patentPanel/patentParent" })
            Row(ui.achievementPanel, rows);

        // 系统界面排行榜: 场景里备好的行
        var system = ui.systemPanel;
        // Unlike the college panel, the system panel's rank parents are created here, both active.
        system.phPanel = Child(system.gameObject, "phPanel").transform;
        system.phParent = Child(system.phPanel.gameObject, "phParent").transform;
        for (int i = 0; i < RankRowCount; i++)
            Child(system.phParent.gameObject, i.ToString(), false);

        // 小游戏列表的行从第 0 行复制; 速算的答案按钮
        var games = Child(stage, "GameListManager").AddComponent<GameListManager>();
        // Panels gives GameListManager's public FormControl fields their hidden children, which
        // makes games.nGame4 usable below.
        Panels(games);
        Row(ui.nGameListPanel, "itemParent", out ui.nGameListPanel.itemParent);
        games.nGame4.itemParent = Child(games.nGame4.gameObject, "itemParent").transform;
        // Four active answer buttons named "0" to "3", made here rather than copied.
        for (int i = 0; i < AnswerCount; i++)
            Child(games.nGame4.itemParent.gameObject, i.ToString());

        // 引导: "1"/"3" 先点地图空位再在学院列表里建造, "2" 是建造进度 (Items[1], 地图空位由代码填入), "4" 学院等级按钮
        var guide = Child(stage, "GuideControl").AddComponent<GuideControl>();
        // BgImg must be set before the Item calls, which put each hand image under it.
        guide.BgImg = Child(guide.gameObject, "BgImg", false);
        guide.AnimaImg = Child(guide.gameObject, "AnimaImg", false).transform;
        // Array index and key differ by one: Items[0] is key "1", Items[3] is key "4". Guides "1"
        // and "3" have two steps, "2" and "4" one; LevelBtn must already be under the college
        // panel.
        guide.Items = new[]
        {
            Item(guide, "1", slots[0], ui.collegeListPanel.gameObject),
            Item(guide, "2", slots[0]),
            Item(guide, "3", slots[0], ui.collegeListPanel.gameObject),
            Item(guide, "4", ui.collegePanel.transform.Find("LevelBtn").gameObject),
        };

        // 两个界面共用
        var tips = Child(canvas, "TipsPanel").AddComponent<TipsPanel>();
        // Both tip boxes start hidden.
        tips.onePanel = Child(tips.gameObject, "onePanel", false);
        tips.twoPanel = Child(tips.gameObject, "twoPanel", false);
        var anima = Child(canvas, "PanelAnima").AddComponent<PanelAnima>();
        // The three texts start hidden; PanelAnima shows and hides them.
        anima.Text1 = Child(anima.gameObject, "Text1", false).AddComponent<Text>();
        anima.TypingText = Child(anima.gameObject, "TypingText", false).AddComponent<Text>();
        anima.VentText = Child(anima.gameObject, "VentText", false).AddComponent<Text>();
        Child(canvas, "SoundControl").AddComponent<SoundControl>();
        var debug = Child(canvas, "DebugControl").AddComponent<DebugControl>();
        // The print panel starts hidden; its text child is active within it.
        debug.PrintPanel = Child(debug.gameObject, "PrintPanel", false);
        debug.PrintText = Child(debug.PrintPanel, "PrintText").AddComponent<Text>();

        // GameControl goes on the canvas itself and receives both screens by reference.
        var game = canvas.AddComponent<GameControl>();
        game.StartPanel = start;
        game.StagePanel = stage;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting comes before SetActive; a child left active under an inactive parent stays
        // hidden until every ancestor is active.
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// path 处的列表放第 0 行 (代码复制它来加行)
    /// </summary>
    static void Row(Component panel, string path)
    {
        // path may hold several segments relative to panel and may pass through inactive objects;
        // a missing path makes Find return null and .gameObject throw.
        Child(panel.transform.Find(path).gameObject, "0");
    }

    /// <summary>
    /// 列表 parent 及其第 0 行
    /// </summary>
    static void Row(Component panel, string name, out Transform parent)
    {
        // The parent is an active child of the panel, handed back through parent so the caller can
        // store it in a field.
        parent = Child(panel.gameObject, name).transform;
        Child(parent.gameObject, "0");
    }

    /// <summary>
    /// 行里的滑动条: 值改变时调 ItemSlider.DragClick
    /// </summary>
    static void Drag(GameObject row, params string[] names)
    {
        foreach (string name in names)
        {
            // ItemSlider is added before Slider so the lambda can capture it; the float value is
            // ignored and DragClick runs on every change.
            var go = Child(row, name);
            var item = go.AddComponent<ItemSlider>();
            go.AddComponent<Slider>().onValueChanged.AddListener(v => item.DragClick());
        }
    }

    /// <summary>
    /// 行里的输入框
    /// </summary>
    static void Input(GameObject row, params string[] names)
    {
        foreach (string name in names)
            Child(row, name).AddComponent<InputField>();
    }

    /// <summary>
    /// owner 的每个面板字段: 一个隐藏的子节点
    /// </summary>
    static void Panels(Component owner)
    {
        // GetFields() with no flags lists public fields only; a field whose type is FormControl or
        // derives from it, such as collegeListPanel, gets an inactive child of that name carrying
        // a component of the field's declared type, and other fields are left as they are.
        foreach (FieldInfo f in owner.GetType().GetFields())
        {
            if (typeof(FormControl).IsAssignableFrom(f.FieldType))
                f.SetValue(owner, Child(owner.gameObject, f.Name, false).AddComponent(f.FieldType));
        }
    }

    /// <summary>
    /// 一个引导: 每步点一个对象, 手指图标放在遮罩下, 到该步时移到对象上
    /// </summary>
    static GuideControl.GuideItem Item(GuideControl guide, string key, params GameObject[] steps)
    {
        // There is one objList per step; guide "1" with two steps yields hand1_0 and hand1_1 under
        // BgImg, and each step lists exactly one object.
        var item = new GuideControl.GuideItem { Key = key, objs = new GuideControl.objList[steps.Length] };
        for (int i = 0; i < steps.Length; i++)
        {
            item.objs[i] = new GuideControl.objList
            {
                Objs = new[] { steps[i] },
                images = new[] { Child(guide.BgImg, "hand" + key + "_" + i) },
            };
        }
        return item;
    }
}
