// Plain stand-ins for the engine's plug-ins the scripts use: the video player (no decoding; it
// keeps its path and play state and raises its events as a player would), the dropdown, the AR
// image targets (the host reports a target found or lost) and the status-bar helper.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    /// <summary>
    /// Only None exists here, whereas AVPro's enum also names load and decode failures.
    /// </summary>
    public enum ErrorCode { None }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { Started, FirstFrameReady, FinishedPlaying, Closing, Stalled, Unstalled, StartedBuffering }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }
        enum State { Closed, Loading, Ready, Playing, Paused, Finished }

        public FileLocation m_VideoLocation;
        public string m_VideoPath;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        /// <summary>What the stream would report as its length.</summary>
        public float durationMs;
        public MediaPlayerEvent Events = new MediaPlayerEvent();

        [NonSerialized] State state;
        [NonSerialized] bool autoPlay;
        [NonSerialized] readonly Queue<MediaPlayerEvent.EventType> pending = new Queue<MediaPlayerEvent.EventType>();

        public sealed class ControlApi
        {
            readonly MediaPlayer player;
            internal ControlApi(MediaPlayer player) { this.player = player; }
            public bool IsPlaying() => player.state == State.Playing;
            public bool IsPaused() => player.state == State.Paused;
            public void Play() => player.Play();
            public void Pause() { if (player.state == State.Playing) player.state = State.Paused; }
        }

        public sealed class InfoApi
        {
            readonly MediaPlayer player;
            internal InfoApi(MediaPlayer player) { this.player = player; }
            public float GetDurationMs() => player.durationMs;
        }

        public ControlApi Control => new ControlApi(this);
        public InfoApi Info => new InfoApi(this);

        void Start()
        {
            if (m_AutoOpen && !string.IsNullOrEmpty(m_VideoPath) && state == State.Closed)
                OpenVideoFromFile(m_VideoLocation, m_VideoPath, m_AutoStart);
        }

        /// <summary>
        /// The path is never checked, so a missing file still goes on to FirstFrameReady, where
        /// AVPro would raise an error event instead.
        /// </summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location;
            m_VideoPath = path;
            this.autoPlay = autoPlay;
            state = State.Loading;
            pending.Enqueue(MediaPlayerEvent.EventType.StartedBuffering);
            return true;
        }

        void Play()
        {
            if (state == State.Closed || state == State.Playing) return;
            if (state == State.Loading) { autoPlay = true; return; }
            state = State.Playing;
            pending.Enqueue(MediaPlayerEvent.EventType.Started);
        }

        public void Stop() { if (state == State.Playing) state = State.Paused; }

        public void CloseVideo()
        {
            state = State.Closed;
            pending.Clear(); // an open still loading is dropped with its events
            Raise(MediaPlayerEvent.EventType.Closing);
        }

        /// <summary>The host's report that the stream reached its end.</summary>
        public void ReachEnd()
        {
            if (state == State.Closed) return;
            state = State.Finished;
            Raise(MediaPlayerEvent.EventType.FinishedPlaying);
        }

        void Update()
        {
            if (pending.Count > 0) { Raise(pending.Dequeue()); return; }
            if (state != State.Loading) return;
            state = State.Ready;
            if (autoPlay) { state = State.Playing; Raise(MediaPlayerEvent.EventType.Started); }
            Raise(MediaPlayerEvent.EventType.FirstFrameReady);
        }

        void Raise(MediaPlayerEvent.EventType type)
        {
            try { Events.Invoke(this, type, ErrorCode.None); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class ApplyToMesh : MonoBehaviour
    {
        public MediaPlayer Player { get; set; }
    }
}

namespace Michsky.UI.ModernUIPack
{
    public class CustomDropdown : MonoBehaviour
    {
        [Serializable]
        public class Item
        {
            public string itemName = "";
        }

        public List<Item> dropdownItems = new List<Item>();
    }
}

namespace easyar
{
    /// <summary>An image target; the host reports it found (shown) or lost (hidden).</summary>
    public class ImageTargetController : MonoBehaviour
    {
        [Serializable]
        public class ImageFileSourceData
        {
            public string Path = "";
            public string Name = "";
        }

        public ImageFileSourceData ImageFileSource = new ImageFileSourceData();
        public event Action TargetFound;
        public event Action TargetLost;

        public void Found()
        {
            gameObject.SetActive(true);
            TargetFound?.Invoke();
        }

        public void Lost()
        {
            TargetLost?.Invoke();
            gameObject.SetActive(false);
        }
    }
}

/// <summary>Stand-in for the status-bar helper (a device feature): it only keeps the values.</summary>
public static class ApplicationChrome
{
    public enum States { Unknown, VisibleOverContent }
    public static uint statusBarColor { get; set; }
    public static States statusBarState { get; set; }
    public static States navigationBarState { get; set; }
}
