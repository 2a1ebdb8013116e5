/*
 * Checks that a skin which cannot be built shows up as two warnings and leaves its body's skins as
 * they were, while every other body still gets its skins.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class FailureTests
    {
        private static void AssertFailed(Scenario scenario, string skin, string body, string field)
        {
            // The level is padded to seven characters and the source name right-aligned in ten, so
            // "Dwacrid" gets three leading spaces.
            Assert.Contains($"[Warning:   Dwacrid] Failed to add \"{skin}\" skin to \"{body}\"", scenario.Log);
            Assert.Contains($"[Warning:   Dwacrid] Field causing issue: {field}", scenario.Log);
        }

        private static void AssertUnchanged(Scenario scenario, string body)
        {
            // Reference checks: an untouched body keeps the very array it was built with, in its
            // controller and in the catalog.
            Assert.Same(scenario.OriginalSkins[body], scenario.ControllerSkins(body));
            Assert.Same(scenario.OriginalSkins[body], Scenario.CatalogSkins(body));
        }

        /// <summary>
        /// Each body is built with one default skin, so whatever lies beyond one skin per body was
        /// added; a full run adds 15.
        /// </summary>
        private static int AddedCount(Scenario scenario) => scenario.Bodies.Sum(body => scenario.ControllerSkins(body.name).Length - 1);

        [Fact]
        public void TooFewRenderersLeavesThatBodyAsItWasAndAddsTheOtherSkins()
        {
            // Dwuntress uses renderer index 10, which ten renderers (indices 0 to 9) cannot hold.
            using (var scenario = new Scenario(bodies => bodies["HuntressBody"] = 10))
            {
                AssertFailed(scenario, "Dwuntress", "HuntressBody", "Renderer Infos");
                Assert.Contains("[Error  :   Dwacrid] System.IndexOutOfRangeException", scenario.Log);
                AssertUnchanged(scenario, "HuntressBody");
                Assert.Equal(14, AddedCount(scenario));
            }
        }

        [Fact]
        public void MissingBodyLogsTheRawErrorWithNoStep()
        {
            // With no CrocoBody prefab, the logged field is the exception's own message and not a
            // step name.
            using (var scenario = new Scenario(bodies => bodies.Remove("CrocoBody")))
            {
                AssertFailed(scenario, "DwacridSkin", "CrocoBody", "Object reference not set to an instance of an object.");
                Assert.Equal(14, AddedCount(scenario));
            }
        }

        [Fact]
        public void MissingTurretSkinFailsTheEngineerSkinAtItsMinions()
        {
            // With zero renderers, the turret's own skin cannot use renderer 0.
            using (var scenario = new Scenario(bodies => bodies["EngiTurretBody"] = 0))
            {
                AssertFailed(scenario, "DwengineerSkin", "EngiBody", "Minion Skin Replacements");
                Assert.Contains("System.InvalidOperationException", scenario.Log);
                AssertUnchanged(scenario, "EngiBody");
            }
        }
    }
}
