// Stand-in for Unity's social platform interfaces (UnityEngine.SocialPlatforms): only the types, which the Google Play
// Games stand-in implements. No social service is reached from here.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser has many more members.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface IAchievement
    {
    }
}
