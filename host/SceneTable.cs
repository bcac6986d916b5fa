using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GohanPanHost
{
    /// <summary>
    /// The scene table: Unity's scenes cannot be had, so each is built here in code with only what
    /// the scripts look up or bind. Each Inspector field gets a blank object named after it that
    /// carries what the code reads from it.
    /// </summary>
    public static partial class SceneTable
    {
        public const string DebugStageSelect = "TestGameSelectScene";
        static readonly Color Dim = new Color(100f / 255f, 100f / 255f, 100f / 255f, 1f);

        public static void Register()
        {
            var s = Engine.Scenes;
            s.Clear();
            s["OpeningScene"] = Opening;
            s["TitleScene"] = Title;
            s["ModeSelectScene"] = ModeSelect;
            s["SelectStageScene"] = StageSelect;
            s[DebugStageSelect] = () => { Kit.Camera(); Kit.Script<TestGameSelectManager>("TestGameSelectManager"); };
            s["PanStage01"] = PanStage01;
            s["PanStage02"] = PanStage02;
            s["PanStage03"] = PanStage03;
            s["PanStage04"] = PanStage04;
            s["PanStage05"] = PanStage05;
            s["GohanStage01"] = GohanStage01;
            s["GohanStage02"] = GohanStage02;
            s["GohanStage03"] = GohanStage03;
            s["GohanStage04"] = GohanStage04;
            s["GohanStage05"] = GohanStage05;
            s["ResultScene"] = Result;
            s["TransformScene"] = Transform;
            s["EndingScene"] = Ending;
            s["MenuScene"] = Menu;
        }

        /// <summary>
        /// Blank objects for a screen's fields: Text for the named texts, a SpriteRenderer for the
        /// named world objects (under world), a UI image on the canvas for the rest.
        /// </summary>
        static Func<string, GameObject> Maker(Transform canvas, string[] texts, Transform world = null, params string[] worldNames)
        {
            var t = new HashSet<string>(texts);
            var w = new HashSet<string>(worldNames);
            return name => t.Contains(name) ? Kit.UiText(name, canvas) : w.Contains(name) ? Kit.World(name, 0, 0, world) : Kit.Ui(name, canvas);
        }

        static void Opening()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            // The page image first, so that its FadeController has started when the manager starts.
            GameObject img = Kit.Ui("OpeningImg", canvas);
            Kit.Fill(img.AddComponent<FadeController>(), null);
            var manager = Kit.Script<OpeningManager>("OpeningManager");
            manager.OpeningImg = img;
        }

        static void Title()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            Kit.Fill(Kit.Script<TitleManager>("TitleManager"), Maker(canvas, new string[0]));
        }

        static void ModeSelect()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            Kit.Fill(Kit.Script<ModeSelectManager>("ModeSelectManager"), Maker(canvas, new string[0]));
        }

        static void StageSelect()
        {
            Kit.Camera();
            Transform canvas = Kit.Canvas();
            var m = Kit.Script<StageSelectManager>("StageSelectManager");
            GameObject gohan = Kit.Ui("CanvasGohanStage", canvas, typeof(RectTransform)), pan = Kit.Ui("CanvasPanStage", canvas, typeof(RectTransform));
            m.CanvasGohanStage = gohan;
            m.CanvasPanStage = pan;
            // Each side's canvas holds its buttons, its bonus character and the other side's boss.
            var onGohan = new HashSet<string> { "Special_Gohan", "Fukidashi_Gohan", "BossImage_Pan" };
            var onPan = new HashSet<string> { "Special_Pan", "Fukidashi_Pan", "BossImage_Gohan" };
            Kit.Fill(m, name => Kit.Ui(name, name.StartsWith("gohan_") || onGohan.Contains(name) ? gohan.transform
                : name.StartsWith("pan_") || onPan.Contains(name) ? pan.transform : canvas),
                new Dictionary<string, int> { ["pan_stageButtons"] = 5, ["gohan_stageButtons"] = 5 });
            for (int i = 0; i < 5; i++)
            {
                m.gohan_stageButtons[i].transform.localPosition = new Vector3(0, 400 - 200 * i, 0);
                m.pan_stageButtons[i].transform.localPosition = new Vector3(0, 400 - 200 * i, 0);
            }
        }
    }
}
