// Stand-in for Unity: scenes that the host builds in code, loaded over a few frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int sceneIndex;
        internal int frames;
        public float progress;
        public bool isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The host's scenes by build index: each a name and the code that builds it.
        /// </summary>
        public static List<(string name, Action build)> scenes = new List<(string name, Action build)>();
        static Scene active;
        static AsyncOperation pending;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Progress rises to 0.9 over three frames; at the fourth the old scene goes and the new
        /// one is built and started.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pending = new AsyncOperation { sceneIndex = sceneBuildIndex };
            return pending;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = null;
            active = new Scene { buildIndex = sceneBuildIndex, name = scenes[sceneBuildIndex].name };
            Engine.Load(scenes[sceneBuildIndex].build);
        }

        internal static void Tick()
        {
            if (pending == null)
            {
                return;
            }
            AsyncOperation operation = pending;
            operation.frames++;
            operation.progress = Math.Min(3, operation.frames) * 0.3f;
            if (operation.frames > 3)
            {
                LoadScene(operation.sceneIndex);
                operation.progress = 1f;
                operation.isDone = true;
            }
        }
    }
}
