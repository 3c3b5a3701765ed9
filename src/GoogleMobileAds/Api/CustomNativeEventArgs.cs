// The CustomNativeEventArgs type is a part of Google Mobile Ads Unity plugin.
// It is used to retrieve values for NativeCustomTemplateAd handler.

namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Passes the custom native template ad to its event handler.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
