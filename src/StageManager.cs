/*
 * Runs the school simulation for one scene and connects its game data to the UI and the event
 * system. A repeating work loop advances the game clock in 0.1-second ticks and holds it still
 * while a form is open. Each new day runs the event producer, restarts the event manager and
 * saves. Changes inside SchoolData come back through callbacks: some refresh the layout or show
 * text, and most become named events queued on the event manager. The class also builds the signed
 * query strings for the score-save and ranking server calls.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Base;
using SchoolMaster.Data;
using SchoolMaster.Event;
using SchoolMaster.Conf;

public class StageManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it can be read from any other script once this component has woken up.
	/// </summary>
	public static StageManager Instance;
	
	public PopupControl PopupControl;
	
	public LayoutControl LayoutControl;
	
	/// <summary>
	/// Seconds of unblocked play that make up one game day. WorkThread compares it against time
	/// gathered in 0.1-second steps, so values smaller than 0.1 still give one day per tick.
	/// </summary>
	public float DayLength = 1.0f;
	
	private SchoolData _school_data;
	
	public SchoolData School {get{return _school_data;}}
	
	private TimeManager _time_manager;
	
	public TimeManager TimeMgr {get{return _time_manager;}}
	
	private EventManager _event_manager;
	
	public EventManager EventMgr {get{return _event_manager;}}
	
	private EventProducer _event_producer;
	
	public EventProducer EventPdr {get{return _event_producer;}}

	/// <summary>
	/// Task built from WorkThread and WorkFinish. StartWork, ContiWork, PauseWork and StopWork
	/// drive it.
	/// </summary>
	private TaskService.Task _work_task;
	

	void Awake()
	{
		// Instance is set before any subsystem is created, so the triggers and handlers
		// constructed below can already reach it.
		Instance = this;
		
		_time_manager = new TimeManager();
		_event_manager = new EventManager(this);
		_event_producer = new EventProducer(this);
		// SchoolData takes the same TimeManager that WorkThread advances, so the data and the
		// clock share one timeline.
		_school_data = new SchoolData(_time_manager);
		
		// Every subscription is made here, before StartOld or StartNew loads or creates data.
		// Changes made while loading therefore already reach these callbacks.
		_time_manager.OnDayChange += OnDayChange;
		_time_manager.OnMonthChange += OnMonthChange;
		_time_manager.OnYearChange += OnYearChange;
		
		_school_data.Attr.Name.OnValueChange += OnNameChange;
		_school_data.Attr.Money.OnValueChange += OnMoneyChange;
		_school_data.Attr.Level.OnValueChange += OnLevelChange;
		_school_data.OnMoneyWarning += OnMoneyWarning;
		_school_data.OnTeacherChange += OnTeacherChange;
		_school_data.OnStudentChange += OnStudentChange;
		_school_data.OnCollegeBuild += OnCollegeBuild;
		_school_data.OnCooperaUnlock += OnCooperaUnlock;
		_school_data.OnCooperaArrive += OnCooperaArrive;
		_school_data.OnCanteenEnter += OnCanteenEnter;
		_school_data.OnCanteenLeave += OnCanteenLeave;
		_school_data.OnCanteenUpgrade += OnCanteenUpgrade;
		_school_data.OnDormtryUpgrade += OnDormtryUpgrade;
		_school_data.OnDormtryExpend += OnDormtryExpend;
		_school_data.OnLibraryBuild += OnLibraryBuild;
		_school_data.OnLibraryUpgrade += OnLibraryUpgrade;
		_school_data.OnStadiumBuild += OnStadiumBuild;
		_school_data.OnStadiumUpgrade += OnStadiumUpgrade;
		_school_data.OnAssociaBuild += OnAssociaBuild;
		_school_data.OnAssociaUnlock += OnAssociaUnlock;
		_school_data.OnAssociaUpgrade += OnAssociaUpgrade;
		_school_data.OnServiceBuild += OnServiceBuild;
		_school_data.OnServiceUpgrade += OnServiceUpgrade;
		_school_data.OnLogistcBuild += OnLogistcBuild;
		_school_data.OnLogistcUpgrade += OnLogistcUpgrade;
		_school_data.OnElectivUnlock += OnElectivUnlock;
		_school_data.OnCbuildBuild += OnCbuildBuild;
		_school_data.OnCbuildUpgrade += OnCbuildUpgrade;
		_school_data.OnSubjectOpen += OnSubjectOpen;
		_school_data.OnProjectPause += OnProjectPause;
		_school_data.OnProjectOver += OnProjectOver;
		_school_data.OnProjectPrize += OnProjectPrize;
		_school_data.OnSchoolPrompt += OnSchoolPrompt;
		_school_data.OnSchoolNotify += OnSchoolNotify;

		// The loop is only created here. It starts running when StartWork calls Start on the task.
		_work_task = TaskService.Instance.CreateTask(WorkThread, WorkFinish, false);
		
		
		// Triggers and handlers are kept under separate keys. Several trigger keys come in
		// numbered pairs that share one trigger type, such as StudentGrow1 and StudentGrow2.
		// Handlers are registered once under the plain name.
		_event_producer.RegisterTrigger("Teach1Start", new Teach1StartTrigger(this));
		_event_producer.RegisterTrigger("Teach1End", new Teach1EndTrigger(this));
		_event_producer.RegisterTrigger("Teach2Start", new Teach2StartTrigger(this));
		_event_producer.RegisterTrigger("Teach2End", new Teach2EndTrigger(this));
		_event_producer.RegisterTrigger("StudentGrow1", new StudentGrowTrigger(this));
		_event_producer.RegisterTrigger("StudentGrow2", new StudentGrowTrigger(this));
		_event_producer.RegisterTrigger("StudentDown1", new StudentDownTrigger(this));
		_event_producer.RegisterTrigger("StudentDown2", new StudentDownTrigger(this));
		_event_producer.RegisterTrigger("TeacherGrow1", new TeacherGrowTrigger(this));
		_event_producer.RegisterTrigger("TeacherGrow2", new TeacherGrowTrigger(this));
		_event_producer.RegisterTrigger("StbonusGive1", new StbonusGiveTrigger(this));
		_event_producer.RegisterTrigger("StbonusGive2", new StbonusGiveTrigger(this));
		_event_producer.RegisterTrigger("EnrollBdPlan", new EnrollBdPlanTrigger(this));
		_event_producer.RegisterTrigger("EnrollBdPub", new EnrollBdPubTrigger(this));
		_event_producer.RegisterTrigger("EnrollBdAdm", new EnrollBdAdmTrigger(this));
		_event_producer.RegisterTrigger("EnrollMdPlan", new EnrollMdPlanTrigger(this));
		_event_producer.RegisterTrigger("EnrollMdTest", new EnrollMdTestTrigger(this));
		_event_producer.RegisterTrigger("EnrollMdAdm", new EnrollMdAdmTrigger(this));
		_event_producer.RegisterTrigger("EnrollDdPlan", new EnrollDdPlanTrigger(this));
		_event_producer.RegisterTrigger("EnrollDdTest", new EnrollDdTestTrigger(this));
		_event_producer.RegisterTrigger("EnrollDdAdm", new EnrollDdAdmTrigger(this));
		_event_producer.RegisterTrigger("EnrollReport", new EnrollReportTrigger(this));
		_event_producer.RegisterTrigger("DepartBdStu", new DepartBdStuTrigger(this));
		_event_producer.RegisterTrigger("DepartMdStu", new DepartMdStuTrigger(this));
		_event_producer.RegisterTrigger("DepartDdStu", new DepartDdStuTrigger(this));
		_event_producer.RegisterTrigger("DepartReport1", new DepartReport1Trigger(this));
		_event_producer.RegisterTrigger("DepartReport2", new DepartReport2Trigger(this));
		_event_producer.RegisterTrigger("DepartReport3", new DepartReport3Trigger(this));
		_event_producer.RegisterTrigger("MonthSettle", new MonthSettleTrigger(this));
		_event_producer.RegisterTrigger("PolicyMake", new PolicyMakeTrigger(this));
		_event_producer.RegisterTrigger("SubsidyPlan", new SubsidyPlanTrigger(this));
		_event_producer.RegisterTrigger("ActivityPlan", new ActivityPlanTrigger(this));
		_event_producer.RegisterTrigger("ActivityHold", new ActivityHoldTrigger(this));
		_event_producer.RegisterTrigger("ContestPlan", new ContestPlanTrigger(this));
		_event_producer.RegisterTrigger("ContestHold", new ContestHoldTrigger(this));
		_event_producer.RegisterTrigger("PatentSell", new PatentSellTrigger(this));
		_event_producer.RegisterTrigger("LittleGame", new LittleGameTrigger(this));
		_event_producer.RegisterTrigger("SchoolUpg", new SchoolUpgTrigger(this));
		_event_producer.RegisterTrigger("CollegeUpg", new CollegeUpgTrigger(this));
		_event_producer.RegisterTrigger("TeacherRet", new TeacherRetTrigger(this));
		_event_producer.RegisterTrigger("ThingCalc", new ThingCalcTrigger(this));
		_event_producer.RegisterTrigger("WarnAppear", new WarnAppearTrigger(this));
		_event_producer.RegisterTrigger("WarnPunish", new WarnPunishTrigger(this));
		
		// Some handler names, such as FuncUnlock, CollegeBuild and the Canteen, Project and other
		// building names, have no trigger. They match the event names that this class's own
		// SchoolData callbacks append.
		_event_manager.RegisterHandler("Teach1Start", new Teach1StartHandler(this));
		_event_manager.RegisterHandler("Teach1End", new Teach1EndHandler(this));
		_event_manager.RegisterHandler("Teach2Start", new Teach2StartHandler(this));
		_event_manager.RegisterHandler("Teach2End", new Teach2EndHandler(this));
		_event_manager.RegisterHandler("StudentGrow", new StudentGrowHandler(this));
		_event_manager.RegisterHandler("StudentDown", new StudentDownHandler(this));
		_event_manager.RegisterHandler("TeacherGrow", new TeacherGrowHandler(this));
		_event_manager.RegisterHandler("StbonusGive", new StbonusGiveHandler(this));
		_event_manager.RegisterHandler("EnrollBdPlan", new EnrollBdPlanHandler(this));
		_event_manager.RegisterHandler("EnrollBdPub", new EnrollBdPubHandler(this));
		_event_manager.RegisterHandler("EnrollBdAdm", new EnrollBdAdmHandler(this));
		_event_manager.RegisterHandler("EnrollMdPlan", new EnrollMdPlanHandler(this));
		_event_manager.RegisterHandler("EnrollMdTest", new EnrollMdTestHandler(this));
		_event_manager.RegisterHandler("EnrollMdAdm", new EnrollMdAdmHandler(this));
		_event_manager.RegisterHandler("EnrollDdPlan", new EnrollDdPlanHandler(this));
		_event_manager.RegisterHandler("EnrollDdTest", new EnrollDdTestHandler(this));
		_event_manager.RegisterHandler("EnrollDdAdm", new EnrollDdAdmHandler(this));
		_event_manager.RegisterHandler("EnrollReport", new EnrollReportHandler(this));
		_event_manager.RegisterHandler("DepartBdStu", new DepartBdStuHandler(this));
		_event_manager.RegisterHandler("DepartMdStu", new DepartMdStuHandler(this));
		_event_manager.RegisterHandler("DepartDdStu", new DepartDdStuHandler(this));
		_event_manager.RegisterHandler("DepartReport1", new DepartReport1Handler(this));
		_event_manager.RegisterHandler("DepartReport2", new DepartReport2Handler(this));
		_event_manager.RegisterHandler("DepartReport3", new DepartReport3Handler(this));
		_event_manager.RegisterHandler("MonthSettle", new MonthSettleHandler(this));
		_event_manager.RegisterHandler("PolicyMake", new PolicyMakeHandler(this));
		_event_manager.RegisterHandler("SubsidyPlan", new SubsidyPlanHandler(this));
		_event_manager.RegisterHandler("ActivityPlan", new ActivityPlanHandler(this));
		_event_manager.RegisterHandler("ActivityHold", new ActivityHoldHandler(this));
		_event_manager.RegisterHandler("ContestPlan", new ContestPlanHandler(this));
		_event_manager.RegisterHandler("ContestHold", new ContestHoldHandler(this));
		_event_manager.RegisterHandler("PatentSell", new PatentSellHandler(this));
		_event_manager.RegisterHandler("LittleGame", new LittleGameHandler(this));
		_event_manager.RegisterHandler("FuncUnlock", new FuncUnlockHandler(this));
		_event_manager.RegisterHandler("SchoolUpg", new SchoolUpgHandler(this));
		_event_manager.RegisterHandler("CollegeUpg", new CollegeUpgHandler(this));
		_event_manager.RegisterHandler("TeacherRet", new TeacherRetHandler(this));
		_event_manager.RegisterHandler("CollegeBuild", new CollegeBuildHandler(this));
		_event_manager.RegisterHandler("CooperaUnlock", new CooperaUnlockHandler(this));
		_event_manager.RegisterHandler("CooperaArrive", new CooperaArriveHandler(this));
		_event_manager.RegisterHandler("CanteenEnter", new CanteenEnterHandler(this));
		_event_manager.RegisterHandler("CanteenLeave", new CanteenLeaveHandler(this));
		_event_manager.RegisterHandler("CanteenUpgrade", new CanteenUpgradeHandler(this));
		_event_manager.RegisterHandler("DormtryUpgrade", new DormtryUpgradeHandler(this));
		_event_manager.RegisterHandler("DormtryExpend", new DormtryExpendHandler(this));
		_event_manager.RegisterHandler("LibraryBuild", new LibraryBuildHandler(this));
		_event_manager.RegisterHandler("LibraryUpgrade", new LibraryUpgradeHandler(this));
		_event_manager.RegisterHandler("StadiumBuild", new StadiumBuildHandler(this));
		_event_manager.RegisterHandler("StadiumUpgrade", new StadiumUpgradeHandler(this));
		_event_manager.RegisterHandler("AssociaBuild", new AssociaBuildHandler(this));
		_event_manager.RegisterHandler("AssociaUnlock", new AssociaUnlockHandler(this));
		_event_manager.RegisterHandler("AssociaUpgrade", new AssociaUpgradeHandler(this));
		_event_manager.RegisterHandler("ServiceBuild", new ServiceBuildHandler(this));
		_event_manager.RegisterHandler("ServiceUpgrade", new ServiceUpgradeHandler(this));
		_event_manager.RegisterHandler("LogistcBuild", new LogistcBuildHandler(this));
		_event_manager.RegisterHandler("LogistcUpgrade", new LogistcUpgradeHandler(this));
		_event_manager.RegisterHandler("ElectivUnlock", new ElectivUnlockHandler(this));
		_event_manager.RegisterHandler("CbuildBuild", new CbuildBuildHandler(this));
		_event_manager.RegisterHandler("CbuildUpgrade", new CbuildUpgradeHandler(this));
		_event_manager.RegisterHandler("SubjectOpen", new SubjectOpenHandler(this));
		_event_manager.RegisterHandler("ProjectPause", new ProjectPauseHandler(this));
		_event_manager.RegisterHandler("ProjectOver", new ProjectOverHandler(this));
		_event_manager.RegisterHandler("ProjectPrize", new ProjectPrizeHandler(this));
		_event_manager.RegisterHandler("ThingCalc", new ThingCalcHandler(this));
		_event_manager.RegisterHandler("WarnAppear", new WarnAppearHandler(this));
		_event_manager.RegisterHandler("WarnPunish", new WarnPunishHandler(this));

	}

	void OnDestroy()
	{
		// Forces a save of the current school when the component is destroyed, so progress made
		// since the last day change is kept.
		_school_data.StorageMgr.ForceSave();
	}

	/// <summary>
	/// Called by the TimeManager when the day changes. The producer works first, then the event
	/// manager is started, and only after that is the state saved.
	/// </summary>
	void OnDayChange()
	{
		_event_producer.Work();
		_event_manager.Start();

		_school_data.StorageMgr.ForceSave();
	}

	void OnMonthChange()
	{
		
	}
	
	void OnYearChange()
	{
	
	}
	
	void OnNameChange(string old, string now)
	{
		LayoutControl.RefreshName(now);
	}
	void OnMoneyChange(long old, long now)
	{
		LayoutControl.RefreshMoney(now);
	}
	/// <summary>
	/// Besides updating the level display, queues one FuncUnlock event for each function
	/// description whose limit equals the new level.
	/// </summary>
	void OnLevelChange(int old, int now)
	{
		LayoutControl.RefreshLevel(now);

		foreach (FuncDesc func_desc in ConfManager.Instance.FuncDescs.Values)
		{
			// Only exact matches count. A change from level 3 straight to level 5 queues the
			// entries with limit 5 and none with limit 4.
			if (func_desc.limit == now)
			{
				var ev = _event_manager.AllocEvent();

				// The handler receives the function key, not an id. Every other event built in
				// this class carries "id".
				ev.args["key"] = func_desc.key;
				ev.name = "FuncUnlock";
		
				_event_manager.AppendEvent(ev);
			}
		}
	}
	/// <summary>
	/// The flag goes straight to the warning button on the UI manager. No event is queued.
	/// </summary>
	void OnMoneyWarning(bool info)
	{
		UIManage.nInstace.ShowWarningBtn(info);
	}
	void OnTeacherChange(int info)
	{
		LayoutControl.RefreshTeacher(info);
	}
	void OnStudentChange(int info)
	{
		LayoutControl.RefreshStudent(info);
	}
	
	/// <summary>
	/// This is the pattern used by every building, unlock and project callback below: take an event
	/// from the manager, store the SchoolData id under "id", set the name and append it. The name
	/// has to match a key passed to RegisterHandler in Awake, or no registered handler matches it.
	/// </summary>
	void OnCollegeBuild(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "CollegeBuild";
		
		_event_manager.AppendEvent(ev);
	}

	void OnCooperaUnlock(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "CooperaUnlock";
		
		_event_manager.AppendEvent(ev);
	}

	/// <summary>
	/// Unlike the callbacks around it, this one queues no event and shows text straight away. The
	/// item's kind selects a localized arrival format string, and the localized item name fills its
	/// {0} slot.
	/// </summary>
	void OnCooperaArrive(int info)
	{
		var conf = ConfManager.Instance;
		// The id is used directly as a key into the configuration table, so it must exist in
		// CooperaItem1s. Its kind must likewise exist in CooperaKinds.
		var coopera_item = conf.CooperaItem1s[info];
		var text = String.Format(LanguageTool.Get(conf.CooperaKinds[coopera_item.kind].arrive_desc), LanguageTool.Get(coopera_item.name));
		PanelAnima.nInstace.ShowText1(text);
	}

	void OnCanteenEnter(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "CanteenEnter";
		
		_event_manager.AppendEvent(ev);
	}

	void OnCanteenLeave(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "CanteenLeave";
		
		_event_manager.AppendEvent(ev);
	}

	void OnCanteenUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "CanteenUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnDormtryUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "DormtryUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnDormtryExpend(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "DormtryExpend";
		
		_event_manager.AppendEvent(ev);
	}

	void OnLibraryBuild(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "LibraryBuild";
		
		_event_manager.AppendEvent(ev);
	}

	void OnLibraryUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "LibraryUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnStadiumBuild(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "StadiumBuild";
		
		_event_manager.AppendEvent(ev);
	}

	void OnStadiumUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "StadiumUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnAssociaBuild(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "AssociaBuild";
		
		_event_manager.AppendEvent(ev);
	}

	void OnAssociaUnlock(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "AssociaUnlock";
		
		_event_manager.AppendEvent(ev);
	}

	void OnAssociaUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "AssociaUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnServiceBuild(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "ServiceBuild";
		
		_event_manager.AppendEvent(ev);
	}
	
	void OnServiceUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "ServiceUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnLogistcBuild(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "LogistcBuild";
		
		_event_manager.AppendEvent(ev);
	}

	void OnLogistcUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "LogistcUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnElectivUnlock(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "ElectivUnlock";
		
		_event_manager.AppendEvent(ev);
	}
	
	void OnCbuildBuild(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "CbuildBuild";
		
		_event_manager.AppendEvent(ev);
	}

	void OnCbuildUpgrade(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "CbuildUpgrade";
		
		_event_manager.AppendEvent(ev);
	}

	void OnSubjectOpen(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "SubjectOpen";
		
		_event_manager.AppendEvent(ev);
	}
	
	/// <summary>
	/// Pause events carry a second argument, "reason", next to "id". The handler for ProjectPause
	/// is the one that reads both.
	/// </summary>
	void OnProjectPause(int info, ProjectPause reason)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.args["reason"] = reason;
		ev.name = "ProjectPause";
		
		_event_manager.AppendEvent(ev);
	}
	
	void OnProjectOver(int info)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["id"] = info;
		ev.name = "ProjectOver";
		
		_event_manager.AppendEvent(ev);
	}

	/// <summary>
	/// Prize events do not use "id". They use "proj_id" for the project and "awards_id" for the
	/// award.
	/// </summary>
	void OnProjectPrize(int proj_id, int awards_id)
	{
		var ev = _event_manager.AllocEvent();

		ev.args["proj_id"] = proj_id;
		ev.args["awards_id"] = awards_id;
		ev.name = "ProjectPrize";
		
		_event_manager.AppendEvent(ev);
	}
	
	/// <summary>
	/// Public so other code can also show a prompt line. It plays the text animation and queues
	/// nothing.
	/// </summary>
	public void OnSchoolPrompt(string info)
	{
		PanelAnima.nInstace.ShowText1(info);
	}
	
	/// <summary>
	/// Sends the notice text to PanelAnima.VentShow, which is a different display from the one
	/// OnSchoolPrompt uses.
	/// </summary>
	public void OnSchoolNotify(string info)
	{
		PanelAnima.nInstace.VentShow(info);
	}

	/// <summary>
	/// Endless loop that wakes every 0.1 seconds. While any form is open the clock is frozen.
	/// Otherwise 0.1 is added to run_time, and the day advances once run_time reaches DayLength.
	/// </summary>
	IEnumerator WorkThread()
	{
		float run_time = 0f;
		// Remembers whether the time display is currently shown as locked. RefreshTime is then
		// called only when the state flips, not on every tick.
		bool time_lock = false;
		WaitForSeconds wait = new WaitForSeconds(0.1f);
		
		while (true)
		{
			yield return wait;
			if (FormManager.Instance.CheckOpen())
			{
				if (!time_lock)
				{
					time_lock = true;
					LayoutControl.RefreshTime(_time_manager, time_lock);
				}
				
				// Opening a form throws away the progress toward the next day. If a form opens 0.7
				// s into a 1.0 s day, the count starts over from zero once it closes.
				run_time = 0f;
			}
			else
			{
				// Time is counted per tick, not from the real elapsed time. With DayLength 1.0,
				// about ten unblocked ticks, roughly one second, make one day.
				run_time += 0.1f;
				
				if (time_lock)
				{
					time_lock = false;
					LayoutControl.RefreshTime(_time_manager, time_lock);
				}
				
				if (run_time >= DayLength)
				{
					// The counter goes back to zero rather than having DayLength taken off, so any
					// extra past DayLength is dropped.
					run_time = 0;
						
					// Advancing the clock can raise OnDayChange, and with it the producer work and
					// the save. All of that happens inside this tick, before the display refresh
					// below.
					_time_manager.Work();
					LayoutControl.RefreshTime(_time_manager, time_lock);
				}
			}
		}
	}
	
	void WorkFinish(bool manual)
	{
	}

	/// <summary>
	/// Starts the tick loop and the event manager together. StopWork stops both.
	/// </summary>
	public void StartWork()
	{
		_work_task.Start();
		_event_manager.Start();
	}
	
	/// <summary>
	/// Resumes the task. The time display is only shown as running if no form is open, which
	/// matches the rule WorkThread applies on its next tick.
	/// </summary>
	public void ContiWork()
	{
		_work_task.Conti();
		if (!FormManager.Instance.CheckOpen())
		{
			LayoutControl.RefreshTime(_time_manager, false);
		}
	}
	
	/// <summary>
	/// Pauses the loop and marks the time display as locked, whatever the form state is.
	/// </summary>
	public void PauseWork()
	{
		_work_task.Pause();
		LayoutControl.RefreshTime(_time_manager, true);
	}
	
	public void StopWork()
	{
		_work_task.Stop();
		_event_manager.Stop();
	}

	/// <summary>
	/// Loads the school from save slot index. Then, in a fixed order, it initialises the event
	/// manager, the event producer, the forms and the layout, and saves at once.
	/// </summary>
	public void StartOld(int index)
	{	
		_school_data.Load(index);
		_event_manager.Init();
		_event_producer.Init();
		FormManager.Instance.Init();
		
		LayoutControl.InitData(_school_data);

		_school_data.StorageMgr.ForceSave();
	}
	
	/// <summary>
	/// Same sequence as StartOld, except that a new school is created in slot index instead of
	/// loaded.
	/// </summary>
	public void StartNew(int index)
	{	
		_school_data.Create(index);
		_event_manager.Init();
		_event_producer.Init();
		FormManager.Instance.Init();
		
		LayoutControl.InitData(_school_data);

		_school_data.StorageMgr.ForceSave();
	}
	
	/// <summary>
	/// Builds the query for the score-save call. Kind 0 reports the school's own level and score.
	/// Any other kind is used as a college id.
	/// </summary>
	public string SaveUrl(int kind = 0)
	{
		var sb = new StringBuilder();
		sb.Append("plat_id=");			sb.Append(GameConfig.PlatID);
		// The user key joins the device identifier and the school slot index with "-", so each
		// slot on a device gets its own key.
		sb.Append("&user_key=");		sb.Append(SystemInfo.deviceUniqueIdentifier);
		sb.Append("-");				    sb.Append(_school_data.Index);
		// Only the school name is URL-encoded. The other values are appended as they are.
		sb.Append("&name=");			sb.Append(NetworkTool.UrlEncode(_school_data.Attr.Name.Value));
		sb.Append("&kind=");			sb.Append(kind);
		sb.Append("&time=");			sb.Append(_time_manager.CurrentTime);

		if (kind == 0)
		{
			sb.Append("&level=");			sb.Append(_school_data.Attr.Level.Value);
			sb.Append("&score=");			sb.Append(_school_data.Score);
		}
		else
		{
			var coll_data = _school_data.CollegeMgr.GetData(kind);
			// If no college exists for the kind, level and score are simply left out. The token is
			// still worked out over whatever text was built.
			if (coll_data != null)
			{
				sb.Append("&level=");			sb.Append(coll_data.Attr.Level.Value);
				sb.Append("&score=");			sb.Append(coll_data.Score);
			}
		}

		// The token is taken over the query text so far, before "&token=" is added. The text is
		// reversed character by character and passed to SecretTool.Md5Encrypt.
		var chars = sb.ToString().ToCharArray();
		Array.Reverse(chars);

		var str = new string(chars);
		
		str = SecretTool.Md5Encrypt(str);
			
		// The token goes last. The same StringBuilder, which still holds the unreversed query,
		// becomes the final query string.
		sb.Append("&token=");			sb.Append(str);

		return ServerSDK.CallServer.Instance.SaveUrl + "?" + sb.ToString();
	}
	
	
	/// <summary>
	/// Signs and builds the ranking query in the same way as SaveUrl, using only the platform id
	/// and kind. With plat_id 7 and kind 0, the text "plat_id=7&amp;kind=0" is reversed to
	/// "0=dnik&amp;7=di_talp" before it is hashed into the token.
	/// </summary>
	public string RankUrl(int kind = 0)
	{
		var sb = new StringBuilder();
		sb.Append("plat_id=");			sb.Append(GameConfig.PlatID);
		sb.Append("&kind=");			sb.Append(kind);

		var chars = sb.ToString().ToCharArray();
		Array.Reverse(chars);

		var str = new string(chars);
		
		str = SecretTool.Md5Encrypt(str);
		
		sb.Append("&token=");		sb.Append(str);
		
		// The base address comes from ServerSDK.CallServer.Instance.RankUrl, and "?" separates it
		// from the query.
		return ServerSDK.CallServer.Instance.RankUrl + "?" + sb.ToString();
	}
}
