/*
 * Builds a fresh host for each test the way the example does, with console output captured as the
 * log. The catalog, the registered assets and the hooks are static and shared between tests. Each
 * scenario therefore resets the catalog's availability and re-registers the shader, and on
 * disposal it restores the console and removes the language hook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dwacrid;
using Example;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh host as the example builds it: the shader registered, the bodies built, the plugin
    /// started and the catalog made available, with the console captured.
    /// </summary>
    internal sealed class Scenario : IDisposable
    {
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public Scenario(Action<Dictionary<string, int>> changeBodies = null)
        {
            Console.SetOut(log);
            // A new availability object clears the flag left by an earlier scenario; otherwise
            // CallWhenAvailable would run callbacks at once instead of waiting for ReadyCatalog.
            BodyCatalog.availability = new ResourceAvailability();
            Shader = Host.RegisterShader();
            // This is a copy, so a test's changes never reach Host's static table.
            var rendererCounts = new Dictionary<string, int>(Host.RendererCounts);
            changeBodies?.Invoke(rendererCounts);
            Bodies = rendererCounts.Select(body => Host.BuildBody(body.Key, body.Value)).ToArray();
            // Taken before the plugin starts, keeping the built arrays themselves so tests can
            // tell by reference whether they were replaced.
            OriginalSkins = Bodies.ToDictionary(body => body.name, body => ControllerSkins(body.name));
            Host.LoadPlugin();
            Host.ReadyCatalog(Bodies);
        }

        public Shader Shader { get; }

        public GameObject[] Bodies { get; }

        public Dictionary<string, SkinDef[]> OriginalSkins { get; }

        public string Log => log.ToString();

        public SkinDef[] ControllerSkins(string bodyName) =>
            Host.Model(Bodies.First(body => body.name == bodyName)).GetComponent<ModelSkinController>().skins;

        public static SkinDef[] CatalogSkins(string bodyName) => BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(bodyName));

        public void Dispose()
        {
            Console.SetOut(console);
            var languageHook = typeof(DwacridPlugin).GetMethod("LanguageLoadStrings", BindingFlags.Static | BindingFlags.NonPublic);
            // A new delegate over the same static method compares equal to one added earlier, so
            // Remove can find it, and once no hooks remain the Harmony prefix is unpatched.
            HookEndpointManager.Remove(typeof(Language).GetMethod("LoadStrings"), Delegate.CreateDelegate(typeof(Action<Action<Language>, Language>), languageHook));
        }
    }
}
