using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshStartShowsTheMenuAndATapStartsTheTutorial()
    {
        Launch.Fresh();
        Assert.Contains("UI PreGame", Program.Describe());
        Assert.Contains("message \"Tap to jump\"", Program.Describe());

        Program.Tap(0.25f);
        Host.Step(2f);
        Assert.Contains("message \"Tap to jump up and to the side\"", Program.Describe());
    }
}
