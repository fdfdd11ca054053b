using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The car room: the garage's car select world and car detail, the part type select and the
	/// body sticker editor, on the game server stand-in.
	/// </summary>
	public class CarRoomTests : ServerTest
	{
		/// <summary>
		/// Ids of the player's cars, the player id plus "-car1" to "-car3"; set only by
		/// PlayerWithThreeCars, so they stay null in tests that skip it.
		/// </summary>
		string car1, car2, car3;

		/// <summary>A player with three cars: the starting car (less its chassis), a motor car and a chassis car.</summary>
		void PlayerWithThreeCars()
		{
			SignUp();
			GameServer.Player p = server.Players.Values.Single();
			car1 = p.Id + "-car1"; car2 = p.Id + "-car2"; car3 = p.Id + "-car3";
			// For parts "-3" and "-5", this inserts a carId field just before "exp" in the stored
			// JSON text and deletes any ",\"carId\":car1" fragment, which moves them to car2 and
			// car3. If the text has no "exp" key, Replace changes nothing and the part keeps its
			// car.
			foreach (var (itemId, carId) in new[] { (p.Id + "-3", car2), (p.Id + "-5", car3) })
				p.Parts[itemId] = p.Parts[itemId].Replace("\"exp\"", "\"carId\":\"" + carId + "\",\"exp\"").Replace(",\"carId\":\"" + car1 + "\"", "");
			// The client only sees the rewritten records after this reload; a false answer fails
			// the test here.
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerPartsData));
		}

		CarSelect3DWorldPanel OpenGarage()
		{
			Tap("UI/Canvas/Main/Garage/Button");
			Engine.RunFrames(2);
			return (CarSelect3DWorldPanel)ui.GetPanelView(MainUIController.PanelViewID.CarSelect3DWorld);
		}

		/// <summary>
		/// Single throws unless the world holds exactly one camera.
		/// </summary>
		static Camera Cam(CarSelect3DWorld world) => world.GetComponentsInChildren<Camera>().Single();

		static void TapAt(CarSelect3DWorld world, Vector3 at)
		{
			// Projects a point half a unit above the target through the world's camera, so the tap
			// lands on that cell. It then runs 0.4 s of engine time for the tap to take effect.
			Input.QueueTap(Cam(world).WorldToScreenPoint(at + new Vector3(0, 0.5f, 0)));
			Engine.RunFor(0.4f);
		}

		/// <summary>The cell the select frame is over, as "column,row" (cells are 4 apart, rows along -z).</summary>
		static string Framed(CarSelect3DWorld world)
		{
			Vector3 p = world.CarSelectFrame.CacheTransform.position;
			// Example: a frame at (4, 0, -4) gives "1,1" and one at (0, 0, 4) gives "0,-1".
			// Rounding maps any position within 2 units of a cell centre to that cell.
			return Mathf.RoundToInt(p.x / 4) + "," + Mathf.RoundToInt(-p.z / 4);
		}

		static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

		/// <summary>
		/// GameObject.Find gives null for a missing path, so a button absent from the hierarchy
		/// fails with a null reference rather than a false.
		/// </summary>
		static bool Enabled(string button) => GameObject.Find("UI/Canvas/CarSelect3DWorld/" + button + "/Button").GetComponent<Button>().interactable;

		[Fact]
		public void GarageFocusesSelectsAndAddsCarsAndZoomsUntilItEnds()
		{
			PlayerWithThreeCars();
			CarSelect3DWorldPanel panel = OpenGarage();
			CarSelect3DWorld world = panel.World;
			Assert.Equal((car1, "0,0"), (panel.FocusedCarId, Framed(world)));

			// x = 4 is cell 1,0, which holds car2.
			TapAt(world, new Vector3(4, 0, 0));
			Assert.Equal((car2, "1,0"), (panel.FocusedCarId, Framed(world)));
			// z = +4 is row -1, an empty slot: no car gets focus and no detail view is shown.
			TapAt(world, new Vector3(0, 0, 4));
			Assert.Equal((null, "0,-1"), (panel.FocusedCarId, Framed(world)));
			Assert.False(GameObject.Find("UI/Canvas/CarSelect3DWorld/Detail") != null);
			bool added = false;
			world.onAddCar = () => added = true;
			// A second tap on the slot that is already framed raises onAddCar.
			TapAt(world, new Vector3(0, 0, 4));
			Assert.True(added);

			int zoomedTo = -1;
			world.onScalingCompleted = i => zoomedTo = i;
			Input.QueuePinch(new Vector2(360, 640), 200, 300, 10);
			Engine.RunFor(1f);
			Assert.Equal(0, zoomedTo);
			// Comparing printed forms ignores float differences finer than Vector3.ToString
			// prints.
			Assert.Equal(new Vector3(-5, 7.07f, 5).ToString(), Cam(world).transform.localPosition.ToString());

			// Two taps on car1's cell end in the CarEdit state, and one frame later the world
			// instance is gone.
			TapAt(world, new Vector3(0, 0, 0));
			TapAt(world, new Vector3(0, 0, 0));
			Assert.Equal("CarEdit", ui.UIFsm.Fsm.ActiveState.Name);
			Engine.RunFrames(1);
			Assert.True(CarSelect3DWorld.Instance == null);
		}

		[Fact]
		public void SpiralLaysCarsThenSlotsOutwardFromTheCentre()
		{
			PlayerWithThreeCars();
			// The world prefab is made directly, without the garage UI, so the layout can be
			// checked alone.
			CarSelect3DWorld world = (CarSelect3DWorld)Object.Instantiate(Resources.Load<CarSelect3DWorld>("World/CarSelect3DWorld"));
			bool created = false;
			world.AcceptStartSquareSpiralBasedWorld(null, Player.GetCarsData(), () => created = true, 7);
			// created is read straight after the call, so the callback must run before the method
			// returns.
			Assert.True(created);
			string[] cells = world.GetComponentsInChildren<CarSelect3DWorld_WorldObject>()
				.Select(o => Mathf.RoundToInt(o.transform.position.x / 4) + "," + Mathf.RoundToInt(-o.transform.position.z / 4)).ToArray();
			// The cars take the first three cells of the spiral. The empty slots follow in the
			// same order: 0,0 then 1,0, then 1,-1, 0,-1, -1,-1, -1,0, -1,1, 0,1, 1,1 and 2,1. That
			// makes ten world objects, three of them car visuals, as the next line checks.
			Assert.Equal(new[] { "0,0", "1,0", "1,-1", "0,-1", "-1,-1", "-1,0", "-1,1", "0,1", "1,1", "2,1" }, cells);
			Assert.Equal(3, world.GetComponentsInChildren<CarSelect3DWorld_VisualCarObjInterface>().Length);
		}

		[Theory]
		[InlineData(0, 600, "-1,-1")]
		[InlineData(600, 0, "1,-1")]
		[InlineData(0, -600, "1,1")]
		[InlineData(-600, 0, "-1,1")]
		public void AFlickFocusesTheNeighbourOnThatSide(float dx, float dy, string neighbour)
		{
			PlayerWithThreeCars();
			CarSelect3DWorld world = (CarSelect3DWorld)Object.Instantiate(Resources.Load<CarSelect3DWorld>("World/CarSelect3DWorld"));
			world.AcceptStartSquareSpiralBasedWorld(null, Player.GetCarsData(), null, 7);
			// Every case starts focused on index 0 at cell 0,0, so each straight flick lands on
			// one of its diagonal neighbours.
			world.AcceptFocusCarImmediately(0);
			var plane = new GameObject("Plane");
			// The new plane forwards drag and end-drag straight to the world, in place of the
			// garage's touch plane.
			plane.AddComponent<Ralmero.UI.RalmeroTouchPlane>().onDrag = (e, d) => world.HandleOnDrag(d);
			plane.GetComponent<Ralmero.UI.RalmeroTouchPlane>().onEndDrag = (e, d) => world.HandleOnEndDrag(d);
			Input.DragOn(plane, new Vector2(360, 640), new Vector2(dx, dy), 5);
			Engine.RunFor(0.4f);
			Assert.Equal(neighbour, Framed(world));
		}

		[Fact]
		public void CarDetailEnablesButtonsByStateAndEditsTheName()
		{
			PlayerWithThreeCars();
			CarSelect3DWorldPanel panel = OpenGarage();
			// car1 is the main car: it shows name sh_01, weight 104 and rpm 12333, and its Delete,
			// Revert and MainCar buttons are all off.
			Assert.Equal(("sh_01", "104", "12333"), (GameObject.Find("UI/Canvas/CarSelect3DWorld/Detail/Name").GetComponent<InputField>().text, Text("UI/Canvas/CarSelect3DWorld/Detail/Weight"), Text("UI/Canvas/CarSelect3DWorld/Detail/Rpm")));
			Assert.Equal((false, false, false), (Enabled("Delete"), Enabled("Revert"), Enabled("MainCar")));
			InputField name = GameObject.Find("UI/Canvas/CarSelect3DWorld/Detail/Name").GetComponent<InputField>();
			// Typing before Rename is tapped leaves the name at sh_01 and Revert off.
			name.Type("Bolt");
			Assert.Equal(("sh_01", false), (name.text, Enabled("Revert")));
			Tap("UI/Canvas/CarSelect3DWorld/Rename/Button");
			name.Type("Bolt");
			Assert.True(Enabled("Revert"));
			// Revert restores the stored name sh_01 and turns itself off again.
			Tap("UI/Canvas/CarSelect3DWorld/Revert/Button");
			Assert.Equal(("sh_01", false), (name.text, Enabled("Revert")));

			// car2 is not the main car, so Delete and MainCar are on. Making it the main car turns
			// both off.
			panel.World.AcceptFocusCarImmediately(car2);
			Assert.Equal((true, false, true), (Enabled("Delete"), Enabled("Revert"), Enabled("MainCar")));
			Tap("UI/Canvas/CarSelect3DWorld/MainCar/Button");
			Assert.Equal((car2, false, false), (Player.MainCarId, Enabled("Delete"), Enabled("MainCar")));


			int drags = 0, ends = 0, taps = 0;
			// A drag of four steps on the touch plane gives four drag events and one end; the
			// later tap gives one tap. onCarTapped is assigned, not added to, so it replaces any
			// handler already set.
			panel.onCarDrag += d => drags++;
			panel.onCarEndDrag += d => ends++;
			panel.onCarTapped = () => taps++;
			Input.DragOn(GameObject.Find("UI/Canvas/CarSelect3DWorld/TouchPlane"), new Vector2(360, 640), new Vector2(40, 0), 4);
			Engine.RunFrames(1);
			Tap("UI/Canvas/CarSelect3DWorld/TouchPlane");
			Assert.Equal((4, 1, 1), (drags, ends, taps));
		}

		[Fact]
		public void TypeSelectListsThePartTypesLooksAtTheFocusedPartAndPicksIt()
		{
			// The type select opens on the type edited last (kept by the edit actions); this is a first visit.
			typeof(CarEditGroupAction).GetProperty("editablePartType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, EditablePartTypeEnum.body);
			PlayerWithThreeCars();
			OpenGarage();
			Tap("UI/Canvas/CarSelect3DWorld/Edit/Button");
			Engine.RunFrames(1);
			var types = GameObject.Find("UI/Canvas/TypeSelect/Types").GetComponentsInChildren<Button>();
			// The buttons follow the game data's order of editable type names, but only these five
			// are interactable. chassis is one of the disabled ones, which is why tapping it below
			// leaves motor looked at.
			Assert.Equal(GameDataManager.PartsDataManager.GetEditablePartTypeNames(), types.Select(b => b.name));
			Assert.Equal(new[] { "body", "motor", "gearset", "wheel", "tire" }, types.Where(b => b.interactable).Select(b => b.name));
			Assert.All(types, b => Assert.NotNull(b.GetComponent<Image>().sprite));
			Assert.Equal((CustomizingRoom.CameraPointID.CarEdit, (EditablePartTypeEnum?)EditablePartTypeEnum.body), (CarRoomController.Instance.CameraPoint, CarRoomController.Instance.LookedAtPart));

			Tap("UI/Canvas/TypeSelect/Types/motor");
			Assert.Equal(EditablePartTypeEnum.motor, CarRoomController.Instance.LookedAtPart);
			Tap("UI/Canvas/TypeSelect/Types/chassis");
			Assert.Equal(EditablePartTypeEnum.motor, CarRoomController.Instance.LookedAtPart);
			// A second tap on the type already looked at picks it and moves to CarPart.
			Tap("UI/Canvas/TypeSelect/Types/motor");
			Assert.Equal("CarPart", ui.UIFsm.Fsm.ActiveState.Name);
		}

		/// <summary>A new player's fitted motor in the part detail: Garage, Edit, Motor picked.</summary>
		GameServer.Player OpenMotor()
		{
			SignUp();
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerPartsData));
			OpenGarage();
			Tap("UI/Canvas/CarSelect3DWorld/Edit/Button");
			Tap("UI/Canvas/TypeSelect/Types/motor");
			// The first motor tap looks at the part and the second picks it, opening the part
			// detail. The server's player record is returned so tests can edit coins and materials
			// directly.
			Tap("UI/Canvas/TypeSelect/Types/motor");
			Engine.RunFrames(1);
			return server.Players.Values.Single();
		}

		static void TapAndWait(string path)
		{
			Tap(path);
			Engine.RunFrames(3);
		}

		/// <summary>
		/// A PartItemCell contributes its Text and any other cell its object name, joined with
		/// commas.
		/// </summary>
		static string Cells(string path) => string.Join(",", GameObject.Find(path).GetComponentsInChildren<ItemCell>().Select(c => c is PartItemCell m ? m.Text : c.name));

		[Fact]
		public void PartDetailShowsTheCarsPartOfThePickedType()
		{
			OpenMotor();
			// The fitted motor m_01 shows level 2/10, exp 140/150 and weight 50. Only the first
			// two of the four detail buttons are enabled.
			Assert.Equal(new[] { "m_01", "2/10", "140/150", "50" }, new[] { "Name", "Level", "Exp", "Weight" }.Select(t => Text("UI/Canvas/PartDetail/Details/" + t)));
			Assert.Equal(new[] { true, true, false, false }, GameObject.Find("UI/Canvas/PartDetail/Details").GetComponentsInChildren<Button>().Select(b => b.interactable));
		}

		[Fact]
		public void UpgradeUsesUpThePickedFreePartsForTheCostAndIsRefusedWithoutTheCoins()
		{
			GameServer.Player p = OpenMotor();
			TapAndWait("UI/Canvas/PartDetail/Details/Upgrade");
			Tap("UI/Canvas/PartUpgrade/Sort/Order/Button");
			Tap("UI/Canvas/PartUpgrade/Sort/Order/Button");
			// After two taps on Order, the free motors list "-3" before "-2".
			Assert.Equal(p.Id + "-3," + p.Id + "-2", Cells("UI/Canvas/PartUpgrade/Cells"));
			Tap("UI/Canvas/PartUpgrade/Cells/container/" + p.Id + "-2");
			Tap("UI/Canvas/PartUpgrade/Cells/container/" + p.Id + "-3");
			// Substring(4) drops the first four characters of the after-level text. Picking both
			// parts gives level 3/10 at a cost of 300.
			Assert.Equal(("3/10", "300"), (Text("UI/Canvas/PartUpgrade/After/Level").Substring(4), Text("UI/Canvas/PartUpgrade/Cost")));

			// The server's coins drop to 100, below the 300 cost. The refusal leaves both free
			// motors and part "-1" exp at 240.
			p.Currencies["coins"] = 100;
			Tap("UI/Canvas/PartUpgrade/Upgrade/Button");
			Answer("Yes");
			Engine.RunFrames(2);
			Assert.Equal("Not enough currency.", Answer("Ok"));
			Assert.Equal((2, 240L), (Player.GetFreeParts(PartsType.motor).Count, Player.GetPlayerPart(p.Id + "-1")["exp"]));

			p.Currencies["coins"] = 1000;
			Tap("UI/Canvas/PartUpgrade/Upgrade/Button");
			Assert.Equal("Upgrade with 2 parts for 300 coins?", Answer("Yes"));
			Engine.RunFrames(5);
			// With 1000 coins the upgrade goes through: level 3/10, exp 20/200, and 1000 - 300 =
			// 700 coins left.
			Assert.Equal(("3/10", "20/200", 700), (Text("UI/Canvas/PartUpgrade/Level"), Text("UI/Canvas/PartUpgrade/Exp"), Player.GetCurrency(StoreDataManager.Currency.coins)));
			// Both fodder parts are used up, and "-2" is deleted from the server's records.
			Assert.Equal((0, false), (Player.GetFreeParts(PartsType.motor).Count, p.Parts.ContainsKey(p.Id + "-2")));
			TapAndWait("UI/Canvas/Back");
			// Going back shows the new level on the part detail, with the car model active again.
			Assert.Equal(("3/10", true), (Text("UI/Canvas/PartDetail/Details/Level"), CarRoomController.Instance.CustomModelCar.gameObject.activeSelf));
		}

		[Fact]
		public void ModShowsTheSlotsMaterialsAndUsesThemAndTheCoins()
		{
			GameServer.Player p = OpenMotor();
			TapAndWait("UI/Canvas/PartDetail/Details/Mod");
			// Material cells read have/need, coil 3/3 and gear 5/3, with a cost of 100 and Yes
			// enabled.
			Assert.Equal(("3/3,5/3", "100", true), (Cells("UI/Canvas/ModPartConfirmPopPanel/Materials"), Text("UI/Canvas/ModPartConfirmPopPanel/Cost"),
				GameObject.Find("UI/Canvas/ModPartConfirmPopPanel/Yes/Button").GetComponent<Button>().interactable));
			TapAndWait("UI/Canvas/ModPartConfirmPopPanel/Yes/Button");
			// After the mod, coil is 3 - 3 = 0, gear 5 - 3 = 2 and coins 1000 - 100 = 900, and mod
			// slot 0 holds one mod.
			Assert.Equal(("CarPart", 0, 2, 900), (ui.UIFsm.Fsm.ActiveState.Name, p.Materials["mat_coil"], p.Materials["mat_gear"], p.Currencies["coins"]));
			Assert.Equal(1, Player.GetPartsData(p.Id + "-1").modSlots[0].count);

			TapAndWait("UI/Canvas/PartDetail/Details/Mod");
			// Amounts now short are wrapped in red colour tags, and Yes is disabled.
			Assert.Equal(("<color=#ff0000>0</color>/3,<color=#ff0000>2</color>/3", false), (Cells("UI/Canvas/ModPartConfirmPopPanel/Materials"),
				GameObject.Find("UI/Canvas/ModPartConfirmPopPanel/Yes/Button").GetComponent<Button>().interactable));
		}

		[Fact]
		public void ServerRefusalsOfUpgradesAndModsReachTheirPopups()
		{
			GameServer.Player p = OpenMotor();
			TapAndWait("UI/Canvas/PartDetail/Details/Upgrade");
			var panel = (PartUpgradePanel)ui.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
			// OnPartsSelected feeds each fodder in directly: the fitted part "-4", then an id the
			// server does not know. Each one must bring back that refusal's text.
			foreach (var (fodder, error) in new[] { (p.Id + "-4", "A part fitted to a car can't be used up."), ("100999-1", "The part was not found.") })
			{
				panel.OnPartsSelected(new List<string> { fodder });
				Answer("Yes");
				Engine.RunFrames(2);
				Assert.Equal(error, Answer("Ok"));
			}
			TapAndWait("UI/Canvas/Back");

			// Coil 1 with 1000 coins is refused for materials, and coil 3 with 0 coins for
			// currency. Each refusal returns to CarPart with the materials untouched.
			foreach (var (mat, coins, error) in new[] { (1, 1000, "Not enough materials."), (3, 0, "Not enough currency.") })
			{
				TapAndWait("UI/Canvas/PartDetail/Details/Mod");
				(p.Materials["mat_coil"], p.Currencies["coins"]) = (mat, coins);
				TapAndWait("UI/Canvas/ModPartConfirmPopPanel/Yes/Button");
				Assert.Equal(error, Answer("Ok"));
				Engine.RunFrames(1);
				Assert.Equal(("CarPart", mat, 5), (ui.UIFsm.Fsm.ActiveState.Name, p.Materials["mat_coil"], p.Materials["mat_gear"]));
			}
		}

		CustomModelCar.ModelPart OpenBodyEditor()
		{
			PlayerWithThreeCars();
			OpenGarage();
			Tap("UI/Canvas/CarSelect3DWorld/Edit/Button");
			((TypeSelectPanel)ui.GetPanelView(MainUIController.PanelViewID.TypeSelect)).ForceTypeSelect(0);
			Engine.RunFrames(1);
			Tap("UI/Canvas/PartDetail/Details/ShellEdit");
			Engine.RunFrames(2);
			Assert.Equal("BodySticker", ui.UIFsm.Fsm.ActiveState.Name);
			return CarRoomController.Instance.CustomModelCar.GetPart(PartsID.Body);
		}

		[Fact]
		public void BodyEditorPreviewsSavesForTheCostAndReverts()
		{
			CustomModelCar.ModelPart body = OpenBodyEditor();
			Color red = body.PartsMaterial.color;
			// The applied sticker is shown in brackets with an asterisk.
			Assert.Equal(new[] { "[st_01 *]", "st_02", "st_03" }, GameObject.Find("UI/Canvas/ShellStickerEditor/Stickers").GetComponentsInChildren<Text>().Select(t => t.text));
			Tap("UI/Canvas/ShellStickerEditor/Stickers/st_02");
			// A tap previews st_02 on the body material and keeps its starting colour.
			Assert.Equal(("Stickers/st_02", red), (body.PartsMaterial.name, body.PartsMaterial.color));

			Tap("UI/Canvas/ShellEditorMiniGroup/Save");
			Assert.Equal("Change the sticker for 500 coins?", Answer("Yes"));
			Engine.RunFrames(5);
			// The save costs 500 coins, leaving 500, and stores st_02 on the body part "-4".
			Assert.Equal((500, "st_02"), (Player.GetCurrency(StoreDataManager.Currency.coins), ((BodyData)Player.GetPartsData(server.Players.Values.Single().Id + "-4")).sticker));

			Tap("UI/Canvas/ShellStickerEditor/Stickers/st_03");
			// Revert goes back to the saved st_02, not the starting st_01.
			Tap("UI/Canvas/ShellEditorMiniGroup/Revert");
			Assert.Equal(("Stickers/st_02", red), (body.PartsMaterial.name, body.PartsMaterial.color));

			Tap("UI/Canvas/ShellStickerEditor/Stickers/st_01");
			Tap("UI/Canvas/Back");
			// Leaving with an unsaved change asks first; No discards it, returning to CarPart with
			// st_02 still on.
			Assert.Equal("Save the body changes?", Answer("No"));
			Engine.RunFrames(1);
			Assert.Equal(("CarPart", "Stickers/st_02"), (ui.UIFsm.Fsm.ActiveState.Name, body.PartsMaterial.name));
		}

		[Fact]
		public void SavingANewStickerWithoutEnoughCurrencyIsRefusedAndANoChangeSaveDoesNothing()
		{
			CustomModelCar.ModelPart body = OpenBodyEditor();
			Tap("UI/Canvas/ShellEditorMiniGroup/Save");
			Engine.RunFrames(2);
			// Saving with nothing changed asks nothing.
			Assert.False(ShowsPopup);

			server.Players.Values.Single().Currencies["coins"] = 100;
			// The coins change only on the server, so the basic data is reloaded for the client to
			// see 100.
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerBasicData));
			Tap("UI/Canvas/ShellStickerEditor/Stickers/st_03");
			Tap("UI/Canvas/ShellEditorMiniGroup/Save");
			Answer("Yes");
			Assert.Equal("Not enough coins. Go to the shop?", Answer("No"));
			// After the refusal the body keeps st_01 and the server's coins stay at 100.
			Assert.Equal(("Stickers/st_01", 100), (body.PartsMaterial.name, server.Players.Values.Single().Currencies["coins"]));
		}
	}
}
