// Stand-in for the engine's scene, audio mixer and render-pipeline modules:
// UnityEngine.SceneManagement, UnityEngine.Audio, UnityEngine.Rendering,
// UnityEngine.Rendering.Universal and UnityEngine.Scripting. Scenes are built by the example's code;
// the mixer and the volume hold their values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scene state is read from Engine, and the mixer and volume profile only store what they are
    /// given.
    /// </summary>
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return Engine.activeScene;
        }

        /// <summary>Carried out at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        internal static void RaiseLoaded(Scene scene)
        {
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void ClearListeners()
        {
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixer(string name)
        {
            this.name = name;
        }

        public bool SetFloat(string name, float value)
        {
            // Any name is accepted and true is returned, whereas Unity returns false for a
            // parameter the mixer does not expose.
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public override string ToString()
        {
            return name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
    }

    public class MinFloatParameter
    {
        public float value;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DepthOfField : VolumeComponent
    {
        public MinFloatParameter focusDistance = new MinFloatParameter();
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
    }
}
