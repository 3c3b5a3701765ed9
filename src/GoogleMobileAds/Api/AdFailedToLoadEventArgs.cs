// The AdFailedToLoadEventArgs type is a part of Google Mobile Ads Unity plugin.
// It is used to retrieve values for AdFailedToLoad handler.

namespace GoogleMobileAds.Api
{
    using System;
    
    /// <summary>
    /// Holds the failure message passed to AdFailedToLoad handlers.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
