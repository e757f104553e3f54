// Plain stand-in for the ad/share SDK's main-thread dispatcher (not a defect): tasks run on the game's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// Runs posted tasks on a later frame of the main loop, through a hidden runner object made on
    /// first use. After a fresh start the old runner is gone (== null): a new one is made and the
    /// old queue goes with the old runner.
    /// </summary>
    public static class UnityDispatcher
    {
        private static Runner runner;

        /// <summary>Runs the task on the next frame.</summary>
        public static void PostTask(Action task)
        {
            PostTask(task, 0f);
        }

        /// <summary>Runs the task on the first frame at least delaySeconds of game time later.</summary>
        internal static void PostTask(Action task, float delaySeconds)
        {
            if (task == null)
            {
                return;
            }
            if (runner == null)
            {
                GameObject go = new GameObject("[UnityDispatcher]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            runner.Add(task, delaySeconds);
        }

        private sealed class Runner : MonoBehaviour
        {
            private sealed class Item
            {
                public Action Task;
                public float PostedAt;
                public float Delay;
            }

            private readonly List<Item> items = new List<Item>();

            public void Add(Action task, float delay)
            {
                items.Add(new Item { Task = task, PostedAt = Time.time, Delay = delay });
            }

            private void Update()
            {
                float now = Time.time;
                // One due task at a time, in posting order: a task posted while running waits for
                // a later frame, and a task that throws leaves the rest queued.
                int i = 0;
                while (i < items.Count)
                {
                    Item item = items[i];
                    // The clock only grows by whole frames: a small tolerance keeps float sums of
                    // frame times from costing an extra frame.
                    if (now > item.PostedAt && now - item.PostedAt >= item.Delay - 0.001f)
                    {
                        items.RemoveAt(i);
                        item.Task();
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }
    }
}
