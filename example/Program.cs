/*
 * Runs a console session. It builds and loads the start scene, then turns each input line into a
 * tap, drag or wait on Host, and prints what the game did after every command. Report records
 * changes in two places: it subscribes to GameManager's state event, and it sets
 * Host.particlesPlayed and Host.frameEnded so that Sample runs whenever Host ends a frame. Each
 * Sample compares Host.objects with the previous snapshot and queues timed lines. Print flushes
 * those lines together with the end-of-command volume and pose changes, then Begin resets the
 * baselines for the next command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalviLioKit;
using UnityEngine;

/// <summary>
/// The console host: builds and loads the start scene, then reads commands from standard input
/// until its end (tap NAME, drag NAME TARGET [SECONDS], wait SECONDS) and after each one prints what
/// the game did. A name is a GameObject's name; see SceneBuilder.TouchTarget for what the finger
/// touches. A drag moves the finger in 20 frames to TARGET's 2D collider, else to its origin, and
/// holds it there SECONDS (none by default) before lifting it.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Report report = new Report(SceneBuilder.BuildStart());
        // Loading is run as "wait 0". Frames(0) gives 0 and Math.Max raises it to 1, so exactly
        // one frame runs and its changes print under the title "load".
        Execute(new[] { "wait", "0" }, "load", report);
        // The loop ends when ReadLine returns null at the end of input. Blank lines and lines
        // whose first word starts with # are skipped.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs
            // of it, so "tap   X" gives two words. The title is rejoined with single spaces.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && !words[0].StartsWith("#"))
            {
                Execute(words, string.Join(" ", words), report);
            }
        }
        return 0;
    }

    /// <summary>
    /// Like Unity, the host prints what a script throws and goes on.
    /// </summary>
    static void Execute(string[] words, string title, Report report)
    {
        Console.WriteLine("> " + title);
        try
        {
            Run(words, report);
        }
        catch (Exception e)
        {
            // StackTrace can be null; the ?. then yields null, which the concatenation adds as
            // nothing.
            Console.WriteLine("  error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }
        // Print runs after an error too, so anything sampled before the throw is still printed.
        report.Print();
    }

    static void Run(string[] words, Report report)
    {
        float seconds = 0f;
        // Seconds is parsed only when there are exactly two words. An unparsable or negative
        // number falls through to the unknown-command message.
        if (words[0] == "wait" && words.Length == 2 && Seconds(words[1], out seconds))
        {
            Host.Step(Math.Max(1, Frames(seconds)));
        }
        else if (words[0] == "tap" && words.Length == 2)
        {
            GameObject target = Target(words[1]);
            if (target != null && !Host.Tap(target))
            {
                report.Add("the tap reached nothing");
            }
            // Sample runs even when a target was not found, so whatever the input changed since
            // the last frame is still recorded.
            report.Sample();
        }
        else if (words[0] == "drag" && (words.Length == 3 || words.Length == 4 && Seconds(words[3], out seconds)))
        {
            GameObject from = Target(words[1]);
            GameObject over = Target(words[2]);
            if (from != null && over != null)
            {
                Host.Drag(from, over, 20, Frames(seconds));
            }
            report.Sample();
        }
        else
        {
            Console.WriteLine("  error: unknown command (tap NAME, drag NAME TARGET [SECONDS], wait SECONDS)");
        }
    }

    static bool Seconds(string word, out float seconds)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f;
    }

    static int Frames(float seconds)
    {
        // The 0.001 offset stops float error just above a whole count from adding a frame. With a
        // frame time of 0.02, 1 s gives ceil(50.00x - 0.001) = 50, not 51, and 0 s gives 0.
        return (int)Math.Ceiling(seconds / Host.frameTime - 0.001f);
    }

    static GameObject Target(string name)
    {
        // Find returns null for no match or for several live matches. TouchTarget then swaps in
        // the object the finger actually hits.
        GameObject found = SceneBuilder.Find(name);
        if (found == null)
        {
            Console.WriteLine("  error: no single object named " + name);
            return null;
        }
        return SceneBuilder.TouchTarget(found);
    }
}

/// <summary>
/// Samples the scene after each frame and tells, by game time, the state changes, the touch and blur
/// switches, store requests, analytics posts, the clips that started, each effect played, the
/// parental gate's title, question and answers when it appears, and the objects that appeared,
/// were hidden or went away (the top-most of a subtree, if its name is unique); at the end of a
/// command, the volumes that changed and the watched objects that moved (world pose; local pose
/// under the camera).
/// </summary>
class Report
{
    /// <summary>
    /// Snapshot of one object at a sample. The parent is kept so that a vanished child can be
    /// checked against its parent in both snapshots.
    /// </summary>
    class Seen
    {
        public bool active;
        public GameObject parent;
        public string name;
        public bool isSound;
    }

    readonly SceneBuilder scene;
    readonly List<string> lines = new List<string>();
    /// <summary>
    /// Replaced whole at each Sample rather than updated.
    /// </summary>
    Dictionary<GameObject, Seen> seen = new Dictionary<GameObject, Seen>();
    /// <summary>
    /// Last known playing state and clip per source. A sound is reported when a source starts or
    /// switches clip.
    /// </summary>
    readonly Dictionary<AudioSource, (bool playing, AudioClip clip)> sources = new Dictionary<AudioSource, (bool playing, AudioClip clip)>();
    /// <summary>
    /// Volume per source at the start of the command, or at the source's first sighting.
    /// </summary>
    readonly Dictionary<AudioSource, float> volumes = new Dictionary<AudioSource, float>();
    readonly List<(ParticleSystem system, Vector3 position)> plays = new List<(ParticleSystem system, Vector3 position)>();
    /// <summary>
    /// Pose at the start of the command; lasts holds the pose at the latest sample.
    /// </summary>
    readonly Dictionary<Transform, (Vector3 position, Quaternion rotation)> starts = new Dictionary<Transform, (Vector3 position, Quaternion rotation)>();
    readonly Dictionary<Transform, (Vector3 position, Quaternion rotation)> lasts = new Dictionary<Transform, (Vector3 position, Quaternion rotation)>();
    /// <summary>
    /// Transforms that changed between any two samples of this command, even if they end where they
    /// began.
    /// </summary>
    readonly HashSet<Transform> moving = new HashSet<Transform>();
    readonly Dictionary<Behaviour, bool> switches = new Dictionary<Behaviour, bool>();
    /// <summary>
    /// Number of entries already reported from the store and analytics lists. Later samples read on
    /// from these indices.
    /// </summary>
    int storeRequests;
    int analyticsPosts;
    readonly List<string> frameEvents = new List<string>();
    /// <summary>
    /// Name counts for Unique, built lazily and discarded at each Sample so they match the current
    /// objects.
    /// </summary>
    Dictionary<string, int> nameCounts;

    public Report(SceneBuilder scene)
    {
        this.scene = scene;
        // State changes are queued and written by the next Sample, stamped with its time.
        GameManager.instance.gameStateChanged += () => frameEvents.Add("state: " + GameManager.instance.gameState);
        // The position is captured at play time because the system may move before the sample.
        Host.particlesPlayed = system => plays.Add((system, system.transform.position));
        Host.frameEnded = Sample;
        // This first Sample fills the snapshots and baselines. Begin then discards the lines it
        // produced, so the initial scene is not listed as appeared; only the starting state is
        // added.
        Sample();
        Begin();
        Add("state: " + GameManager.instance.gameState);
    }

    public void Add(string text)
    {
        // Time is right-aligned in six characters with two decimals, e.g. 1.5 prints as "  1.50".
        lines.Add(string.Format(CultureInfo.InvariantCulture, "  {0,6:0.00} {1}", Time.time, text));
    }

    /// <summary>
    /// Compares the scene with the last sample and records what changed since.
    /// </summary>
    public void Sample()
    {
        nameCounts = null;
        var sounds = new List<string>();
        // Plays are turned into text and cleared, so each effect is reported once.
        var effects = plays.Select(p => Label(p.system.gameObject) + " at " + Format(p.position)).ToList();
        plays.Clear();
        var now = new Dictionary<GameObject, Seen>();
        foreach (GameObject go in Host.objects)
        {
            // Entries comparing equal to null drop out of now, and so can be reported as gone.
            if (go == null)
            {
                continue;
            }
            Transform parent = go.transform.parent;
            // Children of a SoundKit object are kept out of the appeared, hidden and gone lists.
            bool isSound = parent != null && parent.GetComponent<SoundKit>() != null;
            now[go] = new Seen { active = go.activeInHierarchy, parent = parent != null ? parent.gameObject : null, name = go.name, isSound = isSound };
            foreach (AudioSource source in go.GetComponents<AudioSource>())
            {
                sources.TryGetValue(source, out var before);
                // A new source's tuple defaults to (false, null), so a source already playing when
                // first seen is reported.
                if (source.isPlaying && (!before.playing || before.clip != source.clip))
                {
                    sounds.Add((source.clip != null ? source.clip.name : "?") + (source.loop ? " (loop)" : ""));
                }
                if (!volumes.ContainsKey(source))
                {
                    volumes[source] = source.volume;
                }
                sources[source] = (source.isPlaying, source.clip);
            }
        }
        var appeared = new List<string>();
        var hidden = new List<string>();
        foreach (var pair in now)
        {
            bool had = seen.TryGetValue(pair.Key, out Seen before);
            bool active = pair.Value.active;
            // Skips an object whose active state did not change, a new object that is inactive,
            // and sound objects. A new active object counts as appeared.
            if ((had ? before.active == active : !active) || pair.Value.isSound)
            {
                continue;
            }
            GameObject parent = pair.Value.parent;
            // Skips a child whose parent switched to the same state in this sample. For example,
            // hiding a panel with its three buttons gives one "hidden: Panel".
            if (parent != null && now.TryGetValue(parent, out Seen parentNow) && parentNow.active == active
                && (!seen.TryGetValue(parent, out Seen parentBefore) || parentBefore.active != active))
            {
                continue;
            }
            // Objects with duplicate names are not listed at all.
            if (Unique(pair.Value.name))
            {
                (active ? appeared : hidden).Add(pair.Value.name);
            }
        }
        // Only the top of a removed subtree is listed: the parent is none, unknown, or still
        // present. ReferenceEquals tests for a real null, so a destroyed parent still goes through
        // the dictionary checks.
        var gone = seen.Where(p => !now.ContainsKey(p.Key) && !p.Value.isSound
            && (ReferenceEquals(p.Value.parent, null) || !seen.ContainsKey(p.Value.parent) || now.ContainsKey(p.Value.parent))).Select(p => p.Value.name).ToList();
        seen = now;

        foreach (string text in frameEvents)
        {
            Add(text);
        }
        frameEvents.Clear();
        // The first sample only stores each state; later ones report "touch" or "camera blur"
        // turning on or off.
        foreach (Behaviour behaviour in new Behaviour[] { scene.touchRaycaster, scene.gameDelegate.mainCamera })
        {
            if (switches.TryGetValue(behaviour, out bool was) && was != behaviour.isActiveAndEnabled)
            {
                Add((behaviour == scene.touchRaycaster ? "touch" : "camera blur") + (was ? " off" : " on"));
            }
            switches[behaviour] = behaviour.isActiveAndEnabled;
        }
        List<string> requests = scene.gameManager.storeKit.requests;
        for (; storeRequests < requests.Count; storeRequests++)
        {
            Add("store asked for " + requests[storeRequests]);
        }
        var posted = scene.gameManager.analyticsKit.posted;
        for (; analyticsPosts < posted.Count; analyticsPosts++)
        {
            Add("analytics: " + posted[analyticsPosts].name + " " + string.Join(", ", posted[analyticsPosts].parameters.Select(
                p => p.Key + " " + (p.Value is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : p.Value))));
        }
        AddList("sound", sounds);
        AddList("effect", effects);
        AddList("appeared", appeared);
        ParentalGate gate = scene.parentalGate;
        // The gate's content is printed only when the gate itself is listed as appeared.
        if (appeared.Contains(gate.name))
        {
            Add("gate: " + gate.title + ", " + gate.question + " = ? " + string.Join(", ", gate.choices.Select((c, i) => "GateAnswer" + i + " " + c)));
        }
        AddList("hidden", hidden);
        AddList("gone", gone);

        foreach (Transform watched in scene.watched)
        {
            if (watched == null)
            {
                continue;
            }
            var pose = Pose(watched);
            // A transform counts as moving on any change of position, or on a turn over 0.1
            // degrees. Its first sighting only records the pose.
            if (lasts.TryGetValue(watched, out var last) && (last.position != pose.position || Quaternion.Angle(last.rotation, pose.rotation) > 0.1f))
            {
                moving.Add(watched);
            }
            // Keeps the pose from Begin or from first sight, so starts holds where the command
            // began.
            if (!starts.ContainsKey(watched))
            {
                starts[watched] = pose;
            }
            lasts[watched] = pose;
        }
    }

    /// <summary>
    /// Prints what was recorded since the last print, then starts a new command.
    /// </summary>
    public void Print()
    {
        foreach (var pair in volumes)
        {
            // Reports volume changes over 0.01 against the command's baseline. Destroyed sources
            // are skipped.
            if (pair.Key != null && Mathf.Abs(pair.Key.volume - pair.Value) > 0.01f)
            {
                lines.Add(string.Format(CultureInfo.InvariantCulture, "         volume {0} {1:0.##} -> {2:0.##}", pair.Key.clip != null ? pair.Key.clip.name : "?", pair.Value, pair.Key.volume));
            }
        }
        // Moving objects that are inactive now are not reported.
        foreach (Transform watched in moving.Where(t => t != null && t.gameObject.activeInHierarchy))
        {
            var start = starts[watched];
            var end = Pose(watched);
            string text = Label(watched.gameObject);
            if ((end.position - start.position).magnitude > 0.01f)
            {
                text += " moved " + Format(start.position) + " -> " + Format(end.position);
            }
            if (Quaternion.Angle(start.rotation, end.rotation) > 0.5f)
            {
                text += " turned " + Format(start.rotation.eulerAngles) + " -> " + Format(end.rotation.eulerAngles);
            }
            // The text still equals the label when neither threshold (0.01 distance, 0.5 degrees)
            // was passed. The object moved during the command but ended at its start.
            lines.Add("         " + (text == Label(watched.gameObject) ? text + " moved and came back" : text));
        }
        if (lines.Count == 0)
        {
            lines.Add("         (nothing)");
        }
        foreach (string line in lines)
        {
            Console.WriteLine(line);
        }
        Begin();
    }

    void Begin()
    {
        lines.Clear();
        moving.Clear();
        starts.Clear();
        volumes.Clear();
        // This command's last poses become the next command's start poses.
        foreach (var pair in lasts)
        {
            starts[pair.Key] = pair.Value;
        }
        foreach (AudioSource source in sources.Keys.Where(s => s != null))
        {
            volumes[source] = source.volume;
        }
    }

    void AddList(string kind, List<string> names)
    {
        if (names.Count > 0)
        {
            Add(kind + ": " + string.Join(", ", names));
        }
    }

    static (Vector3 position, Quaternion rotation) Pose(Transform t)
    {
        // Under the camera, the local pose is used. Otherwise every move of the camera would show
        // as a move of each object hanging under it.
        bool underCamera = t.parent != null && t.parent.GetComponentInParent<Camera>() != null;
        return underCamera ? (t.localPosition, t.localRotation) : (t.position, t.rotation);
    }

    /// <summary>
    /// The object's name, prefixed with its ancestors up to the first one whose name is unique when
    /// its own is not.
    /// </summary>
    string Label(GameObject go)
    {
        string label = go.name;
        // Prefixes ancestor names until a unique name or the root is reached. Two "View" objects,
        // for example, give "Father/View" when Father is unique.
        for (Transform t = go.transform; !Unique(t.name) && t.parent != null; t = t.parent)
        {
            label = t.parent.name + "/" + label;
        }
        return label;
    }

    bool Unique(string name)
    {
        if (nameCounts == null)
        {
            nameCounts = Host.objects.Where(o => o != null).GroupBy(o => o.name).ToDictionary(g => g.Key, g => g.Count());
        }
        // A name missing from the counts is treated as not unique.
        return nameCounts.TryGetValue(name, out int count) && count == 1;
    }

    static string Format(Vector3 v)
    {
        // Adding 0.0 turns a rounded -0 into 0, so -0.001 prints "0" rather than "-0".
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", Math.Round(v.x, 2) + 0.0, Math.Round(v.y, 2) + 0.0, Math.Round(v.z, 2) + 0.0);
    }
}
