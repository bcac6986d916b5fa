/*
 * Plays the five rice stages through the Play harness. Each test boots a fresh data folder with a
 * fixed seed, opens the stage from the debug select, taps start and waits out the countdown. It
 * then finds objects by tag and height, drives the stage's own buttons or screen presses, and
 * checks score, lives, sprites and scene changes on the stage's manager script. Between steps,
 * Play.Until advances the game in 0.05 s slices until a condition holds, so each search for an
 * object is bounded by game time rather than by a frame count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GohanPan.Tests
{
    /// <summary>Jobs 10–14: the rice stages played through their own controls.</summary>
    public class RiceStageTests
    {
        /// <summary>
        /// Collects the live stage 3 pieces: every object that carries BalanceObject and is active
        /// in the hierarchy. Pieces that have been deactivated drop out of the count, so the length
        /// of the result is the number of pieces in play, held or dropped.
        /// </summary>
        static GameObject[] Pieces() => Engine.Objects.Where(o => o.GetComponent<BalanceObject>() != null && o.activeInHierarchy).ToArray();

        /// <summary>
        /// Catches two rising teas by running the player under each, expecting one point per tea.
        /// It then steps under a side dish and expects a lost life, the hit face, and the normal
        /// face coming back about a second later.
        /// </summary>
        [Fact]
        public void Rice1CatchesTeaAndSideDishesCostLives()
        {
            using var p = new Play(5);
            p.Stage(true, 1);
            p.StartPlay();
            var gm = p.Script<GameManager_G05>();
            GameObject player = p.Obj("player");
            // RunTo presses the direction button, waits up to 2.5 s for the player to come within
            // 0.1 of x, then releases. A target the player cannot reach in time still ends with
            // the button released, and the following wait fails instead.
            void Go(float x) => p.RunTo(player, x, 2.5);
            // Picks the lowest object with the tag that is still below y −4.5, which is one just
            // entering from under the screen. Ordering by y means that of several candidates the
            // one furthest from the player's reach is taken.
            GameObject Rising(string tag) => Engine.Objects.Where(o => o.tag == tag && o.transform.position.y < -4.5f).OrderBy(o => o.transform.position.y).FirstOrDefault();

            for (int tea = 1; tea <= 2; tea++)
            {
                GameObject ocha = null;
                // The assignment inside the lambda keeps the found tea for the steps that follow;
                // the test fails if none appears within 4 s.
                Assert.True(p.Until(() => (ocha = Rising("Ocha")) != null, 4));
                Go(ocha.transform.position.x);
                // A destroyed Unity object compares equal to null, so !ocha turns true once the
                // tea has been caught and removed.
                Assert.True(p.Until(() => !ocha, 3));
                // Score is read by reflection from the manager's private field; after tea number n
                // it must equal n, so a second point for one catch fails here.
                Assert.Equal(tea, p.Score<GameManager_G05>());
            }
            GameObject okazu = null;
            Assert.True(p.Until(() => (okazu = Rising("Okazu")) != null, 4));
            Go(okazu.transform.position.x);
            // Hp falling from 3 to 2 means exactly one side dish hit, and the three-life display
            // clears Life03 to match.
            Assert.True(p.Until(() => gm.Hp == 2, 3));
            Assert.Equal("HitFace", p.SpriteOf("player"));
            Assert.False(p.Active("Life03"));
            // Just over a second lets the hit face time out. The normal face is matched by its
            // name's prefix, as the numbered sprite after it can differ.
            p.Do("wait 1.1");
            Assert.StartsWith("NomalFace0", p.SpriteOf("player"));
            // Back returns to the stage select scene, not to the debug select the stage was opened
            // from.
            p.Do("tap PushBackSelectButton");
            Assert.Equal("SelectStageScene", p.Scene);
        }

        /// <summary>
        /// Punches falling sheets for points, checks that two quick presses make a double punch and
        /// that a bomb costs a life, then punches the rice and expects extra sheets before playing
        /// on to the result.
        /// </summary>
        [Fact]
        public void Rice2PunchesScoreSheetsAndBombsCostLives()
        {
            using var p = new Play(2);
            p.Stage(true, 2);
            p.StartPlay();
            var gm = p.Script<GameManager_G02>();
            // Objects are only picked inside the narrow band between y −2.2 and −2.5, where a
            // punch at the fixed press point reaches them.
            GameObject Falling(string tag) => Engine.Objects.FirstOrDefault(o => o.tag == tag && o.transform.position.y < -2.2f && o.transform.position.y > -2.5f);
            int Score() => Play.Field<int>(gm, "Score");

            GameObject nori = null;
            Assert.True(p.Until(() => (nori = Falling("Nori")) != null, 12));
            // Press and release at the same screen point make one punch, and the punch object is
            // active at once.
            p.Do("press 540 900", "release");
            Assert.True(p.Active("punch"));
            p.Do("wait 0.1");
            Assert.Equal(1, Score());
            Assert.False(nori);
            // 0.1 + 0.4 = 0.5 s after the press the single punch has ended and its object is
            // inactive again.
            p.Do("wait 0.4");
            Assert.False(p.Active("punch"));

            // A second press within 0.3 s is a double punch.
            p.Do("press 540 900", "release", "wait 0.1", "press 540 900", "release");
            // The object name is used as it stands. With the double punch shown, the single punch
            // object is not active alongside it.
            Assert.True(p.Active("dowblepunch"));
            Assert.False(p.Active("punch"));
            // Lets the double punch finish, so the next press is a fresh single punch.
            p.Do("wait 0.6");

            GameObject bomb = null;
            Assert.True(p.Until(() => (bomb = Falling("Bomb")) != null, 20));
            p.Do("press 540 900", "release", "wait 0.1");
            // With three lives the first bomb clears Life03 and leaves Life02; the printed effect
            // line confirms the bomb sound played.
            Assert.False(p.Active("Life03"));
            Assert.True(p.Active("Life02"));
            Assert.True(p.Saw("effect SE_GS2_2"));

            // Punching the rice makes sheets come every second for ten seconds.
            GameObject come = null;
            Assert.True(p.Until(() => (come = Falling("Come")) != null, 20));
            p.Do("wait 0.3", "press 540 900", "release", "wait 0.1");
            // HasCome is the manager's flag for the spell of extra sheets.
            Assert.True(gm.HasCome);
            // The sheet count is taken right after the rice is punched and compared three seconds
            // later; at one sheet a second at least two more must exist, which still holds if one
            // sheet has left the screen.
            int sheets = Engine.Objects.Count(o => o.tag == "Nori");
            p.Do("wait 3");
            Assert.True(Engine.Objects.Count(o => o.tag == "Nori") >= sheets + 2);

            // The timer starts at 60, so waiting up to 70 s covers the rest of play. The result
            // score handed on must equal the manager's own score.
            Assert.True(p.Until(() => p.Saw("ResultScene"), 70));
            Assert.Equal(Score(), MainController.resultScore);
        }

        /// <summary>
        /// Drops pieces onto the base one at a time, checking the held state, rotation, landing,
        /// score and copies, then drops one past the edge to end the stage.
        /// </summary>
        [Fact]
        public void Rice3StacksDroppedPiecesAndEndsWhenOneFallsOff()
        {
            using var p = new Play(1);
            p.Stage(true, 3);
            p.StartPlay();
            // A short wait lets the first piece appear, held kinematic at y 4 above the base.
            p.Do("wait 0.2");
            GameObject held = Pieces().Single();
            Assert.True(held.GetComponent<Rigidbody2D>().isKinematic);
            Assert.Equal(4f, held.transform.position.y, 2);
            // One tap of Rotate leaves the held piece at 330 in Unity's 0 to 360 range for euler
            // angles.
            p.Do("tap Rotate");
            Assert.Equal(330f, held.transform.eulerAngles.z, 1);

            // Pressing at (0, 1), moving to (0.1, 0) and releasing drops the piece. A second
            // release with nothing pressed is sent as well, and the asserts below show it drops
            // nothing more.
            p.Do("press " + p.At(0, 1), "move " + p.At(0.1f, 0), "release", "release", "wait 0.5");
            Assert.False(held.GetComponent<Rigidbody2D>().isKinematic);
            Assert.Single(Pieces()); // the next piece waits until this one has settled
            p.Do("tap Rotate"); // nothing is held: the released piece keeps its angle
            Assert.Equal(330f, held.transform.eulerAngles.z, 1);
            p.Do("wait 2");
            // After two seconds the piece lies on the base between y −2 and −2.75. Only then does
            // the second piece appear and the score text read 1.
            Assert.True(held.transform.position.y < -2f && held.transform.position.y > -2.75f);
            Assert.Equal(2, Pieces().Length);
            Assert.Equal("1", p.TextOf("ScoreText"));
            // The holder tagged CopyObj gains one child per settled piece; the reference is kept
            // so the test can check below that it is emptied.
            GameObject copies = GameObject.FindGameObjectWithTag("CopyObj");
            Assert.Single(copies.transform.Cast<Transform>());

            GameObject second = Pieces().Single(o => o != held);
            // The second piece is dropped from the same point so that it lands on the first.
            p.Do("press " + p.At(0, 1), "move " + p.At(0.1f, 0), "release", "wait 2.5");
            Assert.True(second.transform.position.y > held.transform.position.y + 0.2f); // it rests on the first
            // objNum is a static count of settled pieces, so it also carries over to the result
            // score.
            Assert.Equal(2, GameManager_G01.objNum);

            // A piece whose centre lies past the base's edge (x 1.5) slides off, falls below −5 and
            // ends the stage; it does not count.
            p.Do("press " + p.At(1.55f, 1), "release", "wait 4");
            // Dropped at x 1.55, just past the edge at 1.5, the piece falls off within four
            // seconds and ends the stage.
            Assert.True(p.Saw("ResultScene"));
            // The fallen piece does not count, so the result is the two settled pieces.
            Assert.Equal(2, MainController.resultScore);

            // Reloading the stage and going back clears the holder's children. The reference taken
            // earlier must still see the same holder for the empty check to mean anything.
            p.Do("load GohanStage03", "tap PushBackSelectButton", "wait 0.1");
            Assert.Empty(copies.transform.Cast<Transform>());
            Assert.Equal("SelectStageScene", p.Scene);
        }

        /// <summary>
        /// Builds the stack until the camera's pivot height changes, then checks that when time
        /// runs out the camera scrolls back to the base before the result scene opens.
        /// </summary>
        [Fact]
        public void Rice3CameraClimbsWithTheStackAndComesBackWhenTimeRunsOut()
        {
            using var p = new Play(1);
            p.Stage(true, 3);
            p.StartPlay();
            var gm = p.Script<GameManager_G01>();
            Transform camera = Camera.main.transform;
            // Keeps dropping pieces until pivotHeight leaves its start value of 4, or the stage
            // ends first and the loop stops.
            while (gm.pivotHeight == 4f && p.Scene == "GohanStage03")
            {
                // The top is the highest piece that is no longer held, or −3 when none has been
                // dropped yet, so each drop starts 1.2 above the current stack.
                float top = Pieces().Where(o => !o.GetComponent<Rigidbody2D>().isKinematic).Select(o => o.transform.position.y).DefaultIfEmpty(-3).Max();
                p.Do("wait 0.3", "press " + p.At(0, top + 1.2f), "release", "wait 2.2");
            }
            // A raised pivot has moved the camera above its start.
            Assert.True(camera.localPosition.y > 0);
            // At the end it scrolls back down to the base and keeps its depth.
            Assert.True(p.Until(() => camera.localPosition.y <= 0 && !gm.isGameOverCameraMove, 60));
            // The scroll ends exactly at the base, with the camera's z of −10 unchanged.
            Assert.Equal(new Vector3(0, 0, -10), camera.localPosition);
            // The result scene follows within about a second of the camera arriving.
            Assert.True(p.Until(() => p.Scene == "ResultScene", 1.1));
            // The result score is the static count of settled pieces.
            Assert.Equal(GameManager_G01.objNum, MainController.resultScore);
        }

        /// <summary>
        /// The runner is hit standing still, then jumps out of the passing block, then jumps over
        /// the next block for points without losing a life.
        /// </summary>
        [Fact]
        public void Rice4RunnerJumpsObstaclesAndHitsCostLives()
        {
            using var p = new Play(4);
            p.Stage(true, 4);
            p.StartPlay();
            var gm = p.Script<GameManager_G04>();
            GameObject runner = p.Obj("player");
            // The runner starts standing at y 0.5.
            Assert.Equal(0.5f, runner.transform.position.y, 1);
            // Next finds the nearest block more than 0.7 ahead of the runner, skipping blocks
            // tagged B01.
            BillMoving Next() => Engine.Objects.Select(o => o.GetComponent<BillMoving>())
                .Where(b => b != null && b.tag != "B01" && b.transform.position.x > runner.transform.position.x + 0.7f).OrderBy(b => b.transform.position.x).FirstOrDefault();

            // Standing still, the first block hits: one life.
            BillMoving first = null;
            Assert.True(p.Until(() => (first = Next()) != null, 5));
            // Waits for either the hit or the block's removal, then requires the hit.
            Assert.True(p.Until(() => gm.Hp == 2 || !first, 8));
            Assert.Equal(2, gm.Hp);
            Assert.False(p.Active("Life03"));
            // A jump at once rises out of the passing block: leaving it does not hand the lift
            // back to gravity.
            p.Do("press 540 960", "wait 0.5");
            // Half a second of holding lifts the runner above y 2.5, while its body's constraints
            // stay at FreezePosition, so the rise is not left to the physics body.
            Assert.True(runner.transform.position.y > 2.5f);
            Assert.Equal(RigidbodyConstraints2D.FreezePosition, runner.GetComponent<Rigidbody2D>().constraints);
            p.Do("release");

            // Held from just before the next block, the jump rises over it: 5 points once it is
            // passed, 10 for each landing on a rice block.
            Assert.True(p.Until(() => runner.transform.position.y < 0.55f, 2));
            BillMoving block = null;
            // Waits for a block more than 1.3 ahead, then until it closes to under 1.2, so the
            // jump always starts at about the same distance.
            Assert.True(p.Until(() => (block = Next()) != null && block.transform.position.x - runner.transform.position.x > 1.3f, 4));
            Assert.True(p.Until(() => block.transform.position.x - runner.transform.position.x < 1.2f, 4));
            // Score and line count are taken just before the jump, so only lines printed during
            // this jump are counted.
            int score = p.Score<GameManager_G04>(), lines = p.Lines.Count;
            p.Do("press 540 960", "wait 0.8");
            Assert.True(runner.transform.position.y > 2.2f);
            p.Do("release");
            // The block ends up passed, hit, or ridden with the runner already beyond it.
            Assert.True(p.Until(() => block.isOK || block.isHit || (block.isRide && block.transform.position.x < runner.transform.position.x), 4));
            Assert.False(block.isHit);
            var since = p.Lines.Skip(lines).ToList();
            // Expected score is the old score plus 5 for each line holding the first marker and 10
            // for each holding the second; e.g. one pass and one landing from 30 gives 45.
            Assert.Equal(score + 5 * since.Count(l => l.Contains("飛び越えた")) + 10 * since.Count(l => l.Contains("踏んだ")), p.Score<GameManager_G04>());
            Assert.True(p.Score<GameManager_G04>() > score);
            Assert.Equal(2, gm.Hp);
            // The runner settles back to its ground height of 0.5 within 3 s.
            Assert.True(p.Until(() => System.Math.Abs(runner.transform.position.y - 0.5f) < 0.05f, 3));
        }

        /// <summary>
        /// Flicks the ball by dragging back from its launch point: a hit counts, drags while the
        /// ball is busy are ignored, a miss costs a life, and the fifth ball turns to natto.
        /// </summary>
        [Fact]
        public void Rice5FlicksHitTheTargetAndMissesCostLives()
        {
            using var p = new Play(3);
            p.Stage(true, 5);
            p.StartPlay();
            var gm = p.Script<GameManager_G03>();
            var ball = p.Get<PullObjectManager>("ball");
            void Flick(Vector3 target, float extra)
            {
                // The ball launches from (0, −2.5), and d is the vector from there to the target.
                Vector3 from = new Vector3(0, -2.5f, 0), d = new Vector3(target.x, target.y, 0) - from;
                // e.g. a target 5 away with extra 2 gives a v of length 0.6 × 5 + 2 = 5.
                Vector3 v = d / d.magnitude * (0.6f * d.magnitude + extra); // reaches the target before it stalls
                Vector3 s = Camera.main.WorldToScreenPoint(from);
                // The drag goes opposite to v, 20 screen pixels per unit, so the ball is pulled
                // back and flung towards the target.
                p.Do($"press {s.x} {s.y}", $"move {s.x - 20 * v.x} {s.y - 20 * v.y}", "wait 0.05");
                // The arrow shows while dragging, before the release.
                Assert.True(p.Active("Arrow"));
                p.Do("release");
            }

            p.Do("wait 0.1");
            Flick(p.Obj("obj01").transform.position, 2);
            Assert.True(ball.isMoving);
            // A drag while it moves is ignored.
            p.Do("press 540 480", "move 540 300", "release");
            // The Maru sprite on Hantei marks a hit.
            Assert.True(p.Until(() => p.SpriteOf("Hantei") == "Maru" && p.Active("Hantei"), 3));
            // So is one while the hit waits to be counted.
            Vector3 hit = ball.transform.position;
            // A drag from the ball's resting point while the hit waits to be counted leaves the
            // ball still.
            p.Do("press " + p.At(hit.x, hit.y), "move " + p.At(hit.x, hit.y - 1), "release");
            Assert.False(ball.isMoving);
            p.Do("wait 1.1");
            // After 1.1 s the hit counts one point and no life is lost.
            Assert.Equal(1, p.Score<GameManager_G03>());
            Assert.Equal(3, gm.Hp);

            // Flung sideways it leaves the area: a cross and one life.
            p.Do("wait 0.2");
            // A target at x 6 on the launch line with extra 8 sends the ball out sideways.
            Flick(new Vector3(6, -2.5f, 0), 8);
            Assert.True(p.Until(() => gm.Hp == 2, 3));
            Assert.Equal("Batsu", p.SpriteOf("Hantei"));
            Assert.False(p.Active("Life03"));

            // Every fifth throw is natto, which sets the target moving while it waits.
            for (int i = 3; i <= 4; i++)
            {
                // Throws three and four aim at the target; after the fourth, the ball waiting to
                // be thrown is the fifth.
                p.Do("wait 0.2");
                Flick(p.Obj("obj01").transform.position, 2);
                // Waits for the ball to be ready again, then past the judging delay before the
                // next throw.
                p.Until(() => ball.isReady && !ball.isMoving, 4);
                p.Do("wait 1.2");
            }
            Assert.True(ball.isNattou);
            Assert.Equal("Base_Nattou", p.SpriteOf("Base"));
            Vector3 at = p.Obj("obj01").transform.position;
            // Any movement of obj01 within 3 s shows the target has started moving.
            Assert.True(p.Until(() => (p.Obj("obj01").transform.position - at).magnitude > 0, 3));
        }
    }
}
