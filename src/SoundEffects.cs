/// <summary>
/// Effects that AudioManager plays; InGame and MainMenu have no case there and are ignored.
/// </summary>
public enum SoundEffects
{
	Jump,
	FallWater,
	FallGarbage,
	FallSpace,
	GameOver,
	Countdown,
	ButtonPress,
	BuyButton,
	BonusDiamonds,
	CharacterSwap,
	BackgroundSwap,
	Sheep,
	Ice,
	InGame,
	MainMenu
}
