/*
 * Walks the menu scenes by tapping named buttons, then checks the loaded scene, sprite names,
 * dimmed or active objects, saved preferences and MainController statics. Most tests set
 * preferences and load a scene with With, so one test can try several saved progress states in a
 * row. After Restart the tests expect saved values to still apply. A locked choice shows as a
 * dimmed object and as a tap that leaves the scene unchanged.
 */
using UnityEngine;
using Xunit;

namespace GohanPan.Tests
{
    /// <summary>Jobs 1–4 and 19: launch and opening, title, mode select, stage select, debug stage select.</summary>
    public class MenuFlowTests
    {
        /// <summary>
        /// Waits 1.1 s before tapping, since a tap during the fade is ignored.
        /// </summary>
        static void TapThroughPage(Play p)
        {
            p.Do("wait 1.1", "tap TapScreen");
        }

        [Fact]
        public void FirstLaunchPlaysTheOpeningThenLaterLaunchesGoToTheTitle()
        {
            using var p = new Play();
            // A fresh Play has LaunchApp at 0, so the opening loads first.
            Assert.Equal("OpeningScene", p.Scene);
            var opening = p.Script<OpeningManager>();
            p.Do("tap TapScreen");
            Assert.Equal(0, opening.PageNo); // a tap during the fade is ignored
            // Four taps step PageNo from 1 to 4. After each, the image shows the next page: op02
            // for page 1 up to op05 for page 4.
            for (int page = 1; page <= 4; page++)
            {
                TapThroughPage(p);
                Assert.Equal(page, opening.PageNo);
                p.Do("wait 1.1");
                Assert.Equal("op0" + (page + 1), p.SpriteOf("OpeningImg"));
            }
            Assert.Equal(0, p.Pref("LaunchApp"));
            // A fifth page tap leaves for the title and saves LaunchApp as 1.
            TapThroughPage(p);
            p.Do("wait 1.1");
            Assert.Equal("TitleScene", p.Scene);
            Assert.Equal(1, p.Pref("LaunchApp"));

            // With LaunchApp saved, Restart goes straight to the title. The opening can still be
            // replayed from there, with its sound effect.
            p.Restart();
            Assert.Equal("TitleScene", p.Scene);
            p.Do("tap Select_Opening");
            Assert.Equal("OpeningScene", p.Scene);
            Assert.True(p.Saw("effect SE_OPENING01"));
        }

        [Fact]
        public void TitleSoundToggleIsSavedAndChallengeNeedsAClearedStory()
        {
            using var p = new Play();
            p.With("TitleScene");
            Assert.True(p.Saw("music BGM01 plays"));
            // SoundState 1 means sound off: the button shows Sound_OFF and the title music stops.
            p.Do("tap Select_Setting");
            Assert.Equal(1, p.Pref("SoundState"));
            Assert.Equal("Sound_OFF", p.SpriteOf("SoundButton"));
            Assert.True(p.Saw("music BGM01 stops"));

            p.Restart();
            Assert.Equal("Sound_OFF", p.SpriteOf("SoundButton"));
            // With sound off, the other-apps button opens its link and plays no effect.
            p.Do("tap Select_OtherApps");
            Assert.True(p.Saw("[url] https://apps.example"));
            Assert.False(p.Saw("[sound] effect"));
            p.Do("tap Select_Setting");
            Assert.Equal(0, p.Pref("SoundState"));
            Assert.Equal("Sound_ON", p.SpriteOf("SoundButton"));
            Assert.True(p.Saw("music BGM01 plays"));

            // Challenge stays dimmed, and its tap leaves the title, until ClearStory_P is 1.
            Assert.True(p.Dimmed("ChallengeModeButtton"));
            p.Do("tap SelectMode_Challenge");
            Assert.Equal("TitleScene", p.Scene);
            p.With("TitleScene", ("ClearStory_P", 1));
            Assert.False(p.Dimmed("ChallengeModeButtton"));
            p.Do("tap SelectMode_Challenge");
            Assert.Equal("ModeSelectScene", p.Scene);
            Assert.True(MainController.isChallengeMode);

            // Choosing the Gohan side clears the challenge flag set just before and shows only the
            // Gohan stage canvas.
            p.With("TitleScene");
            p.Do("tap SelectMode_Gohan");
            Assert.Equal("SelectStageScene", p.Scene);
            Assert.True(MainController.isModeGohan);
            Assert.False(MainController.isChallengeMode);
            Assert.True(p.Active("CanvasGohanStage"));
            Assert.False(p.Active("CanvasPanStage"));
        }

        [Fact]
        public void ModeSelectOpensOnlyAClearedSide()
        {
            using var p = new Play();
            // Only the Gohan side is cleared, so the Pan image and button are dimmed and a Pan tap
            // stays on mode select.
            p.With("TitleScene", ("ClearStory_G", 1));
            p.Do("tap SelectMode_Challenge");
            Assert.False(p.Dimmed("GohanImg"));
            Assert.True(p.Dimmed("PanImg"));
            Assert.True(p.Dimmed("PanButton"));
            p.Do("tap SelectMode_Pan");
            Assert.Equal("ModeSelectScene", p.Scene);
            // The menu button stores 2 in collection_back_type before opening MenuScene.
            p.Do("tap PushMenuSelectButton");
            Assert.Equal(2, MainController.collection_back_type);
            Assert.Equal("MenuScene", p.Scene);
            p.Do("load ModeSelectScene", "tap PushBackSelectButton");
            Assert.Equal("TitleScene", p.Scene);
            p.Do("tap SelectMode_Challenge", "tap SelectMode_Gohan");
            Assert.Equal("SelectStageScene", p.Scene);
            Assert.True(MainController.isModeGohan && MainController.isChallengeMode);
        }

        [Fact]
        public void StageSelectLocksStagesBySavedProgress()
        {
            using var p = new Play();
            p.With("TitleScene", ("CLEAR_G", 2), ("CL_CLEAR_G", 0));
            p.Do("tap SelectMode_Gohan");
            // CLEAR_G 2 opens stages 1 to 3, so stage i is dimmed when i > 3, and a stage 4 tap
            // stays on the select scene.
            for (int i = 1; i <= 5; i++) Assert.Equal(i > 3, p.Dimmed("gohan_stageButtons_" + i));
            p.Do("tap PushStageSelectButton 4");
            Assert.Equal("SelectStageScene", p.Scene);
            // At this progress the boss tap leads nowhere and the special slot is hidden.
            p.Do("tap SelectGohan_Boss");
            Assert.False(p.Saw("TransformScene"));
            Assert.False(p.Active("Special_Gohan"));
            p.Do("tap PushStageSelectButton 3");
            Assert.Equal(3, MainController.selectStage);
            Assert.Equal("GohanStage03", p.Scene);

            // Challenge progress is kept under its own keys.
            MainController.isChallengeMode = true;
            p.Do("load SelectStageScene");
            // CL_CLEAR_G 0 opens only stage 1. The special slot shows SpecialImg_Hatena, and its
            // tap leaves SPECIAL_G at 0.
            for (int i = 1; i <= 5; i++) Assert.Equal(i > 1, p.Dimmed("gohan_stageButtons_" + i));
            Assert.Equal("SpecialImg_Hatena", p.SpriteOf("Special_Gohan"));
            p.Do("tap PushSpecialGohan");
            Assert.Equal(0, p.Pref("SPECIAL_G"));
            // In challenge mode, back returns to ModeSelectScene.
            p.Do("tap PushBackSelectButton");
            Assert.Equal("ModeSelectScene", p.Scene);
        }

        [Fact]
        public void SwitchingSideOnStageSelectShowsThatSidesProgress()
        {
            using var p = new Play();
            p.With("TitleScene", ("CLEAR_G", 2), ("CLEAR_P", 0));
            p.Do("tap SelectMode_Gohan", "tap SelectGameMode_Pan");
            Assert.True(p.Active("CanvasPanStage"));
            Assert.Equal("Back_Pan", p.SpriteOf("BackImage"));
            // The Pan side reads CLEAR_P 0, so only Pan stage 1 is open and a stage 3 tap stays.
            // Back on the Gohan side, CLEAR_G 2 lets stage 3 load.
            for (int i = 1; i <= 5; i++) Assert.Equal(i > 1, p.Dimmed("pan_stageButtons_" + i));
            p.Do("tap PushStageSelectButton 3");
            Assert.Equal("SelectStageScene", p.Scene);
            p.Do("tap SelectGameMode_Gohan", "tap PushStageSelectButton 3");
            Assert.Equal("GohanStage03", p.Scene);
        }

        [Fact]
        public void TitleModeSelectAndTransformAnswerWithoutASoundObject()
        {
            using var p = new Play();
            PlayerPrefs.SetInt("ClearStory_G", 1);
            p.Do("load TitleScene");
            // The object tagged Sound is destroyed before the title loads again. The sound toggle,
            // the mode buttons and the transform start must still answer without it.
            UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("Sound"));
            p.Do("load TitleScene", "tap Select_Setting");
            Assert.Equal(1, p.Pref("SoundState"));
            p.Do("tap SelectMode_Challenge", "tap SelectMode_Gohan");
            Assert.Equal("SelectStageScene", p.Scene);
            p.Do("load TransformScene", "tap StartTransform");
            Assert.True(p.Active("CanvasTransform"));
        }

        [Fact]
        public void FiveClearsOpenTheBossAndTheBonusCharacter()
        {
            using var p = new Play();
            // With isModeGohan false, the stage select opens on the Pan side.
            MainController.isModeGohan = false;
            p.With("SelectStageScene", ("CLEAR_P", 5));
            // With five Pan clears, BossImage_Gohan is not dimmed and the Pan boss tap opens
            // TransformScene.
            Assert.False(p.Dimmed("BossImage_Gohan"));
            p.Do("tap SelectPan_Boss");
            Assert.Equal("TransformScene", p.Scene);

            MainController.isChallengeMode = true;
            // Five challenge clears show SpecialImg_Pan and hide BossImage_Gohan. The special tap
            // saves SPECIAL_P as 1 and opens MenuScene with collection_back_type 0.
            p.With("SelectStageScene", ("CL_CLEAR_P", 5));
            Assert.Equal("SpecialImg_Pan", p.SpriteOf("Special_Pan"));
            Assert.False(p.Active("BossImage_Gohan"));
            p.Do("tap PushSpecialPan");
            Assert.Equal(1, p.Pref("SPECIAL_P"));
            Assert.Equal(0, MainController.collection_back_type);
            Assert.Equal("MenuScene", p.Scene);
        }

        [Fact]
        public void DebugStageSelectOpensAnyStageWithItsSide()
        {
            using var p = new Play();
            // The debug select sets selectStage from the button index and the side from the
            // button's group, then loads that stage at once.
            p.Do("load TestGameSelectScene", "tap PanStageSelectButton 2");
            Assert.Equal(2, MainController.selectStage);
            Assert.False(MainController.isModeGohan);
            Assert.Equal("PanStage02", p.Scene);
            p.Do("load TestGameSelectScene", "tap GohanStageSelectButton 5");
            Assert.Equal(5, MainController.selectStage);
            Assert.True(MainController.isModeGohan);
            Assert.Equal("GohanStage05", p.Scene);
        }
    }
}
