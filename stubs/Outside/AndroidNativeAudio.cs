// Stand-in for Android Native Audio (the device's SoundPool): makes no sound; keeps the pool, the loaded files
// and the live streams with their volume, loop, rate and priority.
using System;
using System.Collections.Generic;

public static class AndroidNativeAudio
{
    public class Stream
    {
        public int fileId, priority, loop;
        public float leftVolume, rightVolume, rate;
        public bool paused;
    }

    public static int maxStreams;
    public static readonly Dictionary<int, string> files = new Dictionary<int, string>();
    public static readonly Dictionary<int, Stream> streams = new Dictionary<int, Stream>();
    static int lastFileId, lastStreamId;

    public static void makePool(int maxStreams = 16) { AndroidNativeAudio.maxStreams = maxStreams; }

    public static void releasePool()
    {
        maxStreams = 0;
        files.Clear();
        streams.Clear();
    }

    /// <summary>Gives the new file id to the callback at once.</summary>
    public static int load(string audioFile, bool usePersistentDataPath = false, Action<int> callback = null)
    {
        files[++lastFileId] = audioFile;
        callback?.Invoke(lastFileId);
        return lastFileId;
    }

    public static void unload(int fileId) { files.Remove(fileId); }

    /// <summary>A new stream id above 0, or -1 for a file that is not loaded. A full pool drops its oldest stream.</summary>
    public static int play(int fileId, float leftVolume = 1, float rightVolume = -1, int priority = 1, int loop = 0, float rate = 1)
    {
        if (!files.ContainsKey(fileId)) return -1;
        if (streams.Count >= maxStreams && streams.Count > 0)
            foreach (var id in streams.Keys) { streams.Remove(id); break; }
        streams[++lastStreamId] = new Stream
        {
            fileId = fileId, leftVolume = leftVolume, rightVolume = rightVolume < 0 ? leftVolume : rightVolume,
            priority = priority, loop = loop, rate = rate,
        };
        return lastStreamId;
    }

    public static void stop(int streamId) { streams.Remove(streamId); }

    public static void setVolume(int streamId, float leftVolume, float rightVolume = -1)
    {
        if (streams.TryGetValue(streamId, out var s)) { s.leftVolume = leftVolume; s.rightVolume = rightVolume < 0 ? leftVolume : rightVolume; }
    }

    public static void setPriority(int streamId, int priority)
    {
        if (streams.TryGetValue(streamId, out var s)) s.priority = priority;
    }

    public static void pauseAll() { foreach (var s in streams.Values) s.paused = true; }
    public static void resumeAll() { foreach (var s in streams.Values) s.paused = false; }
}
