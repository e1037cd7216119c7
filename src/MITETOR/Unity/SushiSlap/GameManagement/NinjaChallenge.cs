namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class NinjaChallenge : Challenge
    {
        public NinjaChallenge () : base (ChallengeType.Ninja, SkinType.Ninja, 13)
        {

        }

        /// <summary>
        /// Gets how many waves must be completed in a row in order to obtain the skin.
        /// </summary>
        /// <value>The duration.</value>
        public override int duration
        {
            get
            {
                return threshold;
            }
        }
    }
}
