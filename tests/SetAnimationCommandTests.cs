/*
 * Checks that SetAnimationCommand lets the flowchart move on at once and flips the character
 * immediately. Its Animator triggers fire later, once the _duration of game time has passed
 * through Time.Advance. The two commands differ only in useMultipleAnimation.
 */
using Fungus;
using UnityEngine;
using Xunit;

public class SetAnimationCommandTests
{
    [Fact]
    public void TriggersFireAfterTheDelayWhileTheFlowchartGoesOnAtOnce()
    {
        Scene.New();
        var annObject = Scene.Create("Ann");
        var animator = Scene.Add<Animator>(Scene.Create("Body", annObject));
        var ann = Scene.Add<Character>(annObject);
        var flowchartObject = Scene.Create("Flowchart");
        var flowchart = Scene.Add<Flowchart>(flowchartObject);
        Scene.Add<SetAnimationCommand>(flowchartObject, ("character", ann), ("isFlipped", true), ("_duration", new FloatData(2f)),
            ("primaryAnimation", SetAnimationCommand.PrimaryAnimTypes.MouthHappiness), ("secondaryAnimation", SetAnimationCommand.SecondaryAnimTypes.Walking));
        Scene.Add<SetAnimationCommand>(flowchartObject, ("character", ann), ("useMultipleAnimation", false), ("_duration", new FloatData(2f)),
            ("secondaryAnimation", SetAnimationCommand.SecondaryAnimTypes.Sadness));
        Scene.Load();

        flowchart.Execute();

        // Both commands have already continued, so the flowchart has ended before any game time
        // passes.
        Assert.Null(flowchart.ActiveCommand);
        Assert.Equal(-1f, annObject.transform.localScale.x);
        // At 1.5 seconds neither two-second delay is due.
        Time.Advance(1.5f);
        Assert.Empty(animator.Triggers);
        Time.Advance(0.5f);
        // Both commands are due at 2.0. Time.Advance orders by due time with a stable sort, so
        // equal times fire in scheduling order. The single-animation command adds only its
        // secondary trigger.
        Assert.Equal(new[] { "MouthHappiness", "Walking", "Sadness" }, animator.Triggers);
    }
}
