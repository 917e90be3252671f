/*
 * Accumulates wall-clock time per label between paired MarkStart and MarkEnd calls and logs
 * totals, call counts and averages on Print. Instance creates a persistent GameObject carrying the
 * profiler on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleProfiler : MonoBehaviour 
{
    static SimpleProfiler instance;
    // Singleton created on demand, for debug purposes only.
    public static SimpleProfiler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject("SimpleProfiler"); // Create new gameobject
                instance = gameObject.AddComponent<SimpleProfiler>();
                DontDestroyOnLoad(gameObject); // Immortal one          
            }
            return instance;
        }
    }

    /// <summary>
    /// Keyed by label: total seconds, latest start time, and completed call count.
    /// </summary>
    Dictionary<string, float> times = new Dictionary<string, float>();
    Dictionary<string, float> startTimes = new Dictionary<string, float>();
    Dictionary<string, int> callTimes = new Dictionary<string, int>();
    public void MarkStart(string name)
    {
        float time = Time.realtimeSinceStartup;
        if (!startTimes.ContainsKey(name))
            startTimes.Add(name, 0);
        // A second MarkStart before MarkEnd overwrites the start, so only the later interval is
        // counted.
        startTimes[name] = time;
    }

    public void MarkEnd(string name)
    {
        float time = Time.realtimeSinceStartup;

        // MarkStart must have run for this label first, or the lookup throws KeyNotFoundException.
        float startTime = startTimes[name];

        if (!times.ContainsKey(name))
            times.Add(name, 0);
        float timeDiff = times[name];
        timeDiff += time - startTime;
        times[name] = timeDiff;

        if (!callTimes.ContainsKey(name))
            callTimes.Add(name, 0);
        int calls = callTimes[name];
        calls++;
        callTimes[name] = calls;
    }

    public void Print()
    {
        foreach(string name in times.Keys)
        {
            float time = times[name];
            int calls = callTimes[name];

            // Two calls of 2 ms and 4 ms print 6ms overall, 2 calls and a 3ms average.
            Debug.Log(name + " - OverallTime: " + time * 1000 + "ms, Calls: " + calls + ", Average: " + (time/calls)*1000 + "ms");
        }
    }

}
