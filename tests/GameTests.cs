/*
 * Drives the drop-jump game end to end: each test builds the game scene on its own temporary
 * database, advances it through Player frames, clicks and taps, then checks the scene tree, texts,
 * captured console output and stored values. The helpers chain: Start builds the scene and runs
 * one frame, Play waits until the camera is down and the first block exists, and Land times a tap
 * so that first block is stacked. Output counts cover everything printed since the test began, so
 * some tests read a count first and compare against it later.
 */
using System.Collections.Generic;
using Branovia.DropJump.Game;
using Branovia.DropJump.Start;
using Branovia.PotatoBaron.Library.Common;
using UnityEngine;
using Xunit;

namespace Branovia.Tests
{
    /// <summary>
    /// The game's jobs, on the scene of its start, driven by the player's frames, clicks and taps.
    /// </summary>
    public class GameTests : SceneTest
    {
        /// <summary>
        /// Stores the built root for the base class's lookups, then runs a frame without advancing
        /// time so start-up state exists before any assertion.
        /// </summary>
        private void Start()
        {
            Root = DropJumpScene.Build(DatabasePath);
            Player.Step(0);
        }

        /// <summary>
        /// Play, then the camera reaches zero and the first block appears.
        /// </summary>
        private void Play()
        {
            Click("Play");
            // PlayApplies shows the camera still moving after 0.5 s and at rest after 0.8 s in
            // total.
            Player.Step(0.8f);
        }

        /// <summary>
        /// TapJumps shows this timing lands the first block, so the score becomes 1 and the camera
        /// rises to 1.
        /// </summary>
        private void Land()
        {
            Player.Step(1.0f);
            Player.Tap();
            Player.Step(1.0f);
        }

        /// <summary>
        /// Find throws unless exactly one transform under Root has the name.
        /// </summary>
        private float Y(string name) => Find(name).position.y;

        /// <summary>
        /// Skins show up in sprite names, so tests compare these.
        /// </summary>
        private string Sprite(string name) => Find(name).GetComponent<SpriteRenderer>().sprite.name;

        [Fact]
        public void StartShowsTheMenuPlaysMusicAndReportsTheHighscore()
        {
            Start();

            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("GameMenu"));
            // The camera waits at 6 behind the main menu; Play brings it to 0.
            Assert.Equal(6, Y("Camera"));
            Assert.Equal(1, Count("play background_music volume 0.2 loop"));
            // A fresh database reports a highscore of 0 once at start.
            Assert.Equal(1, Count("board=stacks; score=0"));
        }

        [Fact]
        public void PlayAppliesTheSkinAndStartsOnceTheCameraIsDown()
        {
            Start();
            // Player.Click skips the extra frame that Click adds, so the checks below see the
            // state right after the click.
            Player.Click("Play");

            Assert.False(Shown("MainMenu"));
            Assert.Equal("skin3_near0", Sprite("NearBack0"));
            Assert.StartsWith("skin3_block", Sprite("Floor"));
            Assert.Equal(5.4f, Y("FarBack0"), 3);
            Assert.Equal(1, StaticContainer.DataHelper.GetLong("start_count_"));
            // Halfway down, the round has not begun: no game menu and no block yet.
            Player.Step(0.5f);
            Assert.InRange(Y("Camera"), 0.1f, 5.9f);
            Assert.False(Shown("GameMenu"));
            Assert.Null(Object.FindObjectOfType<Block>());

            // At 0.8 s in total the camera reaches 0 and the round starts.
            Player.Step(0.3f);
            Assert.Equal(0, Y("Camera"));
            Assert.Equal("0", Text("GameScore"));
            Assert.True(Shown("Help"));
            Assert.NotNull(Object.FindObjectOfType<Block>());
        }

        [Fact]
        public void SkinIsTheFourthOnTheFirstTwoStartsThenRandom()
        {
            Start();
            // Makes this Play the second start, which still gets the fourth skin.
            StaticContainer.DataHelper.SetLong("start_count_", 1);
            Click("Play");
            Assert.Equal("skin3_near0", Sprite("NearBack0"));

            // With seed 1, the third start is expected to draw skin 0, which has no near
            // background.
            UnityEngine.Random.InitState(1);
            Object.FindObjectOfType<AppController>().StartGame();
            Assert.StartsWith("skin0_block", Sprite("Floor"));
            Assert.False(Shown("NearBack"));
            Assert.Equal(0, Y("FarBack0"));
        }

        [Fact]
        public void TapJumpsOnceAndLandingStacksTheBlock()
        {
            Start();
            Play();
            // The second tap comes while the person is in the air, so only one jump sound is
            // expected.
            Player.Step(1.0f);
            Player.Tap();
            Player.Tap();

            Assert.Equal(1, Count("play jump volume 0.05"));
            Assert.False(Shown("Help"));
            Assert.Equal(1, StaticContainer.DataHelper.GetLong("help_"));
            Player.Step(1.0f);
            Assert.Equal(1, Count("play landing volume 1"));
            Assert.Equal("1", Text("GameScore"));
            Assert.Equal(1, Y("Camera"));
        }

        [Fact]
        public void AccurateStacksRaiseTheMultiplierAndEachBlockCountsOnce()
        {
            Start();
            Play();
            // Reads the private block list by reflection to stop blocks directly.
            var blocks = Field<List<Block>>(Root.GetComponentInChildren<StackController>(), "_stackBlocks");
            blocks[0].Stop();
            // Stopping the same block twice still scores only 1.
            blocks[0].Stop();
            Assert.Equal("1", Text("GameScore"));

            Player.Step(2.0f);
            // Within 0.005 of the block below, the stack scores 2 (1 to 3).
            blocks[1].transform.position = new Vector3(blocks[0].transform.position.x + 0.005f, blocks[1].transform.position.y, 0);
            blocks[1].Stop();
            Assert.Equal("3", Text("GameScore"));

            Player.Step(2.0f);
            // Half a unit off scores 1 (3 to 4).
            blocks[2].transform.position = new Vector3(blocks[1].transform.position.x - 0.5f, blocks[2].transform.position.y, 0);
            blocks[2].Stop();
            Assert.Equal("4", Text("GameScore"));
        }

        [Fact]
        public void ABlockTopUpTo005AboveTheFeetIsALandingHigherACrash()
        {
            Start();
            Play();
            var person = Root.GetComponentInChildren<PersonController>();
            var block = Object.FindObjectOfType<Block>();

            // Puts the block top (position plus TopOffset) 0.04 above the person's feet, which
            // counts as a landing; at 0.06 it counts as a crash.
            block.transform.position = new Vector3(5, person.Bot + 0.04f - block.TopOffset, 0);
            person.OnCollide(block.GetComponent<BoxCollider2D>());
            Assert.Equal("1", Text("GameScore"));
            block.transform.position = new Vector3(5, person.Bot + 0.06f - block.TopOffset, 0);
            person.OnCollide(block.GetComponent<BoxCollider2D>());
            Assert.True(Shown("ResultMenu"));
        }

        [Fact]
        public void ABlockHittingThePersonEndsTheRound()
        {
            Start();
            Play();
            // Without a tap, the first block reaches the person within 2 s.
            Player.Step(2.0f);

            Assert.Equal(1, Count("play crash volume 1"));
            Assert.False(Shown("GameMenu"));
            Assert.Equal("0", Text("ResultScore"));
            // The crash reports the highscore a second time.
            Assert.Equal(2, Count("board=stacks; score=0"));
            var spawned = Count("GenerateBlock");
            // No block is generated in the 3 s after the crash.
            Player.Step(3.0f);
            Assert.Equal(spawned, Count("GenerateBlock"));
        }

        [Fact]
        public void HighscoreIsSavedOnlyWhenGreater()
        {
            Start();
            // Saving 5 and then 3 leaves 5.
            GameStats.SetHighscoreIfNeeded(5);
            GameStats.SetHighscoreIfNeeded(3);
            Assert.Equal(5, GameStats.GetHighscore());
        }

        [Fact]
        public void PauseHoldsTimeAndResumeGoesOn()
        {
            Start();
            Play();
            Click("Pause");

            // Pause sets timeScale to 0, so the block below stays put and no second block appears.
            Assert.Equal(0, Time.timeScale);
            Assert.False(Shown("GameMenu"));
            Assert.Equal("0", Text("PauseScore"));
            var x = Object.FindObjectOfType<Block>().transform.position.x;
            Player.Step(3.0f);
            Assert.Equal(x, Object.FindObjectOfType<Block>().transform.position.x);
            Assert.Equal(1, Count("GenerateBlock"));

            Click("Resume");
            Assert.True(Shown("GameMenu"));
            Player.Step(0.1f);
            Assert.NotEqual(x, Object.FindObjectOfType<Block>().transform.position.x);
        }

        [Fact]
        public void ExitFromPauseResetsTheGameAndShowsTheMenu()
        {
            Start();
            Play();
            Land();
            Click("Pause");
            Click("Exit");
            // Lets a frame pass after Exit before the reset state is checked.
            Player.Step(0);

            Assert.Null(Object.FindObjectOfType<Block>());
            Assert.Equal(-2.5f, Y("Person"));
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("GameMenu"));
            Assert.Equal(1, Time.timeScale);
            Player.Step(1.0f);
            // A second later the camera is back at its menu height of 6.
            Assert.Equal(6, Y("Camera"));
        }

        [Fact]
        public void ResultMenuRestartsOrExits()
        {
            Start();
            Play();
            // The unplayed round crashes, which opens the result menu.
            Player.Step(2.0f);
            Click("Restart");

            Assert.Equal("0", Text("GameScore"));
            Assert.False(Shown("ResultMenu"));
            Player.Step(2.0f);
            Click("Exit");
            Assert.True(Shown("MainMenu"));
            Assert.False(Shown("ResultMenu"));
        }

        [Fact]
        public void CameraMovesAtItsSpeedAndCallsOnlyTheLastHandler()
        {
            Start();
            var camera = Root.GetComponentInChildren<CameraController>();
            var calls = new List<string>();

            // A second argument of 0 moves the camera at once and calls the handler immediately.
            camera.MoveCamera(2, 0, () => calls.Add("instant"));
            Assert.Equal(new[] { "instant" }, calls);
            // From 2 to 4 at speed 8 takes 0.25 s, so after 0.1 s the camera is partway and after
            // 0.3 s it is at 4.
            camera.MoveCamera(4, 8, () => calls.Add("first"));
            // This call replaces the first call's handler, so only "second" runs.
            camera.MoveCamera(4, 8, () => calls.Add("second"));
            Player.Step(0.1f);
            Assert.InRange(camera.CurrY, 2.1f, 3.9f);
            Player.Step(0.2f);
            Assert.Equal(4, camera.CurrY);
            Assert.Equal(new[] { "instant", "second" }, calls);
        }

        [Fact]
        public void BackgroundTilesMoveAtTheirParallaxAndWrap()
        {
            Start();
            Play();
            Assert.Equal(-3, Y("NearBack0"));
            Assert.Equal(0, Y("FarBack0"));

            // The far layer moves 0.9 of the camera (5.4 of 6), while near tile 0 is expected at 5
            // and near tile 1 at 1.
            Root.GetComponentInChildren<CameraController>().MoveCamera(6, 0);
            Assert.Equal(5, Y("NearBack0"));
            Assert.Equal(1, Y("NearBack1"));
            Assert.Equal(5.4f, Y("FarBack0"), 3);
        }

        [Fact]
        public void HintBlinksAlongASine()
        {
            Start();
            Player.Step(0.5f);

            // Compares the hint's alpha after 0.5 s with this formula to three decimals.
            Assert.Equal(0.55f + 0.45f * Mathf.Sin(31 * 4.0f / 60), Find("Hint").GetComponent<UnityEngine.UI.Text>().color.a, 3);
        }

        [Fact]
        public void SaveOutlivesARestart()
        {
            Start();
            Play();
            Land();
            Player.Step(2.0f);
            // Quitting keeps the database file, and the next Start reuses it, since DatabasePath
            // belongs to this test.
            Player.Quit();
            var reports = Count("board=stacks; score=1");

            Start();
            // The restarted scene reports the stored highscore of 1 once more.
            Assert.Equal(reports + 1, Count("board=stacks; score=1"));
            Assert.Equal(1, StaticContainer.DataHelper.GetLong("start_count_"));
            Assert.Equal(1, StaticContainer.DataHelper.GetLong("help_"));
            Assert.Equal(1, GameStats.GetHighscore());
        }
    }
}
