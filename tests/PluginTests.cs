/*
 * Starts the plugin against the full set of bodies and checks what each added skin ends up with.
 * That covers the registered shader on every material, display names after each language load, and
 * the skin's place after its body's own skins in controller and catalog. It also covers the skin's
 * renderers, shadows, icon and base skin, and the engineer's turret swaps. The Added table is the
 * expected result, one row per skin in append order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using RoR2;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace Tests
{
    public class PluginTests
    {
        // Each skin the plugin adds, in the order it is appended to its body.
        private static readonly (string Body, string Skin, string DisplayName, int[] Renderers)[] Added =
        {
            ("CrocoBody", "DwacridSkin", "Dwacrid", new[] { 2 }),
            ("MercBody", "DwercenarySkin", "Dwercenary", new[] { 3 }),
            ("HuntressBody", "Dwuntress", "Dwuntress", new[] { 10 }),
            ("MageBody", "DwartificerSkin", "Dwartificer", new[] { 7 }),
            ("EngiWalkerTurretBody", "DwengiWalkerTurrets", "Dwengi Walker Turrets", new[] { 0 }),
            ("EngiTurretBody", "DwengiTurrets", "Dwengi Turrets", new[] { 0 }),
            ("VoidSurvivorBody", "DwoidDwiendSkin", "Dwoid Dwiend", new[] { 0 }),
            ("RailgunnerBody", "DwailgunnerSkin", "Dwailgunner", new[] { 2, 3, 4 }),
            ("LoaderBody", "Dwoader", "Dwoader", new[] { 0, 1, 2 }),
            ("LoaderBody", "DwoaderBIG", "Dwoader BIG", new[] { 0, 1, 2 }),
            ("TreebotBody", "Dwex", "Dwex", new[] { 0, 1, 2, 3 }),
            ("ToolbotBody", "Dwul-T", "Dwul-T", new[] { 5 }),
            ("Bandit2Body", "Dwandit", "Dwandit", new[] { 0, 1, 2, 3 }),
            ("Bandit2Body", "DwanditBIGHat", "Dwandit BIG HAT", new[] { 0, 1, 2, 3, 6 }),
            ("EngiBody", "DwengineerSkin", "Dwengineer", new[] { 4 }),
        };

        /// <summary>
        /// Skip(1) drops each body's default skin, which BuildBody puts first.
        /// </summary>
        private static IEnumerable<SkinDef> AddedSkins(Scenario scenario) =>
            scenario.Bodies.SelectMany(body => scenario.ControllerSkins(body.name).Skip(1));

        [Fact]
        public void StartGivesTheMaterialOfEverySkinTheRegisteredShader()
        {
            using (var scenario = new Scenario())
            {
                var materials = AddedSkins(scenario).SelectMany(skin => skin.rendererInfos).Select(info => info.defaultMaterial).ToList();

                // 31 is the sum of the Renderers lengths in Added, one renderer info per listed
                // renderer; DwanditBIGHat alone gives 5.
                Assert.Equal(31, materials.Count);
                // Same and not Equal: each material must hold the very shader object registered
                // under the Addressables key for this scenario.
                Assert.All(materials, material => Assert.Same(scenario.Shader, material.shader));
            }
        }

        [Fact]
        public void LoadedStringsGiveTheSkinsTheirDisplayNamesOverTheGamesOwn()
        {
            using (var scenario = new Scenario())
            {
                // This language is created after the plugin has started, and its second entry
                // seeds a competing game string under a skin-style token.
                var language = new Language(new Dictionary<string, string> { ["DEFAULT_SKIN"] = "Default", ["TORTENEX_SKIN_DWACRIDSKIN_NAME"] = "Game's own" });
                var skins = AddedSkins(scenario).ToDictionary(skin => skin.name);

                // LoadStrings clears its table and refills it from the language's own strings, so
                // the second pass checks that the skin names are set again on every load and not
                // only the first.
                for (var load = 0; load < 2; load++)
                {
                    language.LoadStrings();
                    Assert.Equal("Default", language.GetString("DEFAULT_SKIN"));
                    Assert.All(Added, added => Assert.Equal(added.DisplayName, language.GetString(skins[added.Skin].nameToken)));
                }
            }
        }

        [Fact]
        public void SkinsFollowEachBodysOwnInControllerAndCatalog()
        {
            using (var scenario = new Scenario())
            {
                // Grouping keeps the Added order within each body, so Dwoader comes before
                // DwoaderBIG.
                foreach (var body in Added.GroupBy(added => added.Body))
                {
                    var original = scenario.OriginalSkins[body.Key];
                    var skins = scenario.ControllerSkins(body.Key);
                    var renderers = Host.Model(scenario.Bodies.First(b => b.name == body.Key)).GetComponentsInChildren<Renderer>(true);

                    // The controller array must be the original skins followed by the added ones
                    // in append order, and the catalog must hold that same array instance.
                    Assert.Equal(original.Concat(body.Select(added => skins.Single(skin => skin.name == added.Skin))), skins);
                    Assert.Same(skins, Scenario.CatalogSkins(body.Key));
                    foreach (var added in body)
                    {
                        var skin = skins.Single(s => s.name == added.Skin);
                        // Only the Croco and Merc skins cast shadows; every other skin's renderer
                        // infos have shadows off.
                        var shadows = added.Body == "CrocoBody" || added.Body == "MercBody" ? ShadowCastingMode.On : ShadowCastingMode.Off;
                        // Turret skins carry no icon, and every other added skin has one.
                        Assert.Equal(!added.Body.Contains("Turret"), skin.icon != null);
                        Assert.Equal(new[] { original[0] }, skin.baseSkins);
                        // Renderers are compared by index in the model's list, so a skin's highest
                        // index plus one is the fewest renderers its body needs: 11 for Dwuntress.
                        Assert.Equal(added.Renderers, skin.rendererInfos.Select(info => Array.IndexOf(renderers, info.renderer)));
                        Assert.All(skin.rendererInfos, info => Assert.Equal(shadows, info.defaultShadowCastingMode));
                        Assert.Equal(added.Renderers, skin.meshReplacements.Select(replacement => Array.IndexOf(renderers, replacement.renderer)));
                        Assert.All(skin.meshReplacements, replacement => Assert.NotNull(replacement.mesh));
                    }
                }
                Assert.Equal(new[] { "LoaderBodyDefault", "Dwoader", "DwoaderBIG" }, scenario.ControllerSkins("LoaderBody").Select(skin => skin.name));
                // The stub runs Awake at once, and a blank skin has no root object, so creating
                // one this way throws.
                Assert.Throws<InvalidOperationException>(() => ScriptableObject.CreateInstance<SkinDef>());
            }
        }

        [Fact]
        public void EngineerSkinSwapsTheTurretsSkins()
        {
            using (var scenario = new Scenario())
            {
                var engineer = scenario.ControllerSkins("EngiBody").Single(skin => skin.name == "DwengineerSkin");

                // There must be exactly two swaps, turret first and walker second, each pointing
                // at the catalog's prefab and at the skin added to that body.
                Assert.Collection(engineer.minionSkinReplacements,
                    turret =>
                    {
                        Assert.Same(BodyCatalog.FindBodyPrefab("EngiTurretBody"), turret.minionBodyPrefab);
                        Assert.Same(Scenario.CatalogSkins("EngiTurretBody").Single(skin => skin.name == "DwengiTurrets"), turret.minionSkin);
                    },
                    walker =>
                    {
                        Assert.Same(BodyCatalog.FindBodyPrefab("EngiWalkerTurretBody"), walker.minionBodyPrefab);
                        Assert.Same(Scenario.CatalogSkins("EngiWalkerTurretBody").Single(skin => skin.name == "DwengiWalkerTurrets"), walker.minionSkin);
                    });
            }
        }
    }
}
