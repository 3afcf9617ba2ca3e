using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Branovia.Tests
{
    /// <summary>
    /// The stand-in holds one scene for the whole process, so tests run one at a time and each ends
    /// with the scene cleared. Output is captured, and the engine's Random is seeded.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly string DatabasePath = Path.Combine(Path.GetTempPath(), $"branovia-test-{Guid.NewGuid()}.db");
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console = Console.Out;
        protected GameObject Root;

        protected SceneTest()
        {
            Console.SetOut(TextWriter.Synchronized(_output));
            UnityEngine.Random.InitState(1);
        }

        public void Dispose()
        {
            Player.Quit();
            Time.timeScale = 1;
            Console.SetOut(_console);
            File.Delete(DatabasePath);
        }

        /// <summary>
        /// A click, then a frame, as between two clicks of a player.
        /// </summary>
        protected static void Click(string name)
        {
            Player.Click(name);
            Player.Step(0);
        }

        protected string Output => _output.ToString();

        protected int Count(string text) => Output.Split(text).Length - 1;

        protected bool Shown(string name) => Root.GetComponentsInChildren<Transform>().Any(t => t.name == name);

        protected string Text(string name) => Root.GetComponentsInChildren<Text>().Single(t => t.name == name).text;

        protected Transform Find(string name) => Root.GetComponentsInChildren<Transform>().Single(t => t.name == name);

        protected static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
