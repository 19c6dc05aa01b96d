using UnityEngine;
using Xunit;

public class MusicTests
{
	private static AudioSource music;
	private static AudioSource menuSound;

	private static AudioClip Clip(string name)
	{
		return new AudioClip { name = name, length = 10.0f };
	}

	// The audio prefab: the singleton with the volume control, and the music controller under it.
	private static void Audio()
	{
		GameObject audio = World.Add<AudioControllerSingleton>("Audio").gameObject;
		audio.AddComponent<AudioVolumeControl>();
		GameObject player = new GameObject("Music");
		player.transform.parent = audio.transform;
		music = player.AddComponent<AudioSource>();
		MMMusicController controller = player.AddComponent<MMMusicController>();
		controller.musicSource = music;
		controller.oneShotSoundSource = new GameObject("OneShot").AddComponent<AudioSource>();
		controller.oneShotSoundSource.transform.parent = audio.transform;
	}

	// A music cue cuts to its intro and makes its loop the default track, and can fade back to the loaded
	// level's theme; the start screen's music cuts to the menu track and plays its own sound.
	[Fact]
	public void CuesAndStartScreenSwitchTheTrack()
	{
		MusicCue cue = null;
		StartScreenMusic startScreen = null;
		World.Start(() =>
		{
			Audio();
			cue = World.Add<MusicCue>("Cue");
			cue.musicIntro = Clip("Intro");
			cue.musicLoop = Clip("Loop");
			startScreen = World.Add<StartScreenMusic>("Start Screen");
			startScreen.menuMusic = Clip("Menu");
			menuSound = startScreen.gameObject.AddComponent<AudioSource>();
			menuSound.clip = Clip("Jingle");
			startScreen.gameObject.AddComponent<PlaySound>();
			PersistantLevelDataManager levels = World.Add<PersistantLevelDataManager>("Levels");
			levels.tag = "SceneTransferData";
			levels.gameObject.AddComponent<GameModeManager>().modeSettings = new GameModeSettings[0];
			LevelData level = World.Add<LevelData>("Level0");
			level.levelID = "level0";
			level.themeMusicLoop = Clip("Theme");
			level.transform.parent = levels.transform;
		});

		cue.TriggerMusicCue();
		World.Run(0.1f);
		Assert.Equal("Intro", music.clip.name);
		Assert.True(music.isPlaying);
		World.Run(10.0f);
		Assert.Equal("Loop", music.clip.name);
		cue.ResetDefaultMusicTrack();
		World.Run(5.5f);
		Assert.Equal("Theme", music.clip.name);

		startScreen.PlayMenuMusic();
		World.Run(0.1f);
		Assert.Equal("Menu", music.clip.name);
		Assert.True(music.isPlaying && music.loop);
		Assert.True(menuSound.isPlaying);
		// A fade-in after the cut, with no track queued, plays its clip.
		music.GetComponent<MMMusicController>().FadeIn(Clip("Boss"));
		World.Run(0.1f);
		Assert.Equal("Boss", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.False(World.ErrorLogged());
	}
}
