// Stand-in for the Unity engine (not Unity itself): the host's part, what the Unity editor and
// player do around the scripts. The example and the tests use it; the scripts never do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Empties the world: objects, scenes, time, input, physics; seeds Random.</summary>
        public static void Reset(int seed = 0)
        {
            World.Reset();
            Random.rng = new System.Random(seed);
        }

        /// <summary>Registers a scene of the build: its index, its name and the code that builds its objects.</summary>
        public static void AddScene(int index, string name, Action build) => World.scenes[index] = (name, build);

        /// <summary>Loads a scene at once, as the player does at start.</summary>
        public static void Load(int index) => World.LoadNow(index);

        public static int Scene => World.scene;
        public static string SceneName => World.scenes.TryGetValue(World.scene, out var s) ? s.name : "";

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) World.Frame();
        }

        /// <summary>Runs the frames of this many seconds at 60 frames a second.</summary>
        public static void Run(float seconds) => Frame((int)Math.Round(seconds / World.FrameTime));

        /// <summary>Presses a button or key (a KeyCode name) for one frame.</summary>
        public static void Press(string name) => Input.Queue(name, true, tap: true);
        public static void Hold(string name) => Input.Queue(name, true);
        public static void Release(string name) => Input.Queue(name, false);
        public static void SetAxis(string name, float value) => Input.SetAxis(name, value);

        /// <summary>Keeps an object outside every scene as a prefab: it gets no messages until cloned.</summary>
        public static GameObject Prefab(GameObject go)
        {
            World.MarkPrefab(go);
            return go;
        }

        /// <summary>Stands in for an animation clip: while the parameter is true the part is enabled.</summary>
        public static void AnimatorDrives(Animator animator, string parameter, Behaviour part)
        {
            animator.driven = animator.driven.Append(parameter).ToArray();
            animator.parts = animator.parts.Append(part).ToArray();
        }

        public static bool QuitRequested => World.quitRequested;
        /// <summary>The clips the scripts asked AudioSource.PlayClipAtPoint to play.</summary>
        public static IReadOnlyList<AudioClip> ClipsPlayedAtPoint => World.clipsAtPoint;
        /// <summary>Exceptions the scripts threw; the world logs them and goes on.</summary>
        public static IReadOnlyList<string> Errors => World.errors;
        /// <summary>The objects of the running world, not the prefabs.</summary>
        public static IEnumerable<GameObject> Objects => World.objects.Where(g => g.live && !g.destroyed).ToList();
        public static float Time => (float)World.time;
    }
}
