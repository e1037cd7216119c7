/*
 * Counting challenge for the Panccolo skin, completed at count 300.
 */
namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class PancalloChallenge : Challenge
    {
        public PancalloChallenge () : base (ChallengeType.Pancallo, SkinType.Panccolo, 300)
        {

        }
    }
}
