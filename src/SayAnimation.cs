/*
 * Shows a line of story text in a Fungus Say dialog and fires two trigger parameters on the
 * speaking character's Animator during the same execution: one for the mouth and one for the
 * expression. OnEnter first checks the show limit using showAlways, showCount and executionCount.
 * It then picks the active dialog, rewrites custom tags and flowchart variables in the text, and
 * starts writing with Continue as the completion callback. After writing has started, it finds the
 * Animator under the character, optionally mirrors the character, and maps the two enum choices to
 * trigger names. The localization members read and replace storyText.
 */
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using System;

// Write text in a dialog box and set and animation.

[UnityEngine.AddComponentMenu("")]
[CommandInfo("RALVENIX",
             "Dialogue Animation",
             "Writes text in a dialog box and sets an animation.")]
public class SayAnimation : Command, ILocalizable 
{   

    /// <summary>
    /// The character's name and portrait go to the dialog, its own SetSayDialog can switch the
    /// active dialog, and the first Animator found on it or its children receives the triggers.
    /// </summary>
    [SerializeField]
    [Tooltip("Character that is speaking")] 
    protected Character character;

    [Tooltip("Portrait that represents speaking character")]
    [SerializeField]
    protected Sprite portrait;

    [Tooltip("Voiceover audio to play when writing the text")]
    [SerializeField]
    protected AudioClip voiceOverClip;

    /// <summary>
    /// Passed negated as Say's second argument, so true keeps the text already in the dialog
    /// instead of clearing it. It also replaces the whole name prefix in GetSummary with EXTEND.
    /// </summary>
    [SerializeField]
    [Tooltip("Type this text in the previous dialog box.")]
    protected bool extendPrevious = false;

    /// <summary>
    /// Applied after the character's own SetSayDialog, so this one wins when both are set. The
    /// assignment goes to the static active dialog, so it also stays in force for later Say
    /// commands.
    /// </summary>
    [SerializeField]
    [Tooltip("Sets the active Say dialog with a reference to a Say Dialog object in the scene. All story text will now display using this Say Dialog.")]
    protected SayDialog setSayDialog;

    /// <summary>
    /// Counts how many times this command has passed the show-limit check. It is protected and has
    /// no SerializeField, so Unity does not save it, and OnReset sets it back to zero.
    /// </summary>
    protected int executionCount;
    /// <summary>
    /// Holds the Animator found on the last execution that had a character, and keeps that value
    /// when a later execution has none.
    /// </summary>
    AnimatorData _animator;
    /// <summary>
    /// Scratch holders for the trigger names that GetPrimaryAnimFunction and
    /// GetSecondaryAnimFunction fill just before each SetTrigger call.
    /// </summary>
    StringData _parameterNamePrimary;
    StringData _parameterNameSecondary;

    [Tooltip("Flip character.")]
    [SerializeField]
    protected bool isFlipped = false;

    #region Public members

    /// <summary>
    /// Mouth states. The trigger strings are the literals in GetPrimaryAnimFunction, which match
    /// these member names, so adding a member also needs a matching case there.
    /// </summary>
    public enum PrimaryAnimTypes
    {
        MouthAnger,
        MouthBored,
        MouthDisgust,
        MouthHappiness,
        MouthNone,
        MouthSpeaking,
        MouthSpeakingShort,
        MouthExtraShortSpeaking
    };

    /// <summary>
    /// Expression states, turned into trigger names by GetSecondaryAnimFunction in the same way as
    /// the mouth states.
    /// </summary>
    public enum SecondaryAnimTypes
    {
        Anger,
        Arrogance,
        Blushing,
        Bored,
        Confusion,
        Disagree,
        Disgust,
        Embarrassment,
        EyeWink,
        FearWorry,
        Greeting,
        Happiness,
        Idle1,
        Idle2,
        Irritated,
        Laughter,
        Listening,
        Mischief,
        Questioning,
        RaisedEyebrow,
        Sadness,
        Smiling,
        Surprise,
        Talking,
        Victorious,
        Walking,
        PhoneTalking
    };

    [TextArea(5, 10)]
    [SerializeField]
    protected string storyText = "";

    [Tooltip("Notes about this story text for other authors, localization, etc.")]
    [SerializeField]
    protected string description = "";

    /// <summary>
    /// When false, OnEnter compares executionCount with showCount and skips the display once the
    /// limit is reached.
    /// </summary>
    [SerializeField]
    [Tooltip("Always show this Say text when the command is executed multiple times")]
    protected bool showAlways = true;

    /// <summary>
    /// Only read when showAlways is false. A value of 0 or less means the text is never shown.
    /// </summary>
    [SerializeField]
    [Tooltip("Number of times to show this Say text when the command is executed multiple times")]
    protected int showCount = 1;

    [Tooltip("Fade out the dialog box when writing has finished and not waiting for input.")]
    [SerializeField]
    protected bool fadeWhenDone = true;

    [Tooltip("Wait for player to click before continuing.")]
    [SerializeField] 
    protected bool waitForClick = true;

    [Tooltip("Stop playing voiceover when text finishes writing.")]
    [SerializeField]
    protected bool stopVoiceover = true;

    /// <summary>
    /// Chooses the mouth trigger name that OnEnter sets on the Animator. The same value also
    /// appears in GetSummary.
    /// </summary>
    [SerializeField]
    [Tooltip("The shape of the easing curve applied to the animation")]
    protected PrimaryAnimTypes primaryAnimation = PrimaryAnimTypes.MouthSpeaking;

    [Tooltip("The shape of the easing curve applied to the animation")]
    [SerializeField]
    protected SecondaryAnimTypes secondaryAnimation = SecondaryAnimTypes.Idle1;
    

    /// <summary>
    /// Type of animation to apply.
    /// </summary>
    public virtual PrimaryAnimTypes PrimaryAnimation
    {
        get
        {
            return primaryAnimation;
        }
    }

    /// <summary>
    /// Copies the name of the selected expression into _parameterNameSecondary. Each string equals
    /// the member's identifier, so the result matches ToString(). A value with no case, such as an
    /// out-of-range integer from serialized data, leaves the previous name in place.
    /// </summary>
    private void GetSecondaryAnimFunction()
    {
        switch (secondaryAnimation){
            case SayAnimation.SecondaryAnimTypes.Anger:
                _parameterNameSecondary.Value = "Anger";
                break;
            case SayAnimation.SecondaryAnimTypes.Arrogance:
                _parameterNameSecondary.Value = "Arrogance";
                break;
            case SayAnimation.SecondaryAnimTypes.Blushing:
                _parameterNameSecondary.Value = "Blushing";
                break;
            case SayAnimation.SecondaryAnimTypes.Bored:
                _parameterNameSecondary.Value = "Bored";
                break;
            case SayAnimation.SecondaryAnimTypes.Confusion:
                _parameterNameSecondary.Value = "Confusion";
                break;
            case SayAnimation.SecondaryAnimTypes.Disagree:
                _parameterNameSecondary.Value = "Disagree";
                break;
            case SayAnimation.SecondaryAnimTypes.Disgust:
                _parameterNameSecondary.Value = "Disgust";
                break;
            case SayAnimation.SecondaryAnimTypes.Embarrassment:
                _parameterNameSecondary.Value = "Embarrassment";
                break;
            case SayAnimation.SecondaryAnimTypes.EyeWink:
                _parameterNameSecondary.Value = "EyeWink";
                break;
            case SayAnimation.SecondaryAnimTypes.FearWorry:
                _parameterNameSecondary.Value = "FearWorry";
                break;
            case SayAnimation.SecondaryAnimTypes.Greeting:
                _parameterNameSecondary.Value = "Greeting";
                break;
            case SayAnimation.SecondaryAnimTypes.Happiness:
                _parameterNameSecondary.Value = "Happiness";
                break;
            case SayAnimation.SecondaryAnimTypes.Idle1:
                _parameterNameSecondary.Value = "Idle1";
                break;
            case SayAnimation.SecondaryAnimTypes.Idle2:
                _parameterNameSecondary.Value = "Idle2";
                break;
            case SayAnimation.SecondaryAnimTypes.Irritated:
                _parameterNameSecondary.Value = "Irritated";
                break;
            case SayAnimation.SecondaryAnimTypes.Laughter:
                _parameterNameSecondary.Value = "Laughter";
                break;
            case SayAnimation.SecondaryAnimTypes.Listening:
                _parameterNameSecondary.Value = "Listening";
                break;
            case SayAnimation.SecondaryAnimTypes.Mischief:
                _parameterNameSecondary.Value = "Mischief";
                break;
            case SayAnimation.SecondaryAnimTypes.Questioning:
                _parameterNameSecondary.Value = "Questioning";
                break;
            case SayAnimation.SecondaryAnimTypes.RaisedEyebrow:
                _parameterNameSecondary.Value = "RaisedEyebrow";
                break;
            case SayAnimation.SecondaryAnimTypes.Sadness:
                _parameterNameSecondary.Value = "Sadness";
                break;
            case SayAnimation.SecondaryAnimTypes.Smiling:
                _parameterNameSecondary.Value = "Smiling";
                break;
            case SayAnimation.SecondaryAnimTypes.Surprise:
                _parameterNameSecondary.Value = "Surprise";
                break;
            case SayAnimation.SecondaryAnimTypes.Talking:
                _parameterNameSecondary.Value = "Talking";
                break;
            case SayAnimation.SecondaryAnimTypes.Victorious:
                _parameterNameSecondary.Value = "Victorious";
                break;
            case SayAnimation.SecondaryAnimTypes.Walking:
                _parameterNameSecondary.Value = "Walking";
                break;
            case SayAnimation.SecondaryAnimTypes.PhoneTalking:
                _parameterNameSecondary.Value = "PhoneTalking";
                break;
        }
    }
    /// <summary>
    /// Works the same way for the mouth state. With primaryAnimation at its default, the trigger
    /// name becomes MouthSpeaking.
    /// </summary>
    private void GetPrimaryAnimFunction()
    {
        switch (primaryAnimation){
            case SayAnimation.PrimaryAnimTypes.MouthAnger:
                _parameterNamePrimary.Value = "MouthAnger";
                break;
            case SayAnimation.PrimaryAnimTypes.MouthBored:
                _parameterNamePrimary.Value = "MouthBored";
                break;
            case SayAnimation.PrimaryAnimTypes.MouthDisgust:
                _parameterNamePrimary.Value = "MouthDisgust";
                break;
            case SayAnimation.PrimaryAnimTypes.MouthHappiness:
                _parameterNamePrimary.Value = "MouthHappiness";
                break;
            case SayAnimation.PrimaryAnimTypes.MouthNone:
                _parameterNamePrimary.Value = "MouthNone";
                break;
            case SayAnimation.PrimaryAnimTypes.MouthSpeaking:
                _parameterNamePrimary.Value = "MouthSpeaking";
                break;
            case SayAnimation.PrimaryAnimTypes.MouthSpeakingShort:
                _parameterNamePrimary.Value = "MouthSpeakingShort";
                break;
            case SayAnimation.PrimaryAnimTypes.MouthExtraShortSpeaking:
                _parameterNamePrimary.Value = "MouthExtraShortSpeaking";
                break;
        }
    }

    /// <summary>
    /// Speaking character.
    /// </summary>
    public virtual Character _Character { get { return character; } }

    /// <summary>
    /// Portrait that represents speaking character.
    /// </summary>
    public virtual Sprite Portrait { get { return portrait; } 
        // Lets other code swap the sprite; the new one is passed to the dialog the next time
        // OnEnter runs.
        set { this.portrait = value; }
    }

    /// <summary>
    /// Extend previous dialog.
    /// </summary>
    public virtual bool ExtendPrevious { get { return extendPrevious; } }

    #endregion

    #region Public methods

    /// <summary>
    /// The steps run in a fixed order: limit check, count, dialog choice, text processing, then
    /// writing. Continue is only called from Say's completion callback, so the flowchart waits
    /// until writing finishes, and also for a click when waitForClick is on. The animation triggers
    /// are set right after writing starts, within this same call.
    /// </summary>
    public override void OnEnter()
    {
        // Example with showAlways off and showCount 2: the first two runs find 0 and 1, which are
        // below the limit, and show the text; the third run finds 2 and just continues.
        if (!showAlways && executionCount >= showCount)
        {
            Continue();
            return;
        }

        // The increment happens before the dialog lookup, so a run that finds no dialog still
        // counts towards showCount.
        executionCount++;

        // Allow the active Say Dialog to be changed for this Character
        if (character != null && character.SetSayDialog !=  null)
        {            
            SayDialog.ActiveSayDialog = character.SetSayDialog;
        }

        // Allow the active Say Dialog to be changed by a Say command
        if (setSayDialog != null)
        {
            SayDialog.ActiveSayDialog = setSayDialog;
        }

        // When no dialog comes back, both the text and the animation triggers are skipped.
        var sayDialog = SayDialog.GetSayDialog();
        if (sayDialog == null)
        {
            // No Say dialogs available in the scene, so just pass
            Continue();
            return;
        }

        // The flowchart is needed below to substitute its variables into the text.
        var flowchart = GetFlowchart();

        sayDialog.SetActive(true);
        sayDialog.SetCharacter(character);
        sayDialog.SetCharacterImage(portrait);

		string displayText = storyText;

		// Replace any custom tags
		var customTags = CustomTag.activeCustomTags;
		// Tags are replaced in list order. The start symbol is always replaced, but the end symbol
		// only when both it and its replacement are non-empty. Because this runs before variable
		// substitution, tag symbols that arrive through variable values are not rewritten.
		for (int i = 0; i < customTags.Count; i++)
		{
			var customTag = customTags[i];
			displayText = displayText.Replace (customTag.TagStartSymbol, customTag.ReplaceTagStartWith);
			if (customTag.TagEndSymbol != "" &&
				customTag.ReplaceTagEndWith != "")
			{
				displayText = displayText.Replace (customTag.TagEndSymbol, customTag.ReplaceTagEndWith);
			}
		}

		// Cache all the flowchart variables in the string - makes the Say methods simpler
		displayText = flowchart.SubstituteVariables(displayText);

		// The fourth and fifth arguments pass fadeWhenDone and stopVoiceover, and voiceOverClip
		// may be null. The lambda is the only place this command calls Continue on the path that
		// shows text.
		sayDialog.Say(displayText, 
		              !extendPrevious, waitForClick, fadeWhenDone, stopVoiceover, voiceOverClip, 
		              () => { Continue(); });

        // With no character, _animator keeps the Animator from an earlier run, so that Animator
        // still receives the triggers below.
        if (character != null)
        {
            _animator.Value = character.gameObject.GetComponentInChildren<Animator>();
        }


        // The x scale is negated rather than set, so each run with isFlipped on mirrors the
        // character again: two such runs put it back the way it was. With no character there is
        // nothing to flip.
        if (isFlipped == true && character != null)
        {
            character.gameObject.transform.localScale = new Vector3(-character.gameObject.transform.localScale.x, character.gameObject.transform.localScale.y, character.gameObject.transform.localScale.z);
        }


        // The primary trigger is set before the secondary one, both in the same call, and both
        // names are logged to the console on every run.
        if (_animator.Value != null)
        {
            GetPrimaryAnimFunction();
            UnityEngine.Debug.Log("PRIMARY ANIMATION" + _parameterNamePrimary.Value);
            _animator.Value.SetTrigger(_parameterNamePrimary.Value);

            GetSecondaryAnimFunction();
            UnityEngine.Debug.Log("SECONDARY ANIMATION" + _parameterNameSecondary.Value);
            _animator.Value.SetTrigger(_parameterNameSecondary.Value);

        }
    }

    /// <summary>
    /// Builds the label for the command list. A character with an empty NameText falls back to its
    /// GameObject name. For example, NameText Narrator, MouthSpeaking, Idle1 and text Hi give
    /// Narrator: MouthSpeaking-Idle1 "Hi".
    /// </summary>
    public override string GetSummary()
    {        
        string namePrefix = "";
        if (character != null)
        {                              
            namePrefix = character.NameText + ": ";        
            if (character.NameText == "")
            {
                namePrefix = character.name + ": ";
            }
        }
        if (extendPrevious)
        {
            namePrefix = "EXTEND: ";
        }

        return namePrefix + primaryAnimation.ToString() +  "-" + secondaryAnimation.ToString() + " \"" + storyText + "\"";
    }

    public override Color GetButtonColor()
    {
        return new Color32(184, 210, 235, 255);
    }

    /// <summary>
    /// Clearing the count lets a command limited by showCount display its text again.
    /// </summary>
    public override void OnReset()
    {
        executionCount = 0;
    }

    /// <summary>
    /// When this command's execution is stopped, Stop is called on the dialog that GetSayDialog
    /// returns; if none is found, nothing happens.
    /// </summary>
    public override void OnStopExecuting()
    {
        var sayDialog = SayDialog.GetSayDialog();
        if (sayDialog == null)
        {
            return;
        }

        sayDialog.Stop();
    }

    #endregion

    #region ILocalized implementation

    public virtual string GetStandardText()
    {
        return storyText;
    }

    /// <summary>
    /// Replacing storyText changes what the next OnEnter writes and what GetSummary shows.
    /// </summary>
    public virtual void SetStandardText(string standardText)
    {
        storyText = standardText;
    }

    public virtual string GetDescription()
    {
        return description;
    }

    /// <summary>
    /// Without a character, the id ends in the trailing dot. With one, NameText is appended, not
    /// the GameObject name that GetSummary may fall back to, so characters with an empty NameText
    /// all give the same suffix.
    /// </summary>
    public virtual string GetStringId()
    {
        // String id for Say commands is SAY.<Localization Id>.<Command id>.[Character Name]
        string stringId = "SAY." + GetFlowchartLocalizationId() + "." + itemId + ".";
        if (character != null)
        {
            stringId += character.NameText;
        }
        return stringId;
    }

    #endregion
}
