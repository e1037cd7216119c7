// Stand-in for the Play Games services plug-in (GooglePlayGames), a sign-in service: plain empty
// types named by src/GooglePlayGames, nothing more.
namespace GooglePlayGames
{
	public class TokenClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus { Success = 1 }
	public enum CommonStatusCodes { Success = 0 }
	public class PlayerStats { }
	public class PlayGamesClientConfiguration { }
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
}
