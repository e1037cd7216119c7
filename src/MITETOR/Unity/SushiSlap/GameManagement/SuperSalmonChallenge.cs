namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class SuperSalmonChallenge : Challenge
    {
        public SuperSalmonChallenge () : base (ChallengeType.SuperSalmon, SkinType.SuperSalmon, 7)
        {

        }

        /// <summary>
        /// Gets the duration.
        /// This is 0 because the challenge does not rely on a sequence of waves.
        /// </summary>
        /// <value>The duration.</value>
        public override int duration
        {
            get
            {
                return 0;
            }
        }

        public override void Reset ()
        {
            // there is no reason to reset any progress as rescuing anyone all 7 should
            // be put on equal footing
        }
    }
}
