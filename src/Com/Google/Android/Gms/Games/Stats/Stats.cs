/*
 * Declares a stats service whose loadPlayerStats returns a pending result for a client and flag.
 */
namespace Com.Google.Android.Gms.Games.Stats {
public interface Stats {
		Google.Android.Gms.Common.Api.PendingResult<Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
}

/// <summary>
/// A result that also supplies the loaded PlayerStats.
/// </summary>
public interface Stats_LoadPlayerStatsResult : Google.Android.Gms.Common.Api.Result {
		PlayerStats getPlayerStats();
}
}
