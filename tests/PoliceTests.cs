/*
 * Checks that the first police alert only warns. The second starts the chase: the car follows the
 * player with its lights on and traffic AI off.
 */
using GoToTown;
using Xunit;

public class PoliceTests : SceneTest
{
    [Fact]
    public void FirstAlertIsAWarningTheSecondStartsTheChase()
    {
        var follow = Get<VehicleFollowInput>("PoliceCar");
        PoliceStation.instance.AlertAllPoliceCars();
        Assert.False(follow.enabled);

        PoliceStation.instance.AlertAllPoliceCars();
        Assert.True(follow.enabled);
        Assert.Same(Find("Player").transform, follow.targetTransform);
        Assert.True(Get<PoliceLights>("PoliceCar").enabled);
        Assert.False(Get<TSTrafficAI>("PoliceCar").enabled);
    }
}
