/*
 * Base for the scene tests: each instance resets the seed, console and input, then loads the game
 * scene. It offers helpers that run commands, find objects, click, kill and wait in game time.
 * xUnit builds a new instance per test, so every test starts from a fresh scene.
 */
using System;
using System.IO;
using System.Linq;
using ComponentSystem;
using Example;
using Health;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Loads the scene that example/ sets up, through the stand-in's scene load, and drives it with the
    /// typed commands.
    /// </summary>
    public abstract class SceneTest
    {
        protected readonly StringWriter Log = new StringWriter();

        protected SceneTest()
        {
            // The fixed seed repeats spawns and random stats, Log captures console output for
            // assertions, and zeroed axes keep earlier input from driving the car.
            UnityEngine.Random.InitState(7);
            Console.SetOut(Log);
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", 0);
            GameScene.Load();
        }

        protected static void Play(params string[] commands)
        {
            foreach (var command in commands)
                Assert.True(Commands.Run(command), command);
        }

        protected static GameObject Find(string name) => Commands.Find(name);
        protected static T Get<T>(string name) => Find(name).GetComponent<T>();
        protected static bool Shown(string name) => Commands.Find(name, shown: true) != null;
        protected static ComponentCar Module(string name) => Get<ComponentCar>(name);

        protected static Enemy.Enemy[] Enemies =>
            Host.Roots.Select(g => g.GetComponent<Enemy.Enemy>()).Where(e => e != null).ToArray();

        protected static int Health(Enemy.Enemy enemy) =>
            ((HealthSystem)typeof(Enemy.Enemy).GetField("_healthSystem", System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.NonPublic).GetValue(enemy)).CurrentHealth;

        /// <summary>
        /// Invariant formatting keeps -1.8 from being written -1,8 under another culture.
        /// </summary>
        protected static void Click(Vector3 world) => Play(FormattableString.Invariant($"click {world.x} {world.y}"));

        protected static void Kill(Enemy.Enemy enemy)
        {
            // Stops once Unity's null comparison reports the enemy destroyed, or after ten clicks.
            for (int i = 0; i < 10 && enemy != null; i++)
                Click(enemy.transform.position);
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most that many seconds of game time.
        /// </summary>
        protected static bool Until(float seconds, Func<bool> condition)
        {
            // Game time advances by Time.deltaTime per frame, and the check after the loop still
            // counts a condition met on the last frame.
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                if (condition()) return true;
                Host.Step();
            }
            return condition();
        }

        protected static void Money(int tens)
        {
            // Each menu entry adds 10, so Money(4) gives 40.
            for (int i = 0; i < tens; i++)
                Play("menu PlayerResources add money");
        }
    }
}
