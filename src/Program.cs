using System;
using System.Linq;
using UnityEngine;

// The start: the part the Unity player would play. It builds the first scene as the Unity player would load it (the
// UI manager with its panels, the game's starter, the hot update's owner and the scene's other singletons), then runs
// the player loop with a person's commands from standard input.
public static class Program
{
	public static void Main(string[] args)
	{
		BuildFirstScene();
		StandInPlayer.Run(Console.In, Console.Out);
	}

	public static void BuildFirstScene()
	{
		BuildUI();
		// UIUtils, IAPUtils and HotUpdate (with the payment answers' receivers) serve every level: they sit under the
		// game starter's object, which the game keeps through level loads.
		Transform kept = new GameObject("GameStarter").transform;
		new GameObject("UIUtils").AddComponent<UIUtils>().transform.SetParent(kept);
		new GameObject("IAPUtils").AddComponent<IAPUtils>().transform.SetParent(kept);
		new GameObject("SkillDistributor", typeof(PhotonView)).AddComponent<SkillDistributor>();
		new GameObject("HotUpdate").AddComponent<HotUpdate>().transform.SetParent(kept);
		kept.gameObject.AddComponent<GameStarter>();
	}

	// The UI manager with its panels, wired as the scene holds them. The panels wait hidden until the UI manager shows
	// one; the combat field's panel stays active, since the UI manager moves it off screen instead of hiding it.
	public static UIManager BuildUI()
	{
		WireSceneParts();
		GameObject ui = new GameObject("UIManager");
		ui.SetActive(false);
		UIManager manager = ui.AddComponent<UIManager>();
		foreach (Transform part in ui.transform)
		{
			if (part.GetComponent<MonoBehaviour>() != null && part != manager.combatfieldPanel.transform) part.gameObject.SetActive(false);
		}
		ui.SetActive(true);
		return manager;
	}

	// The scene and the kit fill their references: the UI panels and their parts, the kit's combat field info and
	// camera, a role model's manager and the parts it measures, and those of a projectile, a chest and a shop's item,
	// are named for the blank-scene wiring; the scene file
	// (Resources/FirstScene.scene) gives the parts and values the code looks into.
	public static void WireSceneParts()
	{
		StandInScene.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "FirstScene.scene"));
		StandInScene.Wire(typeof(Program).Assembly.GetTypes()
			.Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && t.Name.StartsWith("UI"))
			.ToArray());
		StandInScene.Wire(typeof(CombatFieldInfo), typeof(CameraManager));
		StandInScene.Wire(typeof(CombatRole_ModelManager), typeof(RoleAnimationManager), typeof(AttackBox), typeof(BodyPart));
		StandInScene.Wire(typeof(ProjectileModelManager), typeof(ActiveObject_ModelManager), typeof(ActiveObject_Chest), typeof(ActiveObject_SingleItem));
	}
}
