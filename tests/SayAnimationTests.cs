/*
 * Runs SayAnimation inside a Flowchart and checks the dialog text, the speaker, the Animator
 * triggers and the character's scale. Each test adds its commands, then calls Scene.Load, which
 * enables the objects so that the Flowchart collects and numbers its commands in the order they
 * were added. Only then does it Execute and inspect the results. The constructor builds the shared
 * scene again for each test, because xUnit makes a new instance per test.
 */
using Fungus;
using UnityEngine;
using Xunit;

public class SayAnimationTests
{
    readonly SayDialog dialog;
    readonly Character ann;
    readonly Animator animator;
    readonly GameObject flowchartObject;
    readonly Flowchart flowchart;

    // A scene with a say dialog, Ann with her Animator on a child, and a flowchart.
    public SayAnimationTests()
    {
        // Disabling the previous test's objects removes their dialogs and tags from the static
        // lists and forgets the active dialog. Without this, an earlier test's dialog would
        // receive these lines.
        Scene.New();
        dialog = Scene.Add<SayDialog>(Scene.Create("SayDialog"));
        var annObject = Scene.Create("Ann");
        ann = Scene.Add<Character>(annObject, ("nameText", "Ann"));
        animator = Scene.Add<Animator>(Scene.Create("Body", annObject));
        flowchartObject = Scene.Create("Flowchart");
        flowchart = Scene.Add<Flowchart>(flowchartObject, ("localizationId", "Main"));
    }

    SayAnimation Say(params (string field, object value)[] fields) => Scene.Add<SayAnimation>(flowchartObject, fields);

    [Fact]
    public void SaysTheLineWithTagsThenVariablesAndContinuesOnTheClick()
    {
        Scene.Add<CustomTag>(Scene.Create("Bold"), ("tagStartSymbol", "{b}"), ("tagEndSymbol", "{/b}"), ("replaceTagStartWith", "<b>"), ("replaceTagEndWith", "</b>"));
        // The variable's value holds a tag on purpose. Tags are replaced before {$Name} is
        // substituted, so "{b}Hi{/b} {$Name}" becomes "<b>Hi</b> {$Name}" and then "<b>Hi</b>
        // {b}Bo", with the inserted {b} left as it is.
        flowchart.SetStringVariable("Name", "{b}Bo");
        var portrait = new Sprite();
        var say = Say(("character", ann), ("portrait", portrait), ("storyText", "{b}Hi{/b} {$Name}"));
        Scene.Load();

        flowchart.Execute();

        Assert.Equal("<b>Hi</b> {b}Bo", dialog.StoryText);
        Assert.Same(ann, dialog.SpeakingCharacter);
        Assert.Same(portrait, dialog.CharacterImage);
        // waitForClick is on by default, so the flowchart stays on this command until the click
        // continues it. With no later command, ActiveCommand then becomes null.
        Assert.Same(say, flowchart.ActiveCommand);
        dialog.Click();
        Assert.Null(flowchart.ActiveCommand);
    }

    [Fact]
    public void TheCommandsOwnDialogWinsOverTheCharacters()
    {
        var charactersDialog = Scene.Add<SayDialog>(Scene.Create("CharactersDialog"));
        var ownDialog = Scene.Add<SayDialog>(Scene.Create("OwnDialog"));
        var bo = Scene.Add<Character>(Scene.Create("Bo"), ("setSayDialog", charactersDialog));
        // The command's own setSayDialog is chosen over the character's. The second line has none,
        // so it falls back to the character's dialog, and the constructor's default dialog stays
        // empty.
        Say(("character", bo), ("setSayDialog", ownDialog), ("storyText", "Own."), ("waitForClick", false));
        Say(("character", bo), ("storyText", "Character's."), ("waitForClick", false));
        Scene.Load();

        flowchart.Execute();

        Assert.Equal("Own.", ownDialog.StoryText);
        Assert.Equal("Character's.", charactersDialog.StoryText);
        Assert.Equal("", dialog.StoryText);
    }

    [Fact]
    public void WithNoDialogInTheSceneTheFlowchartContinues()
    {
        // A second Scene.New disables the constructor's dialog, so GetSayDialog finds none. The
        // test expects the command to continue rather than leave the flowchart stuck.
        Scene.New();
        var otherFlowchartObject = Scene.Create("Flowchart");
        var otherFlowchart = Scene.Add<Flowchart>(otherFlowchartObject);
        Scene.Add<SayAnimation>(otherFlowchartObject, ("storyText", "Hello."));
        Scene.Load();

        otherFlowchart.Execute();

        Assert.Null(otherFlowchart.ActiveCommand);
    }

    [Fact]
    public void TextIsClearedUnlessExtendedAndAnEndTagNeedsItsReplacement()
    {
        // Both replacements stay empty. The start symbol is removed, but the end symbol survives:
        // " <<Second>>" turns into " Second>>".
        Scene.Add<CustomTag>(Scene.Create("Half"), ("tagStartSymbol", "<<"), ("tagEndSymbol", ">>"));
        Say(("storyText", "Old."), ("waitForClick", false));
        // Without extendPrevious the text replaces "Old.". The next line then appends to "First.".
        Say(("storyText", "First."), ("waitForClick", false));
        Say(("storyText", " <<Second>>"), ("extendPrevious", true), ("waitForClick", false));
        Scene.Load();

        flowchart.Execute();

        Assert.Equal("First. Second>>", dialog.StoryText);
    }

    [Fact]
    public void TheMouthThenTheBodyTriggerFireAndFlipNegatesTheXScale()
    {
        // The expected order is the mouth trigger, then the body trigger. Flipping takes the x
        // scale from 1 to -1.
        Say(("character", ann), ("isFlipped", true), ("primaryAnimation", SayAnimation.PrimaryAnimTypes.MouthAnger),
            ("secondaryAnimation", SayAnimation.SecondaryAnimTypes.FearWorry), ("waitForClick", false));
        // A narrator line: flipped, with no character.
        Say(("isFlipped", true));
        // The narrator line has isFlipped but no character, and running it must not throw.
        Scene.Load();

        flowchart.Execute();

        Assert.Equal(new[] { "MouthAnger", "FearWorry" }, animator.Triggers);
        Assert.Equal(-1f, ann.gameObject.transform.localScale.x);
    }

    [Fact]
    public void WithoutShowAlwaysTheLineShowsShowCountTimesUntilReset()
    {
        Say(("storyText", "Once."), ("showAlways", false), ("showCount", 1), ("waitForClick", false));
        Say(("storyText", " Always."), ("extendPrevious", true), ("waitForClick", false));
        Scene.Load();

        // With showCount 1, the first run shows "Once. Always.". The second run skips the first
        // line, and the extending line appends again, giving "Once. Always. Always.".
        flowchart.Execute();
        flowchart.Execute();
        Assert.Equal("Once. Always. Always.", dialog.StoryText);
        Assert.Null(flowchart.ActiveCommand);

        // Reset calls OnReset on each command and restores the count. The first line then clears
        // the text and shows again.
        flowchart.Reset();
        flowchart.Execute();
        Assert.Equal("Once. Always.", dialog.StoryText);
    }

    [Fact]
    public void StoppingWhileALineWaitsEndsTheFlowchart()
    {
        Say(("storyText", "Wait."));
        Say(("storyText", "Never."));
        Scene.Load();

        flowchart.Execute();
        // Stop clears the active index before the command's OnStopExecuting. The dialog no longer
        // waits, so the click does not reach "Never.".
        flowchart.Stop();
        Assert.False(dialog.WaitingForClick);
        dialog.Click();

        Assert.Equal("Wait.", dialog.StoryText);
        Assert.Null(flowchart.ActiveCommand);
    }

    [Fact]
    public void LocalizesByStringIdAndStandardText()
    {
        ILocalizable named = Say(("character", ann), ("storyText", "Hi."));
        ILocalizable anonymous = Say(("storyText", "Hm."), ("waitForClick", false));
        Scene.Load();

        // The id is SAY, the localizationId, the itemId assigned in Flowchart.OnEnable, then the
        // character name, which is empty for a narrator line. Before Scene.Load, itemId is still
        // -1.
        Assert.Equal("SAY.Main.1.Ann", named.GetStringId());
        Assert.Equal("SAY.Main.2.", anonymous.GetStringId());
        named.SetStandardText("Hello.");
        flowchart.Execute();
        Assert.Equal("Hello.", dialog.StoryText);
    }
}
