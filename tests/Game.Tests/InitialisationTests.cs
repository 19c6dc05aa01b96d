using UnityEngine;
using UnityStandIn;
using Xunit;

public class InitialisationTests
{
	// The boot scene's controller spawns its prefabs once, keeps them across loads and calls each post-load callback once.
	[Fact]
	public void BootSpawnsPrefabsAndCallsPostLoadOnce()
	{
		int postLoads = 0;
		GameObject prefab = Engine.Prefab("Manager");
		prefab.tag = "Manager";
		World.Start(() =>
		{
			InitialisationParameters parameters = World.Add<InitialisationParameters>("Spawn Manager");
			parameters.prefab = prefab;
			InitialisationController controller = World.Add<InitialisationController>("Init");
			controller.initialisationOrder = new[] { parameters };
			InitialisationController.RegisterPostLoadMessageObject(() => postLoads++);
		});
		Engine.AddScene(1, "Level", () => World.Add<InitialisationController>("Level Init").initialisationOrder = new InitialisationParameters[0]);
		Application.LoadLevel(1);
		World.Run(0.5f);

		Assert.Single(GameObject.FindGameObjectsWithTag("Manager"));
		Assert.Equal(GameObject.Find("Init").transform, GameObject.FindWithTag("Manager").transform.parent);
		Assert.Equal(2, postLoads);
		Assert.False(World.ErrorLogged());
	}
}
