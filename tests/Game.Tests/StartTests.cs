using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start: the first scene it builds boots, as on a first launch, through the hot update and the tables to the title.
public class StartTests
{
	[Fact]
	public void TheFirstSceneBootsThroughTheHotUpdateAndTheTablesToTheTitle()
	{
		string folder = Path.Combine(Path.GetTempPath(), "StartTests_" + Environment.ProcessId);
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
		StandInSettings.Set("Application.persistentDataPath", folder);
		GameObject[] before = UnityEngine.Object.FindObjectsOfType<GameObject>();
		try
		{
			TestWorld.NewProcess();
			Program.BuildFirstScene();
			for (int frame = 0; frame < 600 && !UIManager.instance.titlePanel.gameObject.activeInHierarchy; frame++)
			{
				StandInPlayer.RunFrames(1);
			}

			Assert.True(UIManager.instance.titlePanel.gameObject.activeInHierarchy);
			Assert.False(UIManager.instance.hotUpdatePanel.gameObject.activeInHierarchy);
			Assert.True(File.Exists(Path.Combine(folder, "StaticDataTXT", "Config.bytes")));	// unpacked by the hot update
			Assert.Equal("1_0_1", File.ReadAllText(Path.Combine(folder, "excelDataVER.bytes")).Trim());
			Assert.True(DataManager.isInit);
			Assert.Equal("1_0_0\n1_0_1\n1_0_1", UIManager.instance.titlePanel.verText.text);
		}
		finally
		{
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().Except(before).Where(g => g.transform.parent == null))
			{
				UnityEngine.Object.DestroyImmediate(go);
			}
			TestWorld.LoadTables();
		}
	}
}
