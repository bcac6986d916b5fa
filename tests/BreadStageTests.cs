/*
 * Plays each bread stage through the harness's input commands (tap, press, move, release, click,
 * wait) and single frame steps, then checks game manager fields, sprite names, which objects are
 * active and the statics left in MainController. Each test opens a Play, enters a bread stage with
 * Stage(false, n) and starts it. It then acts on what it reads from the scene, such as the next
 * float's height, the kernels' positions or the marker's height, so the checks follow whatever the
 * stage spawns. Waits are bounded by Until limits or loop counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GohanPan.Tests
{
    /// <summary>Jobs 5–9: the bread stages played through their own controls.</summary>
    public class BreadStageTests
    {
        [Fact]
        public void Bread1FloatsScoreByTagAndLeavingTheBandEndsIt()
        {
            using var p = new Play(5);
            p.Stage(false, 1);
            p.StartPlay();
            var bacon = p.Obj("player");
            var gm = p.Script<GameManager_P02>();
            // Points per scoring float: the digit at index 6 of a tag picks the entry, so
            // "Float03" gives '3' - '1' = 2 and 15 points. Float07 has no entry and must never be
            // what scored.
            int[] points = { 20, 10, 15, 5, 5, 20 };
            int eaten = 0;
            // At most 400 rounds of 0.05 s, about 20 s of play, or until the result scene is seen.
            for (int i = 0; i < 400 && !p.Saw("ResultScene"); i++)
            {
                // Hover at the lane of the next scoring float coming in, else at the middle.
                var next = Engine.Objects.Where(o => o.tag.StartsWith("Float0") && o.tag != "Float07" && o.transform.position.x > -1.2f)
                    .OrderBy(o => o.transform.position.x).FirstOrDefault();
                float lane = next == null ? 0 : next.transform.position.y;
                // A tap is given only while the bacon is more than 0.2 below the lane and already
                // falling, so it climbs back toward the lane without taps piling up while it
                // rises.
                if (bacon.transform.position.y < lane - 0.2f && bacon.GetComponent<Rigidbody2D>().velocity.y < 0) p.Do("tap PushUpButton");
                // Tags of floats within 0.9 are read before the wait, because a float that scores
                // may be gone after it.
                var near = Engine.Objects.Where(o => o.tag.StartsWith("Float") && (o.transform.position - bacon.transform.position).magnitude < 0.9f)
                    .Select(o => o.tag).ToList();
                int before = Play.Field<int>(gm, "Score");
                p.Do("wait 0.05");
                int delta = Play.Field<int>(gm, "Score") - before;
                // A round with no score change says nothing about eating and is skipped.
                if (delta == 0) continue;
                eaten++;
                // One nearby float must explain the change. FloatTaraco takes 50 but never goes
                // below zero, so before 30 gives -30 and before 80 gives -50. Any other tag must
                // give its table entry.
                Assert.Contains(near, t => t == "FloatTaraco" ? delta == System.Math.Max(-50, -before) : t != "Float07" && points[t[6] - '1'] == delta);
            }
            Assert.True(eaten > 0);
            if (!p.Saw("ResultScene"))
            {
                Assert.True(p.Until(() => p.Saw("ResultScene"), 3)); // no more taps: it falls out of the band
                Assert.True(bacon.transform.position.y < -5);
            }
            // The final score is handed on through MainController.resultScore.
            Assert.Equal(Play.Field<int>(gm, "Score"), MainController.resultScore);
        }

        [Fact]
        public void Bread2ScoopsTheKernelsCarriedOntoTheSpoon()
        {
            using var p = new Play(6);
            p.Stage(false, 2);
            // The rules canvas is showing before StartPlay.
            Assert.True(p.Active("CanvasRule"));
            p.StartPlay();
            var gm = p.Script<GameManager_P05>();
            var spoon = new Vector3(0, -1.2f, 0);
            // The finger presses on a kernel and carries it along each point, a short step a move.
            void Drag(params Vector3[] path)
            {
                p.Do("press " + p.At(path[0].x, path[0].y), "wait 0.1");
                // Each segment is split into five moves at fractions 0.2 to 1.0. From (0, 1) to
                // the spoon at (0, -1.2), the first move lands at (0, 0.56).
                for (int i = 1; i < path.Length; i++)
                    for (int k = 1; k <= 5; k++)
                    {
                        Vector3 at = Vector3.Lerp(path[i - 1], path[i], k / 5f);
                        p.Do("move " + p.At(at.x, at.y), "wait 0.05");
                    }
                p.Do("release", "wait 0.1");
            }
            // A kernel counts as on the spoon within 0.4 of (0, -1.2), so the second drag's end
            // point (0.3, -1.2) still counts.
            bool OnSpoon(GameObject corn) => (corn.transform.position - spoon).magnitude < 0.4f;
            for (int scoop = 1; scoop <= 3; scoop++)
            {
                // Two kernels one after the other; the second passes over a third, which stays.
                GameObject[] top = gm.corns.Where(c => c.GetComponent<CircleCollider2D>().enabled && c.transform.position.y > 0).ToArray();
                GameObject a = top[0], b = top[1], c = top[2];
                Drag(a.transform.position, spoon);
                // The second drag runs through the third kernel's position and must leave it
                // behind, as checked below.
                Drag(b.transform.position, c.transform.position, new Vector3(0.3f, -1.2f, 0));
                Assert.True(OnSpoon(a) && OnSpoon(b));
                Assert.False(OnSpoon(c));
                int before = p.Score<GameManager_P05>();
                p.Do("tap Scoop");
                if (scoop == 1) Assert.True(p.Saw("コーンの数：2"));
                // getcorns holds indexes into corns, so each dragged kernel must appear by its
                // index.
                Assert.Contains(System.Array.IndexOf(gm.corns, a), gm.getcorns);
                Assert.Contains(System.Array.IndexOf(gm.corns, b), gm.getcorns);
                // The score rises within 3 s of the tap, and must then equal the old score plus
                // the count of entries in getcorns.
                Assert.True(p.Until(() => p.Score<GameManager_P05>() > before, 3));
                Assert.Equal(before + gm.getcorns.Count, p.Score<GameManager_P05>());
                Assert.True(a.GetComponent<Corn>().isGet && b.GetComponent<Corn>().isGet);
            }
            // The third scoop starts the bread event: scooping is blocked for 3.5 s.
            Assert.True(p.Active("FrancePan"));
            // A scoop tapped during the event leaves the spoon at local y -1.2, to two decimals.
            p.Do("tap Scoop", "wait 0.2");
            Assert.Equal(-1.2f, p.Obj("Spoon").transform.localPosition.y, 2);
            // After 3.5 s more the event is over and ObjFrance is shown in place of FrancePan.
            p.Do("wait 3.5");
            Assert.False(p.Active("FrancePan"));
            Assert.True(p.Active("ObjFrance"));
            p.Do("tap PushBackSelectButton");
            Assert.Equal("SelectStageScene", p.Scene);
        }

        [Fact]
        public void Bread3CatchesEggsOnThePanAndApplesCostLives()
        {
            using var p = new Play(2);
            p.Stage(false, 3);
            p.StartPlay();
            var gm = p.Script<GameManager_P03>();
            var pan = p.Obj("player");
            void Align(float x) => p.RunTo(pan, x, 1.2);
            // The next ball is the first object with a BallMoving script that lies below y -5.
            BallMoving NextBall() => Engine.Objects.Select(o => o.GetComponent<BallMoving>()).FirstOrDefault(b => b != null && b.transform.position.y < -5);

            int eggs = 0, apples = 0, missed = 0;
            // At most ten balls are played. The loop stops once there is one caught egg, one apple
            // taken and one uncaught egg.
            for (int n = 0; n < 10 && (eggs < 1 || apples < 1 || missed < 1); n++)
            {
                BallMoving ball = null;
                Assert.True(p.Until(() => (ball = NextBall()) != null, 6));
                int score = p.Score<GameManager_P03>(), hp = gm.Hp;
                // Only the first egg is caught with a tap. For a later egg the pan stands under it
                // without tapping, which counts as a miss.
                bool egg = ball.tag == "Egg", catching = egg && eggs < 1;
                if (!egg && apples > 0)
                {
                    // Stay clear of further apples, so the lives last.
                    Align(ball.transform.position.x > 0 ? -1.58f : 1.58f);
                    Assert.True(p.Until(() => !ball, 3));
                    Assert.Equal(hp, gm.Hp);
                    Align(0);
                    continue;
                }
                Align(ball.transform.position.x);
                if (catching) p.Do("tap PushCatchButton");
                // !ball turns true once the ball object has been destroyed, through
                // UnityEngine.Object's bool conversion.
                Assert.True(p.Until(() => !ball, 2));
                if (catching) { eggs++; Assert.Equal(score + 1, p.Score<GameManager_P03>()); }
                else if (egg) { missed++; Assert.Equal(System.Math.Max(0, score - 1), p.Score<GameManager_P03>()); }
                else { apples++; Assert.Equal(hp - 1, gm.Hp); }
                Align(0);
            }
            // Each count must be exactly one, and the single life lost leaves Life03 hidden.
            Assert.True(eggs == 1 && apples == 1 && missed == 1);
            Assert.False(p.Active("Life03"));
        }

        [Fact]
        public void Bread4ScoresToastAtStageThreeAndMilkAtTheMarker()
        {
            using var p = new Play(3);
            p.Stage(false, 4);
            Assert.True(p.Active("CanvasRule"));
            p.StartPlay();
            var gm = p.Script<GameManager_P01>();
            Assert.Equal(5, gm.Hp);

            // The toaster is tapped only once its sprite reaches Toaster_03, which scores.
            Assert.True(p.Until(() => p.SpriteOf("Toaster") == "Toaster_03"));
            p.Do("tap ToasterTap");
            Assert.Equal("ResultOK", p.SpriteOf("Toaster_Result"));
            Assert.Equal(1, p.Score<GameManager_P01>());
            p.Do("tap ToasterTap"); // idle until the next slice: ignored
            Assert.Equal(1, p.Score<GameManager_P01>());
            Assert.Equal(5, gm.Hp);

            // The marker's height tells the wanted level: milk sprite Milk_0(n+1) is level n.
            float[] marks = { -628, -547, -458, -367, -293 };
            // Heights are matched exactly. A marker at -458 is index 2, so the level is 3 and the
            // tap waits for Milk_04. A height missing from the table gives index -1, level 0 and
            // Milk_01.
            int level = System.Array.IndexOf(marks, p.Obj("Milk_Sen").transform.localPosition.y) + 1;
            Assert.True(p.Until(() => p.SpriteOf("Milk") == "Milk_0" + (level + 1)));
            p.Do("tap MilkTap");
            Assert.Equal("ResultOK", p.SpriteOf("Milk_Result"));
            Assert.Equal(2, p.Score<GameManager_P01>());

            // Tapping while the sprite is Toaster_01 gives ResultNG, costs one life and hides
            // Life05.
            Assert.True(p.Until(() => p.SpriteOf("Toaster") == "Toaster_01" && p.Active("Toaster")));
            p.Do("tap ToasterTap");
            Assert.Equal("ResultNG", p.SpriteOf("Toaster_Result"));
            Assert.Equal(4, gm.Hp);
            Assert.False(p.Active("Life05"));

            // Left alone, each running-out is a miss; the last life ends the stage early.
            Assert.True(p.Until(() => p.Saw("ResultScene"), 40));
            Assert.True(gm.Hp <= 0);
            // Only the two points scored before the misses count in the result.
            Assert.Equal(2, MainController.resultScore);
        }

        [Fact]
        public void Bread5PairsScoreBurntCardsShuffleAndFoundPairsCarryOver()
        {
            using var p = new Play(4);
            p.Stage(false, 5);
            p.StartPlay();
            var gm = p.Script<GameManager_P04>();
            // card01 is of type 4, the type the found pair reports at the end.
            Assert.Equal(4, p.Get<CardMoving>("card01").cardtype);
            // card01 and card06 are clicked 1.1 s apart and form a pair worth one point, marked by
            // Maru01. 2.1 s later both cards are hidden.
            p.Do("click card01", "wait 1.1", "click card06", "wait 1.1");
            Assert.Equal(1, p.Score<GameManager_P04>());
            Assert.True(p.Active("Maru01"));
            p.Do("wait 2.1");
            Assert.False(p.Active("card01"));
            Assert.False(p.Active("card06"));

            // A burnt card turns back and the deck shuffles: each card ends on a spot of its own,
            // and taps wait until the shuffle ends.
            p.Do("click card04");
            Vector3[] spots = null;
            // Positions are recorded before every frame until the shuffle sound is seen, so spots
            // holds the first ten cards' positions from the frame before that sound.
            while (!p.Saw("effect SE_PS5_3"))
            {
                spots = gm.cards.Take(10).Select(c => c.transform.localPosition).ToArray();
                Engine.Step();
            }
            // 89 more frames pass before the spots are compared.
            for (int f = 1; f < 90; f++) Engine.Step();
            // Each recorded spot must have exactly one card within 0.05. The cards therefore end
            // on the same set of spots, with no spot shared.
            foreach (Vector3 spot in spots)
                Assert.Single(gm.cards.Take(10), c => (c.transform.localPosition - spot).magnitude < 0.05f);
            int Open() => gm.cards.Count(c => c.GetComponent<CardMoving>().isOpen);
            // No card is open 0.2 s after the first click. After a second click 0.5 s later, one
            // card is open.
            p.Do("click card02", "wait 0.2");
            Assert.Equal(0, Open());
            p.Do("wait 0.5", "click card02", "wait 0.7");
            Assert.Equal(1, Open());

            // The stage has up to 65 s to end. Only the type-4 pair is recorded as found, for a
            // result of 1.
            Assert.True(p.Until(() => p.Saw("ResultScene"), 65));
            Assert.Equal(new[] { 4 }, MainController.getcards);
            Assert.Equal(1, MainController.resultScore);

            // A continue starts at once with the score kept and the found pair hidden.
            MainController.isContinue = true;
            p.Do("load PanStage05", "wait 3.1");
            Assert.False(p.Active("CanvasRule"));
            Assert.Equal(1, p.Score<GameManager_P04>());
            // card01 belongs to the found pair and stays hidden. card02 was never paired and is
            // back.
            Assert.False(p.Active("card01"));
            Assert.True(p.Active("card02"));
        }
    }
}
