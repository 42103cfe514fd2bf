// Stand-in of FFImageLoading.Forms, written for this app's headless host.
// An Image with the caching and loading settings the app sets; the host loads nothing, so they are only kept.
using System;
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Derives from the Xamarin.Forms Image, so Source and Aspect come from Image; FFImageLoading's
    /// own CachedImage derives from View and declares those itself.
    /// </summary>
    public class CachedImage : Image
    {
        /// <summary>
        /// CacheDuration, CacheType and FadeAnimationEnabled are non-nullable here with fixed
        /// defaults, while FFImageLoading makes them nullable and falls back to its global
        /// configuration on null.
        /// </summary>
        public static readonly BindableProperty CacheDurationProperty = Create(nameof(CacheDuration), typeof(TimeSpan), TimeSpan.FromDays(30));
        public static readonly BindableProperty CacheTypeProperty = Create(nameof(CacheType), typeof(CacheType), CacheType.All);
        public static readonly BindableProperty DownsampleHeightProperty = Create(nameof(DownsampleHeight), typeof(double), 0d);
        public static readonly BindableProperty DownsampleWidthProperty = Create(nameof(DownsampleWidth), typeof(double), 0d);
        public static readonly BindableProperty DownsampleToViewSizeProperty = Create(nameof(DownsampleToViewSize), typeof(bool), false);
        public static readonly BindableProperty DownsampleUseDipUnitsProperty = Create(nameof(DownsampleUseDipUnits), typeof(bool), false);
        public static readonly BindableProperty FadeAnimationEnabledProperty = Create(nameof(FadeAnimationEnabled), typeof(bool), true);
        public static readonly BindableProperty LoadingPriorityProperty = Create(nameof(LoadingPriority), typeof(LoadingPriority), LoadingPriority.Normal);
        public static readonly BindableProperty RetryCountProperty = Create(nameof(RetryCount), typeof(int), 3);
        public static readonly BindableProperty RetryDelayProperty = Create(nameof(RetryDelay), typeof(int), 250);
        public static readonly BindableProperty LoadingPlaceholderProperty = Create(nameof(LoadingPlaceholder), typeof(ImageSource), null);
        public static readonly BindableProperty ErrorPlaceholderProperty = Create(nameof(ErrorPlaceholder), typeof(ImageSource), null);
        public static readonly BindableProperty TransformationsProperty =
            BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), null,
                defaultValueCreator: b => new List<ITransformation>());

        static BindableProperty Create(string name, Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(CachedImage), defaultValue);

        public TimeSpan CacheDuration { get => (TimeSpan)GetValue(CacheDurationProperty); set => SetValue(CacheDurationProperty, value); }
        public CacheType CacheType { get => (CacheType)GetValue(CacheTypeProperty); set => SetValue(CacheTypeProperty, value); }
        public double DownsampleHeight { get => (double)GetValue(DownsampleHeightProperty); set => SetValue(DownsampleHeightProperty, value); }
        public double DownsampleWidth { get => (double)GetValue(DownsampleWidthProperty); set => SetValue(DownsampleWidthProperty, value); }
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
        public bool DownsampleUseDipUnits { get => (bool)GetValue(DownsampleUseDipUnitsProperty); set => SetValue(DownsampleUseDipUnitsProperty, value); }
        public bool FadeAnimationEnabled { get => (bool)GetValue(FadeAnimationEnabledProperty); set => SetValue(FadeAnimationEnabledProperty, value); }
        public LoadingPriority LoadingPriority { get => (LoadingPriority)GetValue(LoadingPriorityProperty); set => SetValue(LoadingPriorityProperty, value); }
        public int RetryCount { get => (int)GetValue(RetryCountProperty); set => SetValue(RetryCountProperty, value); }
        public int RetryDelay { get => (int)GetValue(RetryDelayProperty); set => SetValue(RetryDelayProperty, value); }
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public List<ITransformation> Transformations { get => (List<ITransformation>)GetValue(TransformationsProperty); set => SetValue(TransformationsProperty, value); }
    }
}
