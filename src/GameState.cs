/// <summary>
/// States of GameManager's match state machine; the game opens on the main menu.
/// </summary>
public enum GameState
{
	Menu,
	LoadingQueue,
	InGame,
	Paused,
	Countdown,
	Unpause,
	GameOver,
	Store,
	Credits,
	BeforeCountDown,
	WatchingVideo,
	ActivatingPower
}
