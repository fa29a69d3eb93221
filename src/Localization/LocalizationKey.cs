namespace NordeTix.Localization
{
	/// <summary>
	/// One key per text the screens show; key i is line i of a language file.
	/// </summary>
	public enum LocalizationKey
	{
		Play,
		Best,
		Score,
		Coins,
		Speed,
		TripleShot,
		NextToyAt,
		PrivacyPolicyTitle,
		PrivacyPolicyText,
		Accept,
		OutOfLivesTitle,
		WatchVideoToRevive,
		NoThanks,
		GameOverTitle,
		DoubleCoins,
		Continue,
		HoldToShoot
	}
}
