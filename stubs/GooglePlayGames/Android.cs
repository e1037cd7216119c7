// Stand-in for the Android Play services types (Com.Google.Android.Gms) that src/Com names:
// plain empty types, nothing more.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
	public class GoogleApiClient { }
	public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
