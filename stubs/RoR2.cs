// Stand-in for the parts of the game's assembly that the plugin and its host use: the body catalog
// and when it becomes available, the components on a body's model, skin definitions and the
// language's string table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public enum BodyIndex
    {
        None = -1
    }

    public class ResourceAvailability
    {
        private bool available;
        private Action onAvailable;

        public void CallWhenAvailable(Action callback)
        {
            if (available)
            {
                callback();
            }
            else
            {
                onAvailable += callback;
            }
        }

        public void MakeAvailable()
        {
            available = true;
            var callbacks = onAvailable;
            onAvailable = null;
            callbacks?.Invoke();
        }
    }

    public static class BodyCatalog
    {
        public static ResourceAvailability availability = new ResourceAvailability();

        // Public, as in the publicized game assembly that plugins build against.
        public static SkinDef[][] skins = Array.Empty<SkinDef[]>();

        private static GameObject[] bodyPrefabs = Array.Empty<GameObject>();

        // For the host: sets the body prefabs and takes each body's skins from its model's ModelSkinController.
        public static void SetBodyPrefabs(GameObject[] newBodyPrefabs)
        {
            bodyPrefabs = newBodyPrefabs;
            skins = bodyPrefabs.Select(body => body.GetComponent<ModelLocator>().modelTransform.GetComponent<ModelSkinController>().skins).ToArray();
        }

        public static GameObject FindBodyPrefab(string bodyName) => bodyPrefabs.FirstOrDefault(body => body.name == bodyName);

        public static BodyIndex FindBodyIndex(string bodyName) => FindBodyIndex(FindBodyPrefab(bodyName));

        public static BodyIndex FindBodyIndex(GameObject bodyPrefab) => bodyPrefab == null ? BodyIndex.None : (BodyIndex)Array.IndexOf(bodyPrefabs, bodyPrefab);

        public static SkinDef[] GetBodySkins(BodyIndex bodyIndex) => bodyIndex == BodyIndex.None ? Array.Empty<SkinDef>() : skins[(int)bodyIndex];
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
        }
    }

    public class UnlockableDef : ScriptableObject
    {
    }

    public class SkinDef : ScriptableObject
    {
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDef[] baseSkins;
        public UnlockableDef unlockableDef;
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;

        // Readies the skin from its fields, so a skin whose fields are not set yet fails here.
        private void Awake()
        {
            if (rootObject == null || string.IsNullOrEmpty(nameToken))
            {
                throw new InvalidOperationException($"Skin \"{name}\" has no root object or name token.");
            }
        }

        public struct GameObjectActivation
        {
        }

        public struct MeshReplacement
        {
            public Mesh mesh;
            public Renderer renderer;
        }

        public struct MinionSkinReplacement
        {
            public GameObject minionBodyPrefab;
            public SkinDef minionSkin;
        }

        public struct ProjectileGhostReplacement
        {
        }
    }

    public class Language
    {
        private readonly Dictionary<string, string> ownStrings;
        private readonly Dictionary<string, string> stringsByToken = new Dictionary<string, string>();

        public Language(Dictionary<string, string> ownStrings)
        {
            this.ownStrings = ownStrings;
        }

        // Not inlined, so that a hook on it runs for every caller.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStrings()
        {
            stringsByToken.Clear();
            foreach (var pair in ownStrings)
            {
                stringsByToken[pair.Key] = pair.Value;
            }
        }

        public void SetStringByToken(string token, string localizedString) => stringsByToken[token] = localizedString;

        // For the host: the string a token shows, or the token itself when none is set.
        public string GetString(string token) => stringsByToken.TryGetValue(token, out var value) ? value : token;
    }
}
