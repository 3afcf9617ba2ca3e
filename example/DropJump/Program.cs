/*
 * Builds the whole game scene in code and then hands control to the player loop reading standard
 * input. DropJumpScene.Build creates every object under one root and wires each controller to the
 * objects it needs through chained Set calls. Shared objects are built once and handed to several
 * users: the camera's controller goes to the touch input, the game, the app and both backgrounds,
 * and the floor's renderer goes to the stack. Objects made by the small helpers at the bottom take
 * their parent's world position when they are created.
 */
using System;
using System.Linq;
using Branovia.DropJump.Game;
using Branovia.DropJump.Game.Ui;
using Branovia.PotatoBaron.Library.Common;
using SimpleSQL;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.DropJump.Start
{
    /// <summary>
    /// The game's start, doing the engine's part: builds the scene, then runs the player loop on typed
    /// commands (click NAME, tap, wait SECONDS, look).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Build finishes, with the root already activated, before the loop reads its first
            // command.
            DropJumpScene.Build("dropjump.db");
            Player.Run(Console.In);
        }
    }

    /// <summary>
    /// The scene as the scene file would hold it. Everything is built under an inactive root, which is
    /// activated last, so every Awake runs after the fields are set. The floor's top is at -3; a block
    /// is 1 high; the person (0.5 by 1, mass 1, gravityScale 3) jumps 2.4 high and is above a block
    /// from 0.1 s to 0.7 s after the tap, while a block reaches the person 1.3 s to 1.6 s after it appears.
    /// </summary>
    public static class DropJumpScene
    {
        public static GameObject Build(string databasePath)
        {
            var root = new GameObject("Scene");
            root.SetActive(false);

            var statics = Child(root, "StaticContainer");
            // The manager opens its connection from databasePath only on first use and then keeps
            // it, so the path must be set before anything touches a table; changing it after that
            // has no effect.
            statics.AddComponent<SimpleSQLManager>().databasePath = databasePath;
            statics.AddComponent<DropStaticContainer>();
            // Music and Sound each get their own AudioSource, which MusicPlayer and SoundPlayer
            // require beside them, so a looping track and one-shot sounds never share a source.
            Child(statics, "Music", typeof(AudioSource), typeof(MusicPlayer));
            Child(statics, "Sound", typeof(AudioSource), typeof(SoundPlayer));

            var camera = Child(root, "Camera", typeof(Camera));
            // At z -10 the camera sits in front of everything built here, all of which lies at z
            // 0, 1 or 2.
            camera.transform.position = new Vector3(0, 0, -10);
            var cameraController = camera.AddComponent<CameraController>();

            var floor = Child(root, "Floor", typeof(SpriteRenderer), typeof(BoxCollider2D));
            // A centre at y -3.5 and a collider 1 high put the floor's top at -3.0, the same value
            // given to the stack as _floorTop below, so the two must change together. The width of
            // 12 spans x -6 to 6.
            floor.transform.position = new Vector3(0, -3.5f, 0);
            floor.GetComponent<BoxCollider2D>().size = new Vector2(12, 1);

            var prefabs = Child(root, "Prefabs");
            // The Prefabs holder stays inactive even after the root is activated, so the block
            // template never simulates or renders and only its copies take part.
            prefabs.SetActive(false);
            var block = Child(prefabs, "Block", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Block));
            // Freezing Y keeps a block at its height, so its body can move only along x.
            block.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
            var stack = Child(root, "Stack").AddComponent<StackController>()
                .Set("_blockPrefab", block).Set("_floors", new[] { floor.GetComponent<SpriteRenderer>() }).Set("_floorTop", -3.0f);

            var person = Child(root, "Person", typeof(Rigidbody2D), typeof(BoxCollider2D));
            // With its centre at -2.5 and a collider 1 high, the person's feet start exactly on
            // the floor top at -3.0.
            person.transform.position = new Vector3(0, -2.5f, 0);
            person.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 1);
            var body = person.GetComponent<Rigidbody2D>();
            body.gravityScale = 3;
            // Freezing X and rotation leaves the body free only to rise and fall, so a jump is
            // purely vertical under gravity scaled by 3.
            body.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
            var trigger = Child(person, "PersonTrigger", typeof(BoxCollider2D), typeof(PersonTrigger)).GetComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            // The trigger has the person's size but sits 0.04 lower. The body spans y -3.0 to -2.0
            // and the trigger -3.04 to -2.04, so the trigger's bottom strip overlaps whatever the
            // person stands on, while the solid collider only touches it.
            trigger.offset = new Vector2(0, -0.04f);
            trigger.size = new Vector2(0.5f, 1);
            var help = Text(person, "Help", "tap to jump").gameObject;
            var skeleton = Child(person, "Skeleton").AddComponent<SkeletonAnimation>();
            var personController = person.AddComponent<PersonController>()
                .Set("_help", help).Set("_trigger", trigger.GetComponent<PersonTrigger>()).Set("_collider", person.GetComponent<BoxCollider2D>()).Set("_animation", skeleton);
            Child(root, "Touch").AddComponent<PersonTouch>().Set("_cameraController", cameraController);

            var canvas = Child(root, "Canvas", typeof(RectTransform), typeof(Canvas));
            var mainMenu = Child(canvas, "MainMenu", typeof(RectTransform));
            // MainMenu is the only menu left active, so it is what shows when the root wakes; the
            // other three start hidden through Menu.
            Text(mainMenu, "Hint", "click Play").gameObject.AddComponent<BlinkingText>();
            var gameMenu = Menu(canvas, "GameMenu");
            var pauseMenu = Menu(canvas, "PauseMenu");
            var resultMenu = Menu(canvas, "ResultMenu");
            var mainMenuController = mainMenu.AddComponent<MainMenuController>().Set("_playButton", Button(mainMenu, "Play"));
            var gameMenuController = gameMenu.AddComponent<GameMenuController>()
                .Set("_pauseButton", Button(gameMenu, "Pause")).Set("_scoreText", Text(gameMenu, "GameScore", ""));
            var pauseMenuController = pauseMenu.AddComponent<PauseMenuController>().Set("_resumeButton", Button(pauseMenu, "Resume"))
                .Set("_exitButton", Button(pauseMenu, "Exit")).Set("_scoreText", Text(pauseMenu, "PauseScore", ""));
            var resultMenuController = resultMenu.AddComponent<ResultMenuController>().Set("_restartButton", Button(resultMenu, "Restart"))
                .Set("_exitButton", Button(resultMenu, "Exit")).Set("_scoreText", Text(resultMenu, "ResultScore", ""));

            // GameController gets the stack, the person, the camera and the three in-game menus,
            // while AppController below gets the main menu and this controller.
            var gameController = Child(root, "Game").AddComponent<GameController>().Set("_cameraController", cameraController)
                .Set("_stackController", stack).Set("_personController", personController).Set("_gameMenuController", gameMenuController)
                .Set("_pauseMenuController", pauseMenuController).Set("_resultMenuController", resultMenuController);

            // skins[3] is the skin of the first starts; skins[0] has no near sprites.
            var skins = Enumerable.Range(0, 4).Select(i => new Skin()
                .Set("_nearBacks", i == 0 ? new Sprite[0] : Sprites($"skin{i}_near", 2, new Vector2(10, 4)))
                .Set("_farBacks", Sprites($"skin{i}_far", 3, new Vector2(10, 10)))
                .Set("_blocks", Sprites($"skin{i}_block", 2, new Vector2(1, 1)))).ToArray();
            // The Skins holder and both backgrounds are created inside this chain, so they too
            // exist before the root wakes.
            Child(root, "App").AddComponent<AppController>().Set("_mainMenu", mainMenuController).Set("_gameController", gameController)
                .Set("_cameraController", cameraController).Set("_skinsContainer", Child(root, "Skins").AddComponent<SkinsContainer>().Set("_skins", skins))
                .Set("_nearBack", Background(root, "NearBack", 1, cameraController)).Set("_farBack", Background(root, "FarBack", 2, cameraController));

            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// The new object is parented to the given one and placed at that object's world position
        /// at that moment. Children of Person therefore start at y -2.5, because Person was moved
        /// before they were made.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform);
            child.transform.position = parent.transform.position;
            return child;
        }

        /// <summary>
        /// A menu gets a RectTransform like every other element placed on the canvas here.
        /// </summary>
        private static GameObject Menu(GameObject canvas, string name)
        {
            var menu = Child(canvas, name, typeof(RectTransform));
            menu.SetActive(false);
            return menu;
        }

        private static Button Button(GameObject parent, string name)
        {
            return Child(parent, name, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        }

        private static Text Text(GameObject parent, string name, string text)
        {
            var label = Child(parent, name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// Names are the prefix plus an index from 0: Sprites("skin1_near", 2, size) gives
        /// skin1_near0 and skin1_near1, both of the given size.
        /// </summary>
        private static Sprite[] Sprites(string name, int count, Vector2 size)
        {
            return Enumerable.Range(0, count).Select(i => new Sprite($"{name}{i}", size)).ToArray();
        }

        /// <summary>
        /// Makes a holder with three SpriteRenderer children and returns the Background added to
        /// it, wired to the shared camera controller. NearBack at z 1 is nearer the camera at z -10
        /// than FarBack at z 2.
        /// </summary>
        private static Background Background(GameObject root, string name, float z, CameraController cameraController)
        {
            var background = Child(root, name);
            for (var i = 0; i < 3; i++)
            {
                // Setting the full position here replaces the parent position copied by Child,
                // putting each piece at x 0, y 0 and the given z.
                Child(background, $"{name}{i}", typeof(SpriteRenderer)).transform.position = new Vector3(0, 0, z);
            }
            return background.AddComponent<Background>().Set("_cameraController", cameraController);
        }
    }
}
