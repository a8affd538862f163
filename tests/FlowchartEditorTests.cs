/*
 * Checks what the flowchart editor shows for SayAnimation and SetAnimationCommand: the summary
 * text and the button colour. No Scene.Load is called, so nothing is enabled and no command runs.
 * Only values computed from the fields set here are compared.
 */
using Fungus;
using UnityEngine;
using Xunit;

public class FlowchartEditorTests
{
    [Fact]
    public void CommandsAreListedWithTheirSummariesAndColours()
    {
        Scene.New();
        var flowchartObject = Scene.Create("Flowchart");
        Scene.Add<Flowchart>(flowchartObject);
        // Ann gets an explicit name. Bo's Character keeps an empty nameText, which tells the two
        // summary forms apart.
        var ann = Scene.Add<Character>(Scene.Create("Ann"), ("nameText", "Ann"));
        var unnamed = Scene.Add<Character>(Scene.Create("Bo"));

        var say = Scene.Add<SayAnimation>(flowchartObject, ("character", ann), ("storyText", "Hi"));
        // The summary joins the speaker, the primary and secondary animations with a hyphen, and
        // the quoted text; with no animation fields set, the two defaults appear.
        Assert.Equal("Ann: MouthSpeaking-Idle1 \"Hi\"", say.GetSummary());
        Assert.Equal((Color)new Color32(184, 210, 235, 255), say.GetButtonColor());
        // With extendPrevious the speaker is replaced by EXTEND.
        Assert.Equal("EXTEND: MouthSpeaking-Idle1 \"Hi\"", Scene.Add<SayAnimation>(flowchartObject, ("character", ann), ("extendPrevious", true), ("storyText", "Hi")).GetSummary());
        // With an empty nameText the summary falls back to the GameObject's name, since
        // Component.name returns gameObject.name.
        Assert.Equal("Bo: MouthSpeaking-Idle1 \"\"", Scene.Add<SayAnimation>(flowchartObject, ("character", unnamed)).GetSummary());

        var multiple = Scene.Add<SetAnimationCommand>(flowchartObject, ("character", ann));
        // useMultipleAnimation is on by default and lists both animations in the brackets. Turning
        // it off below leaves only the secondary one and switches the colour.
        Assert.Equal("Ann:  (MouthSpeaking Idle1)", multiple.GetSummary());
        Assert.Equal((Color)new Color32(155, 255, 212, 255), multiple.GetButtonColor());
        var single = Scene.Add<SetAnimationCommand>(flowchartObject, ("character", ann), ("useMultipleAnimation", false));
        Assert.Equal("Ann:  ( Idle1)", single.GetSummary());
        Assert.Equal((Color)new Color32(235, 244, 88, 255), single.GetButtonColor());
    }
}
