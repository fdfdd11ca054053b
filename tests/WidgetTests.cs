/*
 * Builds widgets from bare GameObjects, wires their private serialized fields through Set, and
 * drives them with public calls and engine time. It then checks the resulting layout, text and
 * callbacks. The banner tests read the private banners list by reflection to find the image
 * centred at x 0. Other tests cover the emblem letters, the tiled mini map, the mod display and
 * the JSON inspector. For the inspector, output is captured from Console.Out and foldout state is
 * kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class WidgetTests : SceneTest
	{
		[Fact]
		public void BannerScrollsOnItsTimerAndReportsTheShownIndex()
		{
			var banner = Add<ScrollBanner>("Banner");
			banner.gameObject.SetActive(false);
			Image prefab = Add<Image>("BannerPrefab");
			prefab.gameObject.SetActive(false);
			// Fields and images are set while the banner is inactive; the banner is switched on
			// only afterwards.
			Set(banner, "bannerPrefab", prefab);
			Set(banner, "bannerHolder", Rect("Holder", banner.transform, new Vector2(600, 200)));
			Set(banner, "bannerOffset", 600f);
			Set(banner, "autoScrollTime", 1f);
			var sprites = new[] { Sprite.Create("s0", 10, 10), Sprite.Create("s1", 10, 10), Sprite.Create("s2", 10, 10) };
			banner.SetBannerImages(sprites);
			banner.gameObject.SetActive(true);
			var clicks = new List<int>();
			banner.OnClickBanner = clicks.Add;
			// The centred image is the one whose anchored x is within 1 of 0.
			List<Image> banners() => (List<Image>)typeof(ScrollBanner).GetField("banners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(banner);
			Image centre() => banners().First(b => Mathf.Abs(b.rectTransform.anchoredPosition.x) < 1);

			// With three images the middle one, s1, starts centred. Each second of auto-scroll
			// advances one image, wrapping from s2 to s0, and Back steps the other way within 0.3
			// s.
			Assert.Equal("s1", centre().sprite.name);
			Engine.RunFor(1.3f);
			Assert.Equal("s2", centre().sprite.name);
			banner.ClickBanner();
			Engine.RunFor(1.3f);
			Assert.Equal("s0", centre().sprite.name);
			banner.Back();
			Engine.RunFor(0.3f);
			Assert.Equal("s2", centre().sprite.name);
			banner.ClickBanner();
			// Both clicks report index 2, before the wrap and after stepping back.
			Assert.Equal(new[] { 2, 2 }, clicks);
		}

		/// <summary>
		/// Builds a banner with a 600-wide holder and an offset of 600; autoScrollTime is left
		/// unset.
		/// </summary>
		static ScrollBanner Banner(params string[] names)
		{
			var banner = Add<ScrollBanner>("Banner");
			Image prefab = Add<Image>("BannerPrefab");
			prefab.gameObject.SetActive(false);
			Set(banner, "bannerPrefab", prefab);
			Set(banner, "bannerHolder", Rect("Holder", banner.transform, new Vector2(600, 200)));
			Set(banner, "bannerOffset", 600f);
			banner.SetBannerImages(names.Select(n => Sprite.Create(n, 10, 10)).ToArray());
			return banner;
		}

		[Fact]
		public void BannerDisabledMidSlideSlidesAgainOnceEnabled()
		{
			ScrollBanner banner = Banner("s0", "s1", "s2");
			var clicks = new List<int>();
			banner.OnClickBanner = clicks.Add;
			// Disabling and enabling the banner 0.1 s into a Next slide still lets a second Next
			// run. Two steps from s1 land on index 0, and the three images sit back at -600, 0 and
			// 600.
			banner.Next();
			Engine.RunFor(0.1f);
			banner.gameObject.SetActive(false);
			banner.gameObject.SetActive(true);
			banner.Next();
			Engine.RunFor(0.3f);
			banner.ClickBanner();
			Assert.Equal(new[] { 0 }, clicks);
			Assert.Equal(new[] { -600f, 0f, 600f }, banner.transform.Find("Holder").Cast<Transform>().Select(t => ((RectTransform)t).anchoredPosition.x).OrderBy(x => x));
		}

		[Fact]
		public void ASingleBannerReportsIndexZero()
		{
			ScrollBanner banner = Banner("s0");
			var clicks = new List<int>();
			banner.OnClickBanner = clicks.Add;
			// With a single image, a click reports index 0.
			banner.ClickBanner();
			Assert.Equal(new[] { 0 }, clicks);
		}

		[Fact]
		public void EmblemComposesUpToThreeLettersAndExportsTheirPositions()
		{
			var panel = Add<TeamEmblemSetupPanel>("Emblem");
			RectTransform holder = Rect("Chars", panel.transform, new Vector2(300, 100));
			holder.anchoredPosition = new Vector2(10, 20);
			var letters = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				letters[i] = Add<Image>("Char" + i, holder);
				letters[i].rectTransform.anchoredPosition = new Vector2(i * 50 - 50, 0);
			}
			Set(panel, "charHolder", holder);
			Set(panel, "charImgs", letters);
			Set(panel, "frame", Add<Image>("Frame", panel.transform));
			Set(panel, "pattern", Add<Image>("Pattern", panel.transform));
			Set(panel, "core", Add<Image>("Core", panel.transform));

			// Letters come out upper-case, and an unused slot is disabled. GetCharsPos adds the
			// holder's anchored position to each letter's: Char0 at (-50, 0) plus (10, 20) gives
			// "-40,20", and Char1 at (0, 0) gives "10,20".
			panel.SetChars("a7");
			Assert.Equal(new[] { "A", "7" }, letters.Take(2).Select(l => l.sprite.name));
			Assert.False(letters[2].enabled);
			Assert.Equal(new object[] { "-40,20", "10,20" }, panel.GetCharsPos());
			// The character ! gets no image, so its slot is disabled while b and c show.
			panel.SetChars("b!c");
			Assert.Equal(new[] { true, false, true }, letters.Select(l => l.enabled));

			panel.SetFrame(EmblemManager.GetSprite("frame_2"));
			panel.PatternColor = Color.red;
			// Frame reads back the name of the sprite given to SetFrame.
			Assert.Equal("frame_2", panel.Frame);
			Assert.True(panel.PatternColor == Color.red);
		}

		[Fact]
		public void MiniMapBuildsTilesFromTheTrackAndFindsItsBounds()
		{
			var map = Add<TiledMiniMap>("MiniMap");
			Set(map, "trackPartsSprites", new[] { Sprite.Create("straight", 20, 40), Sprite.Create("corner", 40, 40) });
			map.partsDataList = new[]
			{
				new TrackPartsData { type = TrackPartsType.Straight, position = new Vector3(0, 0, 0) },
				new TrackPartsData { type = TrackPartsType.Corner, position = new Vector3(100, 0, 50), eulerAngles = new Vector3(0, 90, 0) },
			};
			// Each part becomes an image named after its type, using that type's sprite at the
			// sprite's size. World x and z map to UI x and y, and a yaw of 90 becomes a z rotation
			// of 270.
			map.BuildTrack();

			Assert.Equal(new[] { "Straight", "Corner" }, map.partsList.Select(p => p.name));
			Assert.Equal("corner", map.partsList[1].sprite.name);
			Assert.Equal(new Vector2(40, 40), map.partsList[1].rectTransform.sizeDelta);
			Assert.Equal(new Vector3(100, 50, 0), map.partsList[1].transform.localPosition);
			Assert.Equal(270f, map.partsList[1].transform.localEulerAngles.z, 2);
			// The straight part spans x -10..10 and y -20..20, and the corner spans x 80..120 and
			// y 30..70. Together they give a size of 130 × 90 centred at (55, 25).
			Bounds bounds = map.FindCenter();
			Assert.Equal(new Vector3(55, 25, 0), bounds.center);
			Assert.Equal(new Vector3(130, 90, 0), bounds.size);
		}

		[Fact]
		public void ModDisplayShowsLocalizedTypeAndSignedAttributeRows()
		{
			var panel = Add<ModDisplayPanel>("Mod");
			Text typeName = Add<Text>("Type", panel.transform), subTypeName = Add<Text>("SubType", panel.transform);
			var rows = Enumerable.Range(0, 3).Select(i => new GameObject("Row" + i)).ToArray();
			var names = rows.Select(r => Add<Text>("Name", r.transform)).ToArray();
			var values = rows.Select(r => Add<Text>("Value", r.transform)).ToArray();
			Set(panel, "bg", Add<Image>("Bg", panel.transform));
			Set(panel, "modTypeName", typeName);
			Set(panel, "modSubTypeName", subTypeName);
			Set(panel, "attributes", rows);
			Set(panel, "attributeNames", names);
			Set(panel, "attributeValue", values);

			panel.SetupModData(new ModSlotData
			{
				type = ModSlotType.spd,
				subType = "MOD_NITRO",
				attributes = new[]
				{
					new ModAttributeData { type = ModAttributeType.spd, valueType = ValueType.flat, value = 5 },
					new ModAttributeData { type = ModAttributeType.sta, valueType = ValueType.percent, value = -10 },
				},
			});
			// The slot type picks the localized name and its colour.
			Assert.Equal("SPEED", typeName.text);
			Assert.True(typeName.color == GameStaticSettings.UIStatics.DISPLAY_SPEED_COLOR);
			Assert.Equal("MOD_NITRO", subTypeName.text);
			Assert.Equal(new[] { "SPEED", "STABILITY" }, names.Take(2).Select(n => n.text));
			// Flat values get a sign and percent values a % suffix. Two attributes leave the third
			// row hidden.
			Assert.Equal(new[] { "+5", "-10%" }, values.Take(2).Select(v => v.text));
			Assert.Equal(new[] { true, true, false }, rows.Select(r => r.activeSelf));

			// A none slot shows its subtype and gives the background the function colour.
			panel.SetupModData(new ModSlotData { type = ModSlotType.none, subType = "NONE" }, false);
			Assert.Equal("NONE", subTypeName.text);
			Assert.True(panel.transform.Find("Bg").GetComponent<Image>().color == GameStaticSettings.UIStatics.DISPLAY_FUNCTION_COLOR);
		}

		[Fact]
		public void JsonInspectorKeepsFoldoutsOpenInPlayerPrefs()
		{
			var printed = new StringWriter();
			TextWriter stdout = Console.Out;
			// Console output is redirected so what DrawJson prints can be checked, and it is
			// restored in finally.
			Console.SetOut(printed);
			try
			{
				const string json = "{\"name\":\"Ralph\",\"level\":3,\"parts\":[\"wing\",\"tyre\"]}";
				GUITools.DrawJson("player", json, false);
				// The first draw is folded, so no field values are printed.
				Assert.DoesNotContain("Ralph", printed.ToString());

				// Pressing + opens the top level and stores True under the key in PlayerPrefs. The
				// next draw then prints the fields and the array's count of 2, but not the array's
				// items.
				GUI.Press("+");
				GUITools.DrawJson("player", json, false);
				Assert.Equal("True", PlayerPrefs.GetString("player"));
				Assert.Contains("Ralph", printed.ToString());
				Assert.Contains("parts [2]", printed.ToString());
				Assert.DoesNotContain("tyre", printed.ToString());

				GUITools.DrawJson("player", json, false);
				// A further draw prints the number's type as Int64.
				Assert.Contains("level:Int64", printed.ToString());
			}
			finally
			{
				Console.SetOut(stdout);
			}
		}
	}
}
