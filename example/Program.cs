// The start: does the host's part for the three commands. It loads a scene, runs one flowchart with two
// SayAnimation lines, a SetAnimationCommand and a SortMultiLayerCommand, and prints what came of it.
using System;
using System.Linq;
using Fungus;
using Unity.Linq;
using UnityEngine;

// Scene.Create makes every object inactive. Components added here get no OnEnable until
// Scene.Load, and only then does the Flowchart collect and number its commands.
var ann = Scene.Create("Ann");
var annCharacter = Scene.Add<Character>(ann, ("nameText", "Ann"));
Scene.Add<SpriteRenderer>(ann);
var annBody = Scene.Create("Body", ann);
// The Animator sits on the Body child, not on the character's own object. The triggers printed by
// Show come from this child.
var annAnimator = Scene.Add<Animator>(annBody);
Scene.Add<SpriteRenderer>(annBody);
Scene.Add<SpriteRenderer>(Scene.Create("Mouth", annBody));

var ben = Scene.Create("Ben");
var benCharacter = Scene.Add<Character>(ben);
var benBody = Scene.Create("Body", ben);
var benAnimator = Scene.Add<Animator>(benBody);
Scene.Add<SpriteRenderer>(benBody);
Scene.Add<SpriteRenderer>(Scene.Create("Arm", benBody));

var dialog = Scene.Add<SayDialog>(Scene.Create("SayDialog"));
// Once enabled, the tag joins CustomTag.activeCustomTags, so "{b}" in the greeting is replaced by
// "<b>" before {$Place} is substituted.
Scene.Add<CustomTag>(Scene.Create("BoldTag"), ("tagStartSymbol", "{b}"), ("tagEndSymbol", "{/b}"), ("replaceTagStartWith", "<b>"), ("replaceTagEndWith", "</b>"));

var flowchartObject = Scene.Create("Flowchart");
var flowchart = Scene.Add<Flowchart>(flowchartObject, ("localizationId", "Main"));
flowchart.SetStringVariable("Place", "the harbour");
// Commands run in the order they are added, numbered 1 to 4 as itemId. The greeting keeps
// waitForClick at its default, so the flowchart halts on it.
Scene.Add<SayAnimation>(flowchartObject, ("character", annCharacter), ("isFlipped", true), ("showAlways", false),
    ("storyText", "{b}Welcome{/b} to {$Place}."), ("secondaryAnimation", SayAnimation.SecondaryAnimTypes.Greeting));
var secondLine = Scene.Add<SayAnimation>(flowchartObject, ("character", annCharacter), ("extendPrevious", true), ("waitForClick", false),
    ("storyText", " Mind the nets."), ("primaryAnimation", SayAnimation.PrimaryAnimTypes.MouthSpeakingShort));
Scene.Add<SetAnimationCommand>(flowchartObject, ("character", benCharacter), ("isFlipped", true), ("_duration", new FloatData(2f)),
    ("secondaryAnimation", SetAnimationCommand.SecondaryAnimTypes.Walking));
Scene.Add<SortMultiLayerCommand>(flowchartObject, ("character", annCharacter), ("character3", benCharacter));
Scene.Load();

void Show(string when)
{
    // ActiveCommand is null both after the last command and after Stop.
    Console.WriteLine($"{when}:\n  dialog \"{dialog.StoryText}\" shown by {dialog.SpeakingCharacter?.NameText}{(dialog.WaitingForClick ? ", waiting for the click" : "")}; {(flowchart.ActiveCommand == null ? "the flowchart has ended" : "the flowchart is at " + flowchart.ActiveCommand.GetType().Name)}");
    Console.WriteLine($"  Ann: x scale {ann.transform.localScale.x}, triggers [{string.Join(", ", annAnimator.Triggers)}]");
    Console.WriteLine($"  Ben: x scale {ben.transform.localScale.x}, triggers [{string.Join(", ", benAnimator.Triggers)}]");
}

flowchart.Execute();
Show("The flowchart runs");
// The click completes the greeting. The extending line appends at once without waiting, Ben's
// command continues without waiting for its delay, and the sort runs, so the flowchart ends.
dialog.Click();
Show("The player clicks");
// The two-second _duration has now passed, so Ben's scheduled triggers fire.
Time.Advance(2f);
Show("Two seconds of game time pass");

Console.WriteLine("Sorting layers:");
foreach (var character in new[] { ann, ben })
{
    // Descendants excludes the character itself, so Prepend adds it. Its own sprite is listed and,
    // per the tests, keeps its layer.
    foreach (var gameObject in character.Descendants().Prepend(character))
    {
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            Console.WriteLine($"  {character.name} > {gameObject.name}: {sprite.sortingLayerName}");
        }
    }
}

Console.WriteLine("Flowchart editor:");
foreach (var command in flowchartObject.GetComponents<Command>())
{
    Console.WriteLine($"  {command.GetType().Name} {command.GetButtonColor()}: {command.GetSummary()}");
    if (command is ILocalizable localizable)
    {
        Console.WriteLine($"    {localizable.GetStringId()} = \"{localizable.GetStandardText()}\"");
    }
}

// The new standard text replaces the stored story text for the next run. The line still extends,
// so it is appended to what the dialog already shows.
secondLine.SetStandardText(" Welcome back.");
flowchart.Execute();
Show("The flowchart runs again: the greeting was shown once already, the second line is localized");
// Reset calls OnReset on every command, which lets the greeting, with showAlways off, show again.
flowchart.Reset();
flowchart.Execute();
Show("After a reset the greeting shows again");
// Stop clears the active command before calling its OnStopExecuting. The following click finds no
// waiting line and continues nothing.
flowchart.Stop();
dialog.Click();
Show("The flowchart is stopped, then the player clicks");
