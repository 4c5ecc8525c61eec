namespace TELTATRO.CloudKit.Models.Team
{
    /// <summary>
    /// A team; the richer team models derive from it.
    /// </summary>
    public class TeamModel
    {
    }
}
