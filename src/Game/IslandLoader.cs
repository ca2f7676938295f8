/*
 * Loads the listed island scenes additively and lays them end to end along z, starting at startZ,
 * as each finishes. StartLoading queues every load at once. Update looks only at the head of the
 * queue, so islands are placed in list order even when a later one finishes first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace TELVEREN.Game
{
    public class IslandLoader : MonoBehaviour
    {
        // this beginning place is (cylinder radius + sphere radius)
        [SerializeField]
        float startZ = -9.0f;
        [SerializeField]
        List<string> islands;
        bool finished = false;

        /// <summary>
        /// currentIdx counts the islands placed so far; currentZ is where the next island's start
        /// marker goes.
        /// </summary>
        int currentIdx = 0;
        float currentZ;

        Queue<AsyncOperation> loadings;

        public bool Finished { get { return finished; } }
        public float StartZ { get { return startZ; } }
        public float CurrentZ { get { return currentZ; } }

        public List<string> Islands { get { return islands; } }

        public void SetIslands(List<string> islands)
        {
            this.islands = islands;
        }

        public void StartLoading()
        {
            currentIdx = 0;
            finished = false;
            loadings = new Queue<AsyncOperation>(islands.Count);
            for (int i = 0; i < islands.Count; ++i)
            {
                var op = SceneManager.LoadSceneAsync(islands[i], LoadSceneMode.Additive);
                loadings.Enqueue(op);
            }
        }

        /// <summary>
        /// currentZ is set only here and not in StartLoading, so a second StartLoading call keeps
        /// stacking islands after the last one placed.
        /// </summary>
        void Awake()
        {
            currentZ = startZ;
            StartLoading();
        }

        void Update()
        {
            if (finished)
                return;

            if(loadings.Count == 0)
            {
                finished = true;
                return;
            }

            var op = loadings.Peek();
            // The scene index assumes the islands were the last scenes opened, in list order; with
            // 3 islands and 4 scenes open, island 0 is scene 1.
            if(op.isDone)
            {
                // sceneCount starts from 1
                var scene = SceneManager.GetSceneAt(SceneManager.sceneCount - islands.Count + currentIdx);
                var roots = scene.GetRootGameObjects();
                // Each island scene is expected to hold its IslandLength on its first root object.
                var root = roots[0];
                var island = root.GetComponent<IslandLength>();
                float length = island.Length;
                island.SetPosition(currentZ);
                currentZ += length; // in order connect to next island
                currentIdx += 1;

                // Dequeued only after placement, so at most one island is placed per frame and the
                // next frame moves on to the following one.
                loadings.Dequeue();
            }
        }
    }
}
