// Stand-in for the Deema ad SDK: no ad network. A built video reports ready through its callback at once; Play reports
// the outcome chosen in DeemaSDK.playOutcome (view complete unless a test asks for another) and, with preload on,
// reports ready again. A native ad answers GetObject with placeholder assets (title, description, icon and banner).
using System;
using UnityEngine;

namespace Deema
{
    public enum AdOutcome { Complete, Dismissed, Canceled, Error }

    public class DeemaError
    {
        public string Message;
        public override string ToString() { return "Deema error: " + Message; }
    }

    public class DeemaSDK
    {
        public static readonly DeemaSDK Instance = new DeemaSDK();
        /// <summary>What the next Video.Play reports; tests may set it.</summary>
        public static AdOutcome playOutcome = AdOutcome.Complete;

        public VideoBuilder CreateVideo() { return new VideoBuilder(); }
        public NativeBuilder CreateNative() { return new NativeBuilder(); }
    }

    public class DialogConfig
    {
        public string title;
        public string description;
    }

    public class VideoBuilder
    {
        readonly Video video = new Video();

        public VideoBuilder SetPlacementId(string placementId) { video.placementId = placementId; return this; }

        /// <summary>Callbacks: view complete (placement id), error, ready, dismissed, canceled.</summary>
        public VideoBuilder SetVideoCallback(Action<string> onComplete, Action<DeemaError> onError, Action onReady, Action onDismissed, Action onCanceled)
        {
            video.onComplete = onComplete; video.onError = onError; video.onReady = onReady;
            video.onDismissed = onDismissed; video.onCanceled = onCanceled;
            return this;
        }

        public VideoBuilder SetDialogConfig(DialogConfig config) { return this; }
        public VideoBuilder SetPreloadDisabled(bool disabled) { video.preloadDisabled = disabled; return this; }

        public Video Build()
        {
            var v = video.Copy();
            v.onReady?.Invoke();
            return v;
        }
    }

    public class Video
    {
        internal string placementId;
        internal bool preloadDisabled;
        internal Action<string> onComplete;
        internal Action<DeemaError> onError;
        internal Action onReady, onDismissed, onCanceled;

        internal Video Copy() { return (Video)MemberwiseClone(); }

        public void Play()
        {
            Debug.Log("Deema: video " + placementId + " shown: " + DeemaSDK.playOutcome);
            switch (DeemaSDK.playOutcome)
            {
                case AdOutcome.Complete: onComplete?.Invoke(placementId); break;
                case AdOutcome.Dismissed: onDismissed?.Invoke(); break;
                case AdOutcome.Canceled: onCanceled?.Invoke(); break;
                default: onError?.Invoke(new DeemaError { Message = "no ad" }); break;
            }
            if (!preloadDisabled)
                onReady?.Invoke();
        }
    }

    public class Banner { }

    public class NativeBuilder
    {
        string placementId;
        public NativeBuilder SetPlacementId(string placementId) { this.placementId = placementId; return this; }
        public Native Build() { return new Native { placementId = placementId }; }
    }

    public class Native
    {
        internal string placementId;

        public void GetObject(Action<NativeResponse> onResponse, Action<DeemaError> onError)
        {
            onResponse?.Invoke(new NativeResponse(placementId));
        }
    }

    public class NativeText { public string Text; }

    /// <summary>Picture holds PNG bytes of Width x Height pixels.</summary>
    public class NativeImage
    {
        public int Width, Height;
        public byte[] Picture;
    }

    public class NativeAssets
    {
        public NativeText titel;
        public NativeText[] description;
        public NativeImage[] image;
    }

    public class NativeResponse
    {
        // Plain-colour PNGs: a 64 x 64 icon and a 320 x 180 banner.
        const string Icon = "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAIAAAAlC+aJAAAAT0lEQVR42u3PQQkAAAgEsItjRCMaywi+hcEKLNP1WgQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQELgsA5oFL7wUmagAAAABJRU5ErkJggg==";
        const string Banner = "iVBORw0KGgoAAAANSUhEUgAAAUAAAAC0CAIAAABqhmJGAAABk0lEQVR42u3TAQkAAAzDsMm5xEu8rOsYBKKg0MweUCoSgIEBAwMGBgMDBgYMDBgYDAwYGDAwGBgwMGBgwMBgYMDAgIEBA4OBAQMDBgYDAwYGDAwYGAwMGBgwMGBgMDBgYMDAYGDAwICBAQODgQEDAwYGA6sABgYMDBgYDAwYGDAwYGAwMGBgwMBgYMDAgIEBA4OBAQMDBgYMDAYGDAwYGAwMGBgwMGBgMDBgYMDAgIHBwICBAQODgQEDAwYGDAwGBgwMGBgMDBgYMDBgYDAwYGDAwICBwcCAgQEDg4EBAwMGBgwMBgYMDBgYMDAYGDAwYGAwMGBgwMCAgcHAgIEBAwMGBgMDBgYMDAYGDAwYGDAwGBgwMGBgMDBgYMDAgIHBwICBAQMDBgYDAwYGDAwGBgwMGBgwMBgYMDBgYMDAYGDAwICBwcCAgQEDAwYGAwMGBgwMBlYBDAwYGDAwGBgwMGBgwMBgYMDAgIHBwICBAQMDBgYDAwYGDAwYGAwMGBgwMBgYMDBgYMDAYGDAwICBAQNDtweN3XqFK45MFgAAAABJRU5ErkJggg==";
        readonly string placementId;

        public NativeAssets AssetsDM = new NativeAssets
        {
            titel = new NativeText { Text = "تبلیغ نمونه" },
            description = new[] { new NativeText { Text = "متن نمونه تبلیغ" } },
            image = new[]
            {
                new NativeImage { Width = 64, Height = 64, Picture = Convert.FromBase64String(Icon) },
                new NativeImage { Width = 320, Height = 180, Picture = Convert.FromBase64String(Banner) },
            },
        };

        internal NativeResponse(string placementId) { this.placementId = placementId; }

        public void OnNativeAdClick() { Debug.Log("Deema: native ad " + placementId + " clicked"); }
        public void OnNativeAdDisplay() { Debug.Log("Deema: native ad " + placementId + " displayed"); }
        public string GetRedirectUrl() { return "https://example.com/ad"; }
    }
}
