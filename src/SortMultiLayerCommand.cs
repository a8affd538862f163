/*
 * Gives a fixed sorting layer name to the SpriteRenderers below each of up to six characters, then
 * continues the flowchart at once. Each slot has its own name, from Layer_6 for the first slot
 * down to Layer_1_Top for the sixth, and empty slots are skipped. The slots are handled in order,
 * so a character placed in two slots ends with the layer name of the later one.
 */
using UnityEngine;
using Fungus;
using Unity.Linq;

[UnityEngine.AddComponentMenu("")]
[CommandInfo("RALVENIX", "SortMultiLayer", "Sorts Multiple Objects in single layer.")]
public class SortMultiLayerCommand : Command
{
    /// <summary>
    /// These six slots are only read in OnEnter, so changing one through its property affects the
    /// next execution.
    /// </summary>
    [UnityEngine.SerializeField]
    [Tooltip("Character to display")]
    protected Character character;
    [UnityEngine.SerializeField]
    [Tooltip("Character 2 to display")]
    protected Character character2;
    [UnityEngine.SerializeField]
    [Tooltip("Character 3 to display")]
    protected Character character3;
    [UnityEngine.SerializeField]
    [Tooltip("Character 4 to display")]
    protected Character character4;
    [UnityEngine.SerializeField]
    [Tooltip("Character 5 to display")]
    protected Character character5;
    [UnityEngine.SerializeField]
    [Tooltip("Character 6 to display")]
    protected Character character6;
    public virtual Character _Character
    {
        get { return character; }
        set { this.character = value; }
    }
    public virtual Character _Character2
    {
        get { return character2; }
        set { this.character2 = value; }
    }
    public virtual Character _Character3
    {
        get { return character3; }
        set { this.character3 = value; }
    }
    public virtual Character _Character4
    {
        get { return character4; }
        set { this.character4 = value; }
    }
    public virtual Character _Character5
    {
        get { return character5; }
        set { this.character5 = value; }
    }
    public virtual Character _Character6
    {
        get { return character6; }
        set { this.character6 = value; }
    }

    /// <summary>
    /// Descendants from Unity.Linq walks the whole hierarchy below each character but not the
    /// character's own object, so a SpriteRenderer on the root keeps its current layer.
    /// </summary>
    public override void OnEnter()
    {
        if (character != null)
        {
            foreach (var gameObject in character.gameObject.Descendants()) // without argument this enumerates all children
            {
                // Objects without a SpriteRenderer are left alone, and only the first
                // SpriteRenderer on an object is changed.
                if (gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Layer_6";
                }
            }
        }
        // The second slot gets Layer_5, and each later slot follows the same pattern with the next
        // name down.
        if (character2 != null)
        {
            foreach (var gameObject in character2.gameObject.Descendants()) // without argument this enumerates all children
            {
                if (gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Layer_5";
                }
            }
        }
        if (character3 != null)
        {
            foreach (var gameObject in character3.gameObject.Descendants()) // without argument this enumerates all children
            {
                if (gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Layer_4";
                }
            }
        }
        if (character4 != null)
        {
            foreach (var gameObject in character4.gameObject.Descendants()) // without argument this enumerates all children
            {
                if (gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Layer_3";
                }
            }
        }
        if (character5 != null)
        {
            foreach (var gameObject in character5.gameObject.Descendants()) // without argument this enumerates all children
            {
                if (gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Layer_2";
                }
            }
        }
        if (character6 != null)
        {
            foreach (var gameObject in character6.gameObject.Descendants()) // without argument this enumerates all children
            {
                if (gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Layer_1_Top";
                }
            }
        }
        // Continue is reached even when every slot is empty, so this command never holds up the
        // flowchart.
        Continue();
    }
}
