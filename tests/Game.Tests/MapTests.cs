/*
 * Checks the stage map's open rules: pushing a stage opens the next one and lays a road to it. An
 * open-data list on a stage opens one entry per push, and an entry can open a stage in another
 * area. Resetting the scene clears the roads and shows the first stage again.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
	[Fact]
	public void StagesOpenAlongRoadsIntoTheNextAreaAndTheSceneReloads()
	{
		Play.Start("StageMap");
		((GameObject)Resources.Load("Bundle/MapArea/Area_2")).GetComponent<MapArea>().Stages[0].transform.localPosition = new Vector3(300, 800, 0);
		Play.Frames(1);
		MapArea area = Play.Find<MapArea>();
		MapRoad road = Play.Find<MapRoad>();
		Assert.True(area.Stages[0].activeSelf);
		Assert.False(area.Stages[1].activeSelf);

		area.PushStage(area.Stages[0]);
		Assert.True(area.Stages[1].activeSelf);
		Assert.NotNull(road.GetRoad(1, 1, 1, 2));

		// stage 2 opens stage 3, then area 2 at stage 5, then nothing
		area.OpenData = new[] { new MapStageOpenData { Stage = 2, List = new[] { new MapStageOpenDataUnit(1, 3), new MapStageOpenDataUnit(2, 5) } } };
		area.PushStage(area.Stages[1]);
		Assert.True(area.Stages[2].activeSelf);
		area.PushStage(area.Stages[1]);
		MapArea area2 = Play.Find<MapAreaManager>().GetAreaObject(2).GetComponent<MapArea>();
		Assert.True(area2.GetStage(5).activeSelf);
		Assert.NotNull(road.GetRoad(1, 2, 2, 5));
		Assert.Equal(new Vector3(300, 800, 0), Play.Find<MapCameraControl>().transform.position);
		area.PushStage(area.Stages[1]);
		area2.PushStage(area2.GetStage(5));
		// Three roads now exist: stage 1 to 2, stage 2 to 3, and stage 2 to area 2's stage 5. The
		// later pushes with nothing left to open add none.
		Assert.Equal(3, road.transform.childCount);

		Play.Find<SceneStageMap>().ResetScene();
		Play.Frames(3);
		Assert.Equal(0, Play.Find<MapRoad>().transform.childCount);
		Assert.True(Play.Find<MapArea>().Stages[0].activeSelf);
	}
}
