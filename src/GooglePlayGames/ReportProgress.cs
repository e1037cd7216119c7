namespace GooglePlayGames
{
    using System;

    /// <summary>
    /// A delegate that reports progress towards an achievement or event.
    /// </summary>
    /// <param name="id">Id of achievement or event that this progress pertains to.</param>
    /// <param name="progress">Current progress towards this achievement or event.</param>
    /// <param name="callback">Callback invoked with whether the report succeeded.</param>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
