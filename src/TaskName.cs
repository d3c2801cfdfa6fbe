/// <summary>
/// none is 0, so an unassigned TaskName field reads as none.
/// </summary>
public enum TaskName
{
    none,
    Home_WifeToWork,
    Home_WifeToDanceClub,
    PedestrianToLunch
}
