using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MMP1_Obnolia.Tests
{
    /// <summary>
    /// Drives the real game as a player does: frames, button clicks, held keys and mouse buttons (under Xvfb).
    /// </summary>
    internal static class Play
    {
        /// <summary>
        /// One set of flags finds public or private, static or instance members, including
        /// Keyboard's internal SetKeys.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        static Play()
        {
            // stubs/ first on PATH: its xdg-open stands in for the desktop's opener
            DirectoryInfo root = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the build output; if no ancestor has stubs/, root becomes null and the
            // loop throws.
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs")))
            {
                root = root.Parent;
            }
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root.FullName, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public static BrandedByDeath Start()
        {
            MediaPlayer.Stop(); // a new process has no song playing
            // Releases every key and both mouse buttons so nothing held carries over from an
            // earlier test.
            Keys();
            Pointer("mouseup 1 mouseup 3");
            BrandedByDeath game = new BrandedByDeath();
            // One frame loads the first scene before a test inspects it.
            game.RunOneFrame();
            return game;
        }

        public static BrandedByDeath StartBattle()
        {
            BrandedByDeath game = Start();
            game.Click("PLAY");
            game.RunOneFrame();
            return game;
        }

        public static void Frames(this BrandedByDeath game, int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.RunOneFrame();
            }
        }

        /// <summary>
        /// Up to 900 frames; no frame runs if done is already true, and done is checked once more
        /// after the last frame.
        /// </summary>
        public static void FramesUntil(this BrandedByDeath game, Func<bool> done, int max = 900)
        {
            for (int i = 0; i < max && !done(); i++)
            {
                game.RunOneFrame();
            }
            Assert.True(done(), "the game never got there");
        }

        /// <summary>Raises the OnClick event of the current scene's button with this text, as the button does.</summary>
        public static void Click(this BrandedByDeath game, string text)
        {
            // Single throws when no button, or more than one, has this text.
            Button button = game.Button(text);
            ((EventHandler)Get<Delegate>(button, "OnClick")).Invoke(button, EventArgs.Empty);
        }

        /// <summary>
        /// Exactly one object of type T must be in the scene.
        /// </summary>
        public static T Find<T>(this BrandedByDeath game) => game.CurrentScene.GameObjects.OfType<T>().Single();

        public static Button Button(this BrandedByDeath game, string text) => game.CurrentScene.GameObjects.OfType<Button>().Single(b => b.Text == text);

        /// <summary>Sets the keys that MonoGame's Keyboard reports as held.</summary>
        public static void Keys(params Keys[] keys)
        {
            // The list replaces the whole set of held keys; no arguments releases them all.
            typeof(Keyboard).GetMethod("SetKeys", Hidden).Invoke(null, new object[] { new List<Keys>(keys) });
        }

        /// <summary>Presses or releases a mouse button on the X server, e.g. "mousedown 3".</summary>
        public static void Pointer(string action)
        {
            Process.Start("xdotool", action).WaitForExit();
            Thread.Sleep(50); // the X server's events reach SDL a moment later
            ((Delegate)typeof(Keyboard).Assembly.GetType("Sdl").GetField("PumpEvents").GetValue(null)).DynamicInvoke(); // SDL reads the pointer anew
        }

        /// <summary>Reads a field that the game keeps to itself.</summary>
        public static T Get<T>(object owner, string name)
        {
            // GetField never returns a base class's private fields, so each base type is searched
            // in turn.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Hidden);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }
    }
}
