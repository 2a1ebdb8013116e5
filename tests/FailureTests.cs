using System.Linq;
using Xunit;

namespace Tests
{
    public class FailureTests
    {
        [Fact]
        public void TooFewRenderersLeavesThatBodyAsItWasAndAddsTheOtherSkins()
        {
            using (var scenario = new Scenario(bodies => bodies["HuntressBody"] = 10))
            {
                Assert.Contains("[Warning:   Dwacrid] Failed to add \"Dwuntress\" skin to \"HuntressBody\"", scenario.Log);
                Assert.Contains("[Warning:   Dwacrid] Field causing issue: Renderer Infos", scenario.Log);
                Assert.Contains("[Error  :   Dwacrid] System.IndexOutOfRangeException", scenario.Log);
                Assert.Same(scenario.OriginalSkins["HuntressBody"], scenario.ControllerSkins("HuntressBody"));
                Assert.Same(scenario.OriginalSkins["HuntressBody"], Scenario.CatalogSkins("HuntressBody"));
                Assert.Equal(14, scenario.Bodies.Sum(body => scenario.ControllerSkins(body.name).Length - 1));
            }
        }

        [Fact]
        public void MissingBodyLogsTheRawErrorWithNoStep()
        {
            using (var scenario = new Scenario(bodies => bodies.Remove("CrocoBody")))
            {
                Assert.Contains("Failed to add \"DwacridSkin\" skin to \"CrocoBody\"", scenario.Log);
                Assert.Contains("Field causing issue: Object reference not set to an instance of an object.", scenario.Log);
                Assert.Equal(14, scenario.Bodies.Sum(body => scenario.ControllerSkins(body.name).Length - 1));
            }
        }

        [Fact]
        public void MissingTurretSkinFailsTheEngineerSkinAtItsMinions()
        {
            using (var scenario = new Scenario(bodies => bodies["EngiTurretBody"] = 0))
            {
                Assert.Contains("Failed to add \"DwengineerSkin\" skin to \"EngiBody\"", scenario.Log);
                Assert.Contains("Field causing issue: Minion Skin Replacements", scenario.Log);
                Assert.Contains("System.InvalidOperationException", scenario.Log);
                Assert.Same(scenario.OriginalSkins["EngiBody"], scenario.ControllerSkins("EngiBody"));
                Assert.Same(scenario.OriginalSkins["EngiBody"], Scenario.CatalogSkins("EngiBody"));
            }
        }
    }
}
