using System.Collections.Generic;
using System.Reflection;
using Dwacrid;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Example
{
    /// <summary>
    /// The host's part, step by step as the game and BepInEx take it.
    /// </summary>
    public static class Host
    {
        public const string ShaderKey = "RoR2/Base/Shaders/HGStandard.shader";

        /// <summary>
        /// The bodies the plugin names, each with as many renderers as its highest renderer index needs.
        /// </summary>
        public static readonly Dictionary<string, int> RendererCounts = new Dictionary<string, int>
        {
            ["CrocoBody"] = 3,
            ["MercBody"] = 4,
            ["HuntressBody"] = 11,
            ["MageBody"] = 8,
            ["EngiBody"] = 5,
            ["EngiTurretBody"] = 1,
            ["EngiWalkerTurretBody"] = 1,
            ["VoidSurvivorBody"] = 1,
            ["RailgunnerBody"] = 5,
            ["LoaderBody"] = 3,
            ["TreebotBody"] = 4,
            ["ToolbotBody"] = 6,
            ["Bandit2Body"] = 7,
        };

        public static Shader RegisterShader()
        {
            var shader = new Shader { name = "HGStandard" };
            Addressables.Register(ShaderKey, shader);
            return shader;
        }

        /// <summary>
        /// A body prefab whose model holds its renderers and a skin controller with the body's one default skin.
        /// </summary>
        public static GameObject BuildBody(string bodyName, int rendererCount)
        {
            var body = new GameObject(bodyName);
            var model = new GameObject("mdl" + bodyName);
            model.transform.parent = body.transform;
            body.AddComponent<ModelLocator>().modelTransform = model.transform;
            for (var i = 0; i < rendererCount; i++)
            {
                new GameObject("Renderer" + i).AddComponent<Renderer>().transform.parent = model.transform;
            }
            // Stands for the game's skin asset, which is loaded with its fields already set.
            var defaultSkin = new SkinDef { name = bodyName + "Default", nameToken = "DEFAULT_SKIN", rootObject = model };
            model.AddComponent<ModelSkinController>().skins = new[] { defaultSkin };
            return body;
        }

        /// <summary>
        /// As BepInEx does: adds the plugin to its manager object, and Unity then calls its Start.
        /// </summary>
        public static void LoadPlugin()
        {
            var plugin = new GameObject("BepInEx_Manager").AddComponent<DwacridPlugin>();
            typeof(DwacridPlugin).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
        }

        public static void ReadyCatalog(GameObject[] bodies)
        {
            BodyCatalog.SetBodyPrefabs(bodies);
            BodyCatalog.availability.MakeAvailable();
        }

        public static GameObject Model(GameObject body) => body.GetComponent<ModelLocator>().modelTransform.gameObject;
    }
}
