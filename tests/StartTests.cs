/*
 * Checks the base scene's first prompt after the tutorial: with one of two hangar planes damaged,
 * a mechanic message with its portrait and radio clip appears.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheMechanicReportsOneDamagedPlaneAfterTheTutorial()
    {
        Game.New(eTutorial.Finished);
        Scenes.Hangar(2)[1].hp = 50;
        Scenes.Persistent();
        BaseScene b = Scenes.Base();

        // The box must still be closed at 2.5 seconds of simulated time and open by 3.5.
        Engine.Run(2.5f);
        Assert.False(MessageBox.IsOpen());
        Engine.Run(1);
        Assert.True(MessageBox.IsOpen());
        Assert.Equal(Trl.Get("t_MechanicPlaneDamaged"), Game.Unwrapped(b.messageBox.tm));
        Assert.True(b.messageBox.portraits[1].activeSelf);
        Assert.Equal("MechanicPlaneDamaged", Radio.current);
        Assert.Empty(Engine.errors);
    }
}
