// The rules of the shared helpers: angles, label text, the counting label and the sound switches.
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void AnglesWrapAndTurnTheShortWay()
    {
        // getRegularAngle folds any angle into [0, 360): -90 gains one turn and becomes 270, 730
        // loses two turns and becomes 10, and exactly 360 comes out as 0, not 360.
        Assert.Equal(270f, ZMyth.getRegularAngle(-90f));
        Assert.Equal(10f, ZMyth.getRegularAngle(730f));
        Assert.Equal(0f, ZMyth.getRegularAngle(360f));

        // getClockwiseDiff is the signed shortest turn from the first angle to the second. 350 to
        // 10 crosses 0 and gives +20, the reverse gives -20, and a half turn comes out as +180,
        // not -180.
        Assert.Equal(20f, ZMyth.getClockwiseDiff(350f, 10f));
        Assert.Equal(-20f, ZMyth.getClockwiseDiff(10f, 350f));
        Assert.Equal(180f, ZMyth.getClockwiseDiff(0f, 180f));

        // Right is the side reached sooner by decreasing the angle, across 0 too.
        Assert.True(ZMyth.isRightDirAngle(90f, 50f));
        // 10 to 350 is a 20 degree decrease across 0, so it counts as right even though 350 is the
        // larger number.
        Assert.True(ZMyth.isRightDirAngle(10f, 350f));
        Assert.False(ZMyth.isRightDirAngle(50f, 90f));
        Assert.False(ZMyth.isRightDirAngle(350f, 10f));
    }

    [Fact]
    public void NumbersGetSeparatorsAndTheClockKeepsItsHours()
    {
        StringBuilder str = new StringBuilder("old");
        // The builder already holds "old" and is reused for every call, so each result shows it is
        // cleared first. Commas go every three digits; 999 and 0 get none.
        Assert.Equal("1,234,567", ZHelp.getNumFormat(str, 1234567));
        Assert.Equal("999", ZHelp.getNumFormat(str, 999));
        Assert.Equal("0", ZHelp.getNumFormat(str, 0));

        // Hours do not wrap at 24. 172800 s is 48 h, and 90061 = 25·3600 + 60 + 1 gives 25:01:01.
        // Every field is padded to two digits.
        Assert.Equal("48:00:00", ZHelp.getTimeFormat(str, 172800));
        Assert.Equal("25:01:01", ZHelp.getTimeFormat(str, 90061));
        Assert.Equal("00:00:59", ZHelp.getTimeFormat(str, 59));
    }

    [Fact]
    public void AScrollingNumberRisesAndEndsExactlyOnTheTarget()
    {
        // Reset gives an empty engine with no game loaded, so the manager can be built and driven
        // by hand.
        Harness.Reset();
        NumberScrollManager scroll = new NumberScrollManager();
        scroll.init();
        // Counts from 100 up by 1234 over 1 s, so the target is 1334.
        scroll.addScore(100, 1234, 1f);
        // It counts on real time: a slowed game does not slow it.
        Time.timeScale = 0.1f;
        int last = 100, frames = 0;
        // The shown score may never drop and never pass 1334. The loop ends when IsScrolling turns
        // false, and the last value read must be exactly the target.
        while (scroll.IsScrolling)
        {
            Engine.Frame();
            int score = scroll.updateCurScore();
            Assert.InRange(score, last, 1334);
            last = score;
            frames++;
        }
        // timeScale is global, so it is put back before the asserts run and a failure cannot slow
        // later tests.
        Time.timeScale = 1f;
        Assert.Equal(1334, last);
        Assert.InRange(frames, 30, 31);
    }

    [Fact]
    public void MusicPlaysFromTheStartWithItsSwitchOnAndOneAudioManagerServesTheRun()
    {
        // Start returns the save directory. Start(dir) at the end restarts on the same saved
        // preferences.
        string dir = Harness.Start();
        AudioManager audio = AudioManager.instance;
        // On a fresh start exactly one AudioSource is playing: the music.
        Assert.Single(audio.GetComponents<AudioSource>(), s => s.isPlaying);
        UILoadingScreenManager.loadMenuScreen();
        // After the menu scene loads there is still one AudioManager, and it is the same instance,
        // still playing one source.
        Assert.Single(Object.FindObjectsOfType(typeof(AudioManager)));
        for (int i = 0; i < 300 && Application.loadedLevelName != "MainScreen"; i++) Engine.Frame();
        Assert.Same(audio, AudioManager.instance);
        Assert.Single(audio.GetComponents<AudioSource>(), s => s.isPlaying);

        // The music switch turned off in settings must survive quit and restart, so nothing plays
        // on the next start.
        Harness.Run("tap Settings", "tap musicButton", "quit");
        Harness.Start(dir);
        Assert.DoesNotContain(AudioManager.instance.GetComponents<AudioSource>(), s => s.isPlaying);
        Harness.NoErrors();
    }

    [Fact]
    public void ASwitchedOffSoundOrMusicIsNotPlayed()
    {
        Harness.Start();
        Settings.isSoundOpen = false;
        Settings.isMusicOpen = false;
        AudioManager audio = AudioManager.instance;
        AudioSource[] sources = audio.GetComponents<AudioSource>();
        // One frame runs before the baseline is taken, so sounds from start-up are already in the
        // one-shot count.
        Engine.Frame();
        int shots = sources.Sum(s => s.oneShotCount);
        audio.stopBGM();
        audio.play(AudioManager.AUDIO_TYPE.UI_cash);
        audio.playSpray();
        audio.PlayBgm();
        // With both switches off, none of the four calls adds a one-shot or leaves a source
        // playing.
        Assert.Equal(shots, sources.Sum(s => s.oneShotCount));
        Assert.DoesNotContain(sources, s => s.isPlaying);

        Settings.isSoundOpen = true;
        Settings.isMusicOpen = true;
        audio.play(AudioManager.AUDIO_TYPE.UI_cash);
        audio.playSpray();
        audio.PlayBgm();
        // With both switches on, one of the three calls uses a one-shot and the other two start
        // sources that stay playing.
        Assert.Equal(shots + 1, sources.Sum(s => s.oneShotCount));
        Assert.Equal(2, sources.Count(s => s.isPlaying));
    }
}
