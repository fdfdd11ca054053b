using System.Collections.Generic;

using HutongGames.PlayMaker;

/// <summary>
/// The story race: as the state opens, RaceManager gets the racers, the player with the main car
/// first, then the stage's opponents (its data's "opponents", each a name and a car of part ids by
/// part type).
/// </summary>
[ActionCategory("GameUI")]
public class StoryRaceAction : RaceGroupAction
{
	protected override void firstPageEntering()
	{
		base.firstPageEntering();

		Dictionary<string, object> player = GameDataManager.PlayerDataManager.BasicData;
		player["car"] = GameDataManager.PlayerDataManager.GetCar(GameDataManager.PlayerDataManager.MainCarId);
		List<Dictionary<string, object>> racers = new List<Dictionary<string, object>> { player };

		object opponents;
		if (raceData.TryGetValue("opponents", out opponents)) {
			foreach (Dictionary<string, object> opponent in (List<object>)opponents) {
				Dictionary<string, object> car = new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> part in (Dictionary<string, object>)opponent["car"]) {
					// A new part of the shipped parts table, as PartsDataManager.CreatePartsData makes one.
					car[part.Key] = new Dictionary<string, object> { { "itemId", string.Empty }, { "partId", part.Value }, { "partType", part.Key }, { "exp", 0 }, { "slot", new List<object>() } };
				}
				racers.Add(new Dictionary<string, object> { { "name", opponent["name"] }, { "car", car } });
			}
		}

		RaceManager.Instance.SetupData(RaceMode.STORY, racers, raceData, false, 0);
	}
}
