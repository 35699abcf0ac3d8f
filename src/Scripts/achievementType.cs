/// <summary>
/// The two kinds stored in achievement.achievementType: overall and perIndividualGame.
/// </summary>
public enum achievementType
{
	overall,
	perIndividualGame
}
