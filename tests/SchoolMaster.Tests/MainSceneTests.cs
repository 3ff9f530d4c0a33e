using System;
using SchoolMaster;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Scene "main" as the host builds it, played through the host's actions against the server stand-in.</summary>
public class MainSceneTests : ServerTests
{
    /// <summary>
    /// Ends in a space so a name can be appended directly as the value of the "set" command.
    /// </summary>
    private const string NameInput = "set Canvas/StagePanel/UIManage/schoolNamePanel/nInputField:UnityEngine.UI.InputField.text ";
    /// <summary>
    /// Pressed through ":UnityEngine.UI.Button.Press" and found again as "slot1" by the guide
    /// assertions.
    /// </summary>
    private const string Slot1 = "Canvas/StagePanel/CollegeBtns/slot1";

    /// <summary>
    /// Types a name into the naming panel's input field and presses its confirm button; the panel
    /// then either shows an error text or closes, which the tests check afterwards.
    /// </summary>
    private static void Name(string name)
    {
        Host.Do(NameInput + name);
        Host.Do("call SchoolNamePanel.YesBtn");
    }

    /// <summary>
    /// Restarts the host, opens the naming panel on the given slot through NewClick, then names the
    /// school; with a valid name this starts the intro, as the naming test shows.
    /// </summary>
    private static void NewSchool(int slot, string name)
    {
        Host.Start();
        Host.Do("call OnfileControl.NewClick " + slot);
        Name(name);
    }

    /// <summary>
    /// The slot rows are children of itemParent in slot order, so child index slot is that slot's
    /// row, read for its nameT text and continueBtn.
    /// </summary>
    private static Transform SlotRow(int slot)
    {
        return StartManager.Instance.OnfileControl.itemParent.GetChild(slot);
    }

    [Fact]
    public void StartScreenShowsItsTextsAndOpensTheSlotScreen()
    {
        // Init with true creates slot 2 fresh, which only wipes that slot (see StorageTests), so
        // the slot reads as empty when the start screen builds its rows.
        new StorageMgr().Init(2, true);
        Host.Start();

        Assert.Equal(Txt("StartDesc"), StartManager.Instance.StartText.text);
        Assert.Equal(Txt("HealthNotice"), StartManager.Instance.HealthText.text);
        Assert.True(StartManager.Instance.OnfileControl.gameObject.activeInHierarchy);
        // An empty slot shows the NullDesc text and its continue button cannot be pressed.
        Assert.Equal(Txt("NullDesc"), SlotRow(2).Find("nameT").GetComponent<Text>().text);
        Assert.False(SlotRow(2).Find("continueBtn").GetComponent<Button>().interactable);

        // An empty slot has nothing to continue: the slot screen stays.
        Host.Do("call OnfileControl.ContinueClick 2");
        Assert.True(StartManager.Instance.OnfileControl.gameObject.activeInHierarchy);
        // The stage panel stays hidden, so no game was loaded.
        Assert.False(GameControl.Instance.StagePanel.activeSelf);
    }

    [Fact]
    public void NamingRefusesEmptyEmojiLongAndBannedNamesThenPlaysTheIntro()
    {
        Host.Start();
        Host.Do("call OnfileControl.NewClick 1");
        SchoolData school = StageManager.Instance.School;
        SchoolNamePanel panel = UIManage.nInstace.schoolNamePanel;
        Assert.True(panel.gameObject.activeSelf);
        // Opening a new slot already creates the school with the configured starting money, before
        // any name is accepted.
        Assert.Equal(ConfManager.Instance.GetConstInt("SchoolInitMoney"), school.Attr.Money.Value);

        // Each pair is a submitted name and the error key it must produce: an empty name, a name
        // with an emoji, and a five-character name.
        foreach (var bad in new[] { ("", "CreateError1"), ("明德😀", "CreateError2"), ("明德书院学", "CreateError3") })
        {
            Name(bad.Item1);
            Assert.Equal(Txt(bad.Item2), panel.erroTxt.text);
        }
        // A name containing a refused word: CreateError4 is a format string whose placeholder is
        // filled with the refused part, the panel stays open and Guide stays at 0.
        Name("傻瓜学院");
        Assert.Equal(string.Format(Txt("CreateError4"), "傻瓜"), panel.erroTxt.text);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(0, school.Guide.Value);

        // A valid name closes the panel, moves Guide from 0 to 1 and puts the name followed by
        // SchoolDesc in the top bar.
        Name("明德");
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1, school.Guide.Value);
        Assert.Equal("明德" + Txt("SchoolDesc"), StageManager.Instance.LayoutControl.NameText.text);
        Text intro = PanelAnima.nInstace.TypingText;
        Assert.True(intro.gameObject.activeSelf);
        // The game runs on after the intro; the guide starts two seconds later.
        Host.Do("wait 2.5");
        Assert.False(intro.gameObject.activeSelf);
        Assert.False(GuideControl.Instance.BgImg.activeSelf);
        Host.Do("wait 2.5");
        Assert.True(GuideControl.Instance.BgImg.activeSelf);
        // The intro text, though hidden by now, still holds IntroductionDesc formatted with the
        // name and both money constants as ValueAddUnit shows them.
        ConfManager conf = ConfManager.Instance;
        Assert.Equal(string.Format(Txt("IntroductionDesc"), "明德", conf.GetConstInt("SchoolInitMoney").ValueAddUnit(),
            conf.GetConstInt("SubsidyMoney").ValueAddUnit()), intro.text);
    }

    [Fact]
    public void TutorialBuildsTheFirstCollegeThenTheClockRunsUntilAPopupStopsIt()
    {
        // Five seconds after naming is the point where the naming test sees the guide overlay
        // appear.
        NewSchool(0, "明德");
        Host.Do("wait 5");
        GuideControl guide = GuideControl.Instance;
        GameObject slot = GameObject.Find("slot1");
        Assert.True(guide.BgImg.activeSelf);
        // Guide item 2 highlights the first map slot: its first image is parented under slot1.
        Assert.Same(slot.transform, guide.Items[2].objs[0].images[0].transform.parent);

        ITimeManager time = StageManager.Instance.TimeMgr;
        // Kept to show that the clock stands still while the first college is chosen and placed.
        int startTime = time.CurrentTime;
        Host.Do("call " + Slot1 + ":UnityEngine.UI.Button.Press");
        CollegeListPanel list = UIManage.nInstace.collegeListPanel;
        Assert.True(list.gameObject.activeSelf);
        // Pressing the highlighted slot records it as the guide's lastBtn and opens the college
        // list.
        Assert.Same(slot, guide.lastBtn);
        // Opening the first list entry closes the list, shows the slot's jzName and moves Guide to
        // 2, still without moving the clock.
        Host.Do("call Canvas/StagePanel/UIManage/collegeListPanel/itemParent/0/openBtn:itemBtn.btnClick");
        Assert.False(list.gameObject.activeSelf);
        Assert.True(slot.transform.Find("jzName").gameObject.activeSelf);
        Assert.Equal(2, StageManager.Instance.School.Guide.Value);
        Assert.Equal(startTime, time.CurrentTime);

        // Guide "2" fills the build bar in 2 s; then the clock starts, the college is built and the
        // next day brings its popup.
        Host.Do("wait 4");
        Assert.Equal(3, StageManager.Instance.School.Guide.Value);
        Assert.False(guide.BgImg.activeSelf);
        Text timeText = StageManager.Instance.LayoutControl.TimeText;
        PopupControl popup = StageManager.Instance.PopupControl;
        // The day after the build brings the CollegeBuild popup, whose title is the language text
        // of that form's title.
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(LanguageTool.Get(ConfManager.Instance.FormInfos["CollegeBuild"].title), popup.Title.text);
        // While the popup is open the time text ends in the TimeLock text, and two more seconds
        // leave CurrentTime unchanged.
        Assert.EndsWith(" " + ConfManager.Instance.GetShowDesc("TimeLock"), timeText.text);
        int pausedTime = time.CurrentTime;
        Host.Do("wait 2");
        Assert.Equal(pausedTime, time.CurrentTime);

        // The popup's button opens the college; closing it ends the event and the days run again.
        Host.Do("call PopupControl.OnButtonClick 0");
        Assert.True(UIManage.nInstace.collegePanel.gameObject.activeSelf);
        Assert.True(guide.BgImg.activeSelf);
        // Guide item 3 now points at the college panel's LevelBtn.
        Assert.Same(UIManage.nInstace.collegePanel.transform.Find("LevelBtn"), guide.Items[3].objs[0].images[0].transform.parent);
        Host.Do("call CollegePanel.Close");
        Assert.False(popup.gameObject.activeSelf);
        Host.Do("wait 2.5");
        // Only a lower bound is checked: at least two days pass in the 2.5 s after the event ends.
        Assert.True(time.CurrentTime >= pausedTime + 2);
        // With the event over, the time text is the plain TimeDesc date, without the lock suffix.
        Assert.Equal(string.Format(Txt("TimeDesc"), time.CurrentYear, time.CurrentMonth, time.CurrentDay), timeText.text);
    }

    [Fact]
    public void ASlotContinuesLaterWithTheSameNameMoneyAndDate()
    {
        NewSchool(1, "北辰");
        LayoutControl bar = StageManager.Instance.LayoutControl;
        // Snapshot of the top bar (name, money, date) right after naming, compared after the slot
        // is continued.
        string[] shown = { bar.NameText.text, bar.MoneyText.text, bar.TimeText.text };

        // A second Start returns to the start screen, where slot 1 now shows the school's name and
        // can be continued.
        Host.Start();
        Assert.Equal("北辰", SlotRow(1).Find("nameT").GetComponent<Text>().text);
        Assert.True(SlotRow(1).Find("continueBtn").GetComponent<Button>().interactable);
        Host.Do("call OnfileControl.ContinueClick 1");
        bar = StageManager.Instance.LayoutControl;
        // Continuing reloads the school with the same three bar texts, and a named school skips
        // the naming panel.
        Assert.Equal(shown, new[] { bar.NameText.text, bar.MoneyText.text, bar.TimeText.text });
        Assert.False(UIManage.nInstace.schoolNamePanel.gameObject.activeSelf);

        // Named but no college yet: the intro plays again, then guide "1" raises a map slot two seconds later.
        Host.Do("wait 2.5");
        Assert.False(PanelAnima.nInstace.TypingText.gameObject.activeSelf);
        Assert.False(GuideControl.Instance.BgImg.activeSelf);
        Host.Do("wait 2.5");
        Assert.True(GuideControl.Instance.BgImg.activeSelf);
        // Guide item 0 highlights the first map slot.
        Assert.Same(GameObject.Find("slot1").transform, GuideControl.Instance.Items[0].objs[0].images[0].transform.parent);
    }

    [Fact]
    public void ALoopingAnimationShownAgainPlaysItsLoopsAgain()
    {
        // Runs outside any save slot: the animation object is built by hand in the started scene.
        Host.Start();
        var go = new GameObject("anima");
        go.SetActive(false);
        FrameAnima anima = go.AddComponent<FrameAnima>();
        // The component is set up while its object is inactive, so every field is in place before
        // SetActive(true) starts playback.
        anima.LoopFlag = true;
        anima.FrameTime = 0.1f;
        anima.ShowSprites = new Sprite[3];
        anima.randomTime = new[] { 1, 2 };
        anima.randomShow = new[] { 2, 3 };
        // Hidden for 1 s, then shown for three passes of 3 frames, about 0.9 s, each time.
        go.SetActive(true);
        Host.Do("wait 2.5");
        // At 2.5 s the image is hidden and at 3.5 s it shows again, so the hide-then-show cycle
        // repeats after the first one.
        Assert.False(anima.ShowImage.gameObject.activeSelf);
        Host.Do("wait 1");
        Assert.True(anima.ShowImage.gameObject.activeSelf);
    }

    [Fact]
    public void ToastsAndConfirmationsShowTheirText()
    {
        Host.Start();
        // ShowText1 shows the toast with the given text; it is hidden again after 2.1 s.
        Host.Do("call PanelAnima.ShowText1 已保存");
        Text toast = PanelAnima.nInstace.Text1;
        Assert.True(toast.gameObject.activeSelf);
        Assert.Equal("已保存", toast.text);
        Host.Do("wait 2.1");
        Assert.False(toast.gameObject.activeSelf);

        TipsPanel tips = TipsPanel.nInstace;
        // An error code opens the one-button tips panel with the TipsDesc title and the code's
        // name as its body.
        ConfigType.ShowErorrCode(ConfigType.ErrorCode.货币不够);
        Assert.True(tips.onePanel.activeSelf);
        Assert.Equal(Txt("TipsDesc"), tips.onePanel.transform.Find("Title").GetComponent<Text>().text);
        Assert.Equal("货币不够", tips.onePanel.transform.Find("Scroll/Viewport/Body").GetComponent<Text>().text);
        // Shown again while its close still shrinks it, the pop-up stays.
        Host.Do("call SchoolMaster.TipsPanel.CloseOnePanel");
        ConfigType.ShowErorrCode(ConfigType.ErrorCode.货币不够);
        // The 0.6 s wait runs past the closing shrink; the panel is still active because it was
        // shown again during it.
        Host.Do("wait 0.6");
        Assert.True(tips.onePanel.activeSelf);

        // A second confirmation waits until the first is closed.
        tips.ShowTwoPanel("一", "第一条");
        tips.ShowTwoPanel("二", "第二条");
        Text body = tips.twoPanel.transform.Find("Body").GetComponent<Text>();
        // The second message is held back, so the body still shows the first.
        Assert.Equal("第一条", body.text);
        Host.Do("call SchoolMaster.TipsPanel.CloseTwoPanel");
        Host.Do("wait 0.6");
        // After the first is closed and has shrunk, CallShowTips shows the held message.
        Host.Do("call SchoolMaster.TipsPanel.CallShowTips");
        Assert.True(tips.twoPanel.activeSelf);
        Assert.Equal("第二条", body.text);
    }
}
