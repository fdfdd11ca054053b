/*
 * Each test starts with GameDataManager, the car room and the UI in a scene pointed at one shared
 * fake server. It then either checks the parts manager's level, stat, slot, cost and sort rules
 * directly, or signs up a player, reloads their parts and drives a panel by tapping its cells and
 * buttons. Part builds the item dictionaries the manager reads, Item names a player's items by
 * number, and PopupText reads the newest popup's message, so refused actions are checked by their
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The parts: the tables GameDataManager loads at boot, the player's parts from the game server, the panels.</summary>
	public class PartsTests : SceneTest
	{
		/// <summary>
		/// Static, so every test in the class shares one server, and each test instance points the
		/// setting at its Url.
		/// </summary>
		static readonly GameServer.Server server = new GameServer.Server();
		readonly MainUIController ui;
		readonly PartsDataManager parts;
		/// <summary>
		/// Set by LoadPlayerParts from the sign-up reply; Item builds item ids from it.
		/// </summary>
		string playerId;

		public PartsTests()
		{
			Environment.SetEnvironmentVariable(ServerCommManager.SERVER_URL_SETTING, server.Url);
			Add<GameDataManager>("GameDataManager");
			Host.BootScene.AddCarRoom();
			ui = Host.BootScene.AddUI();
			parts = GameDataManager.PartsDataManager;
			Engine.RunFrames(2);
		}

		/// <summary>A new player signs up and the game reloads their parts from the server.</summary>
		void LoadPlayerParts()
		{
			bool done = false;
			ServerCommManager.Signup("Racer", "a1", "p1", (ok, reply) =>
			{
				playerId = reply["playerId"].ToString();
				PlayerAPIHandler.ReloadPlayerPartsData(loaded => done = loaded);
			});
			// At most 50 frames are run, stopping as soon as the reload callback reports success;
			// the assert fails if it never did.
			for (int i = 0; i < 50 && !done; i++) Engine.RunFrames(1);
			Assert.True(done);
			// These tests take the starting car with only its body fitted.
			foreach (int n in new[] { 1, 5, 6, 7, 8, 9 }) GameDataManager.PlayerDataManager.GetPlayerPart(Item(n)).Remove("carId");
		}

		/// <summary>
		/// An item id is the player id, a dash and the item's number.
		/// </summary>
		string Item(int n) => playerId + "-" + n;

		static Dictionary<string, object> Part(string partId, int exp, params object[] more)
		{
			// Every part gets itemId partId-x, its type from the id's prefix, exp as a long and an
			// empty slot list; more then adds or overrides keys in pairs, so Part("sh_01", 100,
			// "color", 5L) also sets color to 5. An odd-length more throws
			// IndexOutOfRangeException at more[i + 1].
			var d = new Dictionary<string, object> { { "itemId", partId + "-x" }, { "partId", partId }, { "partType", PartsDataManager.GetPartsTypeByPartId(partId).ToString() }, { "exp", (long)exp }, { "slot", new List<object>() } };
			for (int i = 0; i < more.Length; i += 2) d[(string)more[i]] = more[i + 1];
			return d;
		}

		static void Tap(Component c) => ExecuteEvents.Execute(c.gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);

		static string Printed(Action run)
		{
			var console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { run(); } finally { Console.SetOut(console); }
			return log.ToString();
		}

		static string PopupText()
		{
			Engine.RunFrames(1);
			// One frame is run first so that a popup opened by the last action is in the canvas;
			// the newest PopupPanel's second Text is returned.
			return MainUIController.Instance.FrontUICanvas.GetComponentsInChildren<PopupPanel>().Last().GetComponentsInChildren<Text>()[1].text;
		}

		[Fact]
		public void TablesLoadAtBootAndGiveLevelsStatsSlotsAndTheTamperCheck()
		{
			Assert.True(parts.IsInitialized);
			Assert.Equal(new[] { "m_01", "m_02" }, parts.GetPartsList(PartsType.motor));
			parts.ExpToLevelData(300, out int level, out int exp, out int maxExp);
			// 300 exp pays 100 for level 1 and 150 for level 2, leaving 50 toward level 3's 200.
			Assert.Equal((3, 50, 200), (level, exp, maxExp));

			// Level 6 of 10: t = 5/9, linear rpm, EARLY (sine ease-out) torque; level 10 gives base + adj.
			var motor = (MotorData)parts.CreatePartsData(Part("m_01", 1000));
			float t = 5f / 9f;
			// At t = 5/9 ≈ 0.556 that is about 13667 rpm and 400 + 200 × 0.766 ≈ 553 torque.
			Assert.Equal(12000 + 3000 * t, motor.rpm, 1);
			Assert.Equal(400 + 200 * (float)Math.Sin(t * Math.PI / 2), motor.torque, 1);
			var chassis = (ChassisData)parts.CreatePartsData(Part("c_02", 3200));
			Assert.Equal((58f, 180f, true), (chassis.weight, chassis.resistanceless, chassis.doubleShaft));

			// Slots are padded to the table's count; a value above 1 takes the fixed proc value.
			var slot = new Dictionary<string, object> { { "type", "spd" }, { "count", 1L }, { "subType", "spd_boost" }, { "value", 0.5 } };
			var body = parts.CreatePartsData(Part("sh_02", 0, "slot", new List<object> { slot }));
			Assert.Equal(new[] { "spd_boost", "NONE" }, body.modSlots.Select(s => s.subType));
			Assert.Equal((5f, ModSlotType.none), (body.modSlots[0].attributes[0].value, body.modSlots[1].type));
			slot["value"] = 2.0;
			Assert.Equal(10f, parts.CreatePartsData(Part("sh_02", 0, "slot", new List<object> { slot })).modSlots[0].attributes[0].value);
			// A gr_01 part is expected to get null modSlots, not an empty list.
			Assert.Null(parts.CreatePartsData(Part("gr_01", 0)).modSlots);

			// A part whose sum does not match its values marks the car not real.
			var car = new Dictionary<string, object> { { "carId", "car1" }, { "powerups", new List<object> { "boost" } }, { "shadow", true },
				{ "body", Part("sh_01", 100, "color", 5L, "sum", Util.Md5Sum(100.0.ToString())) }, { "motor", Part("m_01", 0) }, { "battery", "" } };
			// The body's sum is Md5Sum of its exp as text, 100.0 giving "100", so it matches; the
			// motor has no sum yet the car is still real, and the empty battery is left out of
			// partsDict.
			RaceCarData real = parts.GetRaceCarData(car);
			Assert.True(real.real);
			Assert.Equal("sh_01", real.Name);
			Assert.Equal(new[] { EditablePartTypeEnum.body, EditablePartTypeEnum.motor }, real.partsDict.Keys);
			Assert.Contains(PowerupsTypeEnum.boost, real.powerups);
			((Dictionary<string, object>)car["motor"])["sum"] = Util.Md5Sum("1");
			// Md5Sum of "1" does not match the motor's exp of 0, so the car must no longer count
			// as real.
			Assert.False(parts.GetRaceCarData(car).real);
		}

		[Fact]
		public void LevelsAtTheTableEndsAndCosts()
		{
			parts.ExpToLevelData(0, out int level, out int exp, out int maxExp);
			Assert.Equal((1, 0, 100), (level, exp, maxExp));
			parts.ExpToLevelData(5000, out level, out exp, out maxExp);
			// At 5000 exp the level stops at 10: 1800 exp is left over and the next-level need is
			// 0.
			Assert.Equal((10, 1800, 0), (level, exp, maxExp));
			Assert.Equal(new[] { 0, 100, 1000, 0 }, new[] { 0, 1, 9, 10 }.Select(parts.GetUpgradeCost));
			// Mod cost: the entry after the mods done, the last one past the table's end.
			Assert.Equal(new[] { 200, 400, 400 }, new[] { (0, 2), (2, 1), (7, 1) }.Select(c => parts.GetModCost(c.Item1, c.Item2)));
		}

		[Fact]
		public void IdPrefixesAndMountPointsGiveTheirTypes()
		{
			var ids = new[] { "sh_1", "c_1", "m_1", "gr_1", "wh_1", "tr_1", "stf_1", "stm_1", "str_1", "rr_1", "bat01", "zz_1" };
			// Both the bat01 id and the unknown zz_ prefix are expected to give battery.
			Assert.Equal(new[] { "body", "chassis", "motor", "gearset", "wheel", "tire", "frontstay", "midstay", "rearstay", "roller", "battery", "battery" },
				ids.Select(id => PartsDataManager.GetPartsTypeByPartId(id).ToString()));
			Assert.Equal(PartsType.roller, PartsDataManager.GetPartsTypeInMountPoint(EditablePartTypeEnum.midroller));
			Assert.Equal(12, parts.GetEditablePartTypes().Length);
			Assert.Equal("motor", parts.GetEditablePartTypeNames()[2]);
		}

		[Fact]
		public void ModMaterialsNeedExactlyOneMatchingEntry()
		{
			// Null when FindModMaterialList returns anything other than a List<object>; otherwise
			// the entries are joined as mat:qty.
			string Mats(string partId, ModSlotType type) =>
				parts.FindModMaterialList(parts.CreatePartsData(partId), type) is List<object> l ? string.Join(",", l.Cast<Dictionary<string, object>>().Select(d => d["mat"] + ":" + d["qty"])) : null;
			Assert.Equal("mat_coil:3,mat_gear:3", Mats("m_01", ModSlotType.spd));
			Assert.Equal("mat_frame:2", Mats("m_01", ModSlotType.sta));
			Assert.Null(Mats("sh_01", ModSlotType.sta));
			Assert.Null(Mats("c_01", ModSlotType.spd));
		}

		[Fact]
		public void PartDetailShowsAPartWithItsMenu()
		{
			LoadPlayerParts();
			ui.AddPanelView(MainUIController.PanelViewID.PartDetail);
			Engine.RunFrames(1);
			var panel = (PartDetailPanel)ui.GetPanelView(MainUIController.PanelViewID.PartDetail);
			panel.SetStartingState(GameDataManager.PlayerDataManager.GetPartsData(Item(5)));
			Text[] texts = panel.PartsDetailsBox.GetComponentsInChildren<Text>();
			// Item 5 is c_01, shown at level 3 of 10 with 50 of 200 exp.
			Assert.Equal(new[] { "c_01", "3/10", "50/200" }, texts.Take(3).Select(x => x.text));

			panel.LockPart(true);
			panel.LockSellAndDecom(true);
			panel.ShowOrHideShellEditBtn(false);
			Button[] menu = panel.PartsDetailsBox.GetComponentsInChildren<Button>();
			Assert.True(panel.PartsDetailsBox.transform.Find("Locked").gameObject.activeSelf);
			// With the part locked and selling and dismantling locked, the last two menu buttons
			// are expected off.
			Assert.Equal(new[] { true, true, false, false }, menu.Select(b => b.interactable));

			var clicked = new List<int>();
			panel.onMenuBtnsClicked = clicked.Add;
			Assert.Contains("plays GeneralBtnClick", Printed(() => Tap(menu[1])));
			// A real tap plays the click sound and reports its index; ForceMenuBtnsClicked reports
			// its index without playing anything.
			Assert.DoesNotContain("plays", Printed(() => panel.ForceMenuBtnsClicked(0)));
			Assert.Equal(new[] { 1, 0 }, clicked);
		}

		[Fact]
		public void UpgradePicksUpToFiveFodderPartsAndPreviewsTheResult()
		{
			LoadPlayerParts();
			ui.AddPanelView(MainUIController.PanelViewID.PartUpgrade);
			Engine.RunFrames(1);
			var panel = (PartUpgradePanel)ui.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
			var ids = Enumerable.Range(2, 8).Select(Item).ToList();
			bool ended = false;
			panel.SetData(Item(1), ids, (i, cell) => GameDataManager.PlayerDataManager.GetPartsData(ids[i]), () => ended = true);
			Text[] values = panel.GetComponentsInChildren<Text>().Take(4).ToArray();
			Assert.True(ended);
			// The first text counts picks out of five, and each pick adds 150 to the second, so
			// five picks read 750.
			Assert.Equal(new[] { "0/5", "0", "140/150", "2/10" }, values.Select(v => v.text));

			List<string> upgraded = null;
			panel.OnPartsSelected = l => upgraded = l;
			Tap(panel.GetPartCell(Item(2)));
			Assert.Equal(new[] { "1/5", "150", "150/150", "3/10" }, values.Select(v => v.text));
			Tap(panel.GetPartCell(Item(4)));
			// Item 4 is not among the items whose carId LoadPlayerParts removes, and picking it is
			// refused.
			Assert.Equal("UNABLE_SELECT", PopupText());
			foreach (int n in new[] { 3, 5, 6, 7 }) Tap(panel.GetPartCell(Item(n)));
			Assert.Equal(("5/5", "750"), (values[0].text, values[1].text));
			Tap(panel.GetPartCell(Item(8)));
			Assert.Equal("UPGRADE_SLOT_FULL", PopupText());
			Tap(panel.InternalButtonAry[0].Btn);
			// A sixth pick was refused above; the confirm button reports the five ids in the order
			// they were picked, without item 4.
			Assert.Equal(new[] { 2, 3, 5, 6, 7 }.Select(Item), upgraded);
		}

		[Fact]
		public void UpgradeSortsItsCandidatesAndPreviewsAPartOnALongPress()
		{
			LoadPlayerParts();
			PlayerPrefs.SetString("NEW_PARTS", Item(6));
			ui.AddPanelView(MainUIController.PanelViewID.PartUpgrade);
			Engine.RunFrames(1);
			var panel = (PartUpgradePanel)ui.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
			var ids = Enumerable.Range(2, 8).Select(Item).ToList();
			panel.SetData(Item(1), ids, (i, cell) => GameDataManager.PlayerDataManager.GetPartsData(ids[i]), () => { });
			Transform cells = panel.GetPartCell(ids[0]).transform.parent;
			string[] Order() => cells.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<PartSelectCell>().PartsData.partsId).ToArray();
			panel.SortItems("level", false);
			Assert.Equal(new[] { "gr_01", "m_01", "m_02", "rr_01", "sh_01", "tr_01", "wh_01", "c_01" }, Order());
			panel.SortItems("level", true);
			Assert.Equal("c_01", Order()[0]);

			PartSelectCell held = panel.GetPartCell(Item(6));
			ExecuteEvents.Execute(held.gameObject, new PointerEventData(), ExecuteEvents.pointerDownHandler);
			// Holding 0.6 seconds counts as a long press: the following tap opens a preview of
			// rr_01, clears its new-part flag and picks nothing, so the count stays 0/5.
			Engine.RunFor(0.6f);
			ExecuteEvents.Execute(held.gameObject, new PointerEventData(), ExecuteEvents.pointerUpHandler);
			Tap(held);
			var preview = MainUIController.Instance.FrontUICanvas.GetComponentInChildren<PartPreviewPopup>();
			Assert.Equal("rr_01", preview.PartsData.partsId);
			Assert.False(GameLocalSaveManager.IsNewPart(Item(6)));
			Assert.Equal("0/5", panel.GetComponentsInChildren<Text>()[0].text);
		}

		[Fact]
		public void ModConfirmNeedsTheMaterialsAndTheCoins()
		{
			LoadPlayerParts();
			ui.AddPanelView(MainUIController.PanelViewID.ModPartConfirmPopPanel);
			Engine.RunFrames(1);
			var panel = (ModPartConfirmPopPanel)ui.GetPanelView(MainUIController.PanelViewID.ModPartConfirmPopPanel);
			PartsData motor = GameDataManager.PlayerDataManager.GetPartsData(Item(2));
			var speed = new ModSlotData { type = ModSlotType.spd, subType = "NONE" };
			Button confirm = panel.InternalButtonAry[1].Btn;

			panel.SetupPanelData(motor, speed);
			Assert.Equal(new[] { "3/3", "5/3" }, panel.GetComponentsInChildren<PartItemCell>().Select(c => c.Text));
			// Without coins the cost is shown in red and confirm stays off; after 100 coins are
			// added the plain 100 enables it.
			Assert.Equal(("<color=#ff0000>100</color>", false), (panel.transform.Find("Cost").GetComponent<Text>().text, confirm.interactable));
			GameDataManager.PlayerDataManager.AddCurrency(StoreDataManager.Currency.coins, 100);
			panel.SetupPanelData(motor, speed);
			Assert.Equal(("100", true), (panel.transform.Find("Cost").GetComponent<Text>().text, confirm.interactable));
			panel.SetupPanelData(motor, new ModSlotData { type = ModSlotType.sta, subType = "NONE" });
			// The sta slot needs 2 of one material the player has none of, so the 0 is red and
			// confirm stays off.
			Assert.Equal(("<color=#ff0000>0</color>/2", false), (panel.GetComponentsInChildren<PartItemCell>().Single().Text, confirm.interactable));
		}

		[Fact]
		public void InventoryListsPartsAndSelectsThemForSellingOrDismantling()
		{
			LoadPlayerParts();
			PlayerPrefs.SetString("LOCKED_PARTS", Item(3));
			var panel = UnityEngine.Object.Instantiate(Resources.Load<InventoryPartPanel>("TestPanels/InventoryPartPanel"), ui.FrontUICanvas.transform, false);
			var actions = new List<int>();
			panel.OnClickActionBtns = actions.Add;
			Engine.RunFrames(1);
			// All nine items by id, and the same items grouped by the type read from their partId,
			// are the two views SetData takes.
			var dicts = Enumerable.Range(1, 9).Select(Item).ToDictionary(id => id, GameDataManager.PlayerDataManager.GetPlayerPart);
			var byType = dicts.Values.GroupBy(d => PartsDataManager.GetPartsTypeByPartId((string)d["partId"])).ToDictionary(g => g.Key, g => g.Select(d => (string)d["itemId"]).ToList());
			Transform grid = panel.transform.Find("Grid");
			string[] Listed() => grid.Cast<Transform>().Select(c => c.name).ToArray();

			panel.SetData(dicts, byType, false, OtherFilterEnum.type, new List<PartsType> { PartsType.motor });
			Engine.RunFrames(4);
			Assert.Equal(new[] { 1, 2, 3 }.Select(Item), Listed());
			panel.SetData(dicts, byType, true, OtherFilterEnum.all, new List<PartsType>());
			Engine.RunFrames(10);
			Assert.Equal(new[] { 5, 1 }.Select(Item), Listed().Take(2));

			Button sell = panel.InternalButtonAry[1][0].Btn, dismantle = panel.InternalButtonAry[1][1].Btn;
			SelectableCell Cell(int n) => grid.Find(Item(n)).GetComponent<SelectableCell>();
			Assert.False(sell.interactable);
			Cell(2).WdBtns[0].AtClick();
			Cell(6).WdBtns[0].AtClick();
			Assert.Equal((SelectableCell.State.Highlight, true, true), (Cell(2).CurrentState, sell.interactable, dismantle.interactable));
			Cell(4).WdBtns[0].AtClick();
			// Item 4 is refused as in use and item 3, named in LOCKED_PARTS, as locked; neither
			// joins the selection.
			Assert.Equal("PARTS_IN_USE", PopupText());
			Cell(3).WdBtns[0].AtClick();
			Assert.Equal("PARTS_LOCKED", PopupText());
			Assert.Equal(new[] { 2, 6 }.Select(Item).OrderBy(i => i), panel.PartsIDsSelected.OrderBy(i => i));
			Tap(sell);
			Assert.Equal(new[] { 0 }, actions);
			Cell(2).WdBtns[0].AtClick();
			Cell(6).WdBtns[0].AtClick();
			// Acting on items 2 and 6 again deselects them, and with nothing selected dismantle is
			// off.
			Assert.False(dismantle.interactable);

			var material = Add<MaterialCell>("Material");
			Set(material, "txts", new[] { Add<Text>("No", material.transform), Add<Text>("Qty", material.transform) });
			material.HighlightNo = "2";
			material.Quantity = 7;
			// HighlightNo and Quantity write into the first and second Text set on the cell.
			Assert.Equal(new[] { "2", "7" }, material.Txts.Select(x => x.text));
		}

		[Fact]
		public void PartsSortByEachOptionAndCarsGetAbilityGrades()
		{
			PlayerPrefs.SetString("NEW_PARTS", "rr_02-x");
			var rollers = new List<PartsData> { parts.CreatePartsData(Part("rr_02", 0)), parts.CreatePartsData(Part("rr_01", 0)) };
			List<string> options = PartsDataManager.GetPartSortOptions(EditablePartTypeEnum.frontroller);
			Assert.Equal(new[] { "level", "rare", "TYPE", "SIZE", "RESISTANCELESS", "STAB", "WEIGHT", "new_parts" }, options);
			foreach (string option in options)
			{
				rollers.Sort((x, y) => PartsDataManager.ComparePartData(x, y, option));
				// rr_01 must come first under every option, new_parts too, although rr_02 is the
				// part marked new.
				Assert.Equal("rr_01", rollers[0].partsId);
			}
			foreach (PartsType type in Enum.GetValues(typeof(PartsType)).Cast<PartsType>().Where(t => t != PartsType.battery))
			{
				var ofType = parts.GetPartsList(type).Select(id => parts.CreatePartsData(Part(id, 0))).ToList();
				// Only checks that each type's options can sort its parts without throwing;
				// battery is left out.
				foreach (string option in PartsDataManager.GetPartSortOptions(type)) ofType.Sort((x, y) => PartsDataManager.ComparePartData(x, y, option));
			}

			Assert.Equal(new[] { 3f, 2.5f, 2.5f }, new[] { parts.GetCarAbilityGrade(PartsDataManager.CarAbility.Speed, 30),
				parts.GetCarAbilityGrade(PartsDataManager.CarAbility.Torque, 600), parts.GetCarAbilityGrade(PartsDataManager.CarAbility.Weight, 350) });
			parts.SetupCarAbilityCurves();
			// Rebuilding the curves must not change the torque grade for 600.
			Assert.Equal(2.5f, parts.GetCarAbilityGrade(PartsDataManager.CarAbility.Torque, 600));
		}

		[Fact]
		public void TwoNewPartsSortByTheirIds()
		{
			PlayerPrefs.SetString("NEW_PARTS", "rr_02-x,rr_01-x");
			PartsData first = parts.CreatePartsData(Part("rr_01", 0)), second = parts.CreatePartsData(Part("rr_02", 0));
			// With both parts new they order by id, rr_01 before rr_02, whatever order NEW_PARTS
			// lists them in.
			Assert.Equal((-1, 1), (PartsDataManager.ComparePartData(first, second, "new_parts"), PartsDataManager.ComparePartData(second, first, "new_parts")));
		}
	}
}
