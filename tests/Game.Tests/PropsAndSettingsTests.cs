using System.Linq;
using UnityEngine;
using Xunit;

// The town's roadside props and the settings that change the scene, in the start's whole scene: the
// props of each street, the quality and the music's volume.
public class PropsAndSettingsTests : SceneTest
{
	[Fact]
	public void EachStreetHasItsPropsAndTheLowQualityHidesTheCostlyOnes()
	{
		UIControl ui = Menu(true);
		Transform road = Scene.town.spawnablesAnchor;
		Session.StartRun();
		// The first street (a straight and its corner) has props beside it, and no godray: that is the
		// fourth segment's.
		Prop[] first = road.GetComponentsInChildren<Prop>();
		Assert.NotEmpty(first);
		Assert.Null(road.GetComponentInChildren<Godray>());

		// Past its corner the next street stands with its godray and a banner, and the first street's
		// props are back in their pools.
		bool exited = false;
		EventExtensions.EventDelegate exit = () => exited = true;
		TurnRoadSegment.FinalTurnExitedEvent += exit;
		for(int i = 0; i < 300 && !exited; i++) {
			Session.Run(Player.dt);
		}
		TurnRoadSegment.FinalTurnExitedEvent -= exit;
		Assert.True(exited);
		Assert.All(first, p => Assert.NotSame(road, p.transform.parent));
		Godray godray = road.GetComponentInChildren<Godray>();
		Assert.NotNull(godray);
		Prop[] props = road.GetComponentsInChildren<Prop>();
		Assert.Contains(props, p => p.isExpensive);
		// Its banner carries the billboard's texture, the one that takes the server's banner image.
		Renderer banner = props.First(p => p.name.StartsWith("Banner")).GetComponent<Renderer>();
		Assert.Same(Resources.Load("Billboards/billboard1_replacable"), banner.sharedMaterial.mainTexture);

		// Set to low from the pause's settings: the costly props and the godray hide, the light goes off.
		Session.Press(ui.pauseButton.transform, "PauseAction");
		Session.Press(ui.pausePane, "SettingsAction");
		Session.Press(ui.settingsPane, "LowAction");
		Assert.Equal(QualityManager.Level.Low, QualityManager.currentLevel);
		Assert.All(props, p => Assert.Equal(!p.isExpensive, p.gameObject.activeSelf));
		Assert.False(godray.gameObject.activeSelf);
		Assert.False(Object.FindObjectOfType<QualitySetter>().directionalLight.enabled);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void DraggingTheMusicSliderSetsTheMusicsVolume()
	{
		UIControl ui = Menu(true);
		Session.Press(ui.mainMenu, "SettingsAction");
		AudioSource music = Scene.controller.audioControl.bgm;
		Assert.Equal(0.75f, music.volume);
		// Dragged left of the middle (the slider's -0.3 to 0.3 of the UI's width) the volume is lower.
		VolumeSlider slider = ui.settingsPane.GetComponentsInChildren<VolumeSlider>().Single(s => s.isMusic);
		Physics.underPointer = slider.GetComponent<Collider>();
		Input.mousePosition = new Vector3(Screen.width / 2, 640f, 0f);
		Input.SetMouseButton(0, true);
		Player.Wait(Player.dt);
		Input.mousePosition = new Vector3(Screen.width / 2 - 19.2f, 640f, 0f);
		Player.Wait(Player.dt);
		Input.SetMouseButton(0, false);
		Player.Wait(Player.dt);
		Assert.Equal(0.25f, music.volume, 2);
		Assert.Equal(music.volume, Options.MusicVolume);
		Assert.Empty(Host.exceptions);
	}
}
