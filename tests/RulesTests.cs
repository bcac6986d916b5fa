/*
 * Checks rules across stages with direct setup rather than full play. Result bands are set through
 * static MainController fields before loading ResultScene, the transform judge through preset
 * unlock prefs and placed items, sound through direct SoundManager calls read back from printed
 * lines, and challenge mode by opening stages with its flag set. Each test uses one Play, so later
 * steps see prefs saved by earlier ones.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GohanPan.Tests
{
    /// <summary>The rules and branches the jobs rest on: score bands, judging, sound, challenge mode.</summary>
    public class RulesTests
    {
        [Fact]
        public void ResultBandsStartOneAboveTheLimitAndTheTopBandTakesTheRest()
        {
            using var p = new Play();
            (bool gohan, int stage, int limit, int top)[] cases = { (true, 1, 5, 20), (false, 1, 100, 431), (true, 4, 49, 200), (false, 5, 1, 8) };
            // Each case is side, stage, score limit and a score in the top band. A score equal to
            // the limit is a game over, limit + 1 gives item (stage − 1) × 4 and top gives item
            // (stage − 1) × 4 + 3; e.g. rice 4: 49 fails, 50 gives item 12, 200 gives item 15.
            foreach (var (gohan, stage, limit, top) in cases)
            {
                MainController.isModeGohan = gohan;
                MainController.selectStage = stage;
                MainController.resultScore = limit;
                p.Do("load ResultScene");
                Assert.True(p.Active("GameOverFace"));
                string side = gohan ? "G" : "P", items = gohan ? "gohan_Item_Img_" : "pan_Item_Img_";
                MainController.resultScore = limit + 1;
                p.Do("load ResultScene");
                Assert.Equal(items + (stage - 1) * 4, p.SpriteOf("ItemImage"));
                // Pref keys join side letter, zero-padded stage and item number, e.g. G04_Item_1.
                Assert.Equal(1, p.Pref(side + "0" + stage + "_Item_1"));
                MainController.resultScore = top;
                p.Do("load ResultScene");
                Assert.Equal(items + ((stage - 1) * 4 + 3), p.SpriteOf("ItemImage"));
                Assert.Equal(1, p.Pref(side + "0" + stage + "_Item_4"));
            }
            // Progress never goes back: a clear of an earlier stage keeps the higher count.
            Assert.Equal(4, p.Pref("CLEAR_G"));
            // Bread's cases run stage 1 then 5, and rice's run 1 then 4, so each count is its
            // side's highest stage.
            Assert.Equal(5, p.Pref("CLEAR_P"));
        }

        [Fact]
        public void TransformJudgesTheTenWinningItemsAsAWin()
        {
            using var p = new Play();
            MainController.isModeGohan = false;
            // Unlocks items 3 and 4 of every bread stage, which are strip ids 2, 3, 6, 7 and so on
            // up to 18, 19.
            for (int s = 1; s <= 5; s++) { PlayerPrefs.SetInt("P0" + s + "_Item_3", 1); PlayerPrefs.SetInt("P0" + s + "_Item_4", 1); }
            p.Do("load TransformScene", "tap StartTransform");
            var m = p.Script<TransformManager>();
            int position = 0, n = 0;
            foreach (int id in new[] { 2, 3, 6, 7, 10, 11, 14, 15, 18, 19 })
            {
                // The strip shows slots A to E starting at position, which goes no further than
                // 15, so the last ids fall in later slots; e.g. id 19 gives want 15 and slot 'A' +
                // 19 − 15 = E.
                int want = System.Math.Min(id - 2, 15);
                for (; position < want; position++) p.Do("tap SelectRight");
                string slot = ((char)('A' + id - position)).ToString();
                // Items go in two rows of five: x from −2 to 2, y −2 for the first five and 0 for
                // the rest.
                float x = -2 + n % 5, y = n < 5 ? -2 : 0;
                p.PlaceItem(slot, x, y);
                n++;
                Assert.Equal(n, m.putObjects.Count);
            }
            // position counts only the test's own taps; ending at 15 confirms the loop reached the
            // strip's last window.
            p.Do("tap SelectRight");
            Assert.Equal(15, position);
            p.Do("tap SelectOK", "wait 0.1");
            // These ten items give ending type 1, recorded as WIN_P along with CUSTOM_P.
            Assert.Equal(1, MainController.ending_type);
            Assert.Equal(1, p.Pref("WIN_P"));
            Assert.Equal(1, p.Pref("CUSTOM_P"));
            Assert.Equal("EndingScene", p.Scene);
        }

        [Fact]
        public void SoundOffStopsMusicOnAnyEffectAndTheSameTrackIsNotRestarted()
        {
            using var p = new Play();
            var sound = p.Script<SoundManager>();
            // Playing the same track twice prints only one start line.
            sound.PlayBGM(1);
            sound.PlayBGM(1);
            Assert.Single(p.Lines.Where(l => l.Contains("music BGM01 plays")));
            sound.PlayBGM(2);
            Assert.True(p.Saw("music BGM01 stops"));
            Assert.True(p.Saw("music BGM02 plays"));
            // PlaySE(42) prints SE_GS2_2, the sound checked for the rice stage 2 bomb.
            sound.PlaySE(42);
            Assert.True(p.Saw("effect SE_GS2_2"));
            // With SoundState 1 the next effect stops the music and is not played itself.
            PlayerPrefs.SetInt("SoundState", 1);
            sound.PlaySE(1);
            Assert.True(p.Saw("music BGM02 stops"));
            Assert.False(p.Saw("effect SE01"));
            // Back at 0, the track stopped earlier starts again for the same number.
            PlayerPrefs.SetInt("SoundState", 0);
            sound.PlayBGM(2);
            Assert.Equal(2, p.Lines.Count(l => l.Contains("music BGM02 plays")));
        }

        [Fact]
        public void EveryStageShowsItsCountdownOncePlayBegins()
        {
            using var p = new Play();
            foreach (bool gohan in new[] { false, true })
                for (int stage = 1; stage <= 5; stage++)
                {
                    // Each of the ten stages shows TimerText reading 60 once the countdown ends.
                    p.Stage(gohan, stage);
                    p.StartPlay();
                    Assert.True(p.Active("TimerText"), (gohan ? "rice " : "bread ") + stage);
                    Assert.Equal("60", p.TextOf("TimerText"));
                }
        }

        [Fact]
        public void BreadOneScoreTextFollowsATaracoHitDownToZero()
        {
            using var p = new Play();
            p.Stage(false, 1);
            p.StartPlay();
            var gm = p.Script<GameManager_P02>();
            // GetFloat and HitTaraco are called directly on the manager; after the hit the shown
            // score reads 0.
            gm.GetFloat(20);
            p.Do("wait 0.1");
            Assert.Equal("20", p.TextOf("ScoreText"));
            gm.HitTaraco();
            p.Do("wait 0.1");
            Assert.Equal("0", p.TextOf("ScoreText"));
        }

        [Fact]
        public void ChallengeModeStartsAtOnceWithFewerLives()
        {
            using var p = new Play();
            // Challenge mode skips the rule canvas, so the countdown runs with no start tap.
            p.Stage(false, 4, challenge: true);
            Assert.False(p.Active("CanvasRule"));
            p.Do("wait 3.1");
            Assert.Equal(3, p.Script<GameManager_P01>().Hp);
            // Three lives here: Life03 shows and Life04 does not.
            Assert.False(p.Active("Life04"));
            Assert.True(p.Active("Life03"));

            // In challenge mode one bomb ends rice stage 2.
            p.Stage(true, 2, challenge: true);
            p.Do("wait 3.1");
            GameObject bomb = null;
            // Same height band as rice 2's normal test; punching the bomb takes the game to the
            // result within a second.
            Assert.True(p.Until(() => (bomb = Engine.Objects.FirstOrDefault(o => o.tag == "Bomb" && o.transform.position.y < -2.2f && o.transform.position.y > -2.5f)) != null, 10));
            p.Do("press 540 900", "release", "wait 0.1");
            Assert.True(p.Until(() => p.Scene == "ResultScene", 1));
        }
    }
}
