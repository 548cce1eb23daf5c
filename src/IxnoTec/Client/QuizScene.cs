namespace IxnoTec.Client
{
	/// <summary>
	/// Scene the player comes from (MatchDataScript.PreviousScene)
	/// </summary>
	public enum QuizScene
	{
		LoginScene,
		LobbyScene,
		GameScene
	}
}
