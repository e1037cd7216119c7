namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Defines layout position in which pop-up views will appear.
    /// </summary>
    public enum Gravity
    {
       TOP = 48,
       BOTTOM = 80,
       LEFT = 3,
       RIGHT = 5,
       CENTER_HORIZONTAL = 1
    }
}
