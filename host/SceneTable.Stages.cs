using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GohanPanHost
{
    /// <summary>The ten stages: managers, players, prefabs and colliders placed to match the coordinates in their scripts.</summary>
    public static partial class SceneTable
    {
        const int BlockLayer = 8;

        static readonly string[] StageTexts = { "ScoreText", "TimerText" };
        static readonly string[] PlayUi = { "BackButton", "StartText", "StartAnime", "ScoreText", "TimerText", "Life01", "Life02", "Life03", "Life04", "Life05" };

        /// <summary>
        /// Fills a stage manager's fields, then puts what belongs to play, and the other named
        /// objects, under CanvasUI: the manager hides it on the rule screen and shows it at play start.
        /// </summary>
        static void FillStage(GameManager gm, Func<string, GameObject> make, params string[] play)
        {
            Kit.Fill(gm, make);
            GameObject ui = Kit.Field(gm, "CanvasUI");
            foreach (string name in PlayUi.Concat(play))
                if (Kit.Field(gm, name) is GameObject go) Kit.Under(ui, go);
        }

        static T Manager<T>(out Transform canvas) where T : GameManager, new()
        {
            Kit.Camera();
            canvas = Kit.Canvas();
            return Kit.Script<T>("GameManager");
        }

        static GameObject Prefab(string name, string tag, params Type[] components)
        {
            var all = new List<Type> { typeof(SpriteRenderer) };
            all.AddRange(components);
            GameObject p = Engine.Prefab(name, all.ToArray());
            p.tag = tag;
            p.GetComponent<SpriteRenderer>().sprite = Kit.Sprite(name);
            return p;
        }

        /// <summary>
        /// A player that runs left and right at height y between walls at ±wallX: a dynamic body held
        /// at its height, at the half scale its script flips.
        /// </summary>
        static GameObject SideRunner(float y, float w, float h, float wallX)
        {
            GameObject player = Kit.World("player", 0, y);
            player.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            Kit.Body(player, false, RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
            Kit.Box<BoxCollider2D>(player, w, h);
            foreach (float x in new[] { -wallX, wallX })
            {
                var wall = new GameObject(x < 0 ? "LeftWall" : "RightWall");
                wall.transform.localPosition = new Vector3(x, 0, 0);
                Kit.Box<BoxCollider2D>(wall, 0.4f, 14f);
            }
            return player;
        }

        // Bread 1: the bacon floats under gravity between floats drifting left in five lanes.
        static void PanStage01()
        {
            var gm = Manager<GameManager_P02>(out Transform canvas);
            gm.player = Kit.World("player", -1.5f, 0f);
            Kit.Body(gm.player, false);
            Kit.Box<CircleCollider2D>(gm.player, 0.4f, 0);
            var bacon = gm.player.AddComponent<BaconManager>();
            bacon.gameManager = gm.gameObject;
            Kit.Fill(bacon, null);
            gm.float01Prefab = FloatPrefab("float01Prefab", "Float01");
            gm.float02Prefab = FloatPrefab("float02Prefab", "Float02");
            gm.float03Prefab = FloatPrefab("float03Prefab", "Float03");
            gm.float04Prefab = FloatPrefab("float04Prefab", "Float04");
            gm.float05Prefab = FloatPrefab("float05Prefab", "Float05");
            gm.float06Prefab = FloatPrefab("float06Prefab", "Float06");
            gm.float07Prefab = FloatPrefab("float07Prefab", "Float07");
            gm.floatTaracoPrefab = FloatPrefab("floatTaracoPrefab", "FloatTaraco");
            gm.Goal = Kit.World("Goal", 0, -4.5f, null, typeof(GoalMoving));
            FillStage(gm, Maker(canvas, StageTexts));
        }

        static GameObject FloatPrefab(string name, string tag)
        {
            GameObject p = Prefab(name, tag, typeof(FloatMoving));
            Kit.Box<CircleCollider2D>(p, 0.4f, 0, true);
            return p;
        }

        // Bread 2: kernels in the bowl (x ±2.3, y −1.92..0.69), the spoon at y −1.2, the finger's trigger.
        static void PanStage02()
        {
            var gm = Manager<GameManager_P05>(out Transform canvas);
            gm.Finger = Kit.World("Finger", 0, 3f);
            Kit.Box<CircleCollider2D>(gm.Finger, 0.15f, 0, true);
            Kit.Body(gm.Finger, true);
            gm.Finger.AddComponent<Finger>().gameManager = gm.gameObject;
            gm.corns = new GameObject[30];
            for (int i = 0; i < 30; i++)
            {
                float y = new[] { 0.6f, 0.2f, -0.2f, -0.6f, -1.8f }[i / 6];
                GameObject corn = Kit.World("corn" + (i + 1).ToString("00"), -2f + 0.8f * (i % 6), y);
                corn.tag = "Corn";
                Kit.Box<CircleCollider2D>(corn, 0.15f, 0);
                Kit.Body(corn, true);
                corn.AddComponent<Corn>();
                corn.GetComponent<SpriteRenderer>().sortingOrder = 2;
                gm.corns[i] = corn;
            }
            gm.Spoon = Kit.World("Spoon", 0, -1.2f);
            gm.Spoon.tag = "Spoon";
            Kit.Box<BoxCollider2D>(gm.Spoon, 1.6f, 0.6f, true);
            gm.Spoon.GetComponent<SpriteRenderer>().sortingOrder = 1;
            gm.FrancePan = Kit.World("FrancePan", 0, 0);
            gm.FrancePan.SetActive(false);
            FillStage(gm, Maker(canvas, StageTexts));
            // The touch area over the bowl and the spoon: pointer down and up are the finger's touch.
            GameObject area = Kit.Ui("TouchArea", gm.CanvasUI.transform, typeof(RectTransform));
            area.transform.localPosition = new Vector3(0, -115, 0);
            ((RectTransform)area.transform).sizeDelta = new Vector2(1080, 720);
            Kit.OnPointer(area, EventTriggerType.PointerDown, gm.TouchStart);
            Kit.OnPointer(area, EventTriggerType.PointerUp, gm.TouchEnd);
        }

        // Bread 3: the frying pan runs between two walls; eggs and apples rise in five columns.
        static void PanStage03()
        {
            var gm = Manager<GameManager_P03>(out Transform canvas);
            gm.player = SideRunner(-2f, 2.4f, 0.6f, 2.4f);
            var pan = gm.player.AddComponent<PanManager>();
            pan.gameManager = gm.gameObject;
            Kit.Fill(pan, null);
            gm.eggPrefab = Prefab("eggPrefab", "Egg", typeof(BallMoving));
            gm.applePrefab = Prefab("applePrefab", "Apple", typeof(BallMoving));
            Kit.Box<CircleCollider2D>(gm.eggPrefab, 0.3f, 0, true);
            Kit.Box<CircleCollider2D>(gm.applePrefab, 0.3f, 0, true);
            gm.CanvasGame = Kit.Group("CanvasGame");
            FillStage(gm, Maker(canvas, StageTexts));
        }

        // Bread 4: toast and milk timing.
        static void PanStage04()
        {
            var gm = Manager<GameManager_P01>(out Transform canvas);
            gm.CanvasGame = Kit.Group("CanvasGame");
            FillStage(gm, Maker(canvas, StageTexts, gm.CanvasGame.transform, "Pan", "Milk", "Toaster", "Toaster_Result", "Milk_Result", "Toaster_Obj"), "Milk_Sen");
        }

        // Bread 5: twenty cards wander in their box (x ±1.7, y ±3); a tap turns one over.
        static void PanStage05()
        {
            var gm = Manager<GameManager_P04>(out Transform canvas);
            gm.CanvasGame = Kit.Group("CanvasGame");
            Transform game = gm.CanvasGame.transform;
            gm.cards = new GameObject[20];
            for (int i = 0; i < 20; i++)
            {
                GameObject card = Kit.World("card" + (i + 1).ToString("00"), -1.2f + 0.8f * (i % 4), 2.4f - 1.2f * (i / 4), game);
                card.tag = "Card";
                Kit.Box<BoxCollider2D>(card, 0.7f, 0.9f);
                var moving = card.AddComponent<CardMoving>();
                Kit.Fill(moving, null);
                card.GetComponent<SpriteRenderer>().sprite = moving.card_ura;
                gm.cards[i] = card;
            }
            FillStage(gm, Maker(canvas, StageTexts, game, "Maru01", "Maru02"));
            gm.Maru01.SetActive(false); // shown at a pair
            gm.Maru02.SetActive(false);
        }

        // Rice 1: the miso soup runs between two walls; tea and side dishes rise in five lanes.
        static void GohanStage01()
        {
            var gm = Manager<GameManager_G05>(out Transform canvas);
            gm.player = SideRunner(-2.5f, 2f, 1.2f, 3.3f);
            var miso = gm.player.AddComponent<MisoshiruManager>();
            miso.gameManager = gm.gameObject;
            Kit.Fill(miso, null);
            gm.ochaPrefab = Riser("ochaPrefab", "Ocha");
            gm.okazu01Prefab = Riser("okazu01Prefab", "Okazu");
            gm.okazu02Prefab = Riser("okazu02Prefab", "Okazu");
            gm.okazu03Prefab = Riser("okazu03Prefab", "Okazu");
            gm.okazu04Prefab = Riser("okazu04Prefab", "Okazu");
            gm.okazu05Prefab = Riser("okazu05Prefab", "Okazu");
            gm.okazu06Prefab = Riser("okazu06Prefab", "Okazu");
            gm.okazu07Prefab = Riser("okazu07Prefab", "Okazu");
            gm.CanvasGame = Kit.Group("CanvasGame");
            gm.Goal = Kit.World("Goal", 0, -4.5f, null, typeof(GoalMoving));
            FillStage(gm, Maker(canvas, StageTexts));
        }

        static GameObject Riser(string name, string tag)
        {
            GameObject p = Prefab(name, tag, typeof(OkazuMoving));
            Kit.Box<CircleCollider2D>(p, 0.3f, 0, true);
            Kit.Body(p, true); // moved by its own script; the body lets two rising pieces meet
            return p;
        }

        // Rice 2: punches over the lanes x −1.7..0 where sheets, rice and bombs fall.
        static void GohanStage02()
        {
            var gm = Manager<GameManager_G02>(out Transform canvas);
            gm.baseObj = Kit.World("baseObj", -0.85f, -3.4f);
            gm.punch = Punch(gm, "punch", 2.6f, 1.0f);
            gm.dowblepunch = Punch(gm, "dowblepunch", 3.2f, 1.6f);
            gm.hitObj = Kit.World("hitObj", 0, 0);
            // The effects show only at a hit or a punch.
            foreach (GameObject effect in new[] { gm.punch, gm.dowblepunch, gm.hitObj }) effect.SetActive(false);
            gm.noriPrefab = Faller("noriPrefab", "Nori", typeof(NoriMoving));
            gm.comePrefab = Faller("comePrefab", "Come", typeof(ComeMoving));
            gm.bombPrefab = Faller("bombPrefab", "Bomb", typeof(BombMoving));
            FillStage(gm, Maker(canvas, StageTexts));
        }

        static GameObject Punch(GameManager_G02 gm, string name, float w, float h)
        {
            GameObject p = Kit.World(name, -0.85f, -2.6f);
            Kit.Box<BoxCollider2D>(p, w, h, true);
            p.AddComponent<PunchManager>().gameManager = gm.gameObject;
            return p;
        }

        static GameObject Faller(string name, string tag, Type mover)
        {
            GameObject p = Prefab(name, tag, mover);
            Kit.Body(p, true);
            Kit.Box<BoxCollider2D>(p, 0.6f, 0.4f, true);
            return p;
        }

        // Rice 3: pieces are dropped onto the base at y −3; the camera trigger sits above the stack.
        static void GohanStage03()
        {
            var gm = Manager<GameManager_G01>(out Transform canvas);
            gm.mainCamera = Camera.main;
            gm.baseObj = Kit.World("baseObj", 0, -3f);
            Kit.Box<BoxCollider2D>(gm.baseObj, 3f, 0.5f);
            gm.cameraController = Kit.World("cameraController", 0, 3f);
            gm.cameraController.transform.localScale = new Vector3(6, 2, 1);
            Kit.Box<BoxCollider2D>(gm.cameraController, 1, 1, true);
            gm.cameraController.AddComponent<CameraController>();
            gm.objects = new[]
            {
                Piece("Onigiri", 1.0f, 0.6f, false), Piece("Umeboshi", 0.35f, 0, true),
                Piece("Takuan", 1.2f, 0.3f, false), Piece("Sake", 0.8f, 0.5f, false),
            };
            gm.CopyObjPrefab = Engine.Prefab("CopyObj", typeof(CopyObj));
            gm.CopyObjPrefab.tag = "CopyObj";
            FillStage(gm, Maker(canvas, StageTexts));
        }

        static GameObject Piece(string name, float w, float h, bool round)
        {
            GameObject p = Prefab(name, "Untagged", typeof(Rigidbody2D));
            if (round) Kit.Box<CircleCollider2D>(p, w, 0);
            else Kit.Box<BoxCollider2D>(p, w, h);
            p.AddComponent<BalanceObject>();
            return p;
        }

        // Rice 4: the runner stands on the ground block (layer 8, top at y 0.5); blocks pass at y 1.2.
        static void GohanStage04()
        {
            var gm = Manager<GameManager_G04>(out Transform canvas);
            var ground = new GameObject("Ground") { layer = BlockLayer };
            ground.transform.localPosition = new Vector3(0, -2.25f, 0);
            Kit.Box<BoxCollider2D>(ground, 8f, 5.5f);
            gm.player = Kit.World("player", -1.5f, 0.5f);
            Kit.Body(gm.player, false, RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation);
            // The body's box turns into a trigger on a hit; the feet keep standing on the ground.
            Kit.Box<BoxCollider2D>(gm.player, 0.6f, 0.8f, false, 0, 0.4f);
            Kit.Box<CircleCollider2D>(gm.player, 0.25f, 0, false, 0, 0.25f);
            var runner = gm.player.AddComponent<TaracoManager>();
            runner.gameManager = gm.gameObject;
            runner.blockLayer = 1 << BlockLayer;
            Kit.Fill(runner, null);
            // Each block's collider reaches above its centre by more than the landing margin in TaracoManager.
            gm.bill01Prefab = Block("bill01Prefab", "B01", 0.5f, 0.5f);
            gm.bill02Prefab = Block("bill02Prefab", "B02", 0.6f, 1.4f);
            gm.bill03Prefab = Block("bill03Prefab", "B03", 0.6f, 2.0f);
            gm.bill04Prefab = Block("bill04Prefab", "B04", 0.6f, 0.6f);
            gm.gohan01Prefab = Block("gohan01Prefab", "G01", 1.0f, 1.6f);
            gm.gohan02Prefab = Block("gohan02Prefab", "G02", 1.0f, 1.2f);
            gm.gohan03Prefab = Block("gohan03Prefab", "G03", 1.0f, 0.8f);
            gm.Goal = Kit.World("Goal", 0, -4.5f, null, typeof(GoalMoving));
            FillStage(gm, Maker(canvas, StageTexts));
        }

        static GameObject Block(string name, string tag, float w, float h)
        {
            GameObject p = Prefab(name, tag, typeof(BillMoving));
            Kit.Body(p, true);
            Kit.Box<BoxCollider2D>(p, w, h, true);
            return p;
        }

        // Rice 5: the vegetable waits at (0, −2.5) on the canvas; the target sits at its pixel spots.
        static void GohanStage05()
        {
            var gm = Manager<GameManager_G03>(out Transform canvas);
            gm.ball = Kit.Ui("ball", canvas);
            ((RectTransform)gm.ball.transform).sizeDelta = new Vector2(272, 120);
            Kit.Body(gm.ball, true);
            Kit.Box<BoxCollider2D>(gm.ball, 250f, 120f);
            var pull = gm.ball.AddComponent<PullObjectManager>();
            pull.gameManager = gm.gameObject;
            pull.Arrow = Kit.Ui("Arrow", canvas);
            Kit.Fill(pull, null);
            gm.obj01 = Kit.Ui("obj01", canvas);
            gm.obj01.tag = "Obj";
            ((RectTransform)gm.obj01.transform).sizeDelta = new Vector2(200, 200);
            Kit.Box<BoxCollider2D>(gm.obj01, 200f, 200f, true);
            Func<string, GameObject> make = Maker(canvas, StageTexts, null, "Base", "Hantei");
            FillStage(gm, name => name.StartsWith("Face") ? Kit.Ui(name, gm.obj01.transform) : make(name), "Base", "Hantei");
            Kit.Under(gm.CanvasUI, pull.Arrow);
        }
    }
}
