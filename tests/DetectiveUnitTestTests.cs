using System.Linq;
using UnityEngine;
using Xunit;

public class DetectiveUnitTestTests
{
	[Fact]
	public void SpawnsEachObjectInTurnThenShowsTheFinishCanvasAndReloads()
	{
		using var game = new Game("detectiveUnitTest");
		GameObject canvas = game.Find("finishCanvas");
		Assert.False(canvas.activeSelf);
		game.Wait(1f);
		GameObject first = GameObject.Find("placeholderCube(Clone)");
		Assert.Equal(Vector3.zero, first.transform.position);
		game.Wait(1f);
		Assert.True(first == null);
		Assert.NotNull(GameObject.Find("placeholderSphere(Clone)"));
		game.Wait(2f);
		Assert.Equal(new[] { "spawned object placeholderCube(Clone)", "spawned object placeholderSphere(Clone)", "spawned object placeholderCapsule(Clone)" },
			game.Log.Where(l => l.StartsWith("spawned")).ToArray());
		Assert.True(canvas.activeSelf);
		Assert.Equal(2, game.Log.Count(l => l == "[scene] detectiveUnitTest"));
		game.Do("call detectiveUnitTestSceneObject goBackClick");
		Assert.Equal("[scene] mainMenu", game.Log.Last(l => l.StartsWith("[scene]")));
	}
}
