/*
 * Runs the example in the game's order: register the shader asset, build each body with one
 * default skin, start the plugin, then make the body catalog available. It then loads a language
 * and prints, for each body, every catalog skin with its display name, renderer infos, mesh
 * replacements and minion skin swaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Host.RegisterShader();
            var bodies = Host.RendererCounts.Select(body => Host.BuildBody(body.Key, body.Value)).ToArray();
            Host.LoadPlugin();
            // MakeAvailable runs every callback queued through CallWhenAvailable, so this has to
            // come after the plugin has started.
            Host.ReadyCatalog(bodies);
            var language = new Language(new Dictionary<string, string> { ["DEFAULT_SKIN"] = "Default" });
            language.LoadStrings();

            foreach (var body in bodies)
            {
                Console.WriteLine(body.name);
                var renderers = Host.Model(body).GetComponentsInChildren<Renderer>(true);
                var skins = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(body));
                for (var i = 0; i < skins.Length; i++)
                {
                    var skin = skins[i];
                    // GetString falls back to the token itself, so a name with no string prints as
                    // its raw token.
                    Console.WriteLine($"  [{i}] {skin.name}: \"{language.GetString(skin.nameToken)}\"");
                    // The default skin from BuildBody leaves these arrays null, so each loop falls
                    // back to an empty one.
                    foreach (var info in skin.rendererInfos ?? Array.Empty<CharacterModel.RendererInfo>())
                    {
                        // Renderers print as their index in the model's renderer list;
                        // Array.IndexOf gives -1 for a renderer outside that list.
                        Console.WriteLine($"      renderer {Array.IndexOf(renderers, info.renderer)}: {info.defaultMaterial.name} with shader {info.defaultMaterial.shader?.name}, shadows {info.defaultShadowCastingMode}");
                    }
                    foreach (var replacement in skin.meshReplacements ?? Array.Empty<SkinDef.MeshReplacement>())
                    {
                        Console.WriteLine($"      renderer {Array.IndexOf(renderers, replacement.renderer)}: mesh {replacement.mesh.name}");
                    }
                    foreach (var minion in skin.minionSkinReplacements ?? Array.Empty<SkinDef.MinionSkinReplacement>())
                    {
                        Console.WriteLine($"      minion {minion.minionBodyPrefab.name}: skin {minion.minionSkin.name}");
                    }
                }
            }
        }
    }
}
