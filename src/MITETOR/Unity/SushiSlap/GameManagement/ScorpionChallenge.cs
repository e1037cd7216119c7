/*
 * Counting challenge for the Scorpipan skin, completed at count 100.
 */
namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class ScorpionChallenge : Challenge
    {
        public ScorpionChallenge () : base (ChallengeType.Scorpion, SkinType.Scorpipan, 100)
        {
        }
    }
}
