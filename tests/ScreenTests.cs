/*
 * Drives the result, transform, ending and menu screens by setting MainController statics and
 * saved prefs before loading a scene, then tapping named buttons. Leaving sets the four statics a
 * finished stage hands to the result scene. Ad checks join BannerView.All into one string to
 * assert which banner shows on each screen. Picture files are written into the Play's data folder
 * so the ending and menu can load them, and the saved picture is read back from there.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GohanPan.Tests
{
    /// <summary>Jobs 15–18: result, boss transform, ending and collection menu.</summary>
    public class ScreenTests
    {
        /// <summary>
        /// Sets side, stage, score and the challenge flag as the result scene reads them.
        /// </summary>
        static void Leaving(bool gohan, int stage, int score, bool challenge = false)
        {
            MainController.isModeGohan = gohan;
            MainController.selectStage = stage;
            MainController.resultScore = score;
            MainController.isChallengeMode = challenge;
        }

        /// <summary>
        /// Joins every banner's description into one string that can be compared whole.
        /// </summary>
        static string Ads() => string.Join(", ", BannerView.All);

        [Fact]
        public void ResultGivesTheItemForTheScoreBandAndSavesProgress()
        {
            using var p = new Play();
            // Rice 2 with 22 is above its limit: item 4 + 1 = 5, the second of stage 2, so
            // G02_Item_2 is saved and CLEAR_G moves to 2.
            Leaving(true, 2, 22);
            p.Do("load ResultScene", "wait 0.1");
            Assert.Equal("22", p.TextOf("ScoreText"));
            Assert.Equal("gohan_Item_Img_5", p.SpriteOf("ItemImage"));
            Assert.Equal("gohan_Item_Text_5", p.SpriteOf("ItemName"));
            Assert.Equal(1, p.Pref("G02_Item_2"));
            Assert.Equal(2, p.Pref("CLEAR_G"));
            // The result screen hides the bottom banner and shows the rectangle ad.
            Assert.Equal("Banner at Bottom: hidden, MediumRectangle at Bottom: shown", Ads());
            p.Do("tap SelectTwitter");
            // The share text carries the score and the rice share image at 600×315.
            Assert.True(p.Saw("クリア! 記録 22"));
            Assert.True(p.Saw("| sns_g.png 600x315"));
            p.Do("tap SelectLine");
            Assert.True(p.Saw("[url] http://line.naver.jp/R/msg/text/?"));
            // The opened address must be fully encoded, with no raw space after the prefix.
            Assert.DoesNotContain(" ", p.Lines.Last().Substring("[url] ".Length));

            // At or under the stage's limit: the game-over window, nothing saved.
            Leaving(false, 3, 2);
            p.Do("load ResultScene");
            Assert.True(p.Active("GameOverFace"));
            // The game-over face follows the side.
            Assert.Equal("GameOver_PanFace", p.SpriteOf("GameOverFace"));
            Assert.False(p.Active("ItemImage"));
            // CLEAR_P stays 0, as a loss saves nothing.
            Assert.Equal(0, p.Pref("CLEAR_P"));
            p.Do("tap SelectTwitter");
            // The game-over share carries no image.
            Assert.True(p.Saw("ゲームオーバー\\nDL→ | https://play.google.com/store/apps/details?id=com.example.gohanpan | no image"));

            // Challenge mode: its own progress key and the best score.
            Leaving(false, 3, 7, challenge: true);
            p.Do("load ResultScene");
            // Challenge saves its own progress key and gives no item.
            Assert.Equal(3, p.Pref("CL_CLEAR_P"));
            Assert.Equal("7", p.TextOf("BestScoreText"));
            Assert.False(p.Active("ItemImage"));
            // A lower later score leaves the best at 7.
            Leaving(false, 3, 4, challenge: true);
            p.Do("load ResultScene");
            Assert.Equal("7", p.TextOf("BestScoreText"));

            p.Do("tap SelectBack");
            Assert.Equal("SelectStageScene", p.Scene);
            // Leaving the result swaps the two ads back.
            Assert.Equal("Banner at Bottom: shown, MediumRectangle at Bottom: hidden", Ads());
        }

        [Fact]
        public void ResultButtonsAndVideos()
        {
            using var p = new Play();
            Leaving(false, 1, 150);
            p.Do("load ResultScene", "tap SelectCollection");
            Assert.Equal("MenuScene", p.Scene);
            // collection_back_type 1 makes the menu's back button return to the result.
            Assert.Equal(1, MainController.collection_back_type);
            p.Do("tap PushBackSelectButton");
            Assert.Equal("ResultScene", p.Scene);
            p.Do("tap SelectRetry");
            Assert.Equal("PanStage01", p.Scene);
            // A retry opens the stage with its rule screen.
            Assert.True(p.Active("CanvasRule"));

            // A skipped video stays here, and the buttons wait while it plays.
            p.Do("load ResultScene", "ad skipped", "tap SelectReword");
            // The harness command sets how the next video ends before the reward tap plays it.
            Assert.True(p.Saw("video 'rewardedVideo' plays"));
            p.Do("load ResultScene");
            Assert.Equal("ResultScene", p.Scene);

            p.Do("tap SelectReword");
            Assert.Equal("ResultScene", p.Scene);
            // Back plays the other video first; the scene changes a moment later.
            p.Do("tap SelectBack");
            Assert.True(p.Saw("video 'video' plays"));
            p.Do("wait 0.1");
            Assert.Equal("SelectStageScene", p.Scene);

            // A finished video continues the stage at once with the score kept.
            p.Do("load ResultScene", "ad finished", "tap SelectRetry");
            // After a finished video, a plain retry still opens the stage.
            Assert.Equal("PanStage01", p.Scene);
            // A finished reward video opens the stage at once, before the collection tap can act,
            // with isContinue set and no rule screen.
            p.Do("load ResultScene", "tap SelectReword", "tap SelectCollection");
            Assert.Equal("PanStage01", p.Scene);
            Assert.True(MainController.isContinue);
            Assert.False(p.Active("CanvasRule"));
            p.Do("wait 3.1");
            // The continued stage keeps the 150 carried in resultScore.
            Assert.Equal(150, p.Score<GameManager_P02>());
        }

        [Fact]
        public void TransformPlacesUnlockedItemsJudgesAndSavesThePicture()
        {
            using var p = new Play();
            MainController.isModeGohan = true;
            // Unlocks five rice items: the first two of stage 1, the first two of stage 2 and the
            // first of stage 3.
            foreach (string key in new[] { "G01_Item_1", "G01_Item_2", "G02_Item_1", "G02_Item_2", "G03_Item_1" }) PlayerPrefs.SetInt(key, 1);
            p.Do("load TransformScene");
            Assert.Equal("RuleImg_Gohan", p.SpriteOf("RuleImg"));
            // Before the start tap, clicking an item does not begin a drag.
            p.Do("click ItemA");
            Assert.False(p.Script<TransformManager>().isMoving);
            p.Do("tap StartTransform");
            // Slot A shows item 0 and B is unlocked; C holds G01_Item_3, which is locked and so
            // dimmed.
            Assert.Equal("gohan_items_0", p.SpriteOf("ItemA"));
            Assert.False(p.Dimmed("ItemB"));
            Assert.True(p.Dimmed("ItemC"));
            var m = p.Script<TransformManager>();

            p.PlaceItem("A", -2, -1);
            p.PlaceItem("B", -1, -1);
            Assert.Equal(2, m.putObjects.Count);
            // A placed item leaves its strip slot inactive.
            Assert.False(p.Active("ItemA"));
            Vector3 dark = p.Obj("ItemC").transform.position;
            p.Do("press " + p.At(dark.x, dark.y));
            Assert.False(m.isMoving); // a dark item does nothing
            p.Do("release");
            // Dropped outside the area (or on the rice face) it goes back to the strip.
            p.Do("tap SelectRight", "tap SelectRight", "tap SelectRight", "tap SelectRight");
            // Four scrolls put item 4, G02_Item_1, in slot A.
            Assert.Equal("gohan_items_4", p.SpriteOf("ItemA"));
            // y 2.5 is outside the area and 1.3 is on the rice face; both send the item back to
            // the strip.
            p.PlaceItem("A", 0, 2.5f);
            p.PlaceItem("A", 0, 1.3f);
            Assert.Equal(2, m.putObjects.Count);
            Assert.True(p.Active("ItemA"));
            p.PlaceItem("A", 0, -1);
            p.PlaceItem("B", 1, -1);
            // With four items placed the OK button is faded and the tap keeps the scene.
            Assert.True(p.Get<Image>("OKButton").color.a < 1);
            p.Do("tap SelectOK");
            Assert.Equal("TransformScene", p.Scene);
            // Slot E at position 4 holds item 8, G03_Item_1, the fifth placed item.
            p.PlaceItem("E", 2, -1);
            Assert.Equal(1, p.Get<Image>("OKButton").color.a);
            p.Do("tap SelectOK", "wait 0.1");

            Assert.Equal("EndingScene", p.Scene);
            // This mix gives ending type 3, recorded as LOSE_G.
            Assert.Equal(3, MainController.ending_type);
            Assert.Equal(1, p.Pref("LOSE_G"));
            Assert.Equal(1, p.Pref("CUSTOM_G"));
            var png = new Texture2D(1, 1);
            // The picture is saved as an 800×800 PNG in the data folder, numbered 1 by CUSTOM_G.
            Assert.True(png.LoadImage(File.ReadAllBytes(Path.Combine(p.Data, "customize_g_1.png"))));
            Assert.Equal(800, png.width);
            Assert.Equal(800, png.height);
        }

        [Fact]
        public void EndingTurnsFivePagesShowsThePictureAndClearsTheStory()
        {
            using var p = new Play();
            var picture = new Texture2D(640, 480);
            Directory.CreateDirectory(p.Data);
            // Two pictures exist; CUSTOM_P 2 makes the second, 640 wide, the one shown.
            File.WriteAllBytes(Path.Combine(p.Data, "customize_p_1.png"), new Texture2D(8, 8).EncodeToPNG());
            File.WriteAllBytes(Path.Combine(p.Data, "customize_p_2.png"), picture.EncodeToPNG());
            MainController.isModeGohan = false;
            MainController.ending_type = 1;
            p.With("EndingScene", ("CUSTOM_P", 2));
            var m = p.Script<EndingManager>();
            // Waits until the page has faded in and no step is running, then taps.
            void Turn()
            {
                Assert.True(p.Until(() => m.FinishFadeIn && !m.isProcessing, 8));
                p.Do("tap TapScreen");
            }
            // A tap at 0.6 s falls during the first fade-in.
            p.Do("wait 0.6", "tap TapScreen");
            Assert.Equal(0, m.PageNo); // fading in: the tap is ignored
            Turn();
            Assert.True(p.Until(() => p.Active("CustomChara"), 3));
            Assert.Equal(1, m.PageNo);
            Assert.Equal(640, p.Get<Image>("CustomChara").sprite.texture.width);
            Turn();
            Assert.True(p.Until(() => p.Active("end_03_text01"), 3));
            Assert.Equal(2, m.PageNo);
            Assert.True(p.Until(() => p.Active("end_03_text02"), 1.2));
            Assert.True(p.Until(() => m.PageNo == 3, 3)); // the timed texts fade and the page moves on
            Turn();
            Assert.True(p.Until(() => p.Active("ResultAnim"), 4));
            Assert.Equal(4, m.PageNo);
            Assert.Equal("end_05_p_win", p.SpriteOf("End05_Result"));
            Assert.Equal("win_img", p.SpriteOf("ResultAnim"));
            // The story counts as cleared only after the last page.
            Assert.Equal(0, p.Pref("ClearStory_P"));
            Turn();
            Assert.True(p.Until(() => p.Scene == "MenuScene", 3));
            Assert.Equal(1, p.Pref("ClearStory_P"));
        }

        [Fact]
        public void MenuShowsCollectionResultsAndPicturesPageByPage()
        {
            using var p = new Play();
            Directory.CreateDirectory(p.Data);
            // Five pictures of widths 10 to 50, so each shown image can be told apart by its
            // width.
            for (int n = 1; n <= 5; n++) File.WriteAllBytes(Path.Combine(p.Data, "customize_g_" + n + ".png"), new Texture2D(10 * n, 10).EncodeToPNG());
            MainController.isModeGohan = true;
            // Prefs as earlier play would save them: one rice item, a rice loss, five pictures and
            // a bread item.
            p.With("MenuScene", ("G01_Item_3", 1), ("LOSE_G", 1), ("CUSTOM_G", 5), ("P02_Item_1", 1));
            // Collection images are numbered from 1, so G01_Item_3 lights gohan_stageItem_3.
            Assert.False(p.Dimmed("gohan_stageItem_3"));
            Assert.True(p.Dimmed("gohan_stageItem_4"));
            // The new result opens by itself, once.
            Assert.True(p.Active("KakudaiImg"));
            Assert.Equal("result_g_lose", p.SpriteOf("KakudaiImgContents"));
            // Closing the result that opened by itself marks it seen, so reloading the menu does
            // not open it again.
            p.Do("tap Kakudai_Close true");
            Assert.False(p.Active("KakudaiImg"));
            Assert.True(p.Active("Tyoshoku_Waku03_Result"));
            Assert.True(p.Active("Tyoshoku_Waku01_Button"));
            p.Do("load MenuScene");
            Assert.False(p.Active("KakudaiImg"));

            p.Do("tap SelectTyoshoku", "tap Result_ImgBig 3");
            Assert.True(p.Active("KakudaiImg"));
            // The hint needs a finished video; without one the hint canvas stays closed.
            p.Do("tap HintSelect 1");
            Assert.False(p.Active("CanvasHint"));
            p.Do("ad finished", "tap HintSelect 1", "wait 0.1");
            Assert.True(p.Active("CanvasHint"));
            Assert.Equal("HintText_Win", p.SpriteOf("HintText"));
            p.Do("tap HintClose");
            Assert.True(p.Active("CanvasUI"));

            // Pictures: newest first, four a page.
            p.Do("tap SelectHenshin");
            Assert.True(p.Active("Henshin_Right"));
            // Newest first: page 0 starts with picture 5, width 50, and ends with picture 2, width
            // 20.
            Assert.Equal(50, p.Get<Image>("Henshin_Img01").sprite.texture.width);
            Assert.Equal(20, p.Get<Image>("Henshin_Img04").sprite.texture.width);
            Sprite shown = p.Get<Image>("Henshin_Img04").sprite;
            p.Do("tap HenshinRight");
            Assert.Equal(1, p.Script<MenuManager>().current_custom_page);
            Assert.Equal(10, p.Get<Image>("Henshin_Img01").sprite.texture.width);
            // Unity's equality is true for destroyed objects, so this passes only when both the
            // sprite and its texture of the previous page were destroyed.
            Assert.True(shown == null && shown.texture == null); // the page before is released
            // Page 1 holds only picture 1, so the other slots are hidden.
            Assert.False(p.Active("Henshin_Img02"));
            p.Do("tap HenshinRight");
            // There is no page past the last one.
            Assert.Equal(1, p.Script<MenuManager>().current_custom_page);
            p.Do("tap HenshinLeft");
            Assert.Equal(0, p.Script<MenuManager>().current_custom_page);

            // ChangeType shows the bread items, where P02_Item_1 lights pan_stageItem_5.
            p.Do("tap ChangeType");
            Assert.True(p.Obj("PanItems").activeSelf);
            Assert.False(p.Dimmed("pan_stageItem_5"));
            Assert.False(p.Active("Henshin_Right"));
            // With back type 0 the menu returns to the stage select.
            MainController.collection_back_type = 0;
            p.Do("tap PushBackSelectButton");
            Assert.Equal("SelectStageScene", p.Scene);
        }
    }
}
