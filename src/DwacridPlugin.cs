/*
 * Adds custom character skins to the game through BepInEx once the game's body catalog is ready.
 * Start loads an asset bundle embedded in the assembly into a static field, hooks
 * Language.LoadStrings so each skin's name token gets display text, and swaps one bundle material
 * onto a shader loaded through Addressables. When the body catalog becomes available,
 * BodyCatalogInit hooks SkinDef.Awake to an empty method, runs one builder per skin, then removes
 * that hook. Each builder finds a body prefab, builds a SkinDef from bundle assets and fixed
 * renderer indices, appends it to the model's ModelSkinController and copies that array into
 * BodyCatalog.skins; failures are labelled by TryCatchThrow and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace Dwacrid
{
    /// <summary>
    /// BepInEx finds and loads the plugin through this attribute. The first argument is the
    /// identifier the loader and other plugins use for it, and deriving from BaseUnityPlugin is
    /// what supplies the Start callback and the Logger used below.
    /// </summary>
    [BepInPlugin("com.Tortenex.Dwacrid", "Dwacrid", "1.0.7")]
    public class DwacridPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Shared by every method in the class. Start fills it once, and
        /// LoadMaterialsWithReplacedShader and all skin builders load their sprites, meshes and the
        /// material from it, so none of them can run usefully before Start has loaded the bundle.
        /// </summary>
        private static AssetBundle assetBundle;
        /// <summary>
        /// Assigned at the top of Start. It is static so that the static skin builders, which have
        /// no instance of their own, can reach the plugin's logger.
        /// </summary>
        internal static DwacridPlugin Instance { get; private set; }
        /// <summary>
        /// Yields null until Start has assigned Instance; the catch block of every skin builder
        /// writes its warnings and errors through this property.
        /// </summary>
        internal static ManualLogSource InstanceLogger => Instance?.Logger;

        /// <summary>
        /// Unity calls Start once for this component. Instance is set first so logging works, and
        /// the bundle is loaded before the catalog callback is registered because BodyCatalogInit
        /// and every builder read assetBundle.
        /// </summary>
        private void Start()
        {
            Instance = this;

            // This section loads the asset bundle that is embedded in this assembly.
            using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Dwacrid.slellydwacrid"))
            {
                // Reads the bundle out of the assembly's embedded resource stream under the
                // resource name given above and keeps it in the static field for all later
                // LoadAsset calls.
                assetBundle = AssetBundle.LoadFromStream(assetStream);
            }
            
            // This section waits for the body catalog to be initialized. We need to add skins after the skin catalog is set up.
            BodyCatalog.availability.CallWhenAvailable(BodyCatalogInit);
            
            // Hooks a function to replace the language file stuff
            HookEndpointManager.Add(typeof(Language).GetMethod("LoadStrings"), (Action<Action<Language>, Language>)LanguageLoadStrings);
            
            // Loads materials that we want to use the normal shader instead of the bundle's shader.
            ReplaceShaders();
        }

        // Creates a list of materials that should use the normal shader instead of asset bundle's.
        private static readonly List<Material> materialsWithRoRShader = new List<Material>();

        /// <summary>
        /// Each call to LoadMaterialsWithReplacedShader takes one game shader path followed by any
        /// number of bundle material paths. Here one material is listed, the same material path
        /// that every skin builder assigns as the defaultMaterial of its renderer infos.
        /// </summary>
        private static void ReplaceShaders()
        {
            // Add the path to your shader to the "RoR2/Base/Shaders/HGStandard.shader" section.
            // Add the specific materials that use that shader to the "new[]" field.
            LoadMaterialsWithReplacedShader("RoR2/Base/Shaders/HGStandard.shader", "Assets/Resources/marDwacrid.mat");
        }

        // This method loads up all of the materials that we want to use the default shader
        private static void LoadMaterialsWithReplacedShader(string shaderPath, params string[] materialPaths)
        {
            // Loads the shader from the game files
            var replacementShader = Addressables.LoadAssetAsync<Shader>(shaderPath).WaitForCompletion();

            // For each material, it makes the shader replaced
            foreach (var materialPath in materialPaths)
            {
                // The path must match the asset name inside the bundle exactly. LoadAsset returns
                // null for an unknown name, in which case the shader assignment on the next line
                // throws a NullReferenceException that leaves this loop and Start.
                var material = assetBundle.LoadAsset<Material>(materialPath);
                // Puts the shader loaded through Addressables onto the material taken from the
                // bundle, replacing the shader the material was built with in the bundle.
                material.shader = replacementShader;

                // Keeps a reference to each material whose shader was swapped. Entries are
                // appended once per path per call, so a path listed twice in materialPaths is
                // added twice.
                materialsWithRoRShader.Add(material);
            }
        }
        
        /// <summary>
        /// Hook handler in the shape HookEndpointManager expects: orig is the game's own
        /// LoadStrings and self is the Language being loaded. The handler has to call orig itself,
        /// otherwise the game's strings for that language would not be loaded at all.
        /// </summary>
        private static void LanguageLoadStrings(Action<Language> orig, Language self)
        {
            // Running the original first means the values set below are written after the game's
            // strings, so these tokens end with this text even if the loaded files held the same
            // keys.
            orig(self);
            // Each token here must match, character for character, a nameToken assigned in one of
            // the skin builders. The same English text is set for every language, since the
            // handler sets these strings on whichever Language instance is being loaded without
            // checking which one it is.
            self.SetStringByToken("TORTENEX_SKIN_DWACRIDSKIN_NAME", "Dwacrid"); //Dwacrid
            self.SetStringByToken("TORTENEX_SKIN_DWERCENARYSKIN_NAME", "Dwercenary"); //Dwercenary
            self.SetStringByToken("TORTENEX_SKIN_DWUNTRESS_NAME", "Dwuntress"); //Dwuntress
            self.SetStringByToken("TORTENEX_SKIN_DWARTIFICERSKIN_NAME", "Dwartificer"); //Dwartificer
            self.SetStringByToken("TORTENEX_SKIN_DWENGIWALKERTURRETS_NAME", "Dwengi Walker Turrets"); //Dwengi Walker Turrets
            self.SetStringByToken("TORTENEX_SKIN_DWENGITURRETS_NAME", "Dwengi Turrets"); //Dwengi Turrets
            self.SetStringByToken("TORTENEX_SKIN_DWOIDDWIENDSKIN_NAME", "Dwoid Dwiend"); //Dwoid Dwiend
            self.SetStringByToken("TORTENEX_SKIN_DWAILGUNNERSKIN_NAME", "Dwailgunner"); //Dwailgunner
            self.SetStringByToken("TORTENEX_SKIN_DWOADER_NAME", "Dwoader"); //Dwoader
            // Matches the nameToken set in AddLoaderBodyDwoaderBIGSkin, the second of the two
            // LoaderBody skins.
            self.SetStringByToken("TORTENEX_SKIN_DWOADERBIG_NAME", "Dwoader BIG");
            self.SetStringByToken("TORTENEX_SKIN_DWEX_NAME", "Dwex"); //Dwex
            // The token contains a hyphen, matching the nameToken set in AddToolbotBodyDwulTSkin
            // exactly.
            self.SetStringByToken("TORTENEX_SKIN_DWUL-T_NAME", "Dwul-T"); //Dwul-T
            self.SetStringByToken("TORTENEX_SKIN_DWANDIT_NAME", "Dwandit"); //Dwandit
            // Matches the nameToken of AddBandit2BodyDwanditBIGHatSkin, the second of the two
            // Bandit2Body skins.
            self.SetStringByToken("TORTENEX_SKIN_DWANDITBIGHAT_NAME", "Dwandit BIG HAT"); //Dwandit BIG HAT
            self.SetStringByToken("TORTENEX_SKIN_DWENGINEERSKIN_NAME", "Dwengineer"); //Dwengineer
        }

        /// <summary>
        /// Replacement body for SkinDef.Awake while BodyCatalogInit's hook is installed. It never
        /// calls orig, so the game's Awake logic is skipped for every SkinDef that wakes during
        /// that window, including each one created by ScriptableObject.CreateInstance in the
        /// builders before its fields are filled.
        /// </summary>
        private static void Nothing(Action<SkinDef> orig, SkinDef self)
        {
        }

        /// <summary>
        /// Runs through BodyCatalog.availability once the body catalog is available, because the
        /// builders rely on FindBodyPrefab, FindBodyIndex, GetBodySkins and BodyCatalog.skins being
        /// populated. All builders are bracketed between adding and removing the Awake hook, so
        /// only SkinDefs created inside this method skip Awake.
        /// </summary>
        private static void BodyCatalogInit()
        {
            // Awake is looked up as a non-public instance method of SkinDef, hence the combined
            // Instance and NonPublic binding flags.
            var skinDefAwakeMethod = typeof(SkinDef).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic);
            // While this hook is installed, any SkinDef instantiated, by this plugin or by
            // anything else running in this window, executes Nothing instead of its Awake.
            HookEndpointManager.Add(skinDefAwakeMethod, (Action<Action<SkinDef>, SkinDef>)Nothing);

            // Each builder catches and logs its own exceptions, so a skin that fails to build is
            // reported and the remaining builders, as well as the Remove call at the end, still
            // run.
            AddCrocoBodyDwacridSkinSkin();
            AddMercBodyDwercenarySkinSkin();
            AddHuntressBodyDwuntressSkin();
            AddMageBodyDwartificerSkinSkin();
            // Both turret skins are built before AddEngiBodyDwengineerSkinSkin because that
            // builder looks them up by name in the catalog for its minion replacements; if they
            // ran after it, its First lookups would throw and the Engi skin would not be added.
            AddEngiWalkerTurretBodyDwengiWalkerTurretsSkin();
            AddEngiTurretBodyDwengiTurretsSkin();
            AddVoidSurvivorBodyDwoidDwiendSkinSkin();
            AddRailgunnerBodyDwailgunnerSkinSkin();
            // Two builders target LoaderBody. Each appends one entry, so the second finds the
            // array already grown by the first, and both still take the controller's original
            // first skin as their base.
            AddLoaderBodyDwoaderSkin();
            AddLoaderBodyDwoaderBIGSkin();
            AddTreebotBodyDwexSkin();
            AddToolbotBodyDwulTSkin();
            // The same pairing as LoaderBody: two Bandit2Body skins appended one after the other
            // to the same controller array.
            AddBandit2BodyDwanditSkin();
            AddBandit2BodyDwanditBIGHatSkin();
            // Last in the sequence because its minion replacements depend on the two turret skins
            // registered earlier in this method.
            AddEngiBodyDwengineerSkinSkin();
            
            // The delegate passed here is built from the same static method as the one passed to
            // Add, and delegates to the same static method compare equal. After removal, SkinDefs
            // created later run the game's Awake again.
            HookEndpointManager.Remove(skinDefAwakeMethod, (Action<Action<SkinDef>, SkinDef>)Nothing);
        }

        // Add skin to RoR Survivors
        private static void AddCrocoBodyDwacridSkinSkin()
        {
            // The body is looked up by this exact catalog name; it is also echoed in the warning
            // if anything in the try block throws.
            var bodyName = "CrocoBody";
            // Stored as skin.name below and printed in the failure warning; a builder that
            // searches a body's skins by name, as the Engi builder does for the turrets, matches
            // against this string.
            var skinName = "DwacridSkin";

            try
            {
                // Statements outside TryCatchThrow carry no field label: if this lookup yields
                // null or the model lacks one of the components fetched below, the resulting
                // exception reaches the catch block with its own message instead of a field name.
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                // The skin controller and renderers live on the model that ModelLocator points to,
                // not on the body prefab itself, so the model is reached through this component.
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                // model is the GameObject every later step works on: it supplies the skin
                // controller, the renderers and the skin's rootObject.
                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                // Passing true includes inactive children, so the indices used below count every
                // renderer under the model in the order Unity returns them, active or not. An
                // index at or beyond the array length throws inside the labelled Renderer Infos or
                // Mesh Replacements step.
                var renderers = model.GetComponentsInChildren<Renderer>(true);

                // Created while BodyCatalogInit's hook is active, so the game's Awake does not run
                // on this SkinDef while all its fields are still empty.
                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // Every optional field is assigned inside TryCatchThrow so a failure is rethrown
                // with the label as its message, which the catch block then prints as the field
                // causing the issue.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwacridSkinIcon.png"));
                // name is not wrapped in TryCatchThrow; it is the identifier used when skins are
                // matched by name.
                skin.name = skinName;
                // Must equal a token set in LanguageLoadStrings for the display name set there to
                // apply to this skin.
                skin.nameToken = "TORTENEX_SKIN_DWACRIDSKIN_NAME";
                // The same model GameObject whose renderers are indexed below, so the renderer
                // references in this skin all sit under rootObject.
                skin.rootObject = model;

                // Only the first skin already on the controller is listed as a base. If the
                // controller's array is empty, indexing element 0 throws and is reported under
                // this label.
                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                // Left null, so this skin carries no unlockable definition.
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                // Empty arrays rather than null are used for the lists this skin does not need, so
                // code reading these fields gets zero entries instead of a null reference.
                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // One renderer info: the renderer at index 2 gets the bundle material with shadow
                // casting on and overlays allowed. The same index receives the replacement mesh
                // below, so the two must change together.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // Loads the same bundle material that ReplaceShaders gave the game's
                        // shader during Start.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    }
                });

                // Pairs the replacement mesh with the same renderer index given in rendererInfos,
                // so the new mesh and the bundle material end up on one renderer.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        // The mesh is looked up by its path inside the bundle; a name that is not
                        // found makes LoadAsset return null, leaving a replacement with no mesh
                        // rather than throwing at this point.
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\Sphere.mesh"),
                        renderer = renderers[2]
                    }
                });
                
                // This body has no minions and no projectile ghosts to reskin, so both lists are
                // set to empty arrays.
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Array.Resize allocates a new array one element longer, copies the existing skins
                // into it and stores it back into skinController.skins through ref. For example, a
                // controller with 3 skins gets a 4-element array and the new SkinDef goes into
                // index 3.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // Length minus one is the slot Resize just added, so existing skins keep their
                // indices and only the new last slot is written.
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Resize replaced the controller's array, so the catalog's entry for this body
                // would still hold the old, shorter array without this assignment. FindBodyIndex
                // returns a BodyIndex value, cast to int to index BodyCatalog.skins.
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                // Any exception from the try block lands here, whether thrown by a labelled
                // TryCatchThrow step or by an unlabelled statement, and the skin is then simply
                // not added.
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                // For a TryCatchThrow failure e.Message is the step's label, such as Renderer
                // Infos; for an exception raised outside those calls it is that exception's own
                // message instead.
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                // For a labelled step, InnerException holds the original exception that
                // TryCatchThrow wrapped; for an unlabelled failure it is whatever inner exception,
                // if any, the raw exception carries.
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwercenary skin for MercBody with the same sequence as the Croco builder:
        /// shadows on, a single renderer at index 3 and a mesh specific to this body.
        /// </summary>
        private static void AddMercBodyDwercenarySkinSkin()
        {
            var bodyName = "MercBody";
            var skinName = "DwercenarySkin";

            try
            {
                // A missing MercBody prefab or ModelLocator fails here, outside any labelled step,
                // and is reported with the raw exception's message.
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwercenarySkinIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWERCENARYSKIN_NAME";
                skin.rootObject = model;

                // The controller's own first skin is again the only base skin; nothing from the
                // other builders is referenced here.
                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // Shadow casting stays on for this renderer, as in the Croco skin; every builder
                // after this one turns it off.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    }
                });

                // The mesh targets renderer index 3, the same renderer that received the material
                // above.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        // A mesh made for this body, loaded from its own bundle path.
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereMerc.mesh"),
                        renderer = renderers[3]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Each builder grows only its own model's controller array; this append does not
                // affect any other body.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Copies the grown MercBody array into the catalog so both references agree.
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwuntress skin for HuntressBody. It uses renderer index 10, so the model must
        /// have at least 11 renderers counting inactive ones or the Renderer Infos step fails; its
        /// skin name has no Skin suffix, unlike its token.
        /// </summary>
        private static void AddHuntressBodyDwuntressSkin()
        {
            var bodyName = "HuntressBody";
            var skinName = "Dwuntress";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // Loads this body's icon sprite from the bundle; a missing sprite leaves icon null
                // without an exception.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwuntressIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWUNTRESS_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // Shadow casting is set to Off here, and stays Off for every remaining
                        // builder.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[10]
                    }
                });

                // Same index 10 as the renderer info, paired with a Huntress-specific mesh.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereHuntress.mesh"),
                        renderer = renderers[10]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Appends the Dwuntress skin after whatever skins HuntressBody already had.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwartificer skin for MageBody on renderer index 7, which needs at least 8
        /// renderers under the model, counting inactive ones.
        /// </summary>
        private static void AddMageBodyDwartificerSkinSkin()
        {
            var bodyName = "MageBody";
            var skinName = "DwartificerSkin";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // The icon path follows the same folder layout as the other builders, with a file
                // specific to this skin.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwartificerSkinIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWARTIFICERSKIN_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[7]
                    }
                });

                // Mesh and renderer info both point at index 7, keeping material and mesh on the
                // same renderer.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereArtificer.mesh"),
                        renderer = renderers[7]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Appends to MageBody's controller; the catalog entry is updated right after from
                // the same array.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the skin for EngiWalkerTurretBody on renderer index 0. Its skin name is the exact
        /// string the Engi builder searches for when it sets up minion replacements, so the two
        /// must stay in step.
        /// </summary>
        private static void AddEngiWalkerTurretBodyDwengiWalkerTurretsSkin()
        {
            var bodyName = "EngiWalkerTurretBody";
            // Renaming this value requires the same change in the First predicate of
            // AddEngiBodyDwengineerSkinSkin, or that lookup throws and the Engi skin is not added.
            var skinName = "DwengiWalkerTurrets";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // No sprite is assigned; the step still goes through TryCatchThrow like the other
                // fields, though assigning null does not throw.
                TryCatchThrow("Icon", () =>skin.icon = null);
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWENGIWALKERTURRETS_NAME";
                skin.rootObject = model;
                
                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    }
                });

                // The walker turret's replacement mesh goes onto renderer 0, the first renderer
                // under the model.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereTurretWalker.mesh"),
                        renderer = renderers[0]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Once the catalog holds this array, GetBodySkins in the Engi builder can find the
                // skin by name.
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the skin for EngiTurretBody, mirroring the walker turret builder: no icon,
        /// renderer index 0 and a turret mesh. Its name is the other string the Engi builder looks
        /// up.
        /// </summary>
        private static void AddEngiTurretBodyDwengiTurretsSkin()
        {
            var bodyName = "EngiTurretBody";
            // Must keep this exact spelling to match the First predicate used for EngiTurretBody
            // in AddEngiBodyDwengineerSkinSkin.
            var skinName = "DwengiTurrets";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // As with the walker turret, the icon is deliberately left null.
                TryCatchThrow("Icon", () =>skin.icon = null);
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWENGITURRETS_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    }
                });

                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereTurret.mesh"),
                        renderer = renderers[0]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Registering in the catalog here is the step the Engi builder depends on, since
                // it reads skins through BodyCatalog.GetBodySkins rather than from the controller.
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwoid Dwiend skin for VoidSurvivorBody on renderer index 0, with a single
        /// material and mesh pair.
        /// </summary>
        private static void AddVoidSurvivorBodyDwoidDwiendSkinSkin()
        {
            var bodyName = "VoidSurvivorBody";
            var skinName = "DwoidDwiendSkin";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // Loads the icon for this skin from the bundle's Icons folder.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwoidDwiendSkinIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWOIDDWIENDSKIN_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    }
                });

                // A single mesh replacement on renderer 0, matching the only renderer info.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new []
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereVoid.mesh"),
                        renderer = renderers[0]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Appends to VoidSurvivorBody's controller array, then the catalog entry follows.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwailgunner skin for RailgunnerBody across three renderers, indices 2, 3 and
        /// 4, each receiving the bundle material and the same mesh.
        /// </summary>
        private static void AddRailgunnerBodyDwailgunnerSkinSkin()
        {
            var bodyName = "RailgunnerBody";
            var skinName = "DwailgunnerSkin";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwailgunnerSkinIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWAILGUNNERSKIN_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // Three renderer infos; the n-th entry here and the n-th mesh replacement below
                // point at the same renderer index, so adding or removing a renderer means editing
                // both lists.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // The material is loaded once per entry; all three entries use the same
                        // bundle path.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    }
                });

                // Three mesh replacements, one per renderer info above.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        // The same mesh path is loaded for all three renderers, so each of them
                        // shows that one mesh.
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereRailgunner.mesh"),
                        renderer = renderers[2]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereRailgunner.mesh"),
                        renderer = renderers[3]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereRailgunner.mesh"),
                        renderer = renderers[4]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Appends the skin to RailgunnerBody's controller array.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwoader skin for LoaderBody on renderers 0, 1 and 2. It is the first of two
        /// LoaderBody builders, so its entry goes in before the BIG variant's.
        /// </summary>
        private static void AddLoaderBodyDwoaderSkin()
        {
            var bodyName = "LoaderBody";
            var skinName = "Dwoader";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // Loads this skin's icon from the bundle.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwoaderIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWOADER_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // Three renderer infos on indices 0 to 2, each with shadow casting off.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    }
                });

                // Each of the three renderers gets the same LoaderBody mesh.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereLoader.mesh"),
                        renderer = renderers[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereLoader.mesh"),
                        renderer = renderers[1]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereLoader.mesh"),
                        renderer = renderers[2]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // First of two appends to LoaderBody. If the controller started with 2 skins,
                // Dwoader lands at index 2 here.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the DwoaderBIG skin on the same LoaderBody renderers, 0 to 2, using a different
        /// mesh. It runs after AddLoaderBodyDwoaderSkin and adds a second entry to the same
        /// controller.
        /// </summary>
        private static void AddLoaderBodyDwoaderBIGSkin()
        {
            var bodyName = "LoaderBody";
            var skinName = "DwoaderBIG";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwoaderBIGIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWOADERBIG_NAME";
                skin.rootObject = model;

                // skins[0] is still the controller's original first skin, not the Dwoader skin,
                // because earlier appends only add to the end.
                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    }
                });

                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        // Uses a separate BIG mesh on the same three renderers that the Dwoader
                        // skin uses.
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereLoaderBIG.mesh"),
                        renderer = renderers[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereLoaderBIG.mesh"),
                        renderer = renderers[1]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereLoaderBIG.mesh"),
                        renderer = renderers[2]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // When the Dwoader builder succeeded, the array is already one longer: with 2
                // original skins it is 3 here, grows to 4, and DwoaderBIG takes index 3.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Replaces the catalog entry again, now with the array holding both LoaderBody
                // skins.
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwex skin for TreebotBody on four renderers, indices 0 to 3, all with the
        /// bundle material and one mesh.
        /// </summary>
        private static void AddTreebotBodyDwexSkin()
        {
            var bodyName = "TreebotBody";
            var skinName = "Dwex";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // Loads the icon for the TreebotBody skin.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwexIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWEX_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // Four renderer infos, one per index from 0 to 3.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    }
                });

                // Four matching mesh replacements, each on the same index as its renderer info.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new []
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereRex.mesh"),
                        renderer = renderers[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereRex.mesh"),
                        renderer = renderers[1]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereRex.mesh"),
                        renderer = renderers[2]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereRex.mesh"),
                        renderer = renderers[3]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Appends the Dwex skin to TreebotBody's controller.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwul-T skin for ToolbotBody on a single renderer at index 5, which requires
        /// at least 6 renderers under the model.
        /// </summary>
        private static void AddToolbotBodyDwulTSkin()
        {
            var bodyName = "ToolbotBody";
            // The hyphen is part of the skin name, just as it is in the name token below.
            var skinName = "Dwul-T";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // The icon file name also contains the hyphen.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\Dwul-TIcon.png"));
                skin.name = skinName;
                // Matches the hyphenated token that LanguageLoadStrings sets.
                skin.nameToken = "TORTENEX_SKIN_DWUL-T_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[5]
                    }
                });

                // One mesh replacement on index 5, the renderer given the material above.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereMulT.mesh"),
                        renderer = renderers[5]
                    }
                });
                
                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Appends the Dwul-T skin to ToolbotBody's controller array.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwandit skin for Bandit2Body on renderers 0 to 3. It is the first of two
        /// Bandit2Body builders.
        /// </summary>
        private static void AddBandit2BodyDwanditSkin()
        {
            var bodyName = "Bandit2Body";
            var skinName = "Dwandit";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // Loads the Dwandit icon from the bundle.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwanditIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWANDIT_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // Four renderer infos on indices 0 through 3.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    }
                });

                // Each of the four renderers gets the same Bandit mesh.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[1]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[2]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[3]
                    }
                });

                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // First of two appends to Bandit2Body; the BIG hat skin is added after this one.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the BIG hat variant for Bandit2Body. It covers renderers 0 to 3 like Dwandit plus
        /// index 6, skipping 4 and 5, so the model needs at least 7 renderers counting inactive
        /// ones.
        /// </summary>
        private static void AddBandit2BodyDwanditBIGHatSkin()
        {
            var bodyName = "Bandit2Body";
            var skinName = "DwanditBIGHat";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                // Loads the icon for the BIG hat variant.
                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwanditBIGHatIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWANDITBIGHAT_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // Five renderer infos: indices 0, 1, 2, 3 and 6.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[6]
                    }
                });

                // Five mesh replacements on the same five indices, all loading the same Bandit
                // mesh used by the Dwandit skin.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[1]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[2]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[3]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereBandit.mesh"),
                        renderer = renderers[6]
                    }
                });

                TryCatchThrow("Minion Skin Replacements", () =>skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());

                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Grows the array a second time for Bandit2Body; with the Dwandit skin already
                // appended, this skin ends up last.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        /// <summary>
        /// Builds the Dwengineer skin for EngiBody on renderer index 4 and, unlike every other
        /// builder, also sets minion replacements that point the Engi's turrets at the two turret
        /// skins built earlier.
        /// </summary>
        private static void AddEngiBodyDwengineerSkinSkin()
        {
            var bodyName = "EngiBody";
            var skinName = "DwengineerSkin";

            try
            {
                var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                var modelLocator = bodyPrefab.GetComponent<ModelLocator>();

                var model = modelLocator.modelTransform.gameObject;
                var skinController = model.GetComponent<ModelSkinController>();

                var renderers = model.GetComponentsInChildren<Renderer>(true);

                var skin = ScriptableObject.CreateInstance<SkinDef>();

                TryCatchThrow("Icon", () =>skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\Dwacrid\\Icons\\DwengineerSkinIcon.png"));
                skin.name = skinName;
                skin.nameToken = "TORTENEX_SKIN_DWENGINEERSKIN_NAME";
                skin.rootObject = model;

                TryCatchThrow("Base Skins", () =>skin.baseSkins = new[] { skinController.skins[0] });
                TryCatchThrow("Unlockable Name", () =>skin.unlockableDef = null); // Unlockable requires an unlock condition to be in this mod.

                TryCatchThrow("Game Object Activations", () =>skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());

                // One renderer info on index 4 with shadow casting off.
                TryCatchThrow("Renderer Infos", () =>skin.rendererInfos = new[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/marDwacrid.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    }
                });

                // The Engi mesh goes onto the same renderer index 4.
                TryCatchThrow("Mesh Replacements", () =>skin.meshReplacements = new[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\Dwacrid\\Meshes\\SphereEngi.mesh"),
                        renderer = renderers[4]
                    }
                });

                // Written out over several lines, but it works like the other steps: the whole
                // array is built inside the lambda, so any failure in it is reported under the
                // Minion Skin Replacements label.
                TryCatchThrow
                (
                    "Minion Skin Replacements",
                    () =>
                        skin.minionSkinReplacements = new[]
                        {
                            new SkinDef.MinionSkinReplacement
                            {
                                // Each turret skin is read back from the catalog by body index and
                                // skin name. First throws InvalidOperationException when no skin
                                // matches, which cancels the whole Dwengineer skin rather than
                                // just one replacement.
                                minionBodyPrefab = BodyCatalog.FindBodyPrefab("EngiTurretBody"),
                                minionSkin = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex("EngiTurretBody")).First(s => s.name == "DwengiTurrets")
                            },
                            new SkinDef.MinionSkinReplacement
                            {
                                minionBodyPrefab = BodyCatalog.FindBodyPrefab("EngiWalkerTurretBody"),
                                minionSkin = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex("EngiWalkerTurretBody")).First(s => s.name == "DwengiWalkerTurrets")
                            }
                        }
                );

                // No projectile ghosts are replaced for this body.
                TryCatchThrow("Projectile Ghost Replacements", () =>skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());

                // Appends the Dwengineer skin to EngiBody's controller, after its minion
                // replacements have been resolved.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skin;

                // Copies the grown EngiBody array into the catalog; this is the last catalog
                // update made in BodyCatalogInit.
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Runs one field assignment and turns any exception from it into a new Exception whose
        /// message is the given label and whose inner exception is the original, so the builder's
        /// catch can log which field failed and why.
        /// </summary>
        private static void TryCatchThrow(string message, Action action)
        {
            try
            {
                // A null action is skipped without error; every call in this class passes a
                // lambda.
                action?.Invoke();
            }
            catch (Exception e)
            {
                // Wrapping rather than rethrowing as is gives the builder's catch block both the
                // label, through Message, and the original error, through InnerException.
                throw new Exception(message, e);
            }
        }
    }
}
