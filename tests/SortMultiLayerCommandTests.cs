/*
 * Checks that SortMultiLayerCommand moves each SpriteRenderer below a set character's GameObject
 * into that field's sorting layer. It walks Descendants, which leaves out the character's own
 * object.
 */
using Fungus;
using UnityEngine;
using Xunit;

// The scene, the active dialog and the custom tags are shared by the whole program.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SortMultiLayerCommandTests
{
    [Fact]
    public void SpritesBelowEachSetCharacterGoToItsFieldsLayer()
    {
        Scene.New();
        var first = Scene.Create("First");
        var firstItself = Scene.Add<SpriteRenderer>(first);
        var firstChild = Scene.Add<SpriteRenderer>(Scene.Create("Child", first));
        // The Empty object has no sprite in between. The grandchild is still reached, because
        // Descendants recurses depth first.
        var firstGrandchild = Scene.Add<SpriteRenderer>(Scene.Create("Grandchild", Scene.Create("Empty", first)));
        var sixth = Scene.Create("Sixth");
        var sixthChild = Scene.Add<SpriteRenderer>(Scene.Create("Child", sixth));
        var flowchartObject = Scene.Create("Flowchart");
        var flowchart = Scene.Add<Flowchart>(flowchartObject);
        // Only character and character6 are set. The other character fields stay null, and the
        // command must pass over them.
        Scene.Add<SortMultiLayerCommand>(flowchartObject, ("character", Scene.Add<Character>(first)), ("character6", Scene.Add<Character>(sixth)));
        Scene.Load();

        flowchart.Execute();

        // The sprite on the character's own object is not a descendant, so it keeps "Default".
        Assert.Equal("Default", firstItself.sortingLayerName);
        Assert.Equal("Layer_6", firstChild.sortingLayerName);
        Assert.Equal("Layer_6", firstGrandchild.sortingLayerName);
        Assert.Equal("Layer_1_Top", sixthChild.sortingLayerName);
        // The command continues at once, so the flowchart has ended.
        Assert.Null(flowchart.ActiveCommand);
    }
}
